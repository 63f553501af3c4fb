/*
 * Exports a per-branch stock report to Excel when the query button is pressed. The click handler
 * first checks that item number, class or brand is filled in. GetConditions then builds a
 * condition dictionary from the form fields and session values, and RptQueryBll.GetBranchStock
 * uses it to fetch the rows. CreateStaticData drops the price columns the operator's PriceRight
 * string does not allow, formats the quantity and price columns with the system masks, and imports
 * the rows into the first worksheet. The handler then saves that worksheet to the HTTP response as
 * an Excel 2003 file.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using System.Collections.Generic;
using EVMETOR.ISHOP4.MODEL.DataConstant;
using Aspose.Cells;
using EVMETOR.Common;
using System.Data;

public partial class ProCode_Stm_RptBranchStockQuery : BasePage
{
    protected System.Web.UI.WebControls.TextBox txtItemNo;
    protected System.Web.UI.WebControls.TextBox txtItemSubno;
    protected Controls_UCBaseCode ucWarehouse;
    protected Controls_UCBaseCode ucTrandMark;
    protected System.Web.UI.WebControls.Button btnQuery;
    protected Controls_UCBaseCode ucItemCls;
    protected Controls_UCBaseCode ucSupplier;
    /// <summary>
    /// Despite its txt prefix this is a base-code control; its objNo text supplies the branch_area
    /// condition.
    /// </summary>
    protected Controls_UCBaseCode txtBranchArea;

    #region 页面初始化
    protected void Page_Load(object sender, EventArgs e)
    {     
        // Runs on every request, postbacks included, because it is not guarded by IsPostBack.
        RegisterJs("SetDivHegith(5, '', 'SheetDetailDiv');", Page);
    }
    #endregion

    #region 页面上按钮的操作
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        #region 查询验证
        // Warehouse, sub-number, supplier and area alone are not enough: at least one of item
        // number, class or brand must be non-blank after trimming, or the operator is alerted and
        // nothing is exported.
        if (string.IsNullOrEmpty(txtItemNo.Text.Trim())
            && string.IsNullOrEmpty(ucItemCls.objNo.Text.Trim())
            && string.IsNullOrEmpty(ucTrandMark.objNo.Text.Trim()))
        {
            Alert("类别、品牌、货号至少应选其中一个条件！", Page); return;
        }
        #endregion
        #region 业务操作
        RptQueryBll bll = new RptQueryBll();
        System.Data.DataTable td = new System.Data.DataTable();

        //查询条件
        Dictionary<string, string> dic = GetConditions();
        //查询数据
        td = bll.GetBranchStock(dic);
        Workbook workbook = new Workbook();
        Aspose.Cells.Style style = workbook.DefaultStyle;
        style.Font.Name = "Tahoma";
        workbook.DefaultStyle = style;

        CreateStaticData(workbook, td);

        // SaveType.OpenInExcel writes the workbook into Response. The file name carries the
        // operator id, so operator 001 gets Information001.xls.
        workbook.Save("Information" + GVar.OperId + ".xls", FileFormatType.Excel2003, SaveType.OpenInExcel, Response);
        #endregion
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// 获取查询条件
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, string> GetConditions()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Each optional field is added only when it is non-blank after trimming, so an empty field
        // leaves its key absent instead of adding an empty filter.
        if (!string.IsNullOrEmpty(ucWarehouse.objNo.Text.Trim()))
        {
            dic.Add("branch_no", ucWarehouse.objNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtItemNo.Text.Trim()))
        {
            dic.Add("item_no", txtItemNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(ucItemCls.objNo.Text.Trim()))
        {
            dic.Add("item_clsno", ucItemCls.objNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtItemSubno.Text.Trim()))
        {
            dic.Add("item_subno", txtItemSubno.Text.Trim());
        }
        if (!string.IsNullOrEmpty(ucTrandMark.objNo.Text.Trim()))
        {
            dic.Add("item_brand", ucTrandMark.objNo.Text.Trim());//品牌
        }
        if (!string.IsNullOrEmpty(ucSupplier.objNo.Text.Trim()))
        {
            dic.Add("sup_no", ucSupplier.objNo.Text.Trim());//供应商
        }
        if (!string.IsNullOrEmpty(txtBranchArea.objNo.Text.Trim()))
        {
            dic.Add("branch_area", txtBranchArea.objNo.Text.Trim());//地区
        }
        // The operator id, login branch and trade type are always added, whatever the form holds.
        dic.Add("oper_id", GVar.OperId);
        dic.Add("login_branch_no", GVar.LoginBranchNo.Trim());
        //当前门店业态(零售,批发)
        BDBranchInfoBll branchInfoBll = new BDBranchInfoBll();
        // A null trade type would make the Trim below throw.
        string tradeType = branchInfoBll.GetTradeType(GVar.LoginBranchNo.Trim());
        dic.Add("trade_type", tradeType.Trim());

        // Passed by ref, so the base page can add entries or replace the dictionary before it is
        // returned.
        GetDataGrantConditions(ref dic);
        return dic;
    }
    /// <summary>
    /// 导出为Excel
    /// </summary>
    /// <param name="workbook"></param>
    /// <param name="dtExcel"></param>
    private void CreateStaticData(Workbook workbook, System.Data.DataTable dtExcel)
    {
        Worksheet ws = workbook.Worksheets[0];
        ws.Name = "门店库存分布报表";
        Cells cells = ws.Cells;
        try
        {
            // dtSource is the same object the caller passed, so the column removals below also
            // change the caller's table.
            DataTable dtSource = dtExcel;
            // PriceRight is read by position: character 0 gates 进价 and character 2 gates 零售价. The
            // string needs at least three characters and each named column must exist, or
            // Substring or Remove throws into the catch below.
            if (!GVar.PriceRight.Substring(0, 1).Equals("1"))
            {
                dtSource.Columns.Remove("进价");
            }
            if (!GVar.PriceRight.Substring(2, 1).Equals("1"))
            {
                dtSource.Columns.Remove("零售价");
            }
            // With the default masks a quantity of 12345.6 becomes "12,346" and a price of 1234.5
            // becomes "1,234.50", with separators following the current culture.
            string NumberMask = PubClass.GetSystemValue("NumberMask", "#,###,###,##0").Trim();
            string PriceMask = PubClass.GetSystemValue("PriceMask", "#,###,###,##0.00").Trim();
            DataTable dtResult = new DataTable();
            for (int i = 0; i < dtSource.Columns.Count; i++)
            {
                // Columns created without a type default to string, so every exported cell is
                // text.
                DataColumn dc = new DataColumn(dtSource.Columns[i].ColumnName);
                dtResult.Columns.Add(dc);
            }
            for (int d = 0; d < dtSource.Rows.Count; d++)
            {
                DataRow row = dtResult.NewRow();
                foreach (DataColumn dc in dtSource.Columns)
                {
                    if (dc.ColumnName.Contains("库存数量"))
                    {
                        object rowV = dtSource.Rows[d][dc.ColumnName];
                        string rowVal = Convert.ToDouble(rowV).ToString(NumberMask);
                        row[dc.ColumnName] = rowVal;
                    }
                    else if (dc.ColumnName.Contains("进价") || dc.ColumnName.Contains("零售价") || dc.ColumnName.Contains("会员价"))
                    {
                        object price = dtSource.Rows[d][dc.ColumnName];
                        string priceVal = Convert.ToDouble(price).ToString(PriceMask);
                        row[dc.ColumnName] = priceVal;
                    }
                    else
                        row[dc.ColumnName] = dtSource.Rows[d][dc.ColumnName];
                }
                if (row != null)
                {
                    dtResult.Rows.Add(row);
                }
            }
            // true writes the column names as a header row at A1, with data starting on the second
            // row.
            cells.ImportDataTable(dtResult, true, 0, 0);
        }
        catch (Exception ex)
        {
            // Import is the last step, so after any failure nothing has been written to the sheet;
            // the caller still saves it after this alert.
            Alert(ex.Message, Page);
        }
    }
    #endregion
}
