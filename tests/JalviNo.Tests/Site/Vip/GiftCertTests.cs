using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Gift certificate settings listed under their class tree and deleted through GiftCertificateSet's own handlers.
    /// </summary>
    public class GiftCertTests : SettingsPage
    {
        public GiftCertTests()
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
            Exec("DELETE FROM t_rm_gift_cert WHERE cert_no LIKE 'V21%'");
            Exec("DELETE FROM t_rm_gift_cert_set WHERE cert_code LIKE 'V21%'");
            Exec("DELETE FROM t_rm_gift_cert_cls WHERE cert_clsno LIKE 'V21%'");
        }

        [Fact]
        public void ASettingIsListedAndNotDeletedOnceCertificatesAreIssued()
        {
            Exec("INSERT INTO t_rm_gift_cert_cls (cert_clsno, cert_clsname, cert_parent) VALUES ('V21C', N'V21券', ''), ('V21C01', N'V21代金', 'V21C')");
            Exec("INSERT INTO t_rm_gift_cert_set (cert_code, cert_clsno, send_status, memo, oper_date) VALUES ('V21G1', 'V21C01', '1', N'V21', GETDATE()), ('V21G2', 'V21C01', '0', N'V21', GETDATE())");
            Exec("INSERT INTO t_rm_gift_cert (cert_no, cert_code) VALUES ('V21N1', 'V21G1')");

            var page = Open<ProCode_Prc_GiftCertificateSet>("GiftCertificateSet.aspx");
            TreeNode cls = C<TreeView>(page, "TVItemType").Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "V21C");
            Assert.Equal("[V21C01]V21代金", cls.ChildNodes[0].Text);

            C<TextBox>(page, "txtCertCode").Text = "V21G";
            C<DropDownList>(page, "ddlSendStatus").Items.Add(new ListItem("0", "0"));
            C<DropDownList>(page, "ddlSendStatus").SelectedValue = "0";
            Click(page, "btnQuery_Click");
            Assert.Equal(new[] { "V21G2" }, C<EVMETOR.WebControl.GridViewEx>(page, "gvList").DtSource.Rows.Cast<DataRow>().Select(r => r["cert_code"].ToString()));

            C<TextBox>(page, "hidGiftNo").Text = "V21G1";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "已经存在发放的礼券，不能删除"));
            C<TextBox>(page, "hidGiftNo").Text = "V21G2";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Equal(new[] { "V21G1" }, Query("SELECT cert_code FROM t_rm_gift_cert_set WHERE cert_code LIKE 'V21%'").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }
    }
}
