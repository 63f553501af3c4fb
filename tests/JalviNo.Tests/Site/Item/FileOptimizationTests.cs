/*
 * Fills a supplier with a 73-character name and runs the file-optimization check with option rd3
 * ticked, then runs the fix handler and reads the name back from the database. The second test
 * seeds a supplier and a customer with sale_way F and ticks both rd3 and rd4. Every seeded row has
 * a supcust_no starting with I19, and CleanUp deletes those rows before and after each test, so
 * runs do not see each other's data.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The data check (ProCode_Adm_FileOptimization) through the page's own handlers.
    /// </summary>
    public class FileOptimizationTests : SettingsPage
    {
        public FileOptimizationTests()
        {
            // Cleans before the test as well, so rows left by an aborted run cannot change what
            // the check finds.
            CleanUp();
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_supcust_info WHERE supcust_no LIKE 'I19%'");
        }

        [Fact]
        public void ASupplierWithTooLongANameIsFoundAndItsNameCut()
        {
            // The name is I19 plus 70 copies of one character, 73 characters in all, which is long
            // enough for the check to report 异常数据 in lbSupper.
            Exec("INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, supcust_clsno) VALUES ('I19S1', @n, 'S', '01')", P("@n", "I19" + new string('供', 70)));
            var page = Open<ProCode_Adm_FileOptimization>("FileOptimization.aspx", null, "menuId=I19");
            C<CheckBox>(page, "rd3").Checked = true;
            Click(page, "btnCheck_Click");
            Assert.Contains("异常数据", C<Label>(page, "lbSupper").Text);

            // btnYH_Click is called with btnYH3 as the sender, matching the rd3 option ticked
            // above. The expected name is I19 plus 57 characters, so the page is expected to keep
            // the first 60 characters (3 + 57) and drop the other 13.
            SiteHarness.Call(page, "btnYH_Click", C<HtmlButton>(page, "btnYH3"), EventArgs.Empty);
            Assert.Equal("I19" + new string('供', 57), Query("SELECT sup_name FROM t_bd_supcust_info WHERE supcust_no = 'I19S1'").Rows[0][0]);
        }

        [Fact]
        public void AJointSupplierAndCustomerWithoutADiscountAreScannedToTheEnd()
        {
            Exec("INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, supcust_clsno, sale_way) VALUES ('I19S2', N'I19联营', 'S', '01', 'F'), ('I19C2', N'I19联营', 'C', '01', 'F')");
            var page = Open<ProCode_Adm_FileOptimization>("FileOptimization.aspx", null, "menuId=I19");
            C<CheckBox>(page, "rd3").Checked = true;
            C<CheckBox>(page, "rd4").Checked = true;
            Click(page, "btnCheck_Click");
            // Both labels start with 共, which shows that the scan reached its summary for
            // suppliers and for customers and did not stop at the seeded rows.
            Assert.StartsWith("共", C<Label>(page, "lbSupper").Text);
            Assert.StartsWith("共", C<Label>(page, "lbClient").Text);
        }
    }
}
