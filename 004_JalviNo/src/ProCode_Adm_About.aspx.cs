/*
 * Fills read-only labels with product and licence details on the first load of the page. Page_Load
 * calls InitInfo only when the request is not a postback; InitInfo reads the version comment of
 * the POS executable, the database version from system values (switching to a separate version key
 * when upgrade management is on), and the licence fields held in BasePage.GVar.ArrLockUser. When
 * GVar.LockKey is blank it first fetches grant data through LockOper.GrantInfoSoftV2 and stores
 * the lock number and a tab-joined summary back into GVar, so later loads reuse them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using System.IO;
using System.Diagnostics;
using EVMETOR.ISHOP4.BLL;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.Common;

public class ProCode_Adm_About : BasePage
{
    /// <summary>
    /// InitInfo writes only some of these labels: all licence labels are skipped when ArrLockUser
    /// has fewer than seven entries, and lblSiteNumber is skipped when the application-mode count
    /// is zero.
    /// </summary>
    protected Label lblVersion;
    protected Label lblPOSVersion;
    protected Label lblPOSBuild;
    protected Label lblUser;
    protected Label lblSiteNumber;
    protected Label lblDogNumber;
    protected Label lblRegDate;
    protected Label lblCustom;
    protected Label lblArea;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            InitInfo();
        }
    }

    #region 基本信息
    protected void InitInfo()
    {
        //1.获取产品版本号
        var posFileInfo = new FileInfo(Server.MapPath(_dicPath + _posName));
        // The executable path is _dicPath plus _posName resolved through Server.MapPath; when no
        // file exists there, lblPOSVersion is left with its markup text.
        if (posFileInfo.Exists)
        {
            // The error text is set first and replaced only when the file's Comments field is
            // non-blank, so an executable without a comment shows the error message.
            lblPOSVersion.Text = "获取版本号出错!";
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Server.MapPath(_dicPath + _posName));
            // The displayed version is the trimmed Comments resource of the file, not its
            // FileVersion.
            if (SIString.TryStr(fileVersionInfo.Comments).Trim() != string.Empty)
            {
                lblPOSVersion.Text = SIString.TryStr(fileVersionInfo.Comments).Trim();
            }
        }

        //2.数据库实时版本号
        string dataBaseVersion = CommonBLL.GetSystemValue("DataBase_Version", "版本错误");
        var posUpgradeManageFunc = CommonBLL.GetSystemValue("pos_upgrade_manage_func", "0|0"); //PC端是否可以使用强制升级功能
        if (!string.IsNullOrEmpty(posUpgradeManageFunc))
        {
            // The flag counts as on when it is exactly "1" or contains '|' and begins with "1":
            // "1|0" switches to the gray key, while "0|1" and the default "0|0" keep
            // DataBase_Version.
            if (posUpgradeManageFunc.Equals("1") || (posUpgradeManageFunc.IndexOf("|") > -1 && posUpgradeManageFunc.StartsWith("1")))
            {
                //灰度发布使用的字段
                dataBaseVersion = CommonBLL.GetSystemValue("DataBase_Version_Gray", dataBaseVersion + "*");
            }
        }
        // With the flag on, the label shows the DataBase_Version_Gray value, read with the normal
        // version plus '*' as its second argument, for example "5.2*".
        lblVersion.Text = dataBaseVersion;

        //3.用户
        if (BasePage.GVar.ArrLockUser.Length >= 7)
        {
            // Licence fields are addressed by LockUser enum positions cast to int; the Length
            // check above must stay ahead of every such index.
            this.lblUser.Text = BasePage.GVar.ArrLockUser[(int)LockUser.Customer].ToString();

            // GrantInfoSoftV2 is called only while no lock key is cached in GVar; a successful
            // call fills LockKey, so later loads skip the call.
            if (BasePage.GVar.LockKey.Trim() == "")
            {
                string getGrantResultErrorMsgReason = "";
                LockOperResult<LockGrantResultData> grantResultV2 = null;
                int Result = LockOper.GrantInfoSoftV2(BasePage.GVar.OperId, BasePage.GVar.LoginBranchNo, "", ref grantResultV2, ref getGrantResultErrorMsgReason);
                // All three conditions must hold, a zero return value, a zero Code and non-null
                // Data; otherwise LockKey stays blank and lblDogNumber shows an empty string.
                if (Result == 0 && grantResultV2.Code == 0 && grantResultV2.Data != null)
                {
                    BasePage.GVar.LockKey = grantResultV2.Data.LockNo;
                    // Eight tab-separated fields in a fixed order with the sixth left empty, so
                    // this order and count define the layout of LockUserMessage.
                    BasePage.GVar.LockUserMessage = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}",
                        grantResultV2.Data.Customer, grantResultV2.Data.Agent, grantResultV2.Data.Area,
                        grantResultV2.Data.PurchaseDate, grantResultV2.Data.RegisterDate, "", grantResultV2.Data.ClientNumber,
                        grantResultV2.Data.BranchNumber);
                }
            }


            //站点数授权

            int sh = 0;
            int sk = 0;

            // TryParse leaves a count at 0 when the text does not parse, and a zero
            // ApplicationMode count skips the site label.
            int.TryParse(BasePage.GVar.ArrLockUser[(int)LockUser.ApplicationMode].ToString(), out sh);
            int.TryParse(BasePage.GVar.ArrLockUser[(int)LockUser.ClientNumber].ToString(), out sk);

            if (sh != 0)
            {
                // Headquarters sites are the total minus store sites: ApplicationMode 10 and
                // ClientNumber 4 show 6 for headquarters and 4 for stores.
                lblSiteNumber.Text = "总部" + (sh - sk) + "个点,门店" + sk + "个点";
            }

            //授权锁号(狗号)
            lblDogNumber.Text = BasePage.GVar.LockKey.Trim();

            //注册日
            lblRegDate.Text = BasePage.GVar.ArrLockUser[(int)LockUser.RegisterDate].ToString();

            //客户
            lblCustom.Text = BasePage.GVar.ArrLockUser[(int)LockUser.Agent].ToString();
            //授权信息中的客户：生产系统客户/业务客户
            if (!string.IsNullOrWhiteSpace(BasePage.GVar.ArrLockUser[(int)LockUser.Agent].ToString()))
            {
                // The Agent text is split on ']' and its second part shown: "[A]Shop" gives "[A"
                // and "Shop", so "Shop" is displayed; text without ']' keeps the full value set
                // above.
                var arrCustomer = BasePage.GVar.ArrLockUser[(int)LockUser.Agent].ToString().Split(']');
                if (arrCustomer != null && arrCustomer.Length > 1)
                {
                    this.lblCustom.Text = arrCustomer[1];
                }
            }

            //区域码
            lblArea.Text = BasePage.GVar.ArrLockUser[(int)LockUser.Area].ToString();
        }
    }

    /// <summary>
    /// Folder of the POS executable relative to this page, combined with _posName and resolved
    /// through Server.MapPath in InitInfo.
    /// </summary>
    private string _dicPath = "../../POS/POSUpdate4.0/";
    private string _posName = "JalviNo.CalteNo.Pos.exe";
    #endregion
}
