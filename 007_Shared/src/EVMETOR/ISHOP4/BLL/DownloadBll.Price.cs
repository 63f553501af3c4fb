/*
 * Builds the download packs for branch prices, promotions, member special prices, member birthday
 * plans and micro-shop awards. Each public method turns its arguments into Part queries through
 * Rows or MasterAndDetail and hands them to Pack. Pack writes the queries as XML and zips them. It
 * returns the MD5 plus the pack name, or an empty string when no rows came back. Since turns the
 * isGetAll flag and the register's last time into the lower bound these queries share.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 下载：门店价格、促销、会员特价、会员礼包、微店奖励
    /// </summary>
    public partial class DownloadBll
    {
        /// <summary>
        /// Null means no lower bound. That happens when a full download is asked for, or when the
        /// time is below year 1900, as a default DateTime of year 1 is, so an unset time also
        /// yields every row.
        /// </summary>
        private static DateTime? Since(bool isGetAll, DateTime minBkDateTime)
        {
            return isGetAll || minBkDateTime.Year < 1900 ? (DateTime?)null : minBkDateTime;
        }

        /// <summary>
        /// 主表（门店的或全部门店的，按时间戳取）与这些主表的明细
        /// </summary>
        private static Part[] MasterAndDetail(string master, string detail, string branchNo, DateTime? from)
        {
            // The master part carries its own branch filter and time bound from Rows. The detail
            // query below repeats a branch test and the bound against the master, so both parts
            // describe the same changed plans.
            Part m = Rows(master, OfBranchOrAll, branchNo, from);
            var ps = new List<SqlParameter> { DBHelper.Param("@branch", branchNo) };
            // Details are picked through their master row: a plan with no branch or with this
            // branch, joined on plan_no. All items of a changed plan come along, even when the
            // item rows themselves were not touched.
            string sql = "SELECT d.* FROM " + detail + " d JOIN " + master + " m ON m.plan_no = d.plan_no WHERE (ISNULL(m.branch_no, '') = '' OR m.branch_no = @branch)";
            if (from.HasValue)
            {
                sql += " AND m.modify_date > @since";
                ps.Add(DateParam("@since", from.Value));
            }
            return new[] { m, Sql(detail, sql, ps.ToArray()) };
        }

        /// <summary>
        /// 下载商品门店价格压缩包
        /// </summary>
        public string GetBranchPriceSqlLite(string branchNo, string posId, bool isGetAll, string fileFold, DateTime minBkDateTime)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "branchprice"), null, Rows("t_bd_branch_price", OfBranch, branchNo, Since(isGetAll, minBkDateTime)));
        }

        /// <summary>
        /// 下载促销信息压缩包：门店（或全部门店）未结束的促销
        /// </summary>
        public string GetZipPromotionInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "promotion"), null,
                Rows("t_pm_promotion_plan", OfBranchOrAll + " AND ISNULL(end_date, GETDATE()) >= GETDATE()", branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载促销信息压缩包（minTS之后到maxTS改过的促销）
        /// </summary>
        public string GetZipPromotionInfo_New(string branchNo, string posId, bool isGetAll, string minTS, string maxTS, string fileFold, string deleteZipFileName)
        {
            // The window is (minTS, maxTS]: the lower bound is dropped for a full download and the
            // upper bound stays. maxTS goes into the pack name, so each window gets its own file,
            // and the previous one named in deleteZipFileName is removed.
            return Pack(fileFold, ZipName(branchNo, posId, "promotion_" + maxTS), deleteZipFileName,
                Rows("t_pm_promotion_plan", OfBranchOrAll + " AND ISNULL(end_date, GETDATE()) >= GETDATE()", branchNo, isGetAll ? null : TsToDate(minTS), TsToDate(maxTS)));
        }

        /// <summary>
        /// 下载会员特价压缩包（特价方案与方案商品）
        /// </summary>
        public string GetVipSpecPriceMasterAndDetails(string branchNo, string posId, bool isGetAll, string fileFold, DateTime minBkDateTime)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "vipspecprice"), null,
                MasterAndDetail("t_rm_vip_spec_set", "t_rm_vip_spec_set_item", branchNo, Since(isGetAll, minBkDateTime)));
        }

        /// <summary>
        /// 下载会员礼包（生日方案与礼品）压缩包
        /// </summary>
        public string GetVipBirthdayPlanMasterAndDetails(string branchNo, string posId, bool isGetAll, string fileFold, DateTime minBkDateTime)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "vipbirthday"), null,
                MasterAndDetail("t_rm_vip_birthday_plan_master", "t_rm_vip_birthday_plan_detail", branchNo, Since(isGetAll, minBkDateTime)));
        }

        /// <summary>
        /// 下载微店奖励信息压缩包
        /// </summary>
        public string GetWxShopAwardInfo(string branchNo, string posId, bool isGetAll, string fileFold, DateTime minBkDateTime)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "wxshopaward"), null, Rows("t_rm_wxshop_award", OfBranchOrAll, branchNo, Since(isGetAll, minBkDateTime)));
        }
    }
}
