using System;

namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// POS查询会员的条件（空的条件不参与查询）
    /// </summary>
    [Serializable]
    public class VipQueryRequest
    {
        /// <summary>卡面号</summary>
        public string card_no { get; set; }
        /// <summary>手机号</summary>
        public string mobile { get; set; }
        /// <summary>会员姓名（模糊）</summary>
        public string vip_name { get; set; }
    }
}
