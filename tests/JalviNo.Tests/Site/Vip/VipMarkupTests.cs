using System;
using Xunit;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Each member and stock-query page's markup names its class, holds every control its code uses under the same id,
    /// and wires only handlers that its class has (the check of the basic-data pages).
    /// </summary>
    [Collection("Site")]
    public class VipMarkupTests
    {
        [Theory]
        [InlineData("NewVipDefault.aspx", typeof(ProCode_Vip_NewVipDefault))]
        [InlineData("NewVipGiveAccSet.aspx", typeof(ProCode_Vip_NewVipGiveAccSet))]
        [InlineData("VipAcc2SavAmtRules.aspx", typeof(ProCode_Vip_VipAcc2SavAmtRules))]
        [InlineData("VipBatchScoreEncourageVal.aspx", typeof(ProCode_Vip_VipBatchScoreEncourageVal))]
        [InlineData("VipAccClear.aspx", typeof(ProCode_Vip_VipAccClear))]
        [InlineData("ProCode_Stm_RptBranchStockQuery.aspx", typeof(ProCode_Stm_RptBranchStockQuery))]
        [InlineData("ProCode_Stm_RptBranchStockSaleQuery.aspx", typeof(ProCode_Stm_RptBranchStockSaleQuery))]
        [InlineData("JCType.aspx", typeof(ProCode_Vip_JCType))]
        [InlineData("SaveCardSetting.aspx", typeof(ProCode_Vip_SaveCardSetting))]
        [InlineData("SavePaySetting.aspx", typeof(ProCode_Vip_SavePaySetting))]
        [InlineData("JCPlan.aspx", typeof(ProCode_Vip_JCPlan))]
        [InlineData("GiftCertificateSet.aspx", typeof(ProCode_Prc_GiftCertificateSet))]
        [InlineData("GiftCertClass.aspx", typeof(ProCode_Prc_GiftCertClass))]
        [InlineData("ScoreDiscountInput.aspx", typeof(ProCode_Vip_ScoreDiscountInput))]
        [InlineData("ProCode_Bas_VipInfoInput.aspx", typeof(ProCode_Bas_VipInfoInput))]
        public void MarkupNamesTheClassItsControlsAndHandlers(string aspx, Type page)
        {
            using (var check = new Basic.BasicMarkupTests())
            {
                check.MarkupNamesTheClassItsControlsAndHandlers(aspx, page);
            }
        }
    }
}
