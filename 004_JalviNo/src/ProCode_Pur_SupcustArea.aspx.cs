/*
 * Maintains a tree of area codes for suppliers or customers, where the `Type` query value becomes
 * the `supcust_flag` on every data call. The left tree is rebuilt recursively from parent codes.
 * The grid is filtered by the selected node and a keyword, and a popup panel serves both insert
 * and modify. Two hidden text boxes carry state between postbacks: `hidClsNo` holds the code
 * picked through a grid row link, and empty means the next save inserts; `hidParentCls` holds the
 * node to reselect after a change. A grid link fills `hidClsNo` and clicks `btnModify`, which
 * loads that row into the panel for `btnSave`. Print and export reuse `ClsDataBind` with the
 * grid's columns, and print leaves its data in session for the static `GetPrintObj` web method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web.Services;
using AjaxPro;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.WEBSERVICE;
using System.IO;
using EVMETOR.WebControl;
using Microsoft.Reporting.WebForms;

public class ProCode_Pur_SupcustArea : BasePage
{
    /// <summary>
    /// Set from the `Type` query value on every load and left empty when it is absent; passed as
    /// the type to every lookup, insert, update and delete, so it keeps the two sets of areas
    /// apart.
    /// </summary>
    string strType = string.Empty;
    /// <summary>
    /// Recomputed on each load from the system value: "0" when the setting is empty or the type is
    /// not "C", so a value of "1", which shows the tree column, is possible only for type "C". It
    /// is also handed to `DeleteFlag`.
    /// </summary>
    string supcust_cls = string.Empty;
    /// <summary>
    /// A single business object serves all data calls in a request; `btnDelete_Click` and
    /// `btnSave_Click` show the outcome of its last call through its `AlterMessage`.
    /// </summary>
    BDSupcustClsBll _objSupcustCls = new BDSupcustClsBll();
    CommReport objprint = new CommReport();

    protected UpdatePanel UpdatePanel1;
    protected HtmlTable mainTB;
    protected HtmlTableCell tdleft;
    protected TreeView TVItemType;
    protected HtmlTableCell tdright;
    protected Button btnInsert;
    protected Button btnModify;
    protected Button btnDelete;
    protected Button btnPrint;
    protected Button btnExport;
    protected Button btnSet;
    protected Button btnReturn;
    protected TextBox hidClsNo;
    protected TextBox hidParentCls;
    protected TextBox txtQuery;
    protected Button btnQuery;
    protected GridViewEx gvItemCls;
    protected Panel pnlInsert;
    protected Label lblClsTitle;
    protected Label lbItemCls;
    protected TextBox txtClsNO;
    protected TextBox txtClsName;
    protected CheckBox chkInsert;
    protected Label lbInfo;
    protected Button btnSave;
    protected Button btnBack;

    #region 页面Load事件
    protected void Page_Load(object sender, EventArgs e)
    {
        //注册ajax操作
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Pur_SupcustArea), this.Page);
        // Page_Load runs before the click handlers, so `strType` and `supcust_cls` are already set
        // when any handler uses them on a postback.
        supcust_cls = PubClass.GetSystemValue("supcust_cls");
        if (string.IsNullOrEmpty(supcust_cls))
        {
            supcust_cls = "0";
        }


        // The box is compared with its own prompt text: while it still shows the prompt it is
        // greyed, and any real keyword is drawn black. `ClsDataBind` treats the same prompt as an
        // empty keyword.
        if (this.txtQuery.Text == "关键字可输入编码、名称进行查询")
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Black;
        }


        if (Request.QueryString["Type"] != null)
        {
            strType = Request.QueryString["Type"].ToString();
        }

        //默认为供应商
        if (strType != "C")
        {
            // Every type other than "C", including a missing one, forces "0" here.
            supcust_cls = "0";
        }



        // Client wiring and the first tree and grid binding happen only on the first request;
        // later requests rebuild the tree through `BindTree` calls in the handlers.
        if (!IsPostBack)
        {

            //设置回车事件
            this.txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + this.btnQuery.ClientID + "').click();return false;}");

            // The save postback is cancelled when the client-side `SaveCheck` returns false. On
            // blur, focus goes to the code box, or to the name box when that fails, as it can when
            // the code box is disabled during modify.
            this.btnSave.Attributes.Add("onclick", "if(!SaveCheck()) return false;");
            this.btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + this.btnSave.ClientID + "').click();}");
            this.btnSave.Attributes.Add("onblur", "try{document.all." + this.txtClsNO.ClientID + ".focus();}catch(e){document.all." + this.txtClsName.ClientID + ".focus();}");
            // An empty `selNode` matches no area, so the root "所有区域" node ends up selected.
            BindTree("");

            gvItemCls.DataTableBing();
        }

        // Registered on every request, first load and postback alike, so the height and header
        // scripts run after each response.
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');$('#divTree').height(window.screen.availHeight - 236);", Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemCls', 'divQuery')", this.Page);//防止闪烁孤立代码

        // Only a setting of "1" makes the tree column visible and splits the widths 13% / 87%.
        if (supcust_cls == "1")
        {
            //页面显示左侧树
            RegisterJs2("SHOWTree", "document.getElementById('divTree').style.display='block';document.getElementById('ctl00_MPContent_tdleft').style.display='table';$('#ctl00_MPContent_tdleft').width('13%');$('#ctl00_MPContent_tdright').width('87%');", Page);
        }
    }
    #endregion


    #region btn新增按钮
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        string strItemMax = PubClass.GetSystemValue("item_cls_level");
        // Node values are full codes built by concatenation in `btnSave_Click`, so length tracks
        // depth. For example, parent "0102" plus entry "03" gives "010203" (6 characters);
        // selecting that node refuses any child.
        if ((this.TVItemType.SelectedNode != null) && (this.TVItemType.SelectedNode.Value.Length >= 6))
        {
            Alert("目前系统设定无法新增3级以下区域！", this.Page);
            return;
        }


        // The label doubles as the parent code that `btnSave_Click` reads back; "所有区域" stands for
        // no parent and is turned back into "" there.
        if (this.TVItemType.SelectedNode == null || string.IsNullOrEmpty(this.TVItemType.SelectedNode.Value))
        {
            this.lbItemCls.Text = "所有区域";
        }
        else
        {
            this.lbItemCls.Text = this.TVItemType.SelectedNode.Value;
        }
        this.lblClsTitle.Text = "区域新增";
        // Clearing `hidClsNo` sends the next save down the insert path. A checked `chkInsert`
        // keeps the panel open after saving so another area can be entered.
        this.hidClsNo.Text = "";
        this.txtClsNO.Text = "";
        this.txtClsName.Text = "";
        this.txtClsNO.Enabled = true;
        this.chkInsert.Checked = true;
        this.chkInsert.Enabled = true;
        this.txtClsNO.Focus();
        RegisterJs2("clsInsertopenDiv", "openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
    }
    #endregion

    #region btn修改按钮
    protected void btnModify_Click(object sender, EventArgs e)
    {
        this.lblClsTitle.Text = "区域修改";

        // `hidClsNo` was filled by the row link script from `gvItemCls_RowDataBound`; the first
        // returned row supplies the code, name and parent shown in the panel.
        string strClsNo = this.hidClsNo.Text.Trim();
        DataTable dt = this._objSupcustCls.Select(strClsNo, strType);
        this.txtClsNO.Text = dt.Rows[0]["supcust_clsno"].ToString();
        this.txtClsName.Text = dt.Rows[0]["supcust_clsname"].ToString();

        if (dt.Rows[0]["supcust_cls_parent"].ToString().Trim() != "")
        {
            this.lbItemCls.Text = dt.Rows[0]["supcust_cls_parent"].ToString().Trim();
        }
        else
        {
            this.lbItemCls.Text = "所有区域";
        }
        // The code box is locked because the update path keys on the code exactly as shown. "Keep
        // inserting" is cleared so the panel closes after the update.
        this.txtClsNO.Enabled = false;
        this.chkInsert.Enabled = false;
        this.chkInsert.Checked = false;
        this.txtClsName.Focus();
        RegisterJs2("clsModifyopenDiv", "openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
    }
    #endregion
    #region btn删除区域按钮
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Nothing happens until a row has been picked through its link.
        if (!string.IsNullOrEmpty(hidClsNo.Text))
        {

            // For type "S" the default area "QY" is protected; the comparison trims and
            // upper-cases the code, so "qy" is blocked too.
            if (strType == "S" && hidClsNo.Text.Trim().ToUpper() == "QY")
            {
                Alert("系统默认数据不能删除！", this.Page);
                return;
            }


            // The pick is cleared so a later modify or save cannot refer to the removed row. The
            // tree is then rebuilt with `hidParentCls` reselected, and the grid reloaded.
            this._objSupcustCls.DeleteFlag(hidClsNo.Text.Trim(), strType, supcust_cls);
            hidClsNo.Text = "";
            Alert(this._objSupcustCls.AlterMessage, this.Page);
            BindTree(hidParentCls.Text.Trim());

            gvItemCls.DataTableBing();
        }

    }

    #endregion

    #region 打印
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing is refused on an empty grid. When `GVar.IsDemo` or `GVar.IsNoneDog` is set, it
        // continues only if the system value `print_demo_use` is "1".
        int c = gvItemCls.RowCount;
        if (c == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport rpt = new CommReport();
        // `MenuId` must be present in the query string; its menu name becomes the report title and
        // is also passed to the client `Print` call.
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter rp1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter rp2 = new ReportParameter("print_title", EVMETOR.ISHOP4.BLL.CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter rp3 = new ReportParameter("searchTime", "");
        
        ReportParameter[] rptParam = { rp1, rp2, rp3 };
        PagingBase pageModel = new PagingBase();
        pageModel.GeAllData = true;
        rpt.menuId = menuId;
        rpt.listDf = gvItemCls.Columns;
        rpt.rptParam = rptParam;
        // The paging model has `GeAllData` set and goes through the same `ClsDataBind` filter as
        // the grid, so the report follows the current node and keyword.
        rpt.dtdata = ClsDataBind(pageModel).ResultDt;

        // The report object is kept under the "pintQryData" session key, and its rows go as JSON
        // into `PrintObj`, which the client can fetch through `GetPrintObj`.
        Session["pintQryData"] = rpt;
        PrintObj = ExtensonMethod.ToJson(rpt.dtdata);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print(\"" + rp2.Values[0] + "\")</script>", false);
    }

    /// <summary>
    /// Static so the static `GetPrintObj` web method can reach it; the value lives in the current
    /// user's session, not in the page instance.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }

    protected void btnExport_Click(object sender, EventArgs e)
    {
        //datatable转换
        int c = gvItemCls.RowCount;
        if (c == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }
        CommReport rpt = new CommReport();
        PagingBase pageModel = new PagingBase();

        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter rp1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter rp2 = new ReportParameter("print_title", EVMETOR.ISHOP4.BLL.CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter rp3 = new ReportParameter("searchTime", "");
        
        ReportParameter[] rptParam = { rp1, rp2, rp3 };
        pageModel.GeAllData = true;
        rpt.menuId = menuId;
        rpt.listDf = gvItemCls.Columns;
        rpt.rptParam = rptParam;
        // Export uses the same checks, parameters and `ClsDataBind` filter as printing, then
        // writes a file instead of keeping data in session.
        rpt.dtdata = ClsDataBind(pageModel).ResultDt;

        //DataTable
        string title = rpt.rptParam[1].Values[0];
        // The file name is the menu title followed by the current time as yyyy-MM-dd_HHmmss and
        // ".xls", so exports made in different seconds get different names.
        string expFileName = title + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";
        // `dtFormat` puts the columns in grid order, renames them to header texts, drops hidden
        // and unlisted columns and turns every value into a formatted string before the workbook
        // is written.
        rpt.dtdata = dtFormat(rpt.dtdata, rpt.listDf);
        // The physical path is used to write the file, and the relative "ExportFiles/" URL is what
        // the client `Export` function opens.
        string fileName = GenerateExportDir() + "\\" + expFileName;
        string openName = "ExportFiles/" + expFileName;
        JalviNo.CalteNo.Common.ExcelHelper.GenerateExcel(rpt.dtdata, fileName);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + openName + "');</script>", false);
    }

    /// <summary>
    /// Creates ~/ExportFiles only when it is missing and, at creation only, applies a new access
    /// rule for IIS_IUSRS with the flags below. It is virtual, so a derived page can return another
    /// folder.
    /// </summary>
    public virtual string GenerateExportDir()
    {
        string dir = HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!Directory.Exists(dir))
        {
            DirectoryInfo dInfo = Directory.CreateDirectory(dir);
            System.Security.AccessControl.DirectorySecurity dSecurity = new System.Security.AccessControl.DirectorySecurity();
            dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule("IIS_IUSRS",
                System.Security.AccessControl.FileSystemRights.Modify,
                System.Security.AccessControl.InheritanceFlags.ContainerInherit,
                System.Security.AccessControl.PropagationFlags.InheritOnly,
                System.Security.AccessControl.AccessControlType.Allow));
            dInfo.SetAccessControl(dSecurity);
        }
        return dir;
    }
    /// <summary>
    /// 对生成的目标数据表进行排序和格式化
    /// </summary>
    /// <param name="targetDt">目标数据表</param>
    /// <param name="formatCols"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // Collects the header texts of the columns to keep; after the loop, any column not named
        // here is removed, except the row-number column.
        List<string> headerList = new List<string>();
        //先根据Grid相应列定义调正目标DataTable中的列顺序
        int idx = 0;
        // `idx` is the next target position: each matched field's column is moved there and
        // renamed to its header. For fields `supcust_clsno` then `supcust_clsname`, they land at
        // positions 0 and 1.
        foreach (DataControlField dcf in formatCols)
        {
            // The column is found by `DataField` before the rename. Once renamed, it is reached by
            // header text, which is also how a hidden field's column is removed right after.
            if (dcf is BoundFieldEx && targetDt.Columns.IndexOf(((BoundFieldEx)dcf).DataField) != -1)
            {
                targetDt.Columns[((BoundFieldEx)dcf).DataField].SetOrdinal(idx++); //此行代码是调整列的位置的关键代码
                targetDt.Columns[((BoundFieldEx)dcf).DataField].ColumnName = ((BoundFieldEx)dcf).HeaderText;
                headerList.Add(((BoundFieldEx)dcf).HeaderText);

                if (!((BoundFieldEx)dcf).Visible)
                {
                    targetDt.Columns.Remove(((BoundFieldEx)dcf).HeaderText);
                    headerList.Remove(((BoundFieldEx)dcf).HeaderText);
                }

            }
            else if (dcf is HyperLinkFieldEx && targetDt.Columns.IndexOf(((HyperLinkFieldEx)dcf).DataTextField) != -1)
            {
                targetDt.Columns[((HyperLinkFieldEx)dcf).DataTextField].SetOrdinal(idx++);
                targetDt.Columns[((HyperLinkFieldEx)dcf).DataTextField].ColumnName = ((HyperLinkFieldEx)dcf).HeaderText;
                headerList.Add(((HyperLinkFieldEx)dcf).HeaderText);

                if (!((HyperLinkFieldEx)dcf).Visible)
                {
                    targetDt.Columns.Remove(((HyperLinkFieldEx)dcf).HeaderText);
                    headerList.Remove(((HyperLinkFieldEx)dcf).HeaderText);
                }
            }
            else if (dcf is TemplateFieldEx && ((TemplateFieldEx)dcf).ColFlag == 1)
            {
                // A template field with `ColFlag` 1 adds a new "行号" column at the current position
                // for running row numbers.
                headerList.Add(((TemplateFieldEx)dcf).HeaderText);
                targetDt.Columns.Add("行号").SetOrdinal(idx++);
                if (!((TemplateFieldEx)dcf).Visible)
                {
                    targetDt.Columns.Remove(((TemplateFieldEx)dcf).ColName);
                    headerList.Remove(((TemplateFieldEx)dcf).HeaderText);
                }
            }
        }

        // Columns are copied to an array first because removing from `DataColumnCollection` while
        // enumerating it directly would throw.
        DataColumn[] arrcol = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(arrcol, 0);

        //去除目标表中的多余列
        foreach (DataColumn dc in arrcol)
        {
            if (headerList.IndexOf(dc.ColumnName) == -1 && dc.ColumnName != "行号")
            {
                targetDt.Columns.Remove(dc.ColumnName);
            }
        }

        // Only the structure is cloned; the column types can be switched to string below because
        // `newdt` holds no rows yet.
        DataTable newdt = targetDt.Clone(); //克隆DataTable的结构
        newdt.Clear();

        //设定目标表的列类型为string
        foreach (DataColumn dc in newdt.Columns)
        {
            dc.DataType = typeof(string);
        }

        //遍历targetDt ，将数据格式化后添加到newDt,开始对数据进行格式化
        int idy = 1;
        foreach (DataRow oldrow in targetDt.Rows)
        {
            DataRow datarow = newdt.NewRow();
            //以下是进行格式化处理的关键代码之一
            //首先复制源行的数据，防止有的数据不在格式化的范围内
            datarow.ItemArray = oldrow.ItemArray;
            // The row-number column, when present, gets a running number 1, 2, 3 and so on.
            if (newdt.Columns.Contains("行号"))
            {
                datarow["行号"] = idy++;
            }
            foreach (DataControlField dcf in formatCols)
            {
                // Lookups here use header text because the columns were renamed above; fields
                // whose column was dropped or never matched are skipped.
                if (!targetDt.Columns.Contains(dcf.HeaderText))
                {
                    continue;
                }
                if (dcf is BoundFieldEx)
                {
                    BoundFieldEx dbfex = (BoundFieldEx)dcf;
                    //对日期和数字进行格式化，其他类型直接ToString()就行了
                    if (dbfex.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(oldrow[dcf.HeaderText].ToString()))
                    {
                        datarow[dbfex.HeaderText] = formatter(oldrow[dbfex.HeaderText].ToString(), dbfex.GlobalFormat, dbfex.GlobalFormatString);
                    }
                }
                else if (dcf is HyperLinkFieldEx)
                {
                    HyperLinkFieldEx dbfex = (HyperLinkFieldEx)dcf;
                    //对日期和数字进行格式化，其他类型直接ToString()就行了
                    if (dbfex.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(oldrow[dcf.HeaderText].ToString()))
                    {
                        datarow[dbfex.HeaderText] = formatter(oldrow[dbfex.HeaderText].ToString(), dbfex.GlobalFormat, dbfex.GlobalFormatString);
                    }
                }
                else if (dcf is TemplateFieldEx)
                {
                    TemplateFieldEx dbfex = (TemplateFieldEx)dcf;
                    //对日期和数字进行格式化，其他类型直接ToString()就行了
                    if (dbfex.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(oldrow[dcf.HeaderText].ToString()))
                    {
                        datarow[dbfex.HeaderText] = formatter(oldrow[dbfex.HeaderText].ToString(), dbfex.GlobalFormat, dbfex.GlobalFormatString);
                    }
                }
            }
            // Rows are added in source order, so the running numbers follow the order returned by
            // `ClsDataBind`.
            newdt.Rows.Add(datarow);
        }

        //接受
        targetDt.AcceptChanges();
        newdt.AcceptChanges();
        return newdt;
    }

    /// <summary>
    /// 根据指定的类型和格式化字符串对值进行格式化
    /// </summary>
    /// <param name="value"></param>
    /// <param name="type">格式化字符串类型</param>
    /// <param name="formatStr">格式化格式，如：yyyy-MM-dd,yyyy-MM等</param>
    /// <returns></returns>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        // Types not listed in the switch return the value unchanged. A value that does not parse
        // as a date or decimal raises a `FormatException` to the caller.
        string rtn = value;
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime d = DateTime.Parse(value);
                rtn = d.ToString(formatStr);
                // In a .NET custom format "/" means the culture's date separator, so a culture
                // using "-" would print dashes; they are turned back into slashes for this one
                // pattern.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    rtn = rtn.Replace("-", "/");
                }
                break;
            case GlobalFormatType.DateTime:
                rtn = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Number:
            case GlobalFormatType.Money:
            case GlobalFormatType.Roundup:
            case GlobalFormatType.RoundD:
            case GlobalFormatType.RoundUD:
                // All numeric kinds parse as decimal and use `formatStr` as given; with "0.00",
                // "12.5" becomes "12.50" under a culture using "." as its decimal point.
                rtn = decimal.Parse(value).ToString(formatStr);
                break;
        }

        return rtn;

    }

    #endregion


    /// <summary>
    /// Static so client script can call it without a page instance. Session access is enabled for
    /// the `PrintObj` read, and it returns whatever the user's last print stored, or null if none.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // The row pick is cleared so modify or delete cannot act on a row that the new query may
        // no longer list.
        this.hidClsNo.Text = "";
        this.gvItemCls.DataTableBing();
    }


    #region 保存按钮
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // An empty `hidClsNo` means insert; otherwise the code loaded by `btnModify_Click` is
        // updated.
        if (this.hidClsNo.Text.Trim() == "")
        {
            // The full code is the parent code plus the upper-cased entry; for example, parent
            // "01" and entry "ab" give "01AB", while under "所有区域" the entry stands alone.
            string parentNo = (this.lbItemCls.Text.ToString().Trim() == "所有区域" ? "" : this.lbItemCls.Text.ToString().Trim());

            t_bd_supcust_cls supCls = new t_bd_supcust_cls();

            supCls.supcust_clsno = parentNo + this.txtClsNO.Text.Trim().ToUpper();
            supCls.supcust_clsname = this.txtClsName.Text.Trim();
            supCls.supcust_cls_parent = parentNo;
            supCls.supcust_display_flag = "1";
            supCls.supcust_flag = strType;
            supCls.supcust_comp_rate = null;

            // Each validation failure removes the overlay element `BigDiv` and reopens the panel
            // by script, so the user can correct the entry without starting again.
            if (this.txtClsName.Text.Trim() == "")
            {
                Alert("请输入编码名称！", this.Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
                return;
            }
            // The code is checked for duplicates within the same type first. Only a new code then
            // goes through the name check, which receives the name, the type and the new code.
            if (!this._objSupcustCls.Exists(supCls.supcust_clsno, supCls.supcust_flag))
            {
                if (this._objSupcustCls.ExistsSupClsName(this.txtClsName.Text.Trim(), supCls.supcust_flag, supCls.supcust_clsno))
                {
                    Alert("区域名称已存在！", this.Page);
                    this.txtClsName.Text = "";
                    this.txtClsName.Focus();
                    RegisterJs("$('#BigDiv').remove();openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
                    return;
                }

                // Tree and grid are refreshed only when `InsertCls` returns a positive count.
                if (this._objSupcustCls.InsertCls(supCls) > 0)
                {
                    BindTree(this.hidParentCls.Text.Trim());
                    this.gvItemCls.DataTableBing();
                }
            }
            else
            {
                Alert("请不要重复添加此区域编码", this.Page);
                this.txtClsNO.Focus();
                this.txtClsNO.Text = "";
                RegisterJs("$('#BigDiv').remove();openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
                return;
            }
        }
        else
        {
            string parentNo = (this.lbItemCls.Text.ToString().Trim() == "所有区域" ? "" : this.lbItemCls.Text.ToString().Trim());

            t_bd_supcust_cls supCls = new t_bd_supcust_cls();

            // On update the code is used exactly as loaded, without the parent prefix, because it
            // already is the full code.
            supCls.supcust_clsno = this.txtClsNO.Text.Trim().ToUpper();
            supCls.supcust_clsname = this.txtClsName.Text.Trim();
            supCls.supcust_cls_parent = parentNo;
            supCls.supcust_flag = strType;

            if (this.txtClsName.Text.Trim() == "")
            {
                Alert("请输入编码名称！", this.Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
                return;
            }
            if (this._objSupcustCls.ExistsSupClsName(this.txtClsName.Text.Trim(), supCls.supcust_flag, supCls.supcust_clsno))
            {
                Alert("区域名称已存在！", this.Page);
                this.txtClsName.Text = "";
                this.txtClsName.Focus();
                RegisterJs("$('#BigDiv').remove();openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
                return;
            }

            if (this._objSupcustCls.UpdateCls(supCls) > 0)
            {
                this.BindTree(this.hidParentCls.Text.Trim());
                this.gvItemCls.DataTableBing();
            }
            // The pick is cleared after an update whether or not `UpdateCls` reported a change.
            this.hidClsNo.Text = "";
        }
        // Reached only when validation passed: a checked box resets the panel for another new
        // area, otherwise the panel closes. In both cases the business object's message is shown.
        if (chkInsert.Checked)
        {
            RegisterJs("$('#BigDiv').remove();openDiv('" + this.pnlInsert.ClientID + "');", this.Page);
            this.lblClsTitle.Text = "区域新增";
            this.hidClsNo.Text = "";
            this.txtClsNO.Text = "";
            this.txtClsName.Text = "";
            this.txtClsNO.Enabled = true;
            chkInsert.Checked = true;
            this.txtClsNO.Focus();
        }
        else
        {
            RegisterJs("closeDiv('" + this.pnlInsert.ClientID + "');", this.Page);
        }
        Alert(this._objSupcustCls.AlterMessage, this.Page);

    }


    #endregion

    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Changing the node drops any row pick. `hidParentCls` receives the selected node's value,
        // or its parent's, for `BindTree` to reselect after a later change.
        this.hidClsNo.Text = "";
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Value;
        }
        else if (TVItemType.SelectedNode.Parent != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
        }

        this.gvItemCls.DataTableBing();
    }

    #region Grid列表RowDataBound事件
    protected void gvItemCls_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string clsNo = HttpUtility.JavaScriptStringEncode((e.Row.DataItem as DataRowView)["supcust_clsno"].ToString()).Replace("%", "\\u0025");
            string script = "  document.getElementById('" + this.hidClsNo.ClientID + "').value='" + clsNo + "';";
            script += " document.all." + this.btnModify.ClientID + ".click();";

            // Only when the grid has a `supcust_clsno` column; that cell's first control is taken
            // to be the link, which copies the code into `hidClsNo` and clicks `btnModify`.
            int liIndex = this.gvItemCls.GetColIndex("supcust_clsno");
            if (liIndex >= 0)
            {
                (e.Row.Cells[liIndex].Controls[0] as HyperLink).NavigateUrl = "javascript:" + script;
                (e.Row.Cells[liIndex].Controls[0] as HyperLink).Style.Add("text-decoration", "underline");
                (e.Row.Cells[liIndex].Controls[0] as HyperLink).Attributes.Add("onmouseover", "this.style.color='red';");
                (e.Row.Cells[liIndex].Controls[0] as HyperLink).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
    #endregion

    #region 列表绑定datatable

    /// <summary>
    /// Loads the column settings for this menu, logical id 1 and the operator, then runs the paging
    /// model through `ClsDataBind` and writes the resulting page back to the grid.
    /// </summary>
    protected void gvItemCls_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemCls);

        PagingBase pagingModel = ColumnsSetting.GetPagingModel(gvItemCls);
        pagingModel = ClsDataBind(pagingModel);
        ColumnsSetting.SetPagingModel(pagingModel, gvItemCls);
    }
    #endregion


    #region 编码是否存在验证判断
    /// <summary>
    /// Registered through AjaxPro in `Page_Load` for client calls; it returns "1" when `Select`
    /// finds a row for the code under `strType`, and "0" otherwise, including when it returns null.
    /// </summary>
    [AjaxMethod]
    public string IsHaveItemCls(string strItemCls)
    {
        DataTable dt = _objSupcustCls.Select(strItemCls, strType);
        if (dt != null && dt.Rows.Count > 0)
        {
            return "1";
        }
        return "0";
    }
    #endregion

    #region areaTree

    /// <summary>
    /// Rebuilds the tree from scratch under a root "所有区域" with value "". Only rows with an empty
    /// parent become top-level nodes, and each one's children are filled by `AddChilNode`.
    /// </summary>
    void BindTree(string selNode)
    {
        TVItemType.Nodes.Clear();
        DataTable dt = this._objSupcustCls.SelectByParentNo("", strType);

        bool hasSel = false;
        if (dt != null)
        {
            TreeNode tNode = new TreeNode("所有区域", "");
            tNode.Expanded = true;
            foreach (DataRow dr in dt.Rows)
            {
                TreeNode node = new TreeNode();
                if (dr["supcust_cls_parent"].ToString().Trim().Equals(""))
                {
                    node.Text = "[" + dr["supcust_clsno"].ToString().Trim() + "]" + dr["supcust_clsname"].ToString().Trim();
                    node.Value = dr["supcust_clsno"].ToString().Trim();

                    // `hasSel` tracks only matches at the top level; when none matches, the root
                    // is marked selected.
                    if (dr["supcust_clsno"].ToString().Trim().Equals(selNode))
                    {
                        node.Selected = true;
                        hasSel = true;
                    }

                    AddChilNode(node, dt, hasSel, selNode);
                    tNode.ChildNodes.Add(node);
                }

                // A top-level node is expanded when `selNode` starts with its code; for example,
                // `selNode` "0102" expands "01".
                if (selNode.StartsWith(dr["supcust_clsno"].ToString().Trim()))
                {
                    node.Expanded = true;
                }
            }

            tNode.Selected = hasSel ? false : true;
            TVItemType.Nodes.Add(tNode);
        }
    }


    /// <summary>
    /// Ignores the passed table and flag and queries the rows whose parent is `fnode.Value`,
    /// recursing depth-first with one query per node. A node whose own loop ran is left collapsed;
    /// afterwards a child is expanded only when it lies on the selected code's path and its code
    /// has at most 4 characters. For "010203", "0102" opens and "010203" stays closed.
    /// </summary>
    private void AddChilNode(TreeNode fnode, DataTable dt, bool hasSel, string selNode)
    {
        dt = this._objSupcustCls.SelectByParentNo(fnode.Value, strType);

        foreach (DataRow dr in dt.Rows)
        {
            if (fnode.Value.Equals(dr["supcust_cls_parent"].ToString().Trim()))
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = "[" + dr["supcust_clsno"].ToString().Trim() + "]" + dr["supcust_clsname"].ToString().Trim();
                childNode.Value = dr["supcust_clsno"].ToString().Trim();

                if (dr["supcust_clsno"].ToString().Trim().Equals(selNode))
                {
                    childNode.Selected = true;
                }

                AddChilNode(childNode, dt, false, selNode);
                fnode.ChildNodes.Add(childNode);

                if (selNode.Trim() != "" && selNode.StartsWith(childNode.Value.Trim()) && childNode.Value.Trim().Length <= 4)
                {
                    childNode.Expanded = true;
                }
            }

            fnode.Expanded = false;
        }
    }
    #endregion

    #region 分页查询DataTable
    /// <summary>
    /// Uses the keyword, with the prompt text counted as empty, and the selected node's value. When
    /// both are empty, including when the root is selected, the unfiltered overload is used;
    /// otherwise the filtered one.
    /// </summary>
    public PagingBase ClsDataBind(PagingBase pageModel)
    {
        string item_cls = "";
        string item_query = this.txtQuery.Text.Trim();
        if (item_query == "关键字可输入编码、名称进行查询")
        {
            item_query = "";
        }

        if (this.TVItemType.SelectedNode != null)
        {
            item_cls = this.TVItemType.SelectedNode.Value.Trim();
        }

        if (item_cls == "" && item_query == "")
        {
            pageModel = this._objSupcustCls.Select(strType, pageModel);
        }
        else
        {
            pageModel = this._objSupcustCls.Select(item_cls, item_query, strType, pageModel);
        }

        return pageModel;
    }
    #endregion

    /// <summary>
    /// Opens the column settings window for this menu, logical id 1 and the current operator;
    /// logical id 1 matches the one `gvItemCls_Bind` reads. The query button's client id and
    /// "SupcustArea" are passed along.
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string _menuId = Request.QueryString["menuId"].ToString();
        int logicalId = 1;
        OpenColumnsSettingWindow(_menuId, logicalId, GVar.OperId, gvItemCls, Page, this.btnQuery.ClientID, "SupcustArea");
    }
}
