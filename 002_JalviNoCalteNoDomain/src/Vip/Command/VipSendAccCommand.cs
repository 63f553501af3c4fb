/*
 * Carries the input for granting points to a member card as plain settable properties, with no
 * validation of its own.
 */
using System;

namespace JalviNo.CalteNo.Domain.Vip.Command
{
    /// <summary>
    /// 赠送会员积分
    /// </summary>
    public class VipSendAccCommand
    {
        public string CardId { get; set; }
        public string BranchNo { get; set; }
        public decimal SendAcc { get; set; }
        public string OperId { get; set; }
        public string FlowNo { get; set; }
        public DateTime SendTime { get; set; }
        public string Memo { get; set; }
    }
}
