/*
 * Shows the users for the MAC address given in the "mac" query string, filtered by the query box,
 * in the paged gvUsers grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.ADO.Entity;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.AjaxControls;
using EVMETOR.Common;


public class ProCode_Adm_SelectUsersForMac : BasePage
{
    protected HtmlGenericControl divDetail;
    protected Label lblTitel;
    protected Label lblQuery;
    protected TextBox txtQuery;
    protected Button hidQuery;
    protected Button btnOK;
    protected Button btnClose;
    protected EVMETOR.WebControl.GridViewEx gvUsers;

    protected void Page_Load(object sender, EventArgs e)
    {
        this.Page.Title = "请选择用户";

        // Only the first request binds here; later reloads come through hidQuery_Click.
        if (this.Page.IsPostBack) return;
        gvUsers.DataTableBing();
    }
    /// <summary>
    /// 绑定数据
    /// </summary>
    protected void gvUsers_Bind()
    {
        string macAdress = Request.QueryString["mac"].ToString();
        // Reads paging state from the grid, passes it to SYSMacBll.SelectUsersForMacGrant with the
        // MAC address and the trimmed query text, and writes the returned page back to the grid.
        PagingBase PB = ColumnsSetting.GetPagingModel(gvUsers);
        PB = (new SYSMacBll()).SelectUsersForMacGrant(PB, macAdress, txtQuery.Text.Trim());
        ColumnsSetting.SetPagingModel(PB, gvUsers);

    }

    /// <summary>
    /// 隐藏查询涮新数据源按钮触发的方法,隐藏按钮不能激发绑定页面。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void hidQuery_Click(object sender, EventArgs e)
    {
        gvUsers.DataTableBing();
    }

   
}
