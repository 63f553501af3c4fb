/*
 * Builds the member-related download packs: member records, the mom-and-baby extension, member
 * types with their discounts, Plus member records and prices, member settings, stored-value
 * payment setup and service fees. Each method is one or two Rows queries passed to Pack. The
 * methods taking oldTS and targetTS pack the window (oldTS, targetTS]. They put targetTS into the
 * pack name and remove the previous pack named in deleteZipFileName. Tables queried with a null
 * condition get no branch filter, so there branchNo only names the pack.
 */
namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 下载：会员、会员类型、妈咪宝贝拓展信息、会员加强版(Plus)、会员设置、储值付款方式、服务费
    /// </summary>
    public partial class DownloadBll
    {
        /// <summary>
        /// 下载会员压缩包
        /// </summary>
        public string GetVipInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "vip"), null, Rows("t_rm_vip_info", null, branchNo, Since(isGetAll, minFlowId)));
        }

        /// <summary>
        /// 下载会员资料压缩包（oldTS之后到targetTS改过的会员）
        /// </summary>
        public string GetVipInfo_New(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // An empty or unreadable oldTS removes the lower bound, so every member changed up to
            // targetTS is packed. The lower bound is exclusive and the upper inclusive. Passing
            // one call's targetTS as the next call's oldTS therefore leaves no gap and no overlap.
            return Pack(fileFold, ZipName(branchNo, posId, "vip_" + targetTS), deleteZipFileName,
                Rows("t_rm_vip_info", null, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载会员拓展信息（妈咪宝贝）压缩包
        /// </summary>
        public string GetVipInfoSpecMombaby_New(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // Same window and naming as the member records, on the mom-and-baby extension table.
            return Pack(fileFold, ZipName(branchNo, posId, "mombaby_" + targetTS), deleteZipFileName,
                Rows("t_rm_vip_info_spec_mombaby", null, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载会员类型压缩包（类型与累计折扣）
        /// </summary>
        public string GetVipTypeInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            // Both tables are packed whole on every call, with no time bound, as two XML files in
            // one pack.
            return Pack(fileFold, ZipName(branchNo, posId, "viptype"), null,
                Rows("t_rm_vip_type", null, branchNo, null), Rows("t_rm_vip_discount", null, branchNo, null));
        }

        /// <summary>
        /// 下载会员加强版（会员资料信息）压缩包
        /// </summary>
        public string GetVipPlusIno(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "vipplus_" + targetTS), deleteZipFileName,
                Rows("t_rm_vip_plus_info", null, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载会员加强版商品价格压缩包
        /// </summary>
        public string GetVipPlusItemInfo(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // Unlike the member records, these rows also pass through the branch condition
            // OfBranchOrAll with this branchNo.
            return Pack(fileFold, ZipName(branchNo, posId, "vipplusprice_" + targetTS), deleteZipFileName,
                Rows("t_rm_vip_plus_price", OfBranchOrAll, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载会员设置压缩包
        /// </summary>
        public string GetVipSetup(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "vipsetup_" + targetTS), deleteZipFileName,
                Rows("t_rm_vip_setup", null, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载会员储值付款方式压缩包
        /// </summary>
        public string GetVipSavePaySet(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "vipsavepay_" + targetTS), deleteZipFileName,
                Rows("t_rm_vip_savepay_set", OfBranchOrAll, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }

        /// <summary>
        /// 下载服务费设置压缩包
        /// </summary>
        public string GetDataServiceFee(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "servicefee_" + targetTS), deleteZipFileName,
                Rows("t_rm_service_fee", OfBranchOrAll, branchNo, TsToDate(oldTS), TsToDate(targetTS)));
        }
    }
}
