/*
 * Code-behind for a product list page. A tree of categories, brands, suppliers or year/season
 * codes, together with a keyword box, narrows a paged grid that DataBindGridView fills from the
 * item business layer. Most buttons only register client script that opens a modal item dialog,
 * passing btnRefresh's client id so the dialog can trigger a rebind afterwards. Print, export and
 * the custom filter reload all matching rows and apply the filter expression in memory. The table
 * then goes to the session-based print path or to an Excel file under ~/ExportFiles. The two
 * web-shop buttons post the checked items as JSON to an external API, then update the net flag of
 * the items they posted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ImportExport;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Admin.Implement.Open;
using JalviNo.CalteNo.PublicComponent;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;

public class ProCode_Bas_BasItemList : BasePage
{
    /// <summary>
    /// Source of the web-shop settings: IsWx3, the shop id, the API and menu domains and the token
    /// all come from this service. Page_Load shows the up/down buttons only when a shop id is
    /// configured.
    /// </summary>
    private IOperGrantService _operGrant = new OperGrantService();

    private static object PrintObj;

    private BDItemClsBll _objItemClsBll = new BDItemClsBll();

    private BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();

    private BDBaseCodeBll _objBasecode = new BDBaseCodeBll();

    private BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();

    private BDItemBrandBll _objItembrandBll = new BDItemBrandBll();

    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();

    private CommReport objprint = new CommReport();

    /// <summary>
    /// Keyword mode, kept in ViewState across postbacks. btnQuery_Click stores "1" when the box
    /// holds a real keyword and "0" otherwise, and DataBindGridView sends the keyword only when the
    /// value is "1". Before any query it reads as an empty string, so the keyword is ignored.
    /// </summary>
    private string strQurey
    {
        get { return (ViewState["strQurey"] as string) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }

    /// <summary>
    /// Remembered page index, written by the dialog-opening and paging handlers. Because it is
    /// static, one value is held for the whole application domain rather than one per user or per
    /// page instance.
    /// </summary>
    private static int index = 0;

    protected UpdatePanel UpdatePanel1;
    protected DropDownList ddlTreeSelect;
    protected TreeView TVItemType;
    protected UpdatePanel UpdatePanel2;
    protected HtmlButton btnInsert;
    protected HtmlButton btnClothesAdd;
    protected HtmlButton btnCopy;
    protected HtmlButton btnModify;
    protected HtmlButton btnDelete;
    protected HtmlButton btnFilter;
    protected HtmlButton btnPrint;
    protected HtmlButton btnExport;
    protected HtmlButton btnSet;
    protected HtmlButton btnUpWxd;
    protected HtmlButton btnDownWxd;
    protected HtmlButton btnReturn;
    protected TextBox txtFiltrateOther;
    protected Button btnfil;
    protected TextBox hidItemN0;
    protected TextBox hidParentCls;
    protected TextBox hidPageIndex;
    protected HiddenField hidClsPPSup;
    protected HiddenField hidMenuId;
    protected TextBox hidChkRow;
    protected TextBox txtItemNo;
    protected Button btnQuery;
    protected HtmlInputCheckBox chkItemOut;
    protected HtmlInputCheckBox chkPreciseMatch;
    protected GridViewEx gvOrderList;
    protected Button hidbtnNext;
    protected Button hidbtnOn;
    protected Button btnRefresh;

    protected void Page_Load(object sender, EventArgs e)
    {
        // While the box holds no real keyword it shows a fixed hint sentence, drawn in silver; any
        // other text is drawn in black. btnQuery_Click and DataBindGridView compare against the
        // same literal, so all three places must change together.
        if (this.txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码、附加条码进行查询")
        {
            this.txtItemNo.ForeColor = Color.Silver;
        }
        else
        {
            this.txtItemNo.ForeColor = Color.Black;
        }

        if (!this.IsPostBack)
        {
            // The menuId from the query string is kept in a hidden field. Several handlers still
            // read Request.QueryString["menuId"] directly and call ToString on it, so the page
            // expects that parameter on every request that reaches them.
            if (this.Request.QueryString["menuId"] != null)
            {
                this.hidMenuId.Value = this.Request.QueryString["menuId"].ToString();
            }

            // Columns are added only on the first request. This happens before the visibility and
            // removal steps below, which look fields up by name and type.
            List<BoundFieldEx> listBoundColumn = this.GetItemProColumn();
            foreach (BoundFieldEx field in listBoundColumn)
            {
                this.gvOrderList.Columns.Add(field);
            }

            // The year and season tree modes (values "3" and "4") exist only when the year/season
            // feature switch is "1". ddlTreeSelect_SelectedIndexChanged, BindTree and
            // DataBindGridView all branch on these same values.
            if ("1".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason)))
            {
                this.ddlTreeSelect.Items.Add(new ListItem("年份", "3"));
                this.ddlTreeSelect.Items.Add(new ListItem("季节", "4"));
            }

            // Pressing Enter in the keyword box clicks btnQuery on the client and returns false,
            // so the key itself does not submit the form. Delete, modify and copy run client-side
            // checks against the hidden selected-item and checked-row fields and cancel the
            // postback when a check returns false.
            this.txtItemNo.Attributes.Add("onkeydown", "if(event.keyCode==13) { $('#" + this.btnQuery.ClientID + "').click();return false;}");
            this.btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + this.hidItemN0.ClientID + "','" + this.hidChkRow.ClientID + "')) return false;");
            this.btnModify.Attributes.Add("onclick", "if(!ModifyCheck('" + this.hidItemN0.ClientID + "')) return false;");
            this.btnCopy.Attributes.Add("onclick", "if(!CopyCheck('" + this.hidItemN0.ClientID + "')) return false;");

            if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
            {
                this.btnExport.Disabled = true;
            }

            // Web-shop columns are revealed only when IsWx3 is false and a shop id is configured.
            // In that case every checkbox column, the net_flag column and the edit_url column
            // become visible. gvOrderList_RowDataBound later fills edit_url row by row.
            if (!_operGrant.IsWx3())
            {
                string wxdShopID = _operGrant.GetWxdShopId();
                if (!string.IsNullOrEmpty(wxdShopID)) // 已配置网店时显示上架/下架按钮
                {
                    this.btnUpWxd.Visible = true;
                    this.btnDownWxd.Visible = true;

                    foreach (DataControlField field in gvOrderList.Columns)
                    {
                        if (field is CheckBoxFieldEx)
                        {
                            var checkbox = field as CheckBoxFieldEx;
                            checkbox.ColVisible = true;
                        }
                        else if (field is BoundFieldEx)
                        {
                            var bound = (field as BoundFieldEx);
                            if ("net_flag".Equals(bound.ColName)) 
                            {
                                bound.ColVisible = true;
                            }
                        }
                        else if (field is TemplateFieldEx)
                        {
                            var template = (field as TemplateFieldEx);
                            if ("edit_url".Equals(template.ColName))
                            {
                                template.ColVisible = true;
                            }
                        }
                    }
                }
            }

            // InitUI has to run after the columns are added, because it looks up pro_code1 to
            // pro_code6 by name. BindTree then builds the tree under the category root label.
            this.InitUI();
            this.BindTree("所有类别");

            // 控制是否显示基准售价
            bool isShowBasePrice = (CommonBLL.GetSystemValue("is_show_baseprice") == "1") ? true : false;
            // 新建一集合,存放需要删除的列
            DataControlFieldCollection fields = new DataControlFieldCollection();
            // When base prices are hidden, each column whose name contains base_price but is not
            // exactly base_price is removed. For example, a column named base_price1 goes and
            // base_price stays. Matches are first gathered into a separate collection, so the
            // grid's own collection is not changed while it is being enumerated.
            if (!isShowBasePrice)
            {
                foreach (DataControlField field in gvOrderList.Columns)
                {
                    var tempField = ((IDataField)field);
                    if (tempField.ColName.IndexOf("base_price") > -1 && tempField.ColName != "base_price")
                    {
                        fields.Add(field);
                    }
                }

                // 删除集合中的一些指定的列
                foreach (DataControlField field in fields)
                {
                    this.gvOrderList.Columns.Remove(field);
                }
            }

            // General column settings are applied before the grid is reset to its empty state for
            // the first render.
            ColumnsSetting.SetGeneralColunms(this.gvOrderList);
            this.gvOrderList.ResetEmptyData();
        }

        // These layout scripts sit outside the first-request block, so they are registered again
        // on every postback.
        BasePage.RegisterJs("SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        BasePage.RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'SheetDetailDiv')", this.Page);
    }

    protected void btnClothesAdd_Click(object sender, EventArgs e)
    {
        string typeno = string.Empty;
        string typename = string.Empty;

        // The selected tree node supplies the type code and its display name. The name is the node
        // text after the first "]": for example, "[0102]Shirts" gives code 0102 and name Shirts.
        // With no selection both values stay empty.
        if (this.TVItemType.SelectedNode != null)
        {
            typeno = this.TVItemType.SelectedNode.Value.Trim();
            typename = this.TVItemType.SelectedNode.Text.Substring(this.TVItemType.SelectedNode.Text.IndexOf("]") + 1).Trim();
        }

        // Records the grid's PageIndex in the shared index field before the dialog opens.
        index = this.gvOrderList.PageIndex;

        string strJs = "var iWidth=680;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // Opens a 680x500 dialog with type=1, the tree mode and the node. The name goes through
        // the client-side escape call, while menuId is JavaScript-string encoded on the server.
        // Refreshid carries btnRefresh's client id, and filter gets a random number so that each
        // URL differs.
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
            "<script> " + strJs + "window.showModalDialog('BasClothesImput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(this.Request.QueryString["menuId"].ToString())
            + "&item_no=" + "&typeid=" + this.ddlTreeSelect.SelectedValue + "&typeno=" + typeno + "&typename='+escape('" + typename
            + "')+'&type=1&Refreshid=" + this.btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    protected void InitUI()
    {
        // Each item_pro_codeN setting controls the column pro_codeN. A value starting with "1"
        // makes the column visible, and everything from the third character on becomes its header.
        // For example, "1/Grade" shows the column titled Grade. An empty value, or one starting
        // with anything else, leaves the column as configured.
        string proCode1 = PubClass.GetSystemValue("item_pro_code1").Trim();
        string proCode2 = PubClass.GetSystemValue("item_pro_code2").Trim();
        string proCode3 = PubClass.GetSystemValue("item_pro_code3").Trim();
        string proCode4 = PubClass.GetSystemValue("item_pro_code4").Trim();
        string proCode5 = PubClass.GetSystemValue("item_pro_code5").Trim();
        string proCode6 = PubClass.GetSystemValue("item_pro_code6").Trim();

        string strProName = string.Empty;
        if (proCode1.StartsWith("1"))
        {
            // Precondition: a setting that starts with "1" must be at least two characters long,
            // because Substring(2) is taken from it.
            strProName = proCode1.Substring(2); // 捕获位置
            (this.gvOrderList.GetColumn("pro_code1") as BoundFieldEx).ColVisible = true;
            (this.gvOrderList.GetColumn("pro_code1") as BoundFieldEx).HeaderText = strProName.Trim();
            strProName = string.Empty;
        }

        if (proCode2.StartsWith("1"))
        {
            strProName = proCode2.Substring(2); // 捕获位置
            (this.gvOrderList.GetColumn("pro_code2") as BoundFieldEx).ColVisible = true;
            (this.gvOrderList.GetColumn("pro_code2") as BoundFieldEx).HeaderText = strProName.Trim();
            strProName = string.Empty;
        }

        if (proCode3.StartsWith("1"))
        {
            strProName = proCode3.Substring(2); // 捕获位置
            (this.gvOrderList.GetColumn("pro_code3") as BoundFieldEx).ColVisible = true;
            (this.gvOrderList.GetColumn("pro_code3") as BoundFieldEx).HeaderText = strProName.Trim();
            strProName = string.Empty;
        }

        if (proCode4.StartsWith("1"))
        {
            strProName = proCode4.Substring(2); // 捕获位置
            (this.gvOrderList.GetColumn("pro_code4") as BoundFieldEx).ColVisible = true;
            (this.gvOrderList.GetColumn("pro_code4") as BoundFieldEx).HeaderText = strProName.Trim();
            strProName = string.Empty;
        }

        if (proCode5.StartsWith("1"))
        {
            strProName = proCode5.Substring(2); // 捕获位置
            (this.gvOrderList.GetColumn("pro_code5") as BoundFieldEx).ColVisible = true;
            (this.gvOrderList.GetColumn("pro_code5") as BoundFieldEx).HeaderText = strProName.Trim();
            strProName = string.Empty;
        }

        if (proCode6.StartsWith("1"))
        {
            strProName = proCode6.Substring(2); // 捕获位置
            (this.gvOrderList.GetColumn("pro_code6") as BoundFieldEx).ColVisible = true;
            (this.gvOrderList.GetColumn("pro_code6") as BoundFieldEx).HeaderText = strProName.Trim();
            strProName = string.Empty;
        }

        // The clothing-entry button appears when TradeVersions is "2", or when pro_code5 or
        // pro_code6 is enabled with the specific header text tested here. Otherwise it keeps its
        // markup visibility.
        string systemTradeVersions = PubClass.GetSystemValue("TradeVersions");
        if ((systemTradeVersions != null && systemTradeVersions.Trim() == "2") || (proCode5.StartsWith("1/花色") || proCode6.StartsWith("1/尺码")))
        {
            this.btnClothesAdd.Visible = true;
        }
    }

    /// <summary>
    /// 点击货号进入修改界面
    /// </summary>
    protected void lbItem_no_Click(object sender, EventArgs e)
    {
        // sender is cast with as, so the handler expects a LinkButton whose text is the item
        // number. That number becomes item_no in the edit dialog URL (type=3), and gvCount passes
        // the grid's current row count.
        LinkButton lb = sender as LinkButton;
        index = this.gvOrderList.CurrentPageIndex;

        string strJs = "var iWidth=700;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
            "<script> " + strJs + " window.showModalDialog('BasItemImput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(this.Request.QueryString["menuId"].ToString())
            + "&item_no=" + lb.Text.Trim() + "&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + this.gvOrderList.RowCount + "&filter='+Math.random(), "
            + " window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=修改商品; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 点击商品链接
    /// </summary>
    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows are changed; header, footer and pager rows pass through unchanged.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Builds the same edit-dialog script as lbItem_no_Click, but uses the row's own
            // item_no from its DataRowView. Clicking the number in any row therefore opens that
            // item for editing.
            string strJs = @"var iWidth=700;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;
                        window.showModalDialog('BasItemImput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(this.Request.QueryString["menuId"].ToString()) + "&item_no=" + (e.Row.DataItem as DataRowView)["item_no"].ToString().Trim()
                + "&type=3&Refreshid=" + this.btnRefresh.ClientID + "&gvCount=" + this.gvOrderList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=商品编辑; center=yes; scroll=no; resizable=no; status=no');";

            int iCol = this.gvOrderList.GetColIndex("item_no");

            // A negative column index means item_no is not on the grid. Otherwise the cell's first
            // control must be a HyperLink, and its target is replaced with the javascript: URL and
            // underlined.
            if (iCol >= 0)
            {
                ((HyperLink)e.Row.Cells[iCol].Controls[0]).NavigateUrl = "javascript:" + strJs;
                ((HyperLink)e.Row.Cells[iCol].Controls[0]).Style.Add("text-decoration", "underline");
            }

            // The edit_url cell is first blanked for every data row. Only items whose net_flag
            // text equals the listed-on-shop label get a link, and only while the web shop is
            // enabled. The link points to the shop's goods edit page for the item number and
            // carries the token from GetWxdToken(false).
            iCol = this.gvOrderList.GetColIndex("edit_url");
            if (iCol >= 0 )
            {
                e.Row.Cells[iCol].Text = string.Empty;
                string netFlag = (e.Row.DataItem as DataRowView)["net_flag"].ToString().Trim();
                if ("已上架".Equals(netFlag)) // 如果有网店相关配置且商品已上架，显示已编辑网店商品链接
                {
                    // A new OperGrantService is created for each qualifying row; the _operGrant
                    // field is not used here.
                    var os = new OperGrantService();
                    if (os.IsWxdEnabled)
                    {
                        e.Row.Cells[iCol].Text = string.Format("<a href='{0}/goods/edit/{1}?token={2}' style='text-decoration:underline;' onmouseover='this.style.color=\"red\"' onmouseout='this.style.color=\"black\"' onclick='javascript:location.replace(this.href); event.returnValue=false; '>编辑网店商品</a>",
                            os.GetWxdMenuDomain(),
                            (e.Row.DataItem as DataRowView)["item_no"].ToString().Trim(),
                            os.GetWxdToken(false));
                    }
                }                 
            }
        }
    }

    /// <summary>
    /// 修改商品
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        // Opens the edit dialog (type=3) for the item number held in hidItemN0. The ModifyCheck
        // handler registered in Page_Load can cancel this postback before it happens.
        index = this.gvOrderList.CurrentPageIndex;

        string strJs = "var iWidth=700;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
            "<script> " + strJs + "window.showModalDialog('BasItemImput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(this.Request.QueryString["menuId"].ToString())
            + "&item_no=" + hidItemN0.Text.Trim() + "&type=3&Refreshid=" + this.btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=商品编辑; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 删除类别的商品信息-----------------------------------删除
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // The item to delete comes from the checked-row list when exactly one row is checked.
        // Otherwise it comes from hidItemN0.
        string itemno = string.Empty;
        string SelectRowIndex = this.hidChkRow.Text.Trim();
        if (SelectRowIndex.Length > 0)
        {
            // hidChkRow starts with a separator, so its first character is dropped before
            // splitting. For example, ",3" becomes "3", meaning grid row 3 on the rendered page,
            // while ",3,5" yields two entries and is refused.
            SelectRowIndex = SelectRowIndex.Substring(1);

            string[] itemnoArr = SelectRowIndex.Split(',');
            if (itemnoArr.Length > 1)
            {
                Alert("删除不支持批量操作！", this.Page);
                return;
            }

            if (itemnoArr.Length == 1)
            {
                // The parsed number indexes gvOrderList.Rows directly. It must therefore refer to
                // a row on the page that is currently bound.
                int iRow = SIString.TryInt(itemnoArr[0]);
                int iCol = this.gvOrderList.GetColIndex("item_no");
                itemno = ((this.gvOrderList.Rows[iRow].Cells[iCol].Controls[0]) as HyperLink).Text.Trim();
            }
        }

        if (string.IsNullOrEmpty(itemno))
        {
            itemno = this.hidItemN0.Text.Trim();
        }

        // This item number is reserved and refused regardless of case; "eshopfwf", for example, is
        // blocked too.
        if (itemno.ToUpper() == "ESHOPFWF")
        {
            Alert("此商品是服务费对应的特殊商品，不可删除！", this.Page);
            return;
        }

        if (!string.IsNullOrEmpty(itemno))
        {
            // A return value above zero from Del is treated as success and logged with the item
            // number and table name. Whatever the result, the selection is cleared, the BLL's
            // AlterMessage is shown and the grid is rebound.
            int iCascadeDelResult = _objItemInfoBll.Del(itemno);
            if (iCascadeDelResult > 0)
            {
                PubClass.GetOperLog("商品删除", string.Format("商品<{0}>被删除", itemno), "D", itemno, "t_bd_item_info", "后台数据库日志");
            }

            this.hidItemN0.Text = string.Empty;
            Alert(this._objItemInfoBll.AlterMessage, this.Page);

            this.gvOrderList.DataTableBing();
        }
    }

    /// <summary>
    /// 新增商品
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Extracts the tree node the same way as btnClothesAdd_Click. The new-item dialog then
        // opens with an empty item_no and type=1, together with the tree mode, node code and name.
        string typeno = string.Empty;
        string typename = string.Empty;

        if (this.TVItemType.SelectedNode != null)
        {
            typeno = this.TVItemType.SelectedNode.Value.Trim();
            typename = this.TVItemType.SelectedNode.Text.Substring(this.TVItemType.SelectedNode.Text.IndexOf("]") + 1).Trim();
        }

        index = this.gvOrderList.CurrentPageIndex;

        string strJs = "var iWidth=680;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
            "<script> " + strJs + "window.showModalDialog('BasItemImput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(this.Request.QueryString["menuId"].ToString())
            + "&item_no=" + "&typeid=" + this.ddlTreeSelect.SelectedValue + "&typeno=" + typeno + "&typename='+escape('" + typename
            + "')+'&type=1&Refreshid=" + this.btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=新增商品; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 查询-----------快速查询
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // An empty box, or one still holding the hint text, switches keyword mode off ("0") and
        // clears the box. Any other text sets mode "1", and DataBindGridView then sends the
        // trimmed text.
        if (this.txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码、附加条码进行查询" || this.txtItemNo.Text.Trim() == string.Empty)
        {
            this.txtItemNo.Text = string.Empty;
            strQurey = "0";
        }
        else
        {
            strQurey = "1";
        }

        // A new quick query drops any custom filter and returns to the first page before
        // rebinding.
        this.txtFiltrateOther.Text = string.Empty;
        this.gvOrderList.CurrentPageIndex = 0;
        index = 0;

        this.gvOrderList.DataTableBing();
        this.txtItemNo.Focus();
    }

    /// <summary>
    /// 复制商品
    /// </summary>
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        // type=2 opens the item dialog seeded with the number in hidItemN0. The CopyCheck handler
        // from Page_Load guards the click on the client.
        index = this.gvOrderList.CurrentPageIndex;

        string strJs = "var iWidth=680;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
            "<script> " + strJs + "window.showModalDialog('BasItemImput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(this.Request.QueryString["menuId"].ToString())
            + "&item_no=" + this.hidItemN0.Text.Trim() + "&type=2&Refreshid=" + this.btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=新增商品; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 列设置
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Table id 1 matches the id this page passes to CheckSettings and GetSettings, so all
        // three calls use the same settings for this menu and operator.
        string menuId = this.Request.QueryString["menuId"].ToString();
        int tableId = 1;
        string operId = GVar.OperId;
        OpenColumnsSettingWindow(menuId, tableId, operId, this.gvOrderList, this.Page, btnRefresh.ClientID, "BasItemList");
    }

    #region 类别捆绑

    /// <summary>
    /// 类别选择
    /// </summary>
    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Each tree mode gets its own root label, and BindTree branches again on the same
        // SelectedValue to load the nodes. The stored tree selection is cleared because it
        // belonged to the previous mode.
        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            this.BindTree("所有类别");
        }
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            this.BindTree("所有品牌");
        }
        else if (this.ddlTreeSelect.SelectedValue == "2")
        {
            this.BindTree("所有供应商");
        }
        else if (this.ddlTreeSelect.SelectedValue == "3")
        {
            this.BindTree("所有年份");
        }
        else if (this.ddlTreeSelect.SelectedValue == "4")
        {
            this.BindTree("所有季节");
        }

        this.hidClsPPSup.Value = string.Empty;
    }

    /// <summary>
    /// 过滤
    /// </summary>
    protected void btnFilter_Click(object sender, EventArgs e)
    {
        // Filtering needs rows on the grid; with none, a message is shown and no dialog opens.
        if (this.gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能过滤！", this.Page);
            return;
        }

        string menuId = this.Request.QueryString["menuId"].ToString();
        int tableId = 1;
        string operId = GVar.OperId;

        // Column settings are checked before the filter dialog opens, using table id 1 as
        // elsewhere on this page.
        ColumnsSetting.CheckSettings(menuId, tableId, operId, this.gvOrderList);
        

        // t carries the current tick count, which makes each dialog URL distinct. frm_id, table_id
        // and oper_id pass the menu, table and operator ids to the filter page.
        string strJs = "../../CommonPage/FiltrateWhere.aspx?t=" + System.DateTime.Now.Ticks.ToString() + "&frm_id=" + HttpUtility.JavaScriptStringEncode(menuId) + "&table_id=" + tableId + "&oper_id=" + operId;

        // The script opens the filter dialog modally. It also defines setColumnsCallback, which
        // clicks the hidden btnfil when given a truthy value; btnfil_Click then reads the filter
        // text from txtFiltrateOther.
        System.Web.UI.ScriptManager.RegisterStartupScript(this.btnFilter,
            this.GetType(), "SHOW", "<script>var iWidth=550;var iHeight=429;var iTop = (window.screen.availHeight-30-iHeight)/2;" +
            "var iLeft = (window.screen.availWidth-10-iWidth)/2; var val=window.showModalDialog('" + strJs + "', window, " +
            "'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no');" +
            "var setColumnsCallback = function(val){if(val){document.getElementById('" + this.btnfil.ClientID + "').click();}}</script>", false);
    }

    /// <summary>
    /// 过滤事件
    /// </summary>
    protected void btnfil_Click(object sender, EventArgs e)
    {
        // Nothing happens when the filter text is empty. Otherwise CreateFiltrateWhere turns the
        // text into a DataView RowFilter, and every matching item is loaded with GeAllData and
        // filtered in memory. The view is bound straight to the grid, bypassing the paged
        // DataTableBing path; if no rows survive, the grid is reset to empty.
        string filterstr = this.txtFiltrateOther.Text;
        if (!string.IsNullOrEmpty(filterstr))
        {
            filterstr = CreateFiltrateWhere(filterstr);
            PagingBase pageModel = new PagingBase();
            pageModel.GeAllData = true;
            DataTable dt = this.DataBindGridView(pageModel).ResultDt;
            DataView dv = new DataView(dt);
            dv.RowFilter = filterstr;
            if (dv.Count > 0)
            {
                this.gvOrderList.DataSource = dv;
                this.gvOrderList.DataBind();
            }
            else
            {
                this.gvOrderList.ResetEmptyData();
            }
        }
    }
    #endregion

    #region Excel导出
        
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (this.gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        // In demo or no-dongle mode, printing is allowed only when print_demo_use is "1". The
        // outer if has no braces, so the early return belongs to the inner condition.
        if (GVar.IsDemo || GVar.IsNoneDog) // 演示版 或 加密狗无效，弹出提示
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }

        CommReport report = new CommReport();

        // Reads the key MenuId; ASP.NET query-string lookups ignore case, so this is the same
        // value as menuId.
        string menuId = this.Request.QueryString["MenuId"].ToString();
        ReportParameter param1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter param2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter param3 = new ReportParameter("searchTime", "");
        // Three report parameters are set: the operator name, the menu's name as the title, and an
        // empty search time.
        ReportParameter[] rptParam = { param1, param2, param3 };

        PagingBase pageModel = new PagingBase();
        pageModel.GeAllData = true;
        report.menuId = menuId;
        report.listDf = this.gvOrderList.Columns;
        report.rptParam = rptParam;
        string filterStr = this.txtFiltrateOther.Text;
        // With a custom filter, the full result set is filtered the same way as in btnfil_Click
        // and copied into a new table. Without one, all rows matching the current keyword and tree
        // node go to the report.
        if (!string.IsNullOrEmpty(filterStr))
        {
            filterStr = CreateFiltrateWhere(filterStr);
            DataTable dt = this.DataBindGridView(pageModel).ResultDt;
            DataView dv = new DataView(dt);
            dv.RowFilter = filterStr;
            report.dtdata = dv.ToTable();
        }
        else
        {
            report.dtdata = this.DataBindGridView(pageModel).ResultDt;
        }

        // The report is stored in session under pintQryData, which is the key GetPrintObj reads.
        // The client Print function is registered afterwards.
        Session["pintQryData"] = report; // Cookie已经不能用来传大的对象了, JS也无法获得
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print();</script>", false);
    }

    protected void btnExport_Click(object sender, EventArgs e)
    {
        // Export passes three gates in order: the system-wide disable switch, an empty grid, and
        // demo/no-dongle mode unless print_demo_use is "1".
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", this.Page);
            return;
        }

        if (this.gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog) // 演示版 或 加密狗无效，弹出提示
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }

        CommReport report = new CommReport();
        PagingBase pageInfo = new PagingBase();

        // 凭证打印参数--------------------+

        string menuId = this.Request.QueryString["MenuId"].ToString();
        ReportParameter param1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter param2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter param3 = new ReportParameter("searchTime", "");
        ReportParameter[] rptParam = { param1, param2, param3 };
        //---------------------凭证打印参数-+

        pageInfo.GeAllData = true;
        report.menuId = menuId;
        report.listDf = this.gvOrderList.Columns;
        report.rptParam = rptParam;
        string filterStr = this.txtFiltrateOther.Text;
        if (!string.IsNullOrEmpty(filterStr))
        {
            filterStr = CreateFiltrateWhere(filterStr);
            DataTable dt = this.DataBindGridView(pageInfo).ResultDt;
            DataView dv = new DataView(dt);
            dv.RowFilter = filterStr;
            report.dtdata = dv.ToTable();
        }
        else
        {
            report.dtdata = this.DataBindGridView(pageInfo).ResultDt;
        }

        // dtFormat reorders, renames, drops and formats the columns to match the grid. export then
        // uses the print_title parameter value as the file title.
        report.dtdata = dtFormat(report.dtdata, report.listDf);

        export(report.dtdata, report.rptParam[1].Values[0]);
    }

    /// <summary>
    /// 导出Excel
    /// </summary>
    /// <param name="data">导出的数据源</param>
    /// <param name="title">标题</param>
    private void export(DataTable data, string title)
    {
        var dt = data;
        var total = dt.Rows.Count;
        int? max = null;
        int? max2 = null;

        // export_setting is either "max" or "max|max2". max is passed to the Excel helper and max2
        // is the hard row limit. With "50000|200000", a table of 250000 rows is refused. With a
        // single number, or any other count of parts, no limit applies here. Only an empty setting
        // gives the defaults of 100000 and 300000.
        string setting = CommonBLL.GetSystemValue("export_setting");
        if (!string.IsNullOrEmpty(setting))
        {
            var setArr = setting.Split('|');
            if (setArr.Length == 1)
            {
                max = SIString.TryInt(setArr[0]);
            }
            else if (setArr.Length == 2)
            {
                max = SIString.TryInt(setArr[0]);
                max2 = SIString.TryInt(setArr[1]);
            }
        }
        else
        {
            max = 100000;
            max2 = 300000;
        }
        if (max2.HasValue && total > max2)
        {
            Alert("当前导出数据量过大，请联系管理！", Page);
            return;
        }

        // The file is named from the title and a timestamp and placed in ~/ExportFiles. filePath2
        // is passed by ref so the helper can replace it. Only the resulting file name is kept,
        // prefixed with ExportFiles/, and handed to the client Export function.
        var fileName = createFileName(title, true);
        var filePath = generateExportDir();
        var path = System.IO.Path.Combine(filePath, fileName);
        var filePath2 = path;

        ExcelHelper.GenerateExcelXLSXZip(dt, path, max, ref filePath2);

        filePath2 = getClientExportFilePath(System.IO.Path.GetFileName(filePath2));
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "onrptexport", "<script>Export('" + filePath2
            + "');</script>", false);
    }

    /// <summary>
    /// Maps ~/ExportFiles to a physical path and creates the folder on first use. The added rule
    /// grants IIS_IUSRS Modify with ContainerInherit and InheritOnly. It therefore applies to
    /// subfolders, not to the folder itself or to files.
    /// </summary>
    public virtual string GenerateExportDir()
    {
        // 客户端访问路径  /ExportFiles
        var filePath = HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!System.IO.Directory.Exists(filePath))
        {
            var dir = System.IO.Directory.CreateDirectory(filePath);
            var ds = new DirectorySecurity();
            ds.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS",
                FileSystemRights.Modify, InheritanceFlags.ContainerInherit,
                PropagationFlags.InheritOnly, AccessControlType.Allow));
            dir.SetAccessControl(ds);
        }
        return filePath;
    }

    /// <summary>
    /// Same steps as GenerateExportDir; export calls this private version.
    /// </summary>
    private string generateExportDir()
    {
        // 客户端访问路径  /ExportFiles
        var filePath = HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!System.IO.Directory.Exists(filePath))
        {
            var dir = System.IO.Directory.CreateDirectory(filePath);
            var ds = new DirectorySecurity();
            ds.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS",
                FileSystemRights.Modify, InheritanceFlags.ContainerInherit,
                PropagationFlags.InheritOnly, AccessControlType.Allow));
            dir.SetAccessControl(ds);
        }
        return filePath;
    }

    /// <summary>
    /// Relative URL of a file in the export folder, matching the folder that generateExportDir
    /// maps.
    /// </summary>
    private string getClientExportFilePath(string fileName)
    {
        return "ExportFiles/" + fileName;
    }

    /// <summary>
    /// Produces title_yyyy-MM-dd_HHmmss with the extension xlsx when is2007 is true and xls
    /// otherwise. Two exports with the same title within the same second get the same name.
    /// </summary>
    private string createFileName(string reportName, bool is2007 = false)
    {
        string fileName = string.Empty;
        var exName = "xls";
        if (is2007)
        {
            exName = "xlsx";
        }
        fileName += string.Format("{0}_{1}.{2}", reportName, DateTime.Now.ToString("yyyy-MM-dd_HHmmss"), exName);
        return fileName;
    }

    /// <summary>
    /// 价格权限判断
    /// </summary>
    private bool PriceGrant(DataControlField col)
    {
        // Columns are allowed by default, and operator 1001 always passes. For other operators,
        // the field's PriceGrant type picks one character of GVar.PriceRight, and only "1" allows
        // the column. Positions 0 to 5 stand for wholesale, retail, cost, tax rate, tax-inclusive
        // price and tax-inclusive cost. With PriceRight "110000", wholesale and retail columns
        // pass and cost columns are dropped. Other grant types always pass.
        bool result = true;
        var temp = col as IDataField;
        if (!GVar.OperId.Trim().Equals("1001")) // 本店管理员不需判断
        {
            switch (temp.PriceGrant)
            {
                case PriceGrantType.WholePrice:// 批发价控制
                    if (!GVar.PriceRight.Substring(0, 1).Equals("1"))
                        result = false;
                    break;
                case PriceGrantType.RetailPrice:// 零售价控制
                    if (!GVar.PriceRight.Substring(1, 1).Equals("1"))
                        result = false;
                    break;
                case PriceGrantType.CostPrice:// 成本价控制
                    if (!GVar.PriceRight.Substring(2, 1).Equals("1"))
                        result = false;
                    break;
                case PriceGrantType.TaxRate:// 税率控制
                    if (!GVar.PriceRight.Substring(3, 1).Equals("1"))
                        result = false;
                    break;
                case PriceGrantType.TaxPrice:// 含税价控制
                    if (!GVar.PriceRight.Substring(4, 1).Equals("1"))
                        result = false;
                    break;
                case PriceGrantType.TaxCost:// 含税成本控制
                    if (!GVar.PriceRight.Substring(5, 1).Equals("1"))
                        result = false;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// 格式化 - 由原来直接传整个表格对象改为目标列
    /// </summary>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // addBlank(n) returns n+1 spaces because the loop runs from 0 to n inclusive. For example,
        // a repeated header on field 4 gets five trailing spaces, which keeps DataTable column
        // names unique.
        Func<int, string> addBlank = loop =>
        {
            string blankStr = "";
            for (int i = 0; i <= loop; i++)
            {
                blankStr += " ";
            }
            return blankStr;
        };

        // 先设定列顺序
        List<string> headerTextList = new List<string>();
        // i walks the grid fields, and order counts the columns already placed at the front of the
        // table. Each matched column is moved to position order, renamed to its header text (or a
        // placeholder plus a number when the header is blank), and recorded. If the column is
        // hidden or not price-granted, it is removed again and order steps back so the next column
        // takes its place.
        for (int i = 0, order = 0; i < formatCols.Count; i++)
        {
            var item = formatCols[i] as BoundFieldEx;
            if (item != null && targetDt.Columns.IndexOf(item.DataField) != -1)
            {
                // 导出的表头清除重复行处理
                if (headerTextList.Any(p => p == item.HeaderText))
                {
                    // The padded header is written back to the grid field itself, and the
                    // formatting loop below looks columns up by that HeaderText.
                    item.HeaderText += addBlank(formatCols.IndexOf(formatCols[i]));
                }
                targetDt.Columns[item.DataField].SetOrdinal(order++);
                targetDt.Columns[item.DataField].ColumnName = !string.IsNullOrWhiteSpace(item.HeaderText) ? item.HeaderText : "未知" + order; // 以标题为列名
                headerTextList.Add(item.HeaderText);
                if (!item.Visible || !PriceGrant(formatCols[i]))
                {
                    targetDt.Columns.Remove(item.HeaderText); //删除不可见列
                    headerTextList.Remove(item.HeaderText);
                    order--;
                }
            }
            else
            {
                // Hyperlink fields are matched on DataTextField and handled like bound fields,
                // except that the header is used as the column name even when it is blank.
                var item2 = formatCols[i] as HyperLinkFieldEx;
                if (item2 != null && targetDt.Columns.IndexOf(item2.DataTextField) != -1)
                {
                    if (headerTextList.Any(p => p == item2.HeaderText))
                    {
                        item2.HeaderText += addBlank(formatCols.IndexOf(formatCols[i]));
                    }
                    targetDt.Columns[item2.DataTextField].SetOrdinal(order++);
                    targetDt.Columns[item2.DataTextField].ColumnName = item2.HeaderText;
                    headerTextList.Add(item2.HeaderText);
                    if (!item2.Visible || !PriceGrant(formatCols[i]))
                    {
                        targetDt.Columns.Remove(item2.HeaderText);
                        headerTextList.Remove(item2.HeaderText);
                        order--;
                    }// 为了兼容
                }
                else
                {
                    // 模板列(序号列) 拼接列名后再导出, 目前有序号列这个模板
                    var item3 = formatCols[i] as TemplateFieldEx;
                    // A template field with ColFlag 1 adds an empty row-number column at the
                    // current position. The copy loop below writes a running number into column 0
                    // of every row.
                    if (item3 != null && item3.ColFlag == 1)
                    {
                        if (headerTextList.Any(p => p == item3.HeaderText))
                        {
                            item3.HeaderText += addBlank(formatCols.IndexOf(formatCols[i]));
                        }

                        headerTextList.Add(item3.HeaderText);
                        // 添加列名为'行号'的列
                        targetDt.Columns.Add("行号").SetOrdinal(order++);
                        if (!item3.Visible || !PriceGrant(formatCols[i]))
                        {
                            targetDt.Columns.Remove(item3.ColName);
                            headerTextList.Remove(item3.HeaderText);
                            order--;// 列个数减1
                        }
                    }
                }
            }
        }
        // 根据DataGrid的列名排序并删除导出后多余的列     与备份的区别其实就在这
        DataColumn[] columns = new DataColumn[targetDt.Columns.Count];
        // Columns are copied to an array first, because removing from Columns while enumerating it
        // is not allowed. Every column whose name is not a recorded header is dropped, except the
        // row-number column.
        targetDt.Columns.CopyTo(columns, 0);
        foreach (DataColumn column in columns)
        {
            var item = column.ColumnName;
            if (headerTextList.IndexOf(item) == -1 && item != "行号") // “行号”为具体的后台序列而不是DataGrid中的列
            {
                targetDt.Columns.Remove(item);
            }
        }
        // 备份表的架构
        var newDt = targetDt.Clone();
        // The clone holds the schema only and no rows. The loop below can therefore switch every
        // column to string, which a DataColumn refuses once it holds data.
        newDt.Clear();

        // 修改备份表数据类型, 这部分操作不会影响原有数据的类型
        foreach (DataColumn item in newDt.Columns)
        {
            item.DataType = typeof(string);// 全部按文本导出
        }

        // 备份表数据
        var rowNo = 1;
        // Each source row is copied into the string table, and column 0 is overwritten with a
        // running number starting at 1. A field's text is reformatted only when its column
        // survived, it is price-granted, it has a global format and its value is not empty. For
        // example, a Money field with format "0.00" turns 12.5 into "12.50".
        foreach (DataRow dr in targetDt.Rows)
        {
            DataRow ndr = newDt.NewRow();
            ndr.ItemArray = dr.ItemArray;
            ndr[0] = rowNo++;
            // 格式化
            foreach (DataControlField col in formatCols)
            {   
                // 格式化必先于导出前，故不需要在格式化后重建列名
                BoundFieldEx item = col as BoundFieldEx;
                if (item != null && targetDt.Columns.Contains(item.HeaderText) && PriceGrant(col) && item.GlobalFormat != GlobalFormatType.None
                    && !string.IsNullOrEmpty(dr[col.HeaderText].ToString()))
                {
                    ndr[item.HeaderText] = formatter(dr[item.HeaderText].ToString(),
                        item.GlobalFormat, item.GlobalFormatString);// 注意: 此处不确定'|(symbol=)'操作符的具体使用规则,后期需要对全局格式的使用进行统一规范
                }
                else
                {
                    var item2 = col as HyperLinkFieldEx;
                    if (item2 != null && targetDt.Columns.Contains(item2.HeaderText) && PriceGrant(col) && item2.GlobalFormat != GlobalFormatType.None
                        && !string.IsNullOrEmpty(dr[col.HeaderText].ToString()))
                    {
                        ndr[item2.HeaderText] = formatter(dr[item2.HeaderText].ToString(),
                            item2.GlobalFormat, item2.GlobalFormatString);
                    }
                    else
                    {
                        var item3 = col as TemplateFieldEx;
                        if (item3 != null && targetDt.Columns.Contains(item3.HeaderText) && PriceGrant(col) && item3.GlobalFormat != GlobalFormatType.None
                        && !string.IsNullOrEmpty(dr[col.HeaderText].ToString()))
                        {
                            ndr[item3.HeaderText] = formatter(dr[item3.HeaderText].ToString(),
                                item3.GlobalFormat, item3.GlobalFormatString);
                        }
                    }
                }
            }
            newDt.Rows.Add(ndr);
        }

        // 一定要同步且提交, 不然结果可能会有数据问题(方便程序深入思考才加的)
        targetDt.AcceptChanges();
        // Both tables commit their pending changes, so every row is Unchanged when newDt is
        // returned.
        newDt.AcceptChanges();
        return newDt;
    }

    /// <summary>
    /// 格式化
    /// </summary>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        // Types None and any type not listed return the value unchanged. DateTime and YMD parse
        // the text with DateTime.Parse and reformat it. The numeric types parse it as decimal, so
        // Price with "0.00" turns "3" into "3.00", and non-numeric text in such a column throws.
        string formatValue = value;
        switch (type)
        {
            case GlobalFormatType.DateTime:
                var dt = DateTime.Parse(value);
                formatValue = dt.ToString(formatStr);
                // In a .NET custom date format, '/' stands for the culture's date separator, so a
                // culture that uses '-' would print dashes. Replacing them restores slashes for
                // this one format.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    // 避免因系统日期分隔符不同而出现格式化结果不一致的情况
                    formatValue = formatValue.Replace("-", "/");
                }
                break;
            case GlobalFormatType.YMD:
                formatValue = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Money:
            case GlobalFormatType.Number:
            case GlobalFormatType.Qty:
            case GlobalFormatType.Point:
            case GlobalFormatType.Price:
                formatValue = decimal.Parse(value).ToString(formatStr);
                break;
        }
        return formatValue;
    }

    #endregion

    /// <summary>
    /// Page method that client script can call, with session access enabled. It returns the report
    /// table stored by btnPrint_Click as JSON. It returns null when there is no context, no
    /// session, nothing stored or no table. Being static, it reads only the session and no page
    /// control.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        HttpContext context = HttpContext.Current;
        CommReport report = (context != null && context.Session != null) ? context.Session["pintQryData"] as CommReport : null;
        if (report == null || report.dtdata == null)
        {
            return null;
        }
        return report.dtdata.ToJson();
    }

    #region 树菜单

    /// <summary>
    /// Follows only the first child at each level. A first child that has children is expanded and
    /// searched recursively; a first child that is a leaf is selected and the loop stops. Later
    /// siblings are counted but never acted on.
    /// </summary>
    private void SelectFirstTreeNode(TreeNode treeNode)
    {
        int i = 0;
        foreach (TreeNode tn in treeNode.ChildNodes)
        {
            if (i == 0)
            {
                if (tn.ChildNodes.Count > 0)
                {
                    tn.Expanded = true;
                    SelectFirstTreeNode(tn);
                }
                else
                {
                    tn.Select();
                    break;
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Rebuilds the tree from scratch under a root whose value is empty. DataBindGridView passes
    /// that empty value on as the filter (and blank text for year and season). Class and brand
    /// children load lazily through TVItemType_OnTreeNodePopulate, while supplier, year and season
    /// lists load in full here.
    /// </summary>
    private void BindTree(string ddlValue)
    {
        this.TVItemType.Nodes.Clear();
        TreeNode TopNode = new TreeNode(ddlValue, string.Empty); // 注意，必须要有传递节点
        TopNode.Expanded = true;
        this.TVItemType.Nodes.Add(TopNode);

        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            this.BindTreeByClass(TopNode);
        }
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            this.BindTreeByBrand(TopNode);
        }
        else if (this.ddlTreeSelect.SelectedValue == "2")
        {
            this.BindTreeBySupplier(TopNode);
        }
        else if (this.ddlTreeSelect.SelectedValue == "3")
        {
            this.BindTreeByYearSeason(TopNode, "S8");
        }
        else if (this.ddlTreeSelect.SelectedValue == "4")
        {
            this.BindTreeByYearSeason(TopNode, "S9");
        }
    }

    /// <summary>
    /// DataGrantType "1" loads the categories granted to this operator. Any other value loads the
    /// top-level categories (empty parent) restricted by ItemClsDataGrant. Nodes show "[code]name",
    /// keep the code as their value and populate children on demand.
    /// </summary>
    private void BindTreeByClass(TreeNode TopNode)
    {
        DataTable dtList = null;

        // 判断权限，取出所有分类，
        if (GVar.DataGrantType == "1")
        {
            dtList = this._objItemClsBll.SelectClsByOperDataGrant(GVar.OperId);
        }
        else
        {
            //分类绑定权限控制
            dtList = this._objItemClsBll.SelectByParentNo("", GVar.ItemClsDataGrant);
        }

        foreach (DataRow dr in dtList.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString();
            tn.Value = dr["Item_clsno"].ToString().Trim();
            tn.Expanded = false;
            tn.PopulateOnDemand = true;
            TopNode.ChildNodes.Add(tn);
        }
    }

    /// <summary>
    /// Only class mode ("0") and brand mode ("1") load children; other modes leave the node
    /// unchanged. Children are cleared first so a repeated population does not duplicate them. Each
    /// child is again populate-on-demand, so the tree can go to any depth.
    /// </summary>
    private void TreeBindChildDataByClass(TreeNode tn)
    {
        DataTable tmpTable = null;
        TreeNode tn_Child = null;

        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            tn.ChildNodes.Clear();
            tmpTable = this._objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant);
            foreach (DataRow dr in tmpTable.Rows)
            {
                tn_Child = new TreeNode();
                tn_Child.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString().Trim();
                tn_Child.Value = dr["Item_clsno"].ToString().Trim();

                tn_Child.PopulateOnDemand = true;
                tn.ChildNodes.Add(tn_Child);
            }
        }
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            tn.ChildNodes.Clear();
            tmpTable = this._objItembrandBll.SelectBrandList(string.Empty, tn.Value);
            foreach (DataRow dr in tmpTable.Rows)
            {
                tn_Child = new TreeNode();
                tn_Child.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString().Trim();
                tn_Child.Value = dr["item_brand"].ToString().Trim();

                tn_Child.PopulateOnDemand = true;
                tn.ChildNodes.Add(tn_Child);
            }
        }
    }

    /// <summary>
    /// When supplier item control is "1" and a SupNo query parameter is present, only that supplier
    /// is requested. The grant dictionary from GetDataGrantConditions gets six login values added
    /// with Add, so the base method must not already have put any of those keys in.
    /// </summary>
    private void BindTreeBySupplier(TreeNode TopNode)
    {
        string supNo = "";
        if (PubClass.GetSystemValue("supitem_ctrl").Trim() == "1" && !string.IsNullOrEmpty(Request.QueryString["SupNo"]))
        {
            supNo = Request.QueryString["SupNo"].ToString().Trim(); //设置供应商权限给商品资料
        }

        Dictionary<string, string> htGrant = new Dictionary<string, string>();
        this.GetDataGrantConditions(ref htGrant);
        htGrant.Add("LoginBranchNo", GVar.LoginBranchNo);
        htGrant.Add("OperId", GVar.OperId);
        htGrant.Add("IsAreaOper", GVar.IsAreaOper.ToString());
        htGrant.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        htGrant.Add("BranchHeader", GVar.BranchHeader);
        htGrant.Add("TradeType", GVar.TradeType);
        DataTable supList = this._objSupcustBll.SelectSupByBranch(supNo, htGrant);
        foreach (DataRow dr in supList.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["supcust_no"].ToString().Trim() + "]" + dr["sup_name"].ToString();
            tn.Value = dr["supcust_no"].ToString().Trim();
            tn.Expanded = true;
            TopNode.ChildNodes.Add(tn);
        }
    }

    /// <summary>
    /// Here the operator-specific list is used when DataGrantType is "0", and the brand grant list
    /// is used otherwise. Brand nodes are shown expanded and also populate children on demand.
    /// </summary>
    private void BindTreeByBrand(TreeNode TopNode)
    {
        DataTable dtList = null;

        // 判断权限，取出所有分类，
        if (GVar.DataGrantType == "0")
        {
            dtList = this._objItembrandBll.SelectBrandByOperDataGrant(GVar.OperId);
        }
        else
        {
            //品牌绑定权限控制
            dtList = this._objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, string.Empty);
        }

        foreach (DataRow dr in dtList.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString();
            tn.Value = dr["item_brand"].ToString().Trim();
            tn.Expanded = true;
            tn.PopulateOnDemand = true;
            TopNode.ChildNodes.Add(tn);
        }
    }

    /// <summary>
    /// 基本代码树
    /// </summary>
    /// <param name="TopNode">根节点</param>
    /// <param name="typeNo">具体的代码</param>
    private void BindTreeByYearSeason(TreeNode TopNode, string typeNo)
    {
        // Loads every code of the given type with an empty code id: S8 in year mode and S9 in
        // season mode, as chosen in BindTree. These nodes are leaves without populate-on-demand.
        DataTable dtList = this._objBasecode.SelectByTypeNoAndCodeId(typeNo, string.Empty);
        foreach (DataRow dr in dtList.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["code_id"].ToString().Trim() + "]" + dr["code_name"].ToString();
            tn.Value = dr["code_id"].ToString().Trim();
            tn.Expanded = true;
            TopNode.ChildNodes.Add(tn);
        }
    }

    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // 树型条件更改清空查询条件 文本框及品牌数量
        this.hidItemN0.Text = string.Empty;
        this.txtFiltrateOther.Text = string.Empty;
        // The node value goes to hidParentCls. Depending on the tree mode, it also goes into a
        // JSON-like string in hidClsPPSup, where only that mode's code and name are filled. For
        // example, brand node "[B01]Acme" sets ppno 'B01' and ppname 'Acme'. When ChildNodes is
        // null, the else branch stores the parent's value instead.
        if (this.TVItemType.SelectedNode != null && this.TVItemType.SelectedNode.ChildNodes != null)
        {
            string tvValue = this.TVItemType.SelectedNode.Value;
            string tvText = this.TVItemType.SelectedNode.Text.Substring(this.TVItemType.SelectedNode.Text.IndexOf("]") + 1).Trim();
            this.hidParentCls.Text = tvValue;

            if (this.ddlTreeSelect.SelectedValue == "0")
            {
                this.hidClsPPSup.Value = "{clsno:'" + tvValue + "',clsname:'" + tvText + "',ppno:'',ppname:'',supno:'',supname:'',yearno:'',yearname:'',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "1")
            {
                this.hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'" + tvValue + "',ppname:'" + tvText + "',supno:'',supname:'',yearno:'',yearname:'',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "2")
            {
                this.hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'" + tvValue + "',supname:'" + tvText + "',yearno:'',yearname:'',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "3")
            {
                this.hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'',supname:'',yearno:'" + tvValue + "',yearname:'" + tvText + "',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "4")
            {
                this.hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'',supname:'',yearno:'',yearname:'',seasonno:'" + tvValue + "',seasonname:'" + tvText + "'}";
            }
        }
        else if (this.TVItemType.SelectedNode != null && this.TVItemType.SelectedNode.Parent != null)
        {
            this.hidParentCls.Text = this.TVItemType.SelectedNode.Parent.Value;
        }

        // Any tree selection resets the grid to page 0 and rebinds it, so the list reflects the
        // new node.
        this.gvOrderList.CurrentPageIndex = 0;      // 重置页索引
        this.gvOrderList.DataTableBing();       // 必须强制刷新
    }

    /// <summary>
    /// Raised for nodes marked PopulateOnDemand the first time they are expanded.
    /// </summary>
    protected void TVItemType_OnTreeNodePopulate(object sender, TreeNodeEventArgs e)
    {
        this.TreeBindChildDataByClass(e.Node);
    }

    #endregion

    #region 列表

    /// <summary>
    /// Loads the saved column settings for this menu, table 1 and the operator, and builds the
    /// paging model from the grid. It then fetches the current page through DataBindGridView and
    /// writes the paging results back.
    /// </summary>
    protected void gvOrderList_Bind()
    {
        ColumnsSetting.GetSettings(this.Request["menuId"].Trim(), 1, GVar.OperId, this.gvOrderList);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(this.gvOrderList);
        pageModel = this.DataBindGridView(pageModel);
        ColumnsSetting.SetPagingModel(pageModel, this.gvOrderList);
        DataTable dt = null;
        // ToTable(false, ...) keeps every row, duplicates included, but only the rownum and
        // item_no columns. That table is stored in session under CataGlory.
        dt = pageModel.ResultDt.DefaultView.ToTable(false, new string[] { "rownum", "item_no" });
        Session["CataGlory"] = null;
        Session["CataGlory"] = dt;
    }

    //隐藏button
    public void btnRefresh_Click(object sender, EventArgs e)
    {
        // This button's client id is the Refreshid passed to every item dialog. Rebinding uses the
        // current keyword, tree node and page, and the custom filter text is cleared afterwards.
        this.gvOrderList.DataTableBing();
        this.txtFiltrateOther.Text = string.Empty;
    }
    //每一页绑定数据
    public PagingBase DataBindGridView(PagingBase pageModel)
    {

        // The list, print, export and filter paths all go through here. chkItemOut and
        // chkPreciseMatch are passed straight to the BLL. The keyword is included only in keyword
        // mode, and never when it equals the hint text.
        bool isOut = this.chkItemOut.Checked;//显示停购,过时
        string qureyStr = string.Empty;

        bool isPreciseMatch = false;
        isPreciseMatch = this.chkPreciseMatch.Checked;

        if (strQurey == "1")
        {

            if(this.txtItemNo.Text != "关键字可输入货号、品名、自编码、助记码、附加条码进行查询")
            {
                qureyStr = this.txtItemNo.Text.Trim();
            }
            else
            {
                qureyStr = "";
            }
        }

        Dictionary<string, string> htParams = new Dictionary<string, string>();
        htParams.Add("QureyStr", qureyStr);
        htParams.Add("isNotSelf", "0");
        // itemno_precise_len is read through SIString.TryInt with 13 as its second argument.
        // isNotSelf is always "0", and item_m_f_query is passed through as is.
        htParams.Add("itemno_precise_len", SIString.TryInt(PubClass.GetSystemValue("itemno_precise_len"), 13).ToString());
        htParams.Add("isMoreFiledSearch", PubClass.GetSystemValue("item_m_f_query"));
        // The selected node adds one filter, chosen by tree mode. Class, brand and supplier use
        // the node value; year and season use the node text after "]", so "[A]Spring" gives
        // Spring. The root has an empty value, so its text is blanked too.
        if (this.TVItemType.SelectedNode != null) // 树事件
        {
            string tvNodeValue = this.TVItemType.SelectedNode.Value.Trim();
            string tvNodeText = this.TVItemType.SelectedNode.Text.Trim();
            if (string.IsNullOrEmpty(tvNodeValue))
            {
                tvNodeText = string.Empty;
            }
            else if (tvNodeText.IndexOf(']') > -1)
            {
                tvNodeText = tvNodeText.Substring((tvNodeText.IndexOf(']') + 1));
            }			

            if (this.ddlTreeSelect.SelectedValue == "0")
            {
                htParams.Add("ClsNo", tvNodeValue);
            }
            else if (this.ddlTreeSelect.SelectedValue == "1")
            {
                htParams.Add("Brand", tvNodeValue);
            }
            else if (this.ddlTreeSelect.SelectedValue == "2")
            {
                htParams.Add("SupNo", tvNodeValue);
            }
            else if (this.ddlTreeSelect.SelectedValue == "3")
            {
                htParams.Add("YearNo", tvNodeText);
            }
            else if (this.ddlTreeSelect.SelectedValue == "4")
            {
                htParams.Add("SeasonNo", tvNodeText);
            }
        }
        pageModel = this._objItemInfoBll.GetItmeInfoList(htParams, GVar.DataGrantType,
            GVar.ItemClsDataGrant, GVar.ItemBrandDataGrant, pageModel, isOut, isPreciseMatch, false);
        

        //枚举销售状体
        if (pageModel != null && pageModel.ResultDt != null && pageModel.ResultDt.Columns.Contains("sale_flag") && pageModel.ResultDt.Rows.Count > 0)
        {
            // sale_flag codes 0 to 3 are replaced in place with their display labels, and any
            // other value gets a catch-all label. Grid, print and export therefore all see text
            // instead of codes.
            for (int i = 0; i < pageModel.ResultDt.Rows.Count; i++)
            {
                switch (SIString.TryStr(pageModel.ResultDt.Rows[i]["sale_flag"]))
                {
                    case "0"://正常
                        pageModel.ResultDt.Rows[i]["sale_flag"] = "正常";
                        break;
                    case "1"://停售
                        pageModel.ResultDt.Rows[i]["sale_flag"] = "停售";
                        break;
                    case "2"://淘汰
                        pageModel.ResultDt.Rows[i]["sale_flag"] = "淘汰";
                        break;
                    case "3"://停购
                        pageModel.ResultDt.Rows[i]["sale_flag"] = "停购";
                        break;
                    default:
                        pageModel.ResultDt.Rows[i]["sale_flag"] = "其他";
                        break;
                }
            }
        }
        return pageModel;
    }


    #endregion

    /// <summary>
    /// Moves one page forward and rebinds, storing the new index in the shared field as well.
    /// </summary>
    protected void hidbtnNext_Click(object sender, EventArgs e)
    {
        int i = this.gvOrderList.CurrentPageIndex + 1;  // +1
        index = i;
        if (index < 0)
        {
            index = 0;
        }
        this.gvOrderList.CurrentPageIndex = index;       // 重置页索引
        this.gvOrderList.DataTableBing();       // 必须强制刷新
    }
    /// <summary>
    /// Moves one page back and rebinds. At page 0 the index is clamped, so it stays 0.
    /// </summary>
    protected void hidbtnOn_Click(object sender, EventArgs e)
    {
        int i = this.gvOrderList.CurrentPageIndex - 1;  // -1
        index = i;
        if (index < 0)
        {
            index = 0;
        }
        this.gvOrderList.CurrentPageIndex = index;       // 重置页索引
        this.gvOrderList.DataTableBing();       // 必须强制刷新
    }

    /// <summary>
    /// Builds one SynchroItemInfo for each checked row whose item is not yet listed and posts the
    /// list to the web-shop API. On a success code, every posted item is marked with net flag "1".
    /// </summary>
    protected void btnUpWxd_ServerClick(object sender, EventArgs e)
    { 
        string SelectRowIndex = this.hidChkRow.Text.Trim();
        if (SelectRowIndex.Length == 0)
        { 
            Alert("请选择要上架的记录！", this.Page); 
            return;
        }

        // Uses the same leading-separator format as btnDelete_Click, but here several rows are
        // allowed.
        SelectRowIndex = SelectRowIndex.Substring(1);
        string[] iItemRowArr = SelectRowIndex.Split(',');
        string wxdShopID = _operGrant.GetWxdShopId();

        List<SynchroItemInfo> data = new List<SynchroItemInfo>();
        foreach (var row in iItemRowArr)
        {
            // This local index hides the static field of the same name inside the loop.
            int index = SIString.TryInt(row);
            int iCol = this.gvOrderList.GetColIndex("item_no");
            string itemno = ((this.gvOrderList.Rows[index].Cells[iCol].Controls[0]) as HyperLink).Text.Trim();
            DataTable dt = _objItemInfoBll.GetItemInfoForUpDownWxd(itemno);
            // Equals compares the string "1" with the raw cell object, so it is true only when the
            // cell holds the string "1".
            if (dt != null && dt.Rows.Count > 0 && !"1".Equals(dt.Rows[0]["net_flag"])) // 仅对未上架的商品进行操作
            {
                // 图片路径要求是完整的URL,方便网店获取
                var currUrl = SIString.TryStr(Request.Url).Trim().ToLower();
                int posi = currUrl.IndexOf("procode/bas");
                string domain = "";
                if (posi > 0)
                {
                    domain = currUrl.Substring(0, posi - 1).Trim().ToLower();
                }
                string url = string.IsNullOrEmpty(domain) ? Request.Url.Authority : domain + SIString.TryStr(dt.Rows[0]["item_picture"]).Replace("~", "");
                url = url.StartsWith("http://") ? url : "http://" + url;
                string picUrl = string.IsNullOrEmpty((SIString.TryStr(dt.Rows[0]["item_picture"]))) ? string.Empty : url;
                // Both the old price and the price take sale_price, the member price takes
                // vip_price and the spell field takes item_rem. IsOnStore is true for this upload.
                data.Add(new SynchroItemInfo
                {
                    item_no = itemno,
                    item_name = SIString.TryStr(dt.Rows[0]["item_name"]),
                    item_subno = SIString.TryStr(dt.Rows[0]["item_subno"]),
                    type_no = SIString.TryStr(dt.Rows[0]["item_clsno"]),
                    type_name = SIString.TryStr(dt.Rows[0]["item_clsname"]),
                    item_unit = SIString.TryStr(dt.Rows[0]["unit_no"]),
                    item_spec = SIString.TryStr(dt.Rows[0]["item_size"]),
                    item_oldprice = SIString.TryDec(dt.Rows[0]["sale_price"]),
                    item_mprice = SIString.TryDec(dt.Rows[0]["vip_price"]),
                    item_price = SIString.TryDec(dt.Rows[0]["sale_price"]),
                    item_spell = SIString.TryStr(dt.Rows[0]["item_rem"]),
                    operdate = DateTime.Now,
                    brandno = SIString.TryStr(dt.Rows[0]["item_brand"]),
                    pic = picUrl,
                    IsOnStore = true
                });
            }
        }

        // If every checked item was already listed, or none could be read, the same prompt as for
        // an empty selection is shown.
        if (data.Count == 0)
        { 
            Alert("请选择要上架的记录！", this.Page); 
            return;
        }

        // POST数据到接口
        string url2 = string.Format("{0}/OperAtion/K?operation=SynchroItemInfo&shopid={1}", _operGrant.GetWxdApiDomain(), wxdShopID);
        // The JSON list is posted with 30000 as the timeout argument. An empty reply is reported
        // and nothing is updated.
        var result = HttpHelper.PostJson(url2, JsonConvert.SerializeObject(data), 30000);
        if (string.IsNullOrEmpty(result))
        {
            Alert("返回数据异常,请重试！", this.Page); 
            return;
        }

        var r = JsonConvert.DeserializeObject<WxdSimpleResult>(result);
        // Codes "1" and "2" are both treated as success. The net flag update takes a comma-joined
        // list of the posted item numbers. The selection is then cleared and btnQuery is clicked
        // on the client to reload the list. Any other code shows the API's message.
        if (r.code == "1" || r.code == "2") // 已上架或操作成功,将netflag设为'已上架'(包括商品不存在的状态);否则,不处理
        {
            // 已上架的商品列表,格式如下:0100001,1100017,1100021,1200572
            var netFlagOpStr = string.Join(",", data.Select(x => x.item_no).ToList());
            CommonBLL.UpdateWxdNetFlag("t_bd_item_info", "item_no", netFlagOpStr, "1", true);
            this.hidChkRow.Text = string.Empty;
            ScriptManager.RegisterStartupScript(this, GetType(),
                "successTips", ("<script>alert('操作成功！');document.getElementById('" + this.btnQuery.ClientID + "').click();</script>"), false);
        }
        else
        {
            Alert("操作失败！" + r.message, this.Page); 
        }
    }

    /// <summary>
    /// Mirrors btnUpWxd_ServerClick. Only items whose net_flag is "1" are sent, with IsOnStore
    /// false, and a success code sets their net flag to "2".
    /// </summary>
    protected void btnDownWxd_ServerClick(object sender, EventArgs e)
    {
        string SelectRowIndex = this.hidChkRow.Text.Trim();
        if (SelectRowIndex.Length == 0)
        {
            Alert("请选择要下架的记录！", this.Page);
            return;
        }

        SelectRowIndex = SelectRowIndex.Substring(1);
        string[] iItemRowArr = SelectRowIndex.Split(',');
        string wxdShopID = _operGrant.GetWxdShopId();

        List<SynchroItemInfo> data = new List<SynchroItemInfo>();
        foreach (var row in iItemRowArr)
        {
            int index = SIString.TryInt(row);
            int iCol = this.gvOrderList.GetColIndex("item_no");
            string itemno = ((this.gvOrderList.Rows[index].Cells[iCol].Controls[0]) as HyperLink).Text.Trim();
            DataTable dt = _objItemInfoBll.GetItemInfoForUpDownWxd(itemno);
            // Equals is true only for a cell holding the string "1", the same test as the upload
            // uses but with the opposite outcome.
            if (dt != null && dt.Rows.Count > 0 && "1".Equals(dt.Rows[0]["net_flag"])) // 仅对已上架的商品进行操作
            {
                var currUrl = SIString.TryStr(Request.Url).Trim().ToLower();
                int posi = currUrl.IndexOf("procode/bas");
                string domain = "";
                if (posi > 0)
                {
                    domain = currUrl.Substring(0, posi - 1).Trim().ToLower();
                }
                string url = string.IsNullOrEmpty(domain) ? Request.Url.Authority : domain + SIString.TryStr(dt.Rows[0]["item_picture"]).Replace("~", "");
                url = url.StartsWith("http://") ? url : "http://" + url;
                string picUrl = string.IsNullOrEmpty((SIString.TryStr(dt.Rows[0]["item_picture"]))) ? string.Empty : url;
                data.Add(new SynchroItemInfo
                {
                    item_no = itemno,
                    item_name = SIString.TryStr(dt.Rows[0]["item_name"]),
                    item_subno = SIString.TryStr(dt.Rows[0]["item_subno"]),
                    type_no = SIString.TryStr(dt.Rows[0]["item_clsno"]),
                    type_name = SIString.TryStr(dt.Rows[0]["item_clsname"]),
                    item_unit = SIString.TryStr(dt.Rows[0]["unit_no"]),
                    item_spec = SIString.TryStr(dt.Rows[0]["item_size"]),
                    item_oldprice = SIString.TryDec(dt.Rows[0]["sale_price"]),
                    item_mprice = SIString.TryDec(dt.Rows[0]["vip_price"]),
                    item_price = SIString.TryDec(dt.Rows[0]["sale_price"]),
                    item_spell = SIString.TryStr(dt.Rows[0]["item_rem"]),
                    operdate = DateTime.Now,
                    brandno = SIString.TryStr(dt.Rows[0]["item_brand"]),
                    pic = picUrl,
                    IsOnStore = false
                });
            }
        }

        if (data.Count == 0)
        {
            Alert("请选择要下架的记录！", this.Page);
            return;
        }

        string url2 = string.Format("{0}/OperAtion/K?operation=SynchroItemInfo&shopid={1}", _operGrant.GetWxdApiDomain(), wxdShopID);
        var result = HttpHelper.PostJson(url2, JsonConvert.SerializeObject(data), 30000);
        if (string.IsNullOrEmpty(result))
        {
            Alert("返回数据异常,请重试！", this.Page);
            return;
        }

        var r = JsonConvert.DeserializeObject<WxdSimpleResult>(result);
        // On codes "1" or "2", the posted items get net flag "2", the selection is cleared and the
        // list reloads through btnQuery on the client.
        if (r.code == "1" || r.code == "2") // 操作成功或商品不存在   将netflag设为'未上架'
        {
            var netFlagOpStr = string.Join(",", data.Select(x => x.item_no).ToList());
            CommonBLL.UpdateWxdNetFlag("t_bd_item_info", "item_no", netFlagOpStr, "2", true);
            this.hidChkRow.Text = string.Empty;
            ScriptManager.RegisterStartupScript(this, GetType(),
                "successTips", ("<script>alert('操作成功！');document.getElementById('" + this.btnQuery.ClientID + "').click();</script>"), false);
        }
        else
        {
            Alert("操作失败！" + r.message, this.Page);
        }
    }
}
