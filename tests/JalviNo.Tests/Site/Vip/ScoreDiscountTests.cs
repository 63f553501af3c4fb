using System;
using System.Data;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// A points discount tier edited and a repeated tier refused through ScoreDiscountInput's own handlers.
    /// </summary>
    public class ScoreDiscountTests : SettingsPage
    {
        public ScoreDiscountTests()
        {
            CleanUp();
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_rm_vip_discount WHERE vip_type = 'V21D'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id = 'V21D'");
        }

        [Fact]
        public void ATierIsEditedUnderItsOldPointsAndARepeatedTierRefused()
        {
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name) VALUES ('V21D', N'V21折扣')");
            Exec("INSERT INTO t_rm_vip_discount (vip_type, acc_num, acc_disc) VALUES ('V21D', 100, 0.9)");
            var page = Open<ProCode_Vip_ScoreDiscountInput>("ScoreDiscountInput.aspx", null, "menuId=T5&type=2&type_id=V21D&acc_num=100");
            Assert.Equal(90m, decimal.Parse(C<TextBox>(page, "txtAccDisc").Text));
            Assert.False(C<DropDownList>(page, "ddlVipType").Enabled);

            C<TextBox>(page, "txtAccNum").Text = "200";
            C<TextBox>(page, "txtAccDisc").Text = "85";
            Click(page);
            DataRow row = Query("SELECT acc_num, acc_disc FROM t_rm_vip_discount WHERE vip_type = 'V21D'").Rows[0];
            Assert.Equal(new[] { 200m, 0.85m }, new[] { Convert.ToDecimal(row[0]), Convert.ToDecimal(row[1]) });

            Click(page, "btnInsert_Click");
            C<DropDownList>(page, "ddlVipType").SelectedValue = "V21D";
            C<TextBox>(page, "txtAccNum").Text = "200";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "已存在此会员积分折扣信息"));
            Assert.Equal(1, Query("SELECT vip_type FROM t_rm_vip_discount WHERE vip_type = 'V21D'").Rows.Count);
        }
    }
}
