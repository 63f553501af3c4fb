/*
 * Checks whether a gift certificate may be granted: the card, the certificate code and the two
 * counts from args go to PosServiceBll, and its answer becomes errMsg.
 */
using System.Collections.Generic;
using EVMETOR.ISHOP4.WEBSERVICE;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// 赠券校验（args：card_id、sendCertCode、sendCertQty、sendCertCnt）：券须存在且不超过每人限领数，不通过时errMsg为原因
        /// </summary>
        public void ResidualGiftValidate(Dictionary<string, string> args, ref string errMsg)
        {
            // A missing key throws KeyNotFoundException, and int.Parse throws when sendCertQty or
            // sendCertCnt is not a whole number.
            errMsg = new PosServiceBll().ResidualGiftValidate(args["card_id"], args["sendCertCode"], int.Parse(args["sendCertQty"]), int.Parse(args["sendCertCnt"]));
        }
    }
}
