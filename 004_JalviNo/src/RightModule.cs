/*
 * Enforces login and per-menu button permissions on ASP.NET Page requests. Init subscribes to
 * PreRequestHandlerExecute, which attaches newPage_PreLoad to the page about to run. That handler
 * skips a fixed list of entry pages and refreshes a TimeOut cookie. It sends users lacking an
 * operator or branch in BasePage.GVar back to Login.aspx and, when LocalMac is "0", re-checks the
 * operator's online lock through LockOper. On first requests it reads the menuId query value,
 * fetches the operator's grant row and lets GetRight and SetButtonState disable or enable the
 * buttons tied to each grant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;

public class RightModule : IHttpModule
{
    #region IHttpModule 成员

    public void Dispose()
    {

    }

    public void Init(HttpApplication context)
    {
        // PreRequestHandlerExecute fires once the handler is chosen, so Context.Handler is already
        // the Page; the checks are deferred to PreLoad, after the page's control tree exists, so
        // the button lookups can find their controls.
        context.PreRequestHandlerExecute += new EventHandler(context_PreRequestHandlerExecute);
    }
    #endregion

    private void context_PreRequestHandlerExecute(object sender, EventArgs e)
    {
        HttpApplication app = sender as HttpApplication;
        // Handlers that are not a Page, such as .ashx or .asmx endpoints, get no check here.
        Page newPage = app.Context.Handler as Page;
        if (newPage != null)
        {
            newPage.PreLoad += new EventHandler(newPage_PreLoad);
        }
    }

    private void newPage_PreLoad(object sender, EventArgs e)
    {
        Page page = sender as Page;
        // FilePath is the virtual path without the query string; the phoneweb2 test below matches
        // that text anywhere in the path, case-insensitively, and lets the request through
        // unchecked.
        string path = page.Page.Request.FilePath;
        //一卡通
        if (path.ToLower().IndexOf("phoneweb2") >= 0)
        {
            return;
        }

        // From here only the last path segment is compared, so /app/sub/Login.aspx becomes
        // Login.aspx, and each listed entry page is exempted by a case-insensitive prefix match.
        path = path.Substring(path.LastIndexOf('/') + 1);

        if (path.ToLower().StartsWith("login.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("dclogin.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("adminlogin.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("operatorstop.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("mainframe.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("home.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("basitempic.aspx"))
        {
            return;
        }

        if (path.ToLower().StartsWith("lockinfo.aspx"))
        {
            return;
        }
        // The cookie gets the current server time on every request that reaches this point,
        // including ones about to be sent to the login page.
        HttpContext.Current.Response.Cookies["TimeOut"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        // The redirect is a registered script that sets window.top, so a page shown inside a frame
        // moves the whole window; the server-side page itself still finishes.
        if (BasePage.GVar == null || string.IsNullOrEmpty(BasePage.GVar.OperId)
                || string.IsNullOrEmpty(BasePage.GVar.LoginBranchNo))
        {
            BasePage.RegisterJs2("tologin", @"window.top.location.href='" + Settings.Path + @"/Login.aspx';", page);
            return;
        }
        // The online-lock refresh only runs for LocalMac "0" with a non-empty OperGuid; its
        // arguments are read from GlobalContext.Gvar, not BasePage.GVar.
        if (BasePage.GVar.LocalMac.Equals("0") && BasePage.GVar.OperGuid!="")
        {
            string msg = "";
            bool validateSuccess = true;
            JalviNo.CalteNo.Common.LockOperResult<JalviNo.CalteNo.Common.LockLoginResultData> errmsg = null;
            // A return code of 0 means the call completed and errmsg holds the lock service's
            // verdict; any other code fails validation with whatever msg the call produced.
            int code = JalviNo.CalteNo.Common.LockOper.OnlineRefreshSoftV2(JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.OperGuid, JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.OperId
                                , JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.LoginBranchNo, 0
                                , "", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.DynamicKey, "",out errmsg, out msg);
            if (code == 0)
            {
                if (errmsg.Code != JalviNo.CalteNo.Common.LockOperResultCode.Success)
                {
                    msg = errmsg.Message;
                    validateSuccess = false;
                }
                else
                {
                    //如果防止用户未登录成功直接访问后台，这里进行判断是否在线
                    if (errmsg.Data == null || errmsg.Data.IsOnline == false)
                    {
                        // Reached when the refresh succeeded but reports the operator offline or
                        // returns no data; a fresh LoginSoftV2 is then attempted with the
                        // WEBXKFWDBID system value.
                        bool loginSuccess = false;
                        JalviNo.CalteNo.Common.LockOperResult<JalviNo.CalteNo.Common.LockLoginResultData> loginerr = null; 
                        JalviNo.CalteNo.Domain.Admin.Contract.ISysSettingService systemSetService = new JalviNo.CalteNo.Domain.Admin.Implement.SysSettingService();
                        code = JalviNo.CalteNo.Common.LockOper.LoginSoftV2(JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.OperGuid,
                            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.OperId, JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.LoginBranchNo, 0
                                , "", systemSetService.GetSystemValByVarId("WEBXKFWDBID", "", false),
                                out loginerr, out msg);
                        // loginSuccess becomes true when LoginSoftV2 returns a nonzero code or a
                        // non-success result; only code 0 with Success leaves it false, and then
                        // the request carries on.
                        if (code != 0)
                        {
                            loginSuccess = true;
                        }
                        else if (loginerr.Code != JalviNo.CalteNo.Common.LockOperResultCode.Success)
                        {
                            msg = loginerr.Message;
                            loginSuccess = true;
                        }
                        if (loginSuccess)
                        {
                            // Abandon ends the session once this request completes.
                            HttpContext.Current.Session.Abandon();
                            validateSuccess = false;
                        }
                    }
                }
            }
            else
            {
                validateSuccess = false;
            }

            if (!validateSuccess)
            {
                // Every validation failure shows msg in an alert and then sends the top window to
                // Login.aspx.
                BasePage.RegisterJs2("tologin", @"alert('" + msg + "');window.top.location.href='" + Settings.Path + @"/Login.aspx';", page);
                return;
            }
        }

        // Postbacks skip everything below, so menu rights and button states are only applied when
        // a page is first requested.
        if (page.IsPostBack)
        {
            return;
        }

        if (IsFilterRightPage(path))
        {
            return;
        }
        string menuId = GetMenuId(page);
        // Operator 1001 passes whether or not a menuId is present; with one, GetRight enables
        // every mapped button for it.
        if (BasePage.GVar.OperId.Trim().Equals("1001"))
        {
            if (!string.IsNullOrEmpty(menuId))
            {
                GetRight(page, menuId);
            }
            return;
        }
        

        // Any other operator must arrive with a menuId; without one the no-right page is shown and
        // Response.End stops further processing.
        if (string.IsNullOrEmpty(menuId))
        {
            page.Response.Redirect("~/NORIGHTPAGE.HTM");
            page.Response.End();
            return;
        }

        GetRight(page, menuId);
    }

    /// <summary>
    /// Reads the comma-separated NoRightPage app setting and tests each entry as a case-insensitive
    /// prefix of the file name; for example "Report,Print" exempts ReportSale.aspx and print.aspx.
    /// An empty entry, such as one left by a trailing comma, matches every page.
    /// </summary>
    private bool IsFilterRightPage(string path)
    {
        string strPath = System.Configuration.ConfigurationManager.AppSettings["NoRightPage"];
        string[] paths = strPath.Split(',');
        foreach (string pagePath in paths)
        {
            if (path.ToLower().StartsWith(pagePath.ToLower()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For operators other than 1001, a missing grant row or a grant0 of "0" denies the page,
    /// except that menu 9999 carries on and the menus in the fixed list return without touching any
    /// button. After that, each row of GetRightButtons ties a GRANT_ID to a comma-separated list of
    /// button ids, and the matching grantN column decides their state.
    /// </summary>
    private void GetRight(Page currentPage, string menuId)
    {
        DataRow drGTGrant = BasePage.GetUserGrant(menuId);

        if (!BasePage.GVar.OperId.Trim().Equals("1001"))
        {
            if (drGTGrant == null || drGTGrant["grant0"].ToString() == "0")
            {
                if (menuId != "9999")
                {
                    if ("C201/C102/C105/6505/6508/6802".Split('/').Contains(menuId))
                    {
                        return;
                    }
                    else
                    {
                        currentPage.Response.Redirect(@"~/NoRightPage.htm");
                        currentPage.Response.End();
                        return;
                    }
                }
            }
        }

        // A null or empty button table leaves every button as the markup declared it.
        DataTable menuButton = EVMETOR.ISHOP4.BLL.CommonBLL.GetRightButtons(menuId);
        if (menuButton == null)
        {
            return;
        }

        if (menuButton.Rows.Count < 1)
        {
            return;
        }

        //设置权限
        foreach (DataRow drTemp in menuButton.Rows)
        {
            string grantId = drTemp["GRANT_ID"].ToString();
            string[] strs = drTemp["BUTTONS"].ToString().Split(',');
            if (BasePage.GVar.OperId.Trim().Equals("1001"))
            {
                SetButtonState("1", strs, currentPage);
                continue;
            }
            // Example: a row with GRANT_ID "3", BUTTONS "btnDel,btnBatch" and a grant3 of "0"
            // disables both buttons; grant ids not in this switch leave their buttons untouched.
            switch (grantId)
            {
                //修改权限
                case "1":
                    SetButtonState(drGTGrant["grant1"].ToString(), strs, currentPage);
                    break;

                //增加权限
                case "2":
                    SetButtonState(drGTGrant["grant2"].ToString(), strs, currentPage);
                    break;

                //删除权限
                case "3":
                    SetButtonState(drGTGrant["grant3"].ToString(), strs, currentPage);
                    break;

                //审核权限
                case "4":
                    SetButtonState(drGTGrant["grant4"].ToString(), strs, currentPage);
                    break;

                //打印报表权限
                case "5":
                    // The report right also covers the two export buttons, so they follow grant5
                    // even when BUTTONS does not list them.
                    List<string> strList = strs.ToList();
                    strList.Add("btnExportSheet");
                    strList.Add("btnExportExcel");
                    strs = strList.ToArray();
                    SetButtonState(drGTGrant["grant5"].ToString(), strs, currentPage);
                    break;

                //特殊权限
                case "6":
                    SetButtonState(drGTGrant["grant6"].ToString(), strs, currentPage);
                    break;

                //其他权限
                case "12":
                    SetButtonState(drGTGrant["grant12"].ToString(), strs, currentPage);
                    break;
            }
        }
    }

    /// <summary>
    /// A trimmed flag of "0" for an operator other than 1001 disables every listed id; any other
    /// flag enables them. Each id is first sought as a server Button anywhere in the tree, then as
    /// an HtmlButton via getHtmlControl; ids matching neither are ignored.
    /// </summary>
    private void SetButtonState(string flag, string[] strs, Page currentPage)
    {
        //隐藏按钮
        if (flag.Trim().Equals("0") && !BasePage.GVar.OperId.Trim().Equals("1001"))
        {
            //禁用相关的所有按钮
            foreach (string str in strs)
            {
                System.Web.UI.WebControls.Button btn = getControl(currentPage, str) as System.Web.UI.WebControls.Button;
                if (btn != null)
                {
                    // Click handlers are stored in the control's protected Events list under a
                    // private static key, so both are read by reflection and each attached handler
                    // is detached.
                    System.Reflection.PropertyInfo piEvents = typeof(System.Web.UI.WebControls.Button).GetProperty("Events", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    System.ComponentModel.EventHandlerList eventHandlerList = (System.ComponentModel.EventHandlerList)piEvents.GetValue(btn, null);
                    // Mono's Button keys its Click event by the static field ClickEvent (.NET: EventClick).
                    System.Reflection.FieldInfo fieldInfo = typeof(System.Web.UI.WebControls.Button).GetField("EventClick", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                        ?? typeof(System.Web.UI.WebControls.Button).GetField("ClickEvent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                    Delegate eventDelegate = eventHandlerList[fieldInfo.GetValue(null)];
                    if (eventDelegate != null)
                    {
                        foreach (Delegate handler in eventDelegate.GetInvocationList())
                        {
                            btn.Click -= handler as EventHandler;
                        }
                    }
                    // The replaced onclick and the disabled attribute make the browser show the
                    // permission alert and cancel the click, on top of Enabled being false.
                    btn.Attributes.Remove("onclick");
                    btn.Attributes.Add("onclick", " alert('你没有当前操作的权限！'); return false;");
                    btn.Enabled = false;
                    btn.Attributes.Add("disabled", "true");
                    continue;
                }
                else
                {
                    System.Web.UI.HtmlControls.HtmlButton Htmlbtn = getHtmlControl(currentPage, str) as System.Web.UI.HtmlControls.HtmlButton;
                    if (Htmlbtn != null)
                    {
                        Htmlbtn.Attributes.Remove("onclick");
                        Htmlbtn.Attributes.Add("onclick", " alert('你没有当前操作的权限！'); return false;");
                        Htmlbtn.Disabled = true;
                    }
                    continue;
                }
            }

            return;
        }

        foreach (string str in strs)
        {
            // Enabling only sets the enabled flags; handlers and onclick from the markup stay as
            // they are.
            System.Web.UI.WebControls.Button btnServerButton = getControl(currentPage, str) as System.Web.UI.WebControls.Button;
            if (btnServerButton != null)
            {
                btnServerButton.Enabled = true;
            }
            else
            {
                System.Web.UI.HtmlControls.HtmlButton Htmlbtn = getHtmlControl(currentPage, str) as System.Web.UI.HtmlControls.HtmlButton;

                if (Htmlbtn != null)
                {
                    Htmlbtn.Disabled = false;
                }
            }
        }
    }

    /// <summary>
    /// 取得页面对应功能号
    /// </summary>
    /// <returns>对用的功能号</returns>
    private string GetMenuId(Page currentPage)
    {
        string menuID = "";
        // A missing or empty menuId yields "", and QueryString lookups ignore key case, so MenuId
        // also matches.
        menuID = currentPage.Request.QueryString["menuId"];
        
        if (string.IsNullOrEmpty(menuID))
        {
            menuID = "";
        }

        return menuID;
    }

    /// <summary>
    /// Depth-first walk of Controls that, unlike FindControl, crosses naming containers. For each
    /// child in order, an exact, case-sensitive match on the child's own ID wins over a match among
    /// its descendants. The first hit is returned, or null.
    /// </summary>
    private System.Web.UI.Control getControl(Control contain, string targetId)
    {
        Control retunControl = null;//指向由外围迭代器遍历，回溯导致原始返回控件丢失的变量

        foreach (Control tmpCtrl in contain.Controls)
        {
            if (tmpCtrl.HasControls())
            {
                retunControl = getControl(tmpCtrl, targetId);
            }

            if (tmpCtrl.ID != null && tmpCtrl.ID.ToString().Trim().Length > 0 && tmpCtrl.ID.ToString().Equals(targetId)) return tmpCtrl;//返回最底层的递归控件

            if (retunControl != null) return retunControl;//底层控件没有返回，则层层向最顶层回溯，返回最顶层第一个非空控件
        }


        return null;
    }

    /// <summary>
    /// Tries the page, then its master, then the MPContent placeholder, and CPHSettingDetail only
    /// when MPContent is absent. Any exception, such as a page without a master or a found control
    /// that is not an HtmlControl, yields null.
    /// </summary>
    private System.Web.UI.HtmlControls.HtmlControl getHtmlControl(Page contain, string targetId)
    {
        System.Web.UI.HtmlControls.HtmlControl retunControl = null;

        object control = null;
        try
        {
            control = contain.FindControl(targetId);
            if (control == null)
            {
                control = contain.Master.FindControl(targetId);
                if (control == null)
                {
                    System.Web.UI.Control innerControl = contain.Master.FindControl("MPContent");
                    if (innerControl != null)
                    {
                        control = innerControl.FindControl(targetId);
                    }
                    else
                    {
                        innerControl = contain.Master.FindControl("CPHSettingDetail");
                        if (innerControl != null)
                        {
                            control = innerControl.FindControl(targetId);
                        }
                    }
                }
            }
            if (control != null)
            {
                retunControl = (System.Web.UI.HtmlControls.HtmlControl)control;
            }
        }
        catch
        {
            return null;
        }

        return retunControl;
    }
}
