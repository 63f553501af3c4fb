/*
 * Checks that each listed settings page's markup can build its class. The markup must inherit the
 * class and give every Control field declared by the class to a runat="server" tag with the same
 * id. A ScriptManager must sit inside a form in the page's host markup, which is its master when
 * it has one, whenever the page holds an UpdatePanel or its code calls ScriptManager.Register*.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using Xunit;

namespace JalviNo.Tests.Site
{
    /// <summary>
    /// Each joined settings page's markup names its class and holds every control its code uses, under the same id,
    /// and a ScriptManager for its UpdatePanels (what the host's parser needs to build the page) and for its code's ScriptManager.Register* calls.
    /// </summary>
    [Collection("Site")]
    public class SettingsMarkupTests
    {
        /// <summary>
        /// The text of every .cs file under the site root is read once and shared by all cases. A
        /// file counts for a page when it both declares a class of that page's name and calls
        /// ScriptManager.Register anywhere in it.
        /// </summary>
        private static readonly string[] Code = Directory.GetFiles(SiteHarness.SiteRoot, "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray();

        /// <summary>
        /// Paths are relative to SiteHarness.SiteRoot, so a page in a subfolder, such as
        /// ProCode/Adm/ProCode_Adm_About.aspx, is given with its folder.
        /// </summary>
        [Theory]
        [InlineData("ProCode_Adm_AppearanceSetting.aspx", typeof(ProCode_Adm_AppearanceSetting))]
        [InlineData("PrintSetting.aspx", typeof(ProCode_Adm_PrintSetting))]
        [InlineData("ProCode_Adm_AutoPosSetting.aspx", typeof(ProCode_Adm_AutoPosSetting))]
        [InlineData("SheetSetting.aspx", typeof(ProCode_Adm_SheetSetting))]
        [InlineData("StoredSetting.aspx", typeof(ProCode_Vip_StoredSetting))]
        [InlineData("ProCode_Pur_PurchaseSetting.aspx", typeof(ProCode_Pur_PurchaseSetting))]
        [InlineData("WholesaleSetting.aspx", typeof(ProCode_Wsm_WholesaleSetting))]
        [InlineData("ProCode_Stm_WareHouseSetting.aspx", typeof(ProCode_Stm_WareHouseSetting))]
        [InlineData("YZSystemSettingNew.aspx", typeof(ProCode_Weixin_YZSystemSettingNew))]
        [InlineData("PrivacySetting.aspx", typeof(JalviNo.CalteNo.Web.ProCode.Adm.PrivacySetting))]
        [InlineData("ProCode/Adm/ProCode_Adm_About.aspx", typeof(ProCode_Adm_About))]
        [InlineData("DeliverySetting.aspx", typeof(ProCode_DCM_DeliverySetting))]
        [InlineData("SaleSetting.aspx", typeof(ProCode_Rtm_SaleSetting))]
        [InlineData("ProCode_Bas_ItemSetting.aspx", typeof(ProCode_Bas_ItemSetting))]
        [InlineData("SystemSetting.aspx", typeof(ProCode_Adm_SystemSetting))]
        [InlineData("SeamlessQuerySet.aspx", typeof(JalviNo.CalteNo.Web.ProCode.Adm.SeamlessQuerySet))]
        [InlineData("OperatorStop.aspx", typeof(ProCode_Adm_OperatorStop))]
        [InlineData("BasItemImput.aspx", typeof(ProCode_Bas_BasItemImput))]
        [InlineData("BasItemPic.aspx", typeof(ProCode_Bas_BasItemPic))]
        [InlineData("UpdateZJM.aspx", typeof(ProCode_Bas_UpdateZJM))]
        [InlineData("ItemTaxNo.aspx", typeof(ProCode_Bas_ItemTaxNo))]
        [InlineData("ItemTaxNoInput.aspx", typeof(ProCode_Bas_ItemTaxNoInput))]
        [InlineData("NewItemDefault.aspx", typeof(ProCode_Bas_NewItemDefault))]
        [InlineData("WshopMultiUnit.aspx", typeof(ProCode_Bas_WshopMultiUnit))]
        [InlineData("ItemPrintSettings.aspx", typeof(ProCode_Bas_ItemPrintSettings))]
        [InlineData("Bas_ItemOut.aspx", typeof(ProCode_Bas_ItemOut))]
        [InlineData("Bas_ItemOutDis.aspx", typeof(ProCode_Bas_ItemOutDis))]
        [InlineData("ProCode_Bas_UpdateItemList.aspx", typeof(ProCode_Bas_UpdateItemList))]
        [InlineData("BasicMateria_ItemClass.aspx", typeof(ProCode_BasicMateria_ItemClass))]
        [InlineData("ProCode_Bas_ItemBrand.aspx", typeof(ProCode_Bas_ItemBrand))]
        [InlineData("FileOptimization.aspx", typeof(ProCode_Adm_FileOptimization))]
        [InlineData("BasItemImputApp.aspx", typeof(ProCode_Bas_BasItemImputApp))]
        [InlineData("BasItemListApp.aspx", typeof(ProCode_Bas_BasItemListApp))]
        [InlineData("BasItemList.aspx", typeof(ProCode_Bas_BasItemList))]
        [InlineData("ProCode_Bas_ItemElementSet.aspx", typeof(ProCode_Bas_ItemElementSet))]
        public void MarkupNamesTheClassAndEveryControlOfItsCode(string aspx, Type page)
        {
            string markup = File.ReadAllText(Path.Combine(SiteHarness.SiteRoot, aspx));
            Assert.Contains("Inherits=\"" + page.FullName + "\"", markup);
            // The id is matched case-insensitively. A server tag without an id yields "" from the
            // unmatched group and therefore satisfies no field.
            var ids = Regex.Matches(markup, @"<[^>]*\brunat=""server""[^>]*>", RegexOptions.IgnoreCase).Cast<Match>()
                .Select(m => Regex.Match(m.Value, @"\bid=""([^""]+)""", RegexOptions.IgnoreCase).Groups[1].Value).ToList();
            // DeclaredOnly keeps only the page class's own fields, public or not, so controls
            // inherited from a base page are not required in this markup.
            var controls = page.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .Where(f => typeof(Control).IsAssignableFrom(f.FieldType)).Select(f => f.Name).ToList();
            // An empty field list would make the Except check below pass trivially, so at least
            // one control is required.
            Assert.NotEmpty(controls);
            Assert.Empty(controls.Except(ids));
            // An UpdatePanel needs a ScriptManager in the page's form, or in its master's.
            Match master = Regex.Match(markup, @"MasterPageFile=""(~/)?([^""]+)""");
            // A master path starting with "~/" is taken from the site root, and any other path
            // from the page's own folder. When a master exists, only the master's markup is
            // searched, not the page's.
            string host = !master.Success ? markup : File.ReadAllText(Path.Combine(master.Groups[1].Success ? SiteHarness.SiteRoot
                : Path.GetDirectoryName(Path.Combine(SiteHarness.SiteRoot, aspx)), master.Groups[2].Value));
            // Singleline lets .* span lines, so the match needs a <form, then an
            // <asp:ScriptManager, then a closing </form> anywhere after it. Both following
            // assertions use this result.
            bool managed = Regex.IsMatch(host, @"<form\b.*<asp:ScriptManager\b.*</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // A page with no UpdatePanel passes this check whether or not it has a ScriptManager.
            Assert.True(markup.IndexOf("<asp:UpdatePanel", StringComparison.OrdinalIgnoreCase) < 0 || managed, aspx + ": UpdatePanel without a ScriptManager");
            // So does a page whose code registers its scripts through ScriptManager.Register*: without one they are not registered.
            Assert.True(managed || !Code.Any(c => Regex.IsMatch(c, @"\bclass\s+" + page.Name + @"\b") && Regex.IsMatch(c, @"\bScriptManager\.Register")),
                aspx + ": ScriptManager.Register* without a ScriptManager");
        }
    }
}
