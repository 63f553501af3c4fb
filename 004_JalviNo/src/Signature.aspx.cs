/*
 * Manages the header and footer images printed on sheets, whose paths are kept in the system
 * values sheet_print_header and sheet_print_footer. Client script saves a path through the AjaxPro
 * method SaveLogoPath, and InitLogInfo points the page's imgHeader and imgFooter elements at the
 * stored paths. Each reset button deletes one value and reruns InitLogInfo.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.BLL;
using AjaxPro;

public partial class ProCode_Adm_Signature : BasePage
{
    EVMETOR.ISHOP4.BLL.SYSCustomerBll _objCusBll = new SYSCustomerBll();
     
    protected UpdatePanel UpdatePanel1;
    protected HtmlInputButton btnUpload1;
    protected Button btnHeaderReset;
    protected HtmlInputButton btnUpload2;
    protected Button btnFooterReset;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_Signature), this.Page);
            InitLogInfo();
        }  
        RegisterJs("SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
         
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        this.SaveCheck();
    }

    private bool SaveCheck()
    {
        return true;
    }

    public void InitLogInfo()
    {
        // Only a stored path produces a script. '~' becomes '../..', e.g. '~/upload/h.png' gives
        // '../../upload/h.png', and the result is JavaScript-encoded for the quoted literal.
        string path = PubClass.GetSystemValue("sheet_print_header", "");
        if (path != "")
        {
            RegisterJs2("sheet_print_header", "document.getElementById('imgHeader').src = '" + HttpUtility.JavaScriptStringEncode(path.Replace("~", "../..")) + "';", this.Page);
        }
        string path2 = PubClass.GetSystemValue("sheet_print_footer", "");
        if (path2 != "")
        {
            RegisterJs2("sheet_print_footer", "document.getElementById('imgFooter').src = '" + HttpUtility.JavaScriptStringEncode(path2.Replace("~", "../..")) + "';", this.Page);
        }
    }

    protected void btnHeaderReset_Click(object sender, EventArgs e)
    {
        PubClass.DeleteSystemValue("sheet_print_header");
        Alert("还原成功！", this.Page);
        InitLogInfo();
    }

    protected void btnFooterReset_Click(object sender, EventArgs e)
    {
        PubClass.DeleteSystemValue("sheet_print_footer");
        Alert("还原成功！", this.Page);
        InitLogInfo();
    }

    [AjaxPro.AjaxMethod]
    public void SaveLogoPath(string type,string absolutePath)
    {
        // Blank arguments, and any key other than the two image keys, are ignored. The type is
        // lower-cased first, so 'SHEET_PRINT_HEADER' is accepted.
        if (string.IsNullOrWhiteSpace(type)||string.IsNullOrWhiteSpace(absolutePath))
        {
            return;
        }
        string key = type.ToLower();
        if (key != "sheet_print_header" && key != "sheet_print_footer")
        {
            return;
        }
        this.PubClass.SetSystemValue(key, absolutePath); 
    }
}
