/*
 * Runs the shared markup check of BasicMarkupTests over each POS key, payment and commission page.
 * Each case pairs an .aspx file with the code-behind class it must name.
 */
using System;
using Xunit;

namespace JalviNo.Tests.Site.Pay
{
    /// <summary>Each POS key, payment and commission page has markup that names its class, holds its code's controls and wires only its handlers.</summary>
    public class PayMarkupTests : SettingsPage
    {
        [Theory]
        [InlineData("ProCode_Rtm_FuncKeySetting.aspx", typeof(ProCode_Rtm_FuncKeySetting))]
        [InlineData("ProCode_Rtm_GoodSaleSetting.aspx", typeof(ProCode_Rtm_GoodSaleSetting))]
        [InlineData("RegisteKLKLShop.aspx", typeof(ProCode_Rtm_RegisteKLKLShop))]
        [InlineData("BranchPaySetting.aspx", typeof(ProCode_Adm_BranchPaySetting))]
        [InlineData("OtherPaySetting.aspx", typeof(ProCode_Adm_OtherPaySetting))]
        [InlineData("EvmetorPaySetting.aspx", typeof(ProCode_Adm_EvmetorPaySetting))]
        [InlineData("DuductClsSet.aspx", typeof(ProCode_Rtm_DuductClsSet))]
        [InlineData("DuductClsInput.aspx", typeof(ProCode_Rtm_DuductClsInput))]
        [InlineData("DuductClsCopy.aspx", typeof(ProCode_Rtm_DuductClsCopy))]
        [InlineData("DuductBrandSet.aspx", typeof(ProCode_Rtm_DuductBrandSet))]
        [InlineData("DuductItemInput.aspx", typeof(ProCode_Rtm_DuductItemInput))]
        [InlineData("DuductItemCopy.aspx", typeof(ProCode_Rtm_DuductItemCopy))]
        [InlineData("ProCode_Rtm_PercentageSetting.aspx", typeof(ProCode_Rtm_PercentageSetting))]
        [InlineData("RebatePercentage.aspx", typeof(ProCode_Rtm_RebatePercentage))]
        public void MarkupNamesTheClassItsControlsAndHandlers(string aspx, Type page)
        {
            // A new BasicMarkupTests is created for each case and disposed at the end of the using
            // block, so its own set-up and clean-up run around the shared check.
            using (var basic = new Basic.BasicMarkupTests())
            {
                basic.MarkupNamesTheClassItsControlsAndHandlers(aspx, page);
            }
        }
    }
}
