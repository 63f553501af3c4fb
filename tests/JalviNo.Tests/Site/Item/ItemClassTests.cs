/*
 * Adds a top-level class through the class page's save handler, then calls its delete handler on a
 * parent that has a child, on the child, and on the parent again. Count returns how many
 * t_bd_item_cls rows have a given code. CleanUp removes I9 and I901 before and after the test.
 */
using System;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// Item classes (BasicMateria_ItemClass) through the page's own handlers.
    /// </summary>
    public class ItemClassTests : SettingsPage
    {
        // A top class has a two-letter code under the tree's root node, so the test's codes are I9 and I901.
        public ItemClassTests()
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
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno IN ('I9', 'I901')");
        }

        private static int Count(string clsNo)
        {
            return Query("SELECT * FROM t_bd_item_cls WHERE item_clsno = @c", P("@c", clsNo)).Rows.Count;
        }

        [Fact]
        public void AClassIsAddedAndKeptWhileItHasChildren()
        {
            var page = Open<ProCode_BasicMateria_ItemClass>("BasicMateria_ItemClass.aspx", null, "menuId=I19");
            // Lower-case i9 is typed and I9 is read back, so the save is expected to upper-case
            // the code.
            C<TextBox>(page, "txtClsNO").Text = "i9";
            C<TextBox>(page, "txtClsName").Text = "I19顶级";
            C<CheckBox>(page, "chkDisplay_flag").Checked = true;
            Click(page);
            var added = Query("SELECT item_clsname, display_flag FROM t_bd_item_cls WHERE item_clsno = 'I9'").Rows[0];
            // Name and display_flag are joined into one string; the flag is trimmed and must be 1,
            // from the ticked checkbox.
            Assert.Equal("I19顶级|1", added[0] + "|" + added[1].ToString().Trim());

            // The child is inserted directly with cls_parent I9, so the delete meets a class that
            // has children and reports 有子类别.
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('I901', N'I19子类', 'I9')");
            C<TextBox>(page, "hidClsNo").Text = "I9";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "有子类别"));
            Assert.Equal(1, Count("I9"));

            // Deleting the child first makes the second delete of I9 possible, so no row is left
            // for either code.
            C<TextBox>(page, "hidClsNo").Text = "I901";
            Click(page, "btnDelete_Click");
            C<TextBox>(page, "hidClsNo").Text = "I9";
            Click(page, "btnDelete_Click");
            Assert.Equal(0, Count("I901"));
            Assert.Equal(0, Count("I9"));
        }
    }
}
