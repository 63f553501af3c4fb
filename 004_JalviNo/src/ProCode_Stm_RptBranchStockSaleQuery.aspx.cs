/*
 * Exports a per-branch stock report that also carries sales columns to Excel. The query button
 * requires item number, brand or a start date. GetConditions builds the condition dictionary,
 * including the date range from txtOperDate, and RptQueryBll.GetBranchStockSale fetches the rows.
 * CreateStaticData removes 含税进价 unless PriceRight allows it, formats quantity, sales and
 * purchase-price columns with the system masks, and fills the first worksheet. That worksheet is
 * streamed to the response as an Excel 2003 file.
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

public partial class ProCode_Stm_RptBranchStockSaleQuery : BasePage
{
    protected System.Web.UI.WebControls.TextBox txtItemNo;
    protected System.Web.UI.WebControls.TextBox txtItemSubno;
    protected Controls_UCBaseCode ucWarehouse;
    protected Controls_UCBaseCode ucTrandMark;
    protected System.Web.UI.WebControls.Button btnQuery;
    /// <summary>
    /// Date range control: Text holds the start date and Text2 the end date.
    /// </summary>
    protected Controls_UCOperDate txtOperDate;

    #region 页面初始化
    protected void Page_Load(object sender, EventArgs e)
    {     
        RegisterJs("SetDivHegith(5, '', 'SheetDetailDiv');", Page);       
    }
    #endregion

    #region 页面上按钮的操作
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        #region 查询验证
        // Only the start date (Text) counts here; an end date alone in Text2 does not satisfy the
        // check.
        if (string.IsNullOrEmpty(txtItemNo.Text.Trim())
            && string.IsNullOrEmpty(ucTrandMark.objNo.Text.Trim())
            && string.IsNullOrEmpty(txtOperDate.Text.Trim())
            )
        {
            Alert("品牌、货号、选定日期至少应选其中一个条件！", Page); return;
        }
        #endregion
        #region 业务操作
        RptQueryBll bll = new RptQueryBll();
        System.Data.DataTable td = new System.Data.DataTable();

        //查询条件
        Dictionary<string, string> dic = GetConditions();
        //查询数据
        td = bll.GetBranchStockSale(dic);
        Workbook workbook = new Workbook();
        Aspose.Cells.Style style = workbook.DefaultStyle;
        style.Font.Name = "Tahoma";
        workbook.DefaultStyle = style;

        CreateStaticData(workbook, td);

        // The file name is the server's local time to the second as 14 digits plus .xls;
        // SaveType.OpenInExcel writes it into Response.
        workbook.Save(DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls", FileFormatType.Excel2003, SaveType.OpenInExcel, Response);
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
        if (!string.IsNullOrEmpty(ucWarehouse.objNo.Text.Trim()))
        {
            dic.Add("branch_no", ucWarehouse.objNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtItemNo.Text.Trim()))
        {
            dic.Add("item_no", txtItemNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtItemSubno.Text.Trim()))
        {
            dic.Add("item_subno", txtItemSubno.Text.Trim());
        }
        if (!string.IsNullOrEmpty(ucTrandMark.objNo.Text.Trim()))
        {
            dic.Add("item_brand", ucTrandMark.objNo.Text.Trim());//品牌
        }
        // Dates go through as the control's text, unparsed, and each bound is added only when
        // present, so either one may be absent from the dictionary.
        if (!string.IsNullOrEmpty(txtOperDate.Text.Trim()))
            dic.Add("start_time", txtOperDate.Text.Trim());
        if (!string.IsNullOrEmpty(txtOperDate.Text2.Trim()))
            dic.Add("end_time", txtOperDate.Text2.Trim());//结束时间

        // Session values are always added, whatever the form holds.
        dic.Add("oper_id", GVar.OperId);
        dic.Add("login_branch_no", GVar.LoginBranchNo.Trim());
        //当前门店业态(零售,批发)
        BDBranchInfoBll branchInfoBll = new BDBranchInfoBll();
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
        ws.Name = "商品分布库存表(含销售)";
        Cells cells = ws.Cells;
        try
        {
            // Same object the caller passed, so the removal below also changes the caller's table.
            DataTable dtSource = dtExcel;
            // Only character 0 of PriceRight is checked here. Remove throws into the catch if the
            // query returned no 含税进价 column.
            if (!GVar.PriceRight.Substring(0, 1).Equals("1"))
            {
                dtSource.Columns.Remove("含税进价");
            }
            string NumberMask = PubClass.GetSystemValue("NumberMask", "#,###,###,##0").Trim();
            string PriceMask = PubClass.GetSystemValue("PriceMask", "#,###,###,##0.00").Trim();
            DataTable dtResult = new DataTable();
            for (int i = 0; i < dtSource.Columns.Count; i++)
            {
                DataColumn dc = new DataColumn(dtSource.Columns[i].ColumnName);
                dtResult.Columns.Add(dc);
            }
            for (int d = 0; d < dtSource.Rows.Count; d++)
            {
                DataRow row = dtResult.NewRow();
                foreach (DataColumn dc in dtSource.Columns)
                {
                    // Any column whose name contains 销售, whatever it holds, gets the number mask;
                    // with the default mask 1234.56 becomes "1,235". Quantity and sales matches
                    // take precedence over the price test.
                    if (dc.ColumnName.Contains("库存数量") || dc.ColumnName.Contains("销售"))
                    {
                        object rowV = dtSource.Rows[d][dc.ColumnName];
                        string rowVal = Convert.ToDouble(rowV).ToString(NumberMask);
                        row[dc.ColumnName] = rowVal;
                    }
                    else if (dc.ColumnName.Contains("进价"))
                    {
                        object price = dtSource.Rows[d][dc.ColumnName];
                        string priceVal = Convert.ToDouble(price).ToString(PriceMask);
                        row[dc.ColumnName] = priceVal;
                    }
                    else
                        row[dc.ColumnName] = dtSource.Rows[d][dc.ColumnName];
                }
                // Columns created without a type default to string, so every exported cell is
                // text.
                if (row != null)
                {
                    dtResult.Rows.Add(row);
                }
            }
            // true writes the column names as a header row at A1.
            cells.ImportDataTable(dtResult, true, 0, 0);
        }
        catch (Exception ex)
        {
            // Import is the last step, so after any failure the sheet is still empty when the
            // caller saves it.
            Alert(ex.Message, Page);
        }
    }
    #endregion
}
