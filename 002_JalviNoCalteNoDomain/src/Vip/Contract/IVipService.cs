/*
 * Declares the member-data service contract: an existence check and entity lookup by vipId, a card
 * query returned as a DataTable, and SendVipAcc, which returns an ExecuteResult.
 */
using System.Data;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Vip.Command;
using JalviNo.CalteNo.Entity;

namespace JalviNo.CalteNo.Domain.Vip.Contract
{
    /// <summary>
    /// 【会员】【会员资料】的服务
    /// </summary>
    public interface IVipService
    {
        bool IsExisits(string vipId);

        t_rm_vip_info GetSingleEntity(string vipId);

        DataTable GetSingleVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, string isVipOnly, bool ExistsAreaVipType);

        ExecuteResult SendVipAcc(VipSendAccCommand t);
    }
}
