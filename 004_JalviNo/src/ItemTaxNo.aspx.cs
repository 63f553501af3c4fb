/*
 * Lists item-to-tax-code mappings in a paged grid and lets the user add, edit, delete or
 * bulk-import them. The search box shows placeholder text. strQurey, kept in view state, records
 * whether the last query used the box, so later postbacks filter the same way in DataBindGridView.
 * Add and edit open ItemTaxNoInput.aspx in a modal dialog for the item number held in hidItemN0,
 * while delete acts on that field directly. Import saves the uploaded Excel file and reads item
 * and tax numbers from the first two columns of its first sheet. UploadSaveDb then inserts only
 * rows whose item exists and has no mapping yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using System.Configuration;
using System.IO;
using System.Data.OleDb;

public partial class ProCode_Bas_ItemTaxNo : BasePage
{
    private BDItemTaxBll _objBDItemTaxBll = new BDItemTaxBll();
    private BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    private BDBaseCodeBll _objBasecode = new BDBaseCodeBll();
    bool isImport = false;
    CommReport objprint = new CommReport();
    string importCardId = "";
    /// <summary>
    /// The query mode is held per page in view state across postbacks; the counter is static and
    /// shared by every request.
    /// </summary>
    private string strQurey
    {
        get { return (ViewState["strQurey"] as string) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }
    private static int index = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The box holds a fixed placeholder text. It is drawn grey while that text is present and
        // black otherwise, and this runs on every request, postbacks included.
        if (txtItemNo.Text == "关键字可输入货号进行查询")
        {
            txtItemNo.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtItemNo.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            
            // The menu id is copied into a hidden field so it survives postbacks. The dialog
            // launchers below still read it from the query string.
            if (Request.QueryString["menuId"] != null)
            {
                hidMenuId.Value = Request.QueryString["menuId"].ToString();
            }

          

            // Each client check receives the client id of the hidden item-number box. When the
            // check returns false the click is cancelled, so Modify and Delete reach the server
            // only after the script accepts the selection.
            btnModify.Attributes.Add("onclick", "if(!ModifyCheck('" + this.hidItemN0.ClientID + "')) return false;");
            btnDelete.Attributes.Add("onclick", "if(!DeleteCheck('" + this.hidItemN0.ClientID + "')) return false;");

            gvOrderList.ResetEmptyData();
        }
    }

    #region 新增按钮点击事件
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        try
        {
            string moveSize = "var iWidth=300;var iHeight=250;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
            // Reading menuId throws when the query string lacks it. The exception is swallowed and
            // no dialog opens. Math.random is appended as filter so every dialog URL differs. An
            // empty hidItemN0 passes an empty item_no, which leaves the input form blank.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + moveSize + "window.showModalDialog('ItemTaxNoInput.aspx?menuId=" + EncodeQueryValue(Request.QueryString["menuId"].ToString()) + "&item_no=" + EncodeQueryValue(this.hidItemN0.Text.Trim()) + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=新增税收编码; center=yes; scroll=no; resizable=no; status=no');</script>", false);
        }
        catch (Exception ex)
        {
        }
    }
    #endregion

    #region 修改按钮点击事件
    protected void btnModify_Click(object sender, EventArgs e)
    {
        try
        {
            string moveSize = "var iWidth=300;var iHeight=250;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
            // This launch matches Insert except for the dialog title. The input page chooses
            // update or insert by whether the item already has a tax row, not by which button
            // opened it.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + moveSize + "window.showModalDialog('ItemTaxNoInput.aspx?menuId=" + EncodeQueryValue(Request.QueryString["menuId"].ToString()) + "&item_no=" + EncodeQueryValue(this.hidItemN0.Text.Trim()) + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=编辑税收编码; center=yes; scroll=no; resizable=no; status=no');</script>", false);
        }
        catch (Exception ex)
        {
        }
    }
    #endregion

    /// <summary>
    /// The value is URL-encoded for the query string, then JavaScript-escaped because that URL sits
    /// inside a single-quoted script literal; null becomes empty. For example a space turns into +
    /// and any quote left after the first step is escaped by the second.
    /// </summary>
    private static string EncodeQueryValue(string value)
    {
        return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? string.Empty));
    }

    #region 删除按钮点击事件
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        try
        {
            string itemNo = this.hidItemN0.Text.Trim();
            if (string.IsNullOrEmpty(itemNo))
            {
                Alert("请选择指定的数据!", this.Page);
                return;
            }

            // Delete is given the same trimmed value. A count below one means no row was removed,
            // and the selection is kept.
            if (_objBDItemTaxBll.Delete(this.hidItemN0.Text.Trim()) < 1)
            {
                Alert("删除失败!", this.Page);
                return;
            }
            // Clearing the selection means the next Modify or Delete needs a new row choice. The
            // grid is then rebound so the removed row disappears.
            this.hidItemN0.Text = "";
            Alert("删除成功!", this.Page);
            gvOrderList.DataTableBing();
        }
        catch (Exception ex)
        {
            Alert("删除失败!", this.Page);
        }
    }

    #endregion
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // The placeholder and a blank box both mean no filter. The box is cleared and the mode set
        // to 0, which DataBindGridView turns into an empty key.
        if (txtItemNo.Text == "关键字可输入货号进行查询" || txtItemNo.Text.Trim() == "")
        {
            txtItemNo.Text = "";
            strQurey = "0";
        }
        else
        {
            strQurey = "1";
        }
        // Paging restarts at the first page because the new filter can give fewer pages than the
        // one being shown.
        gvOrderList.CurrentPageIndex = 0;
        gvOrderList.DataTableBing();
        txtItemNo.Focus();
    }

    #region 数据绑定
    /// <summary>
    /// Loads this operator's column and paging settings for the menu, fills the paging model
    /// through DataBindGridView and writes it back to the grid. Any failure, including a missing
    /// menuId, is swallowed and leaves the grid unchanged.
    /// </summary>
    protected void gvOrderList_Bind()
    {
        try
        {
            ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvOrderList);
            PagingBase pageBase = ColumnsSetting.GetPagingModel(gvOrderList);

            //显示或分页
            pageBase = DataBindGridView(pageBase);

            ColumnsSetting.SetPagingModel(pageBase, gvOrderList);

            (pageBase.ResultDt as DataTable).Copy();
        }
        catch (Exception ex)
        {
        }
    }
    #endregion
    #region 加载数据

    /// <summary>
    /// Mode 1 sends the trimmed search text. Any other mode, including the empty default before a
    /// first query, sends an empty key. The result is whatever paging model GetList returns for
    /// that key.
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        string queryKey = string.Empty;
        if (strQurey == "1")
        {
            if (txtItemNo.Text != "关键字可输入货号进行查询")
            {
                queryKey = txtItemNo.Text.Trim();
            }
            else
            {
                queryKey = "";
            }
        }
        Dictionary<string, string> dicQuery = new Dictionary<string, string>();
        dicQuery.Add("QureyStr", queryKey);
        return _objBDItemTaxBll.GetList(queryKey, pageModel);
    }
    #endregion

    #region 绑定数据行前事件
    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
    }
    #endregion

    #region 导入Excel数据

    /// <summary>
    /// hideFileName must carry the chosen file's name. If it is empty, the import stops before any
    /// file is saved.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        try
        {
            string filename_u = hideFileName.Value.Trim();
            if (string.IsNullOrEmpty(filename_u))
            {
                Alert("请先选择要导入的文件，然后再导入!", this.Page); return;
            }

            UploadAndImportFile(filename_u, "fileUploadItemNo");
        }
        catch (Exception ex)
        {
            Alert("导入失败!", this.Page);
        }

    }

    private void UploadAndImportFile(string fileName, string strUploadType)
    {
        try
        {
            string savedFileDir = string.Empty;
            List<t_bd_item_tax> itemTaxModelList = new List<t_bd_item_tax>();

            try
            {
                // The folder comes from the third ';'-separated part of the ChartImageHandler
                // setting, minus its first four characters. A missing setting or too few parts
                // throws, which is reported as a configuration error.
                savedFileDir = Server.MapPath(ConfigurationManager.AppSettings["ChartImageHandler"].Split(';')[2].Substring(4));
            }
            catch
            {
                Alert("Web.config配置文件中上传路径ChartImageHandler未配置正确!", this.Page); return;
            }

            if (!System.IO.Directory.Exists(savedFileDir))
                System.IO.Directory.CreateDirectory(savedFileDir);

            string savedFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            string temp = System.IO.Path.GetExtension(fileName);

            // A 14-digit timestamp goes before the extension, so sheet.xls becomes sheet, then
            // yyyyMMddhhmmss, then .xls; hh is the 12-hour clock. Any file already at that path is
            // deleted before saving.
            savedFileName = String.Format("{0}{1}{2}", savedFileName, DateTime.Now.ToString("yyyyMMddhhmmss"), temp);
            savedFileDir = System.IO.Path.Combine(savedFileDir, savedFileName);

            if (System.IO.File.Exists(savedFileDir))
            {
                System.IO.File.Delete(savedFileDir);//删除已经存在的文件
            }

            // The comparison uses ToUpper, so .Xls or .xlsx pass too. It runs before SaveAs, so a
            // rejected file is never written.
            if (!temp.ToUpper().Equals(".XLS") && !temp.ToUpper().Equals(".XLSX"))
            {
                Alert("导入的格式不正确，只能导入xls文件", this.Page);
                return;
            }

            this.fileUploadItemNo.PostedFile.SaveAs(savedFileDir);//保存文件

            // Both branches read the first sheet the same way. Only the workbook class differs:
            // HSSF for the binary .xls format and XSSF for .xlsx.
            if (temp.ToUpper().Equals(".XLS"))
            {
                DataTable dt = new DataTable();
                using (FileStream stream = new FileStream(savedFileDir, FileMode.Open, FileAccess.Read))
                {
                    //HSSFWorkbook格式是只有.xls文件
                    NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);//创建excel的类，把stream流放置里面
                    NPOI.SS.UserModel.ISheet sheet = hssfworkbook.GetSheetAt(0);
                    // Every row from FirstRowNum to LastRowNum is read, header row included. Rows
                    // lacking either cell, or with a blank value, are skipped. A header with text
                    // in both cells gets through here and is dropped later unless it matches a
                    // known item number.
                    for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                    {
                        if (sheet.GetRow(i) == null)
                            continue;
                        string itemNo = string.Empty, TaxNo = string.Empty;
                        if (null != sheet.GetRow(i).GetCell(0))
                            itemNo = sheet.GetRow(i).GetCell(0).ToString();
                        if (null != sheet.GetRow(i).GetCell(1))
                            TaxNo = sheet.GetRow(i).GetCell(1).ToString();
                        if (string.IsNullOrWhiteSpace(itemNo) || string.IsNullOrWhiteSpace(TaxNo))
                            continue;
                        itemTaxModelList.Add(new t_bd_item_tax() { item_no = itemNo, tax_no = TaxNo, oper_date = DateTime.Now });
                    }
                }
            }
            else if (temp.ToUpper().Equals(".XLSX"))
            {
                DataTable dt = new DataTable();
                using (FileStream stream = new FileStream(savedFileDir, FileMode.Open, FileAccess.Read))
                {
                    //XSSFWorkbook格式是只有.xlsx文件
                    NPOI.XSSF.UserModel.XSSFWorkbook xssfworkbook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);//创建excel的类，把stream流放置里面
                    NPOI.SS.UserModel.ISheet sheet = xssfworkbook.GetSheetAt(0);//默认打开第一个
                    for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                    {
                        if (sheet.GetRow(i) == null)
                            continue;
                        string itemNo = string.Empty, TaxNo = string.Empty;
                        if (null != sheet.GetRow(i).GetCell(0))
                            itemNo = sheet.GetRow(i).GetCell(0).ToString();
                        if (null != sheet.GetRow(i).GetCell(1))
                            TaxNo = sheet.GetRow(i).GetCell(1).ToString();
                        if (string.IsNullOrWhiteSpace(itemNo) || string.IsNullOrWhiteSpace(TaxNo))
                            continue;
                        itemTaxModelList.Add(new t_bd_item_tax() { item_no = itemNo, tax_no = TaxNo, oper_date = DateTime.Now });
                    }
                }

            }
            // An empty list still reaches UploadSaveDb, which returns at once. The file is then
            // deleted, the grid rebound and the completion alert raised after this one.
            if (itemTaxModelList == null || itemTaxModelList.Count <= 0)
            {
                Alert("未找到有效的数据", this.Page);
            }
            UploadSaveDb(itemTaxModelList);
            if (System.IO.File.Exists(savedFileDir))//如果文件存在，则删除
            {
                System.IO.File.Delete(savedFileDir);
            }
            this.gvOrderList.DataTableBing();
            Alert("导入完成,无效的数据会自动舍弃", this.Page);
        }
        catch (Exception ex)
        {
            // ex.ToString puts the exception type, message and stack trace into the alert text.
            Alert(ex.ToString(), this.Page);
        }
    }

    /// <summary>  
    /// 保存导入数据到数据库  
    /// </summary>  
    /// <param name="entity">数据对象</param>
    private void UploadSaveDb(List<t_bd_item_tax> entity)
    {
        if (entity == null || entity.Count <= 0)
            return;

        //剔除货号不存在的数据;
        List<string> remove_item_nos = new List<string>();//剔除已导入的数据
        List<string> Contains_item_nos = new List<string>();//包含的货号
        // Rows are kept only if their item number exists in item info. Rows that already have a
        // tax mapping are then dropped, and the rest are inserted in one call, so import never
        // changes existing mappings. Example: rows A, B and C, with A and B known and B already
        // mapped, insert only A.
        var dt2 = _objItemInfoBll.GetNoByNos(entity.Select(p => p.item_no).ToArray());
        if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0)
            for (int i = 0; i < dt2.Rows.Count; i++)
                Contains_item_nos.Add(dt2.Rows[i]["item_no"].ToString());

        // List.Contains compares strings ordinally, so an item number that differs from the stored
        // one in case or in surrounding spaces is discarded. Rows repeating an item number in the
        // sheet are all kept.
        entity = entity.Where(p => Contains_item_nos.Contains(p.item_no)).ToList();


        string[] item_nos = entity.Select(p => p.item_no).ToArray();//需要导入的货号
        if (item_nos != null && item_nos.Count() > 0)
        {
            DataTable dt = _objBDItemTaxBll.SelectByItems(item_nos);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                    remove_item_nos.Add(dt.Rows[i]["item_no"].ToString());
            }
        }

        if (remove_item_nos != null && remove_item_nos.Count > 0)
        {
            entity = entity.Where(p => !remove_item_nos.Contains(p.item_no)).ToList();
        }
        if (entity == null || entity.Count <= 0)
            return;
        _objBDItemTaxBll.InsertAll(entity);
    }
    #endregion






}
