/*
 * Reads and edits the package agreement sheets in t_rm_vip_stored_package and their related
 * package and transfer-plan rows, returning results as named DataTables or DataSets. The read
 * methods build SQL from the shared PackageSheetColumns and PackageSheetFrom fragments and pass
 * it, with parameters from P, to the class's Query helper. The delete and update methods go
 * through Exec and only touch sheets that are not yet approved.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE.Model;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的计次套卡业务：已购套卡、可升级套卡、套卡项目、转让方案（t_rm_vip_packageplan_master），套卡协议单的修改与删除
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// Uses the aliases p and k that PackageSheetColumns must also use. The LEFT JOIN keeps a
        /// sheet even when its package_no has no row in t_rm_vip_packageinfo.
        /// </summary>
        private const string PackageSheetFrom = " FROM t_rm_vip_stored_package p LEFT JOIN t_rm_vip_packageinfo k ON k.package_no = p.package_no ";

        /// <summary>会员已购（已审核）的套卡协议单</summary>
        public DataTable GetJiCiPackageBought(string branchNo, string cardId)
        {
            // A null or empty branchNo becomes '' and matches every branch. Newest sheets come
            // first.
            return Query("SELECT " + PackageSheetColumns + PackageSheetFrom + "WHERE p.card_id = @card AND p.approve_flag = '1' AND (@branch = '' OR p.branch_no = @branch) ORDER BY p.oper_date DESC",
                P("@card", cardId), P("@branch", branchNo ?? ""));
        }

        /// <summary>
        /// 套卡协议单sheetNo可升级到的套卡：门店可用、已审核、金额不低于原单金额与minMoney（表Packages），附原单（表Sheet）
        /// </summary>
        public DataSet GetJiCiPackageUpgradable(string branchNo, string sheetNo, decimal minMoney)
        {
            var ds = new DataSet();
            DataTable sheet = Query("SELECT " + PackageSheetColumns + PackageSheetFrom + "WHERE p.sheet_no = @sheet", P("@sheet", sheetNo));
            sheet.TableName = "Sheet";
            // Example: minMoney 500 and sheet_amt 800 give a floor of 800. If no sheet is found,
            // the floor is just minMoney.
            decimal floor = sheet.Rows.Count == 0 ? minMoney : System.Math.Max(minMoney, Dec(sheet.Rows[0]["sheet_amt"]));
            // branch_no is a comma-separated store list. Wrapping both sides in commas makes A01
            // match ",A01,A02," but not ",A010,". A NULL or empty list means every store. The
            // current package is excluded, and @old is '' when the sheet was not found.
            DataTable packages = Query("SELECT package_no, package_name, package_amt FROM t_rm_vip_packageinfo WHERE approve_flag = '1' " +
                "AND (ISNULL(branch_no, '') = '' OR ',' + branch_no + ',' LIKE '%,' + @branch + ',%') AND package_amt >= @floor AND package_no <> @old ORDER BY package_amt",
                P("@branch", branchNo ?? ""), P("@floor", floor), P("@old", sheet.Rows.Count == 0 ? "" : Str(sheet.Rows[0]["package_no"])));
            packages.TableName = "Packages";
            // The Sheet table is always added, even when it has no rows, so callers can look it up
            // by name.
            ds.Tables.Add(sheet);
            ds.Tables.Add(packages);
            return ds;
        }

        /// <summary>套卡的项目（疗程与次数、金额），见GetJiCiPackageDetailByPackageNo</summary>
        public DataTable GetJiCiPackageItems(string package_no, string stockNo)
        {
            // Requires the returned set to contain a table named Detail.
            DataTable dt = GetJiCiPackageDetailByPackageNo(package_no, stockNo).Tables["Detail"];
            // The table is taken out of its DataSet so it is returned on its own.
            dt.DataSet.Tables.Remove(dt);
            return dt;
        }

        /// <summary>门店可用的已审核转让方案（表Plans）</summary>
        public DataSet GetJiCiPackageTFPlanList(string branchNo)
        {
            DataTable dt = Query("SELECT package_planno, plan_name, branch_no FROM t_rm_vip_packageplan_master WHERE approve_flag = '1' " +
                "AND (ISNULL(branch_no, '') = '' OR ',' + branch_no + ',' LIKE '%,' + @branch + ',%') ORDER BY package_planno", P("@branch", branchNo ?? ""));
            dt.TableName = "Plans";
            var ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>这些计次办卡单（ids为单号，逗号分隔）的疗程在转让方案planNo中的次数与转让金额item_amount（表Details）</summary>
        public DataSet GetJiCiPackageDetailBy(string planNo, string ids, string stockNo)
        {
            var ps = new List<SqlParameter> { P("@plan", planNo) };
            // InList adds the id parameters to ps and returns their placeholder list. When that
            // list is empty, no query runs and an empty table with no columns is returned.
            string list = InList(ids, "p", ps);
            DataTable dt = list.Length == 0 ? new DataTable() : Query("SELECT s.sheet_no, d.package_planno, d.server_no, d.store_count, d.item_amount FROM t_rm_vip_stored s " +
                "JOIN t_rm_vip_packageplan_detail d ON d.server_no = s.server_no WHERE d.package_planno = @plan AND s.sheet_no IN (" + list + ") ORDER BY s.sheet_no", ps.ToArray());
            dt.TableName = "Details";
            var ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>套卡协议单生成的办卡单的疗程在各转让方案下的次数与金额（表Details）</summary>
        public DataSet GetJiCiPackageDetailBySheetNo(string sheetNo, string stockNo)
        {
            // Rows are matched to plans by server_no. The LEFT JOIN leaves plan_name NULL when a
            // plan has no master row. There is no approve_flag filter here, so every plan that
            // lists the service is included.
            DataTable dt = Query("SELECT s.sheet_no, d.package_planno, m.plan_name, d.server_no, d.store_count, d.item_amount FROM t_rm_vip_stored s " +
                "JOIN t_rm_vip_packageplan_detail d ON d.server_no = s.server_no LEFT JOIN t_rm_vip_packageplan_master m ON m.package_planno = d.package_planno " +
                "WHERE s.package_sheet = @sheet ORDER BY d.package_planno, s.sheet_no", P("@sheet", sheetNo));
            dt.TableName = "Details";
            var ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>删除未审核的套卡协议单，返回删除的行数</summary>
        public int DelJiCiPackageSheet(string sheetNo)
        {
            // ISNULL treats a NULL approve_flag as unapproved. An approved or unknown sheet is
            // left untouched, and the method returns 0.
            return Exec("DELETE FROM t_rm_vip_stored_package WHERE sheet_no = @sheet AND ISNULL(approve_flag, '0') = '0'", P("@sheet", sheetNo));
        }

        /// <summary>修改未审核的套卡协议单，返回修改的行数</summary>
        public int UpdateJiCiPackageSheet(t_rm_vip_stored_package mod)
        {
            // Uses the same unapproved-only guard as the delete. Null tel_no, cust_no, cust_name
            // and memo are stored as empty strings, while the other fields are passed exactly as
            // given.
            return Exec("UPDATE t_rm_vip_stored_package SET package_no = @package, card_id = @card, tel_no = @tel, cust_no = @custno, cust_name = @name, branch_no = @branch, " +
                "sheet_amt = @amt, oper_id = @oper, memo = @memo WHERE sheet_no = @sheet AND ISNULL(approve_flag, '0') = '0'",
                P("@package", mod.package_no), P("@card", mod.card_id), P("@tel", mod.tel_no ?? ""), P("@custno", mod.cust_no ?? ""), P("@name", mod.cust_name ?? ""),
                P("@branch", mod.branch_no), P("@amt", mod.sheet_amt), P("@oper", mod.oper_id), P("@memo", mod.memo ?? ""), P("@sheet", mod.sheet_no));
        }
    }
}
