/*
 * Renders the business navigation for the menu given by the menuId and tradeType query values.
 * LoadPageData reads the matching entry from ~/Xml/navigation.xml through NavigationBll and writes
 * its decoded HTML into literContent. It also puts the ids of the menus the current operator can
 * reach into hidMenu as a '|'-joined list. For menuId C000 it additionally records in hidIsShowRpt
 * which of three report menus have no report code.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections.Generic;

using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.BLL.Adm;
using EVMETOR.ISHOP4.MODEL.Adm;

public partial class ProCode_Adm_BusinessNavigation : BasePage
{
    private SYSMenuBll _objMenu = new SYSMenuBll();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.Page.IsPostBack)
        {
            LoadPageData();
        }
    }

    private void LoadPageData()
    {
        string menuId = this.Page.Request.QueryString["menuId"];
        string tradeType = Request.QueryString["tradeType"];
        // If either value is missing, the page shows a plain message and sets nothing else.
        if (string.IsNullOrEmpty(menuId) || string.IsNullOrEmpty(tradeType))
        {
            this.literContent.Text = "没有业务导航";
            return;
        }
        string path = Server.MapPath("~/Xml/navigation.xml");
        try
        {
            // Only the part of tradeType after its first six characters goes to GetNavigation. For
            // example, "ABCDEF12" passes "12", and any value of six characters or fewer passes "".
            Navigation curNavigation = new NavigationBll().GetNavigation(menuId, path, tradeType.Length > 6 ? tradeType.Substring(6) : "");
            if (null == curNavigation)
            {
                this.literContent.Text = "<div class=\"adbasic nav_none\">呜呜，此菜单没有业务导航！！！</div>";
                return;
            }
            string trdType = GVar.TradeType.Trim();
            string strMenuId = "";
            // Submenus are looked up under the first character of menuId ("C" for "C000") using
            // the unmodified trade type.
            IList<t_sys_menu_sub> menuSubList = _objMenu.GetSubMenu(GVar.OperId, trdType, menuId.Substring(0, 1));
            if (null != menuSubList && menuSubList.Count > 0)
            {
                // Branch "0000" with an area operator switches to trade type "99", but only for
                // the module menu lookups below.
                if (GVar.LoginBranchNo.Trim() == "0000" && (GVar.IsAreaOper ) )
                {
                    trdType = "99";
                }
                //获取菜单
                foreach (t_sys_menu_sub subVo in menuSubList)
                {
                    IList<t_sys_menu> menulist = _objMenu.GetModuMenu(GVar.OperId, trdType, subVo.sub_id);
                    if (null != menulist)
                    {
                        foreach (t_sys_menu menu in menulist)
                        {
                            strMenuId = strMenuId + menu.menu_id + "|";
                        }
                    }
                }
            }

            // For example, menus M1 and M2 give "M1|M2"; when no menus are found, hidMenu is
            // empty.
            this.hidMenu.Value = strMenuId.TrimEnd('|');

            this.literContent.Text = Server.HtmlDecode(curNavigation.Content);

            //销售菜单执行销售日志判断
            if (menuId == "C000")
            {
                string strMenuIdList = "'C301','C302','C303'";
                string strmessage = "进销存日报表|周结|进销存周报表";
                string strResult = "";
                string[] strTextList = strmessage.Split('|');

                DataTable dt = new NavigationBll().GetRptCode(strMenuIdList);
                if (dt.Rows.Count > 0)
                {
                    // strMenuIdList and strTextList are matched by index, so the i-th label
                    // belongs to the i-th id, and each id missing from the GetRptCode result adds
                    // its label. For example, if only C301 comes back, hidIsShowRpt gets the
                    // second and third labels joined by '|'. When the query returns no rows at
                    // all, hidIsShowRpt is left unset.
                    for (int i = 0; i < strMenuIdList.Split(',').Length; i++)
                    {
                        // Quotes are stripped from each id before the Select filter is built, so
                        // "'C302'" becomes C302.
                        DataRow[] dr = dt.Select("menu_id = '" + strMenuIdList.Split(',')[i].Replace("'", "") + "'");
                        if (dr.Length == 0)
                        {
                            strResult += strTextList[i] + "|";
                        }
                    }
                    hidIsShowRpt.Value = strResult.TrimEnd('|');
                }
            }

        }
        catch (Exception e)
        {
            throw e;
        }
    }
}
