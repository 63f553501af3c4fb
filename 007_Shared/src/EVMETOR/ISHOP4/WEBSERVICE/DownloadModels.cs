/*
 * Serializable records for till downloads and uploads: per-branch counts of items, barcodes,
 * prices and members plus an item timestamp string, and a header naming a branch and a till.
 */
using System;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 门店下载数据的校验值：收款机下载后与本地数据比对条数和最后时间戳
    /// </summary>
    [Serializable]
    public class t_sys_chk_value
    {
        public string branch_no { get; set; }
        /// <summary>商品条数</summary>
        public int item_num { get; set; }
        /// <summary>条码条数</summary>
        public int barcode_num { get; set; }
        /// <summary>门店价格条数</summary>
        public int price_num { get; set; }
        /// <summary>会员条数</summary>
        public int vip_num { get; set; }
        /// <summary>商品最后修改时间戳</summary>
        public string item_ts { get; set; }
    }

    /// <summary>
    /// 上传凭证（门店、收款机）
    /// </summary>
    [Serializable]
    public class CredentialSoapHeader
    {
        /// <summary>
        /// Both values are plain strings, and this class does not validate them.
        /// </summary>
        public string BranchNo { get; set; }
        public string PosId { get; set; }
    }
}
