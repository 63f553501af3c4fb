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
        /// <summary>
        /// Cleaning up before the inserts too means rows left by an interrupted run cannot clash
        /// with this run's keys.
        /// </summary>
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
            // Issued certificates go before their settings and settings before their classes, the
            // reverse of the order in which they are inserted.
            Exec("DELETE FROM t_rm_gift_cert WHERE cert_no LIKE 'V21%'");
            Exec("DELETE FROM t_rm_gift_cert_set WHERE cert_code LIKE 'V21%'");
            // 'V2' is named on its own because the second test's parent class does not match
            // 'V21%'.
            Exec("DELETE FROM t_rm_gift_cert_cls WHERE cert_clsno LIKE 'V21%' OR cert_clsno = 'V2'");
        }

        [Fact]
        public void ASettingIsListedAndNotDeletedOnceCertificatesAreIssued()
        {
            Exec("INSERT INTO t_rm_gift_cert_cls (cert_clsno, cert_clsname, cert_parent) VALUES ('V21C', N'V21券', ''), ('V21C01', N'V21代金', 'V21C')");
            // V21G1 gets an issued certificate below and send status '1', so it can be neither
            // deleted nor found by the status-'0' query; V21G2 has neither.
            Exec("INSERT INTO t_rm_gift_cert_set (cert_code, cert_clsno, send_status, memo, oper_date) VALUES ('V21G1', 'V21C01', '1', N'V21', GETDATE()), ('V21G2', 'V21C01', '0', N'V21', GETDATE())");
            Exec("INSERT INTO t_rm_gift_cert (cert_no, cert_code) VALUES ('V21N1', 'V21G1')");

            var page = Open<ProCode_Prc_GiftCertificateSet>("GiftCertificateSet.aspx");
            // Nodes[0] is the root; classes hang under it, and a child's text reads
            // "[number]name".
            TreeNode cls = C<TreeView>(page, "TVItemType").Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "V21C");
            Assert.Equal("[V21C01]V21代金", cls.ChildNodes[0].Text);

            C<TextBox>(page, "txtCertCode").Text = "V21G";
            // The item is added so that the value selected next exists among the list's items.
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
            // Only the refused setting is left.
            Assert.Equal(new[] { "V21G1" }, Query("SELECT cert_code FROM t_rm_gift_cert_set WHERE cert_code LIKE 'V21%'").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void AClassIsAddedUnderItsParentRefusedTwiceByNameAndDeletedWhenUnused()
        {
            Exec("INSERT INTO t_rm_gift_cert_cls (cert_clsno, cert_clsname, cert_parent) VALUES ('V2', N'V21券', '')");
            var page = Open<ProCode_Prc_GiftCertClass>("GiftCertClass.aspx");
            TreeView tree = C<TreeView>(page, "TVItemType");
            // Selecting V2 before Insert makes it the parent that the new class is saved under.
            tree.Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "V2").Select();
            Click(page, "btnInsert_Click");
            Assert.Equal("V2", C<Label>(page, "lbItemCls").Text);
            // The number typed is appended to the parent's, so "V2" + "1X" is stored as "V21X".
            C<TextBox>(page, "txtClsNO").Text = "1X";
            C<TextBox>(page, "txtClsName").Text = "V21代金";
            C<TextBox>(page, "txtCompRate").Text = "0.5";
            Click(page, "btnSave_Click");
            DataRow row = Query("SELECT cert_parent, display_flag, comp_rate FROM t_rm_gift_cert_cls WHERE cert_clsno = 'V21X'").Rows[0];
            Assert.Equal(new object[] { "V2", "1", 0.5m }, new object[] { row[0].ToString(), row[1].ToString(), Convert.ToDecimal(row[2]) });

            // Clearing hidClsNo makes the save an insert rather than an edit; the number differs
            // but the name repeats, so it is refused.
            C<TextBox>(page, "hidClsNo").Text = "";
            C<TextBox>(page, "txtClsNO").Text = "1Y";
            C<TextBox>(page, "txtClsName").Text = "V21代金";
            Click(page, "btnSave_Click");
            Assert.True(SiteHarness.ScriptContains(page, "类别名称重复"));

            // V2 still has V21X under it, so only V21X can be deleted.
            C<TextBox>(page, "hidClsNo").Text = "V2";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "有子类别"));
            C<TextBox>(page, "hidClsNo").Text = "V21X";
            Click(page, "btnDelete_Click");
            Assert.Equal(0, Query("SELECT cert_clsno FROM t_rm_gift_cert_cls WHERE cert_clsno = 'V21X'").Rows.Count);
        }
    }
}
