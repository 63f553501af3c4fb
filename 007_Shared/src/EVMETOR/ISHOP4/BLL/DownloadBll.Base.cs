/*
 * Builds the zip packages that POS terminals download, with one public method for each kind of
 * data. Each method picks its tables, an optional extra branch filter and an optional time bound,
 * gets the rows through Rows or Sql, and hands them to Pack with a name from ZipName, returning
 * Pack's result. Incremental methods turn minFlowId (through Since) or the oldTS and targetTS pair
 * (through TsToDate) into that bound. Passing null as the bound means no time filter.
 */
using System;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 下载：商品、条码、品类、组合、匹配、厨房打印、编码、系统参数、POS机、收银员、门店、付款方式
    /// </summary>
    public partial class DownloadBll
    {
        /// <summary>
        /// Limits rows to the requested branch only.
        /// </summary>
        private const string OfBranch = "branch_no = @branch";
        /// <summary>
        /// Also keeps rows whose branch_no is NULL or empty, which apply to all branches; e.g. for
        /// branch "02" it keeps rows for '' and "02" but not "03".
        /// </summary>
        private const string OfBranchOrAll = "(ISNULL(branch_no, '') = '' OR branch_no = @branch)";

        /// <summary>
        /// A full download gives null, meaning no time filter; otherwise minFlowId is converted by
        /// TsToDate into the starting point.
        /// </summary>
        private static DateTime? Since(bool isGetAll, long minFlowId)
        {
            return isGetAll ? null : TsToDate(minFlowId);
        }

        /// <summary>
        /// 下载商品基础资料压缩包；全部下载的包名为"门店_item.zip"（GetMonDataZipInfo取的就是它）
        /// </summary>
        public string GetItemInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            DateTime? from = Since(isGetAll, minFlowId);
            // A full download is named branchNo + "_item.zip", e.g. "0001_item.zip", with no POS
            // id. An incremental one is named through ZipName with "item_" followed by minFlowId.
            string zipName = from.HasValue ? ZipName(branchNo, posId, "item_" + minFlowId) : branchNo + "_item.zip";
            return Pack(fileFold, zipName, null, Rows("t_bd_item_info", null, branchNo, from));
        }

        /// <summary>
        /// 下载商品资料信息压缩包（oldTS之后到targetTS改过的商品）
        /// </summary>
        public string GetItemInfo_New(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // oldTS gives the start of the range and targetTS its end; the zip is named after
            // targetTS.
            return Pack(fileFold, ZipName(branchNo, posId, "item_" + targetTS), deleteZipFileName,
                Rows("t_bd_item_info", null, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载条码压缩包
        /// </summary>
        public string GetItemBarCode(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "barcode"), null, Rows("t_bd_item_barcode", null, branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载商品品类压缩包（品类与品牌）
        /// </summary>
        public string GetItemCls(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Categories and brands go into one package, both passed with a null date, so isGetAll
            // and minFlowId do not change the result.
            return Pack(fileFold, ZipName(branchNo, posId, "itemcls"), null,
                Rows("t_bd_item_cls", null, branchNo, null), Rows("t_bd_item_brand", null, branchNo, null));
        }

        /// <summary>
        /// 下载组合商品压缩包
        /// </summary>
        public string GetItemComb(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "itemcomb"), null, Rows("t_bd_item_comb", null, branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载商品成分（组成）压缩包
        /// </summary>
        public string GetItemElement(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "itemelement"), null, Rows("t_bd_item_element", null, branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载商品编码匹配信息压缩包
        /// </summary>
        public string GetItemMatchInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Match rows for this branch plus the shared rows.
            return Pack(fileFold, ZipName(branchNo, posId, "itemmatch"), null, Rows("t_bd_item_match", OfBranchOrAll, branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载商品厨房打印压缩包
        /// </summary>
        public string GetZipItemKitchenPrintInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Kitchen-print rows are limited to this branch alone, with no shared rows.
            return Pack(fileFold, ZipName(branchNo, posId, "kitchenprint"), null, Rows("t_bd_item_kitchen_print", OfBranch, branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载基础数据编码表：付款方式、字典表、键盘布局（功能键与商品键）
        /// </summary>
        public string GetBaseCode(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Four tables share one package. Payment methods and base codes go in with no branch
            // fragment, function keys for this branch or shared, and PLU keys for this branch
            // only; none of them has a time bound.
            return Pack(fileFold, ZipName(branchNo, posId, "basecode"), null,
                Rows("t_bd_payment_info", null, branchNo, null),
                Rows("t_bd_base_code", null, branchNo, null),
                Rows("t_rm_function", OfBranchOrAll, branchNo, null),
                Rows("t_sys_plukey", OfBranch, branchNo, null));
        }

        /// <summary>
        /// 下载系统参数压缩包
        /// </summary>
        public string GetSysParam(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Same table and null date as GetPosSysSettingValue, under a fixed "sysparam" name.
            return Pack(fileFold, ZipName(branchNo, posId, "sysparam"), null, Rows("t_sys_system", null, branchNo, null));
        }

        /// <summary>
        /// 下载门店的POS机压缩包
        /// </summary>
        public string GetPosInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Only this branch's POS terminals, with no time bound.
            return Pack(fileFold, ZipName(branchNo, posId, "pos"), null, Rows("t_sys_pos_status", OfBranch, branchNo, null));
        }

        /// <summary>
        /// 下载门店的收银员压缩包
        /// </summary>
        public string GetCashierInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Only operators of this branch, with no time bound.
            return Pack(fileFold, ZipName(branchNo, posId, "cashier"), null, Rows("t_sys_operator", OfBranch, branchNo, null));
        }

        /// <summary>
        /// 下载门店压缩包（全部门店）
        /// </summary>
        public string GetBranchInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // No branch fragment and no date are passed.
            return Pack(fileFold, ZipName(branchNo, posId, "branch"), null, Rows("t_bd_branch_info", null, branchNo, null));
        }

        /// <summary>
        /// 下载付款方式压缩包
        /// </summary>
        public string GetPayMentInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "payment"), null, Rows("t_bd_payment_info", null, branchNo, null));
        }

        /// <summary>
        /// 下载门店库存压缩包
        /// </summary>
        public string GetBarcodeStock(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // This branch's stock rows, packed without a time bound on every call.
            return Pack(fileFold, ZipName(branchNo, posId, "stock"), null, Rows("t_im_branch_stock", OfBranch, branchNo, null));
        }

        /// <summary>
        /// 下载操作员数据授权压缩包
        /// </summary>
        public string GetOper_Data_Grant(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // Grants are picked by a join with t_sys_operator, which keeps those of operators
            // belonging to the branch.
            return Pack(fileFold, ZipName(branchNo, posId, "opergrant"), deleteZipFileName,
                Sql("t_sys_oper_grant", "SELECT g.* FROM t_sys_oper_grant g JOIN t_sys_operator o ON o.oper_id = g.oper_id WHERE o.branch_no = @branch",
                    DAL.DBHelper.Param("@branch", branchNo)));
        }

        /// <summary>
        /// 下载会员客户信息压缩包（往来单位中的客户）
        /// </summary>
        public string GetCM_Data_New(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // The extra filter keeps only rows flagged C, the customers; no date is passed.
            return Pack(fileFold, ZipName(branchNo, posId, "cm"), deleteZipFileName, Rows("t_bd_supcust_info", "supcust_flag = 'C'", branchNo, null));
        }
    }
}
