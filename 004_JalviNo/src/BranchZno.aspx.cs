/*
 * Shows each branch's branch_zno in an editable grid and saves the whole edited table back in one
 * call. Page_Load loads the grid from GetBranchZnoList only on the first request; after that,
 * edits live in the grid's DtSource across postbacks. btnSave_Click passes that table to
 * updateBranchZno and reports the boolean result.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.BLL;
using System.Data;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;

public partial class ProCode_Adm_BranchZfb : BasePage
{
    private BDBranchInfoBll _bf = new BDBranchInfoBll();
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_BranchZfb), this.Page);
        if (!IsPostBack)
        {
            this.gvTendItemList.ResetEmptyData();
            ShowTendItem();
        }
        RegisterJs("SetDivHegith(11, '', 'Div1');", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvTendItemList', 'Div1')", this.Page);
    }

    private void ShowTendItem()
    {
        DataTable dt = _bf.GetBranchZnoList();
        this.gvTendItemList.DtSource = dt; //源数据集（必需）.       
        this.gvTendItemList.DataTableBing(); //重绑一次回发数据
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        DataTable dt = this.gvTendItemList.DtSource;
        // The whole table goes to updateBranchZno, including any blank row added by
        // gvTendItemList_Bind; a false result becomes a failure alert.
        if (this._bf.updateBranchZno(dt))
        {
            Alert("保存成功！", this.Page);
        }
        else
        {
            Alert("保存失败！", this.Page);
        }
    }
    #region 控制GRIDVIEW

    /// <summary>
    /// An edited branch_zno cell is rewritten through SIString.GetString with 60, then the grid is
    /// rebound so the displayed value matches the row. Other columns keep the value as entered.
    /// </summary>
    protected void gvTendItemList_CellEdit(object sender, GridViewCellEventArgs e)
    {
        DataRow dr = e.CurrentRow;
        string oldVal = dr[e.ColumnName].ToString(); //单元格的当前值
        switch (e.ColumnName.ToLower())
        {
            case "branch_zno": //字母组成
                dr["branch_zno"] = SIString.GetString(dr["branch_zno"].ToString(), 60);
                break;
        }
        this.gvTendItemList.DataTableBing();
    }
    /// <summary>
    /// Adds one blank row only when DtSource has no rows, so an empty list still shows a row to
    /// edit. A null table is skipped.
    /// </summary>
    protected void gvTendItemList_Bind()
    {
        ColumnsSetting.SetGeneralColunms(this.gvTendItemList);
        //建立空白行
        if (this.gvTendItemList.DtSource != null)
        {
            DataRow dr = this.gvTendItemList.DtSource.NewRow();
            DataRow[] listDrs = this.gvTendItemList.DtSource.Select();
            if (listDrs.Length == 0)
            {
                this.gvTendItemList.DtSource.Rows.Add(dr);
            }
        }
        this.gvTendItemList.DataSumRefresh();
    }
    
    #endregion

}
