/*
 * Lists connected operators and lets an administrator force one of them to log out. gvRpt_Bind
 * fetches the online list through RptQueryBll.GetOperOnLine, using an operator id and a computer
 * prefix from the filter boxes, and copies the row count and data to the grid itself. The kick
 * button posts a tab-separated value from hidFlowId. btnDelect_Click refuses when that value's
 * first field equals the current operator's GUID; otherwise it calls ForceLogout, and on success
 * AddRecored writes an operation log entry.
 */
using EVMETOR.ISHOP4.BLL;
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Printing;
using EVMETOR.ISHOP4.MODEL;
public class ProCode_Adm_OperatorStop : BasePage
{

    #region Controls

    protected UpdatePanel UpdatePanel1;
    protected HtmlButton btnQuery;
    protected HtmlButton btnDelect;
    protected TextBox hidFlowId;
    protected System.Web.UI.WebControls.Image Image3;
    protected Controls_UCBaseCode txtOperId;
    protected TextBox txtComputer;
    protected System.Web.UI.WebControls.Image Image4;
    protected EVMETOR.WebControlNew.GridViewEx gvRpt;

    #endregion

    #region Definitions

    private SYSConnectionBll _objConnBll = new SYSConnectionBll();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    private CommReport objprint = new CommReport();

    #endregion


    #region EventHandler
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            btnDelect.Attributes.Add("onclick", "if(!RunCheckDelectLog('" + this.hidFlowId.ClientID + "')) return false;");
            // Page buttons of the grid run the client Wait() function when clicked.
            gvRpt.PageButtenClick = "Wait();";
            gvRpt.ResetEmptyData();
        }
        RegisterJs("SetDivHegith(5, '', 'divQuery')", this.Page);
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        this.gvRpt.CurrentPageIndex = 0;
        this.gvRpt.Attributes["SortExpression"] = null;
        this.gvRpt.Attributes["SortDirection"] = null;
        this.gvRpt.DataTableBing();
    }

    protected void gvRpt_Bind()
    {
        //调用列的绑定

        ColumnsSettingNew.GetSettings(Request["menuId"].Trim(), 1, "1001", gvRpt);
        PagingBase PageModel = ColumnsSettingNew.GetPagingModel(gvRpt);
        GetOper(PageModel);
        // Page index and size, row count and data are copied between model and grid here.
        PageModel.PageIndex = gvRpt.CurrentPageIndex;
        PageModel.PageSize = gvRpt.PageSize;
        gvRpt.RowCount = PageModel.RowCount;
        gvRpt.DtSource = PageModel.ResultDt;

    }

    #endregion

    #region Others Methods

    public PagingBase GetOper(PagingBase pageModel)
    {
        EVMETOR.ISHOP4.MODEL.t_sys_connection model = new EVMETOR.ISHOP4.MODEL.t_sys_connection();
        // An empty operator box stays empty instead of becoming "%". The computer box becomes a
        // prefix pattern, for example "PC" becomes "PC%".
        model.OperId = this.txtOperId.objNo.Text == "" ? "" : this.txtOperId.objNo.Text.Trim();
        model.IpAddr = this.txtComputer.Text == "" ? "%" : this.txtComputer.Text + "%";
        // Start and end time are both the current time.
        DateTime stime = DateTime.Now;
        DateTime etime = DateTime.Now;
        EVMETOR.ISHOP4.BLL.RptQueryBll bll = new EVMETOR.ISHOP4.BLL.RptQueryBll();
        pageModel = bll.GetOperOnLine(model, pageModel, stime,etime );
        return pageModel;
    }


    #endregion


    protected void btnDelect_Click(object sender, EventArgs e)
    {
        RptQueryBll bll = new RptQueryBll();
        var errmsg = string.Empty;
        var operGUID = GVar.OperGuid;
        string mac = hidFlowId.Text.Trim();
        // Fields after splitting on tabs: field 0 is compared with the current operator's GUID,
        // and fields 1 and 2 are logged as branch and operator id of the kicked account.
        var arr = mac.Split(new string[] { "\t" }, StringSplitOptions.None);

        // The self check applies only with at least two fields; a value without a tab goes
        // straight to ForceLogout.
        if (arr.Length > 1 && arr[0] == operGUID)
        {
            Alert("不能踢出当前账号！", this.Page);
            return;
        }
        // The whole unsplit value goes to ForceLogout together with the current GUID. An errmsg
        // from the call is shown in place of the generic failure alert.
        var res = bll.ForceLogout(operGUID, mac, ref errmsg);
        if (res)
        {
            AddRecored(arr);
            Alert("踢出成功！", this.Page);
        }
        else if (!string.IsNullOrEmpty(errmsg))
        {
            Alert(errmsg, this.Page);
        }
        else
        {
            Alert("踢出失败！", this.Page);
        }
        this.gvRpt.DataTableBing();

    }

    private void AddRecored(string[] arr)
    {
        // With fewer than three fields, nothing is logged, even after a successful logout.
        if (arr.Length >= 3)
        {
            var opeDesc = string.Format("操作员分店：{0},操作员oper_id:{1},被踢账号分店：{2},被踢账号oper_id：{3}",
                   GVar.LoginBranchNo,
                   GVar.OperId,
                   arr[1] ?? "NONE", arr[2] ?? "NONE");
            PubClass.GetOperLog("后台踢账号", opeDesc, "D", "踢出账号", null, "后台数据库日志");
        }

    }

}
