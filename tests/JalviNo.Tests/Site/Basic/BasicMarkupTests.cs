/*
 * Reads each listed page's .aspx file from the site folder and checks it against the page class,
 * using regular expressions over the markup and reflection over the class. A second test checks
 * that the BasicCode save button follows the grant1 value of its grant row.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace JalviNo.Tests.Site.Basic
{
    /// <summary>
    /// Each joined page's markup names its class, holds every control its code uses under the same id, and wires only
    /// handlers that its class has (what the host's parser needs to build the page).
    /// </summary>
    public class BasicMarkupTests : SettingsPage
    {
        [Theory]
        [InlineData("BasicCode.aspx", typeof(ProCode_Bas_BasicCode))]
        [InlineData("AccountingCode.aspx", typeof(ProCode_Bas_AccountingCode))]
        [InlineData("BranchArea.aspx", typeof(ProCode_Bas_BranchArea))]
        [InlineData("BranchWarehouse.aspx", typeof(ProCode_Bas_BranchWarehouse))]
        [InlineData("BranchZno.aspx", typeof(ProCode_Adm_BranchZfb))]
        [InlineData("Adm_Operator.aspx", typeof(ProCode_Adm_Operator))]
        [InlineData("OperatorLog.aspx", typeof(ProCode_Adm_OperatorLog))]
        [InlineData("SelectUsersForMac.aspx", typeof(ProCode_Adm_SelectUsersForMac))]
        [InlineData("ChangeFiles.aspx", typeof(ProCode_Adm_ChangeFiles))]
        [InlineData("Signature.aspx", typeof(ProCode_Adm_Signature))]
        [InlineData("RdlcDoc/ReportShow.aspx", typeof(RdlcDoc_ReportShow))]
        [InlineData("ProCode_Rtm_GZCustomerDetail.aspx", typeof(ProCode_Rtm_GZCustomerDetail))]
        [InlineData("BusinessNavigation.aspx", typeof(ProCode_Adm_BusinessNavigation))]
        [InlineData("AddPurEfficientInquiry.aspx", typeof(ProCode_Pur_Supplier))]
        [InlineData("ProCode_Wsm_Customer.aspx", typeof(ProCode_Wsm_Customer))]
        [InlineData("ProCode_Pur_SupcustArea.aspx", typeof(ProCode_Pur_SupcustArea))]
        public void MarkupNamesTheClassItsControlsAndHandlers(string aspx, Type page)
        {
            string markup = File.ReadAllText(Path.Combine(SiteHarness.SiteRoot, aspx));
            Assert.Contains("Inherits=\"" + page.FullName + "\"", markup);
            // Collects the id of every tag that carries runat="server". A tag without an id yields
            // an empty string, which does no harm because only fields missing from this list fail.
            var ids = Regex.Matches(markup, @"<[^>]*\brunat=""server""[^>]*>", RegexOptions.IgnoreCase).Cast<Match>()
                .Select(m => Regex.Match(m.Value, @"\bid=""([^""]+)""", RegexOptions.IgnoreCase).Groups[1].Value).ToList();
            // DeclaredOnly limits the check to control fields that the page class itself declares,
            // leaving out those of base classes.
            var controls = page.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .Where(f => typeof(Control).IsAssignableFrom(f.FieldType)).Select(f => f.Name).ToList();
            // Markup controls without a field pass; only fields with no matching markup id fail.
            Assert.Empty(controls.Except(ids));
            // Every On…="name" attribute, such as OnClick, is read as a handler name. The lookup
            // also finds non-public and inherited methods.
            var handlers = Regex.Matches(markup, @"\bOn\w+=""(\w+)""", RegexOptions.IgnoreCase).Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.All(handlers, h => Assert.NotNull(page.GetMethod(h, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)));
        }

        [Fact]
        public void AGrantRowWithGrant1ZeroLeavesTheCodeSaveDisabled()
        {
            // grant1 '0' leaves the save button disabled, and '1' enables it.
            Assert.False(ClickAfterRights<ProCode_Bas_BasicCode>("BasicCode.aspx", "0").Enabled);
            Assert.True(ClickAfterRights<ProCode_Bas_BasicCode>("BasicCode.aspx", "1").Enabled);
        }
    }
}
