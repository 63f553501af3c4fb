/*
 * Adds a member-card check for sheet validators, using the inherited repository for the query.
 */
using System.Linq;

namespace JalviNo.CalteNo.Domain.Core
{
    /// <summary>
    /// 会员单据验证基类，提供会员卡验证
    /// </summary>
    public abstract class BaseSheetValidator<TMaster, TDetail> : BaseBusinessValidator<TMaster, TDetail>
    {
        /// <summary>
        /// 会员卡须存在，且未停用（card_status 2）、未挂失（card_status 3）
        /// </summary>
        protected bool checkVipCard(string card_id, string oper_id, string branch_no, ref string err)
        {
            // A blank or whitespace card id fails before any query runs.
            if (string.IsNullOrWhiteSpace(card_id))
            {
                err = "会员卡号为空!";
                return false;
            }
            // Only card_no and card_status are fetched; once the card is found, the error message
            // uses card_no.
            var card = _rep.t_rm_vip_info.Where(v => v.card_id == card_id).Select(v => new { v.card_no, v.card_status }).FirstOrDefault();
            if (card == null)
            {
                err = string.Format("会员卡[{0}]不存在!", card_id.Trim());
                return false;
            }
            // Status "2" or "3" rejects the card; any other value, including null, passes.
            if (card.card_status == "2" || card.card_status == "3")
            {
                err = string.Format("会员卡[{0}]已停用或挂失!", card.card_no);
                return false;
            }
            return true;
        }
    }
}
