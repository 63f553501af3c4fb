/*
 * Runs the list page for new-item applications. A tree on the left filters a paged grid of applied
 * items by class, brand, supplier, year or season, and buttons open modal dialogs to add or edit
 * items, print, export to Excel, or approve and delete applications. The tree selection and the
 * keyword box feed both DataBindGridView (paged grid and print) and DataToExcel (export), which
 * pass the same filters and the operator's data-grant settings to the item business layer. The
 * ViewState flag strQurey decides whether the keyword applies, and Session carries print data to a
 * static page method. RefuteApprove and RefuteDelete return numeric codes whose string forms
 * ApproveMsg and DeleteMsg turn into messages.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;

using System.Web;
using System.Web.UI;

using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;

using EVMETOR.Common;
using System.Data.SqlTypes;
using System.Drawing;

using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using EvmetorPayCore.Model;
using System.Net.Http;
using JalviNo.CalteNo.Application.Bas;
using Microsoft.Reporting.WebForms;

using EvmetorPayCore.Dto;





using JalviNo.CalteNo.Entity.Enum;
using JalviNo.CalteNo.Common.LogService;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.Entity.Interface;
using JalviNo.CalteNo.Domain;

public partial class ProCode_Bas_BasItemListApp : BasePage
{
    #region 变量
    /// <summary>
    /// Business-layer helpers are created fresh for every request, because ASP.NET builds a new
    /// page instance per request; none of them keeps state between postbacks.
    /// </summary>
    BDItemClsBll _objItemClsBll = new BDItemClsBll();
    BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    BDAppitemInfoBll _objAppItemInfoBll = new BDAppitemInfoBll();
    BDBaseCodeBll _objBasecode = new BDBaseCodeBll();
    BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();
    BDItemBrandBll _objItembrandBll = new BDItemBrandBll();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    /// <summary>
    /// A second brand helper next to _objItembrandBll; in this page it is only used for the brand
    /// existence check during approval.
    /// </summary>
    BDItemBrandBll _dbBrand = new BDItemBrandBll();
    CommReport objprint = new CommReport();
    BDBranchInfoBll _objBranchInfoBll = new BDBranchInfoBll();
    /// <summary>
    /// Set only on the first load in Page_Load; on postbacks a new page instance starts with false
    /// again, so it only affects the first render of the Hnew_item_app label.
    /// </summary>
    public bool new_item_app = false;//新品申请是否使用同商品信息保存时同步
    /// <summary>
    /// Filled from the login branch's auto_join and auto_selft columns when GVar.TradeType is "1";
    /// on this page they only choose the text of the Hnew_item_app label.
    /// </summary>
    public bool auto_join;
    public bool auto_selft;
    PCBranchPriceBll _PCBranchPriceBll = new PCBranchPriceBll();
    /// <summary>
    /// Holds "1" when the keyword box should filter the query and "0" when it should not; both
    /// query builders apply the keyword only on "1", so the unset empty string also means no
    /// keyword. ViewState keeps it across postbacks, so paging and refresh reuse the filter chosen
    /// at the last query.
    /// </summary>
    private string strQurey
    {
        get { return (ViewState["strQurey"] as string) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }
    /// <summary>
    /// Current grid page index for this request only; it is recomputed by the paging handlers and
    /// reset by btnQuery_Click before the grid is rebound.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Static so the static page method GetPrintObj can reach it; it still resolves through
    /// HttpContext.Current.Session, so each user session keeps its own value.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    #endregion
    #region page load 方法
    /// <summary>
    /// Every request first recolours the keyword box, runs the first-load setup only when not a
    /// postback, and then registers the layout scripts again.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The box is grey while it still holds the placeholder hint and black once the user has
        // typed something else.
        if (this.txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码进行查询")
        {
            this.txtItemNo.ForeColor = Color.Silver;
        }
        else
        {
            this.txtItemNo.ForeColor = Color.Black;
        }
        if (!IsPostBack)
        {

            // When the demo period has run out, the client flag becomes "1" and import is
            // disabled; otherwise the flag is "0".
            if (!DemoAndOver())
            {
                IsDemoAndOver.Value = "0";
            }
            else
            {
                IsDemoAndOver.Value = "1";
                btnImport.Disabled = true;
            }
            string MenuId = Request.QueryString["menuId"] != null
                ? Request.QueryString["menuId"].ToString()
                : string.Empty;
            // The approve button is hidden for menu 1210, disabled for area operators when
            // appr_area_new is "0" on that menu, and hidden again for every login branch other
            // than "0000"; its final visibility later picks the export file title.
            if (MenuId == "1210")
            {
                this.btnApprove.Visible = false;
            }
            if (GVar.IsAreaOper 
                && PubClass.GetSystemValue("appr_area_new","0").Trim()=="0" 
                && MenuId == "1210")
            {
                this.btnApprove.Disabled = true;
            }
            // The hidden field keeps the menu id for client scripts; the click handlers read the
            // query string directly instead.
            if (Request.QueryString["menuId"] != null)
            {
                hidMenuId.Value = Request.QueryString["menuId"].ToString();
            }
            if (GVar.LoginBranchNo != "0000")
            {
                this.btnApprove.Visible = false;
            }
            hideBranch.Value = GVar.LoginBranchNo;
            // Extra columns from GetItemProColumn are appended to the grid during first-load setup
            // only.
            List<BoundFieldEx> list = GetItemProColumn();
            foreach (BoundFieldEx col in list)
            {
                this.gvOrderList.Columns.Add(col);
            }

            // Year and season entries (values "3" and "4") appear only when the year/season
            // feature setting is "1"; BindTree, the query builders and the node handler all
            // recognise these values.
            if ("1".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason)))
            {
                ddlTreeSelect.Items.Add(new ListItem("年份", "3"));
                ddlTreeSelect.Items.Add(new ListItem("季节", "4"));
            }
            // Pressing Enter in the keyword box clicks the query button on the client, and return
            // false stops the browser's own form submit from firing a second postback.
            this.txtItemNo.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.all." + this.btnQuery.ClientID + ".click();return false;}");
            // Delete, modify and approve first run client checks on the hidden item-number field;
            // a false result cancels the postback.
            this.btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidItemN0.ClientID + "')) return false;");
            this.btnModify.Attributes.Add("onclick", "if(!ModifyCheck('" + hidItemN0.ClientID + "')) return false;");
            this.btnApprove.Attributes.Add("onclick", "if(!AppCheck('" + hidItemN0.ClientID + "')) return false;");

            if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
            {
                this.btnExport.Disabled = true;
            }
            // The multi-colour/size add button is shown to branches other than "0000" when
            // TradeVersions is "2", or when item_pro_code5 starts with "1/花色" or item_pro_code6
            // with "1/尺码".
            if (PubClass.GetSystemValue("TradeVersions") != null && PubClass.GetSystemValue("TradeVersions").Trim() == "2")
            {
                if(GVar.LoginBranchNo != "0000")
                    this.btnClothesAdd.Visible = true; //前台服装进销存 增加多色多码添加按钮
            }
            else if (PubClass.GetSystemValue("item_pro_code5").Trim().StartsWith("1/花色")
                        || PubClass.GetSystemValue("item_pro_code6").Trim().StartsWith("1/尺码"))
            {
                if (GVar.LoginBranchNo != "0000")
                    this.btnClothesAdd.Visible = true; //前台服装进销存 增加多色多码添加按钮
            }            
            // The tree is first built by the dropdown's current value with the root labelled for
            // all classes.
            BindTree("所有类别");
            // With isTip=1 the root node is selected and the selection handler runs once, which
            // fills the hidden filter fields and binds the grid.
            if (!string.IsNullOrEmpty(Request["isTip"]) && Convert.ToInt32(Request["isTip"]) == 1)
            {
                TVItemType.Nodes[0].Select();
                TVItemType_SelectedNodeChanged(this, e);
            }
            // The initial grid load reuses the query handler, which also sets strQurey from the
            // keyword box.
            btnQuery_Click(null, null);
            new_item_app = PubClass.GetSystemValue("new_item_app", "0").Trim().Equals("1");
            this.Hnew_item_app.Visible = this.new_item_app;
            // For TradeType "1" the login branch row decides the label text; when the lookup
            // returns no rows, the label keeps the visibility set from new_item_app.
            if (GVar.TradeType == "1")
            {
                DataTable dt = _objBranchInfoBll.GetBranchInfoByID(GVar.LoginBranchNo);
                if (dt.Rows.Count > 0)
                {
                    string auto_join = dt.Rows[0]["auto_join"].ToString();
                    string auto_selft = dt.Rows[0]["auto_selft"].ToString();
                    //新品申请保存后，系统自动新品审核另外开关联同时打开时，将自动进货申请审核

                    this.auto_join = "1".Equals(auto_join);
                    this.auto_selft = "1".Equals(auto_selft);

                    // Both flags on gives the longer label; auto_join alone gives the shorter one;
                    // auto_selft alone leaves the label as it was.
                    if (this.auto_join && this.auto_selft)
                    {
                        this.Hnew_item_app.Visible = true;
                        this.Hnew_item_app.InnerText = "保存时新品申请自动审核自动自采申请并审批完成";
                    }
                    else if (this.auto_join)
                    {
                        this.Hnew_item_app.Visible = true;
                        this.Hnew_item_app.InnerText = "保存时新品申请自动审核自动自采申请";

                    }
                }
            }
        }
        // Registered on every request, postbacks included, so divs are resized and the grid header
        // is fixed again after each render.
        RegisterJs("SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", Page);

        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'SheetDetailDiv')", Page);
    }
    #endregion

    #region click 方法
    /// <summary>
    /// Opens the multi-colour/size input dialog for a new item and passes the selected tree node as
    /// the default type.
    /// </summary>
    protected void btnClothesAdd_Click(object sender, EventArgs e)
    {
        string TypeNo = string.Empty;
        string TypeName = string.Empty;
        if (this.TVItemType.SelectedNode != null)
        {
            // The node text has the form "[code]name", so the name is whatever follows the first
            // ']'; for "[0101]Shirts" TypeName becomes "Shirts". The root has no ']', IndexOf
            // gives -1, and the whole text is kept.
            TypeNo = this.TVItemType.SelectedNode.Value.Trim();
            TypeName = this.TVItemType.SelectedNode.Text
                .Substring(TVItemType.SelectedNode.Text.IndexOf("]") + 1)
                .Trim();
        }
        index = this.gvOrderList.PageIndex;
        // Dialog size in pixels, read by the dialogHeight and dialogWidth features below.
        string MoveLargeDouble = @"var iWidth=700;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        // Each server value goes through UrlArg so it is percent-encoded and safe inside the
        // single-quoted script string; the type name is passed through JavaScriptStringEncode and
        // escaped by escape() on the client. The random filter value makes each dialog URL unique,
        // so a cached copy of the dialog page is not reused.
        string _js = "<script> "
            + MoveLargeDouble
            + "window.showModalDialog('BasClothesImputApp.aspx?menuId="
                + UrlArg(Request.QueryString["menuId"].ToString())
                + "&item_no="
                + ""
                + "&typeid="
                + UrlArg(ddlTreeSelect.SelectedValue)
                + "&typeno="
                + UrlArg(TypeNo)
                + "&typename='+escape('"
                + HttpUtility.JavaScriptStringEncode(TypeName)
                + "')+'&type=1"
                + "&Refreshid="
                + btnRefresh.ClientID
                + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no');</script>";
        // All dialog buttons use the key "SHOW"; this is fine because only one of these handlers
        // runs per postback.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", _js, false);
    }
    /// <summary>
    /// Opens the edit dialog (type=3) for the item number shown on the clicked link, along with the
    /// grid's row count.
    /// </summary>
    protected void lbItem_no_Click(object sender, EventArgs e)
    {
        LinkButton lb = sender as LinkButton;
        index = gvOrderList.CurrentPageIndex;
        string MoveLargeDouble = @"var iWidth=700;var iHeight=480;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> "
            + MoveLargeDouble
            + " window.showModalDialog('BasItemImputApp.aspx?menuId="
                + UrlArg(Request.QueryString["menuId"].ToString())
                + "&item_no="
                + UrlArg(lb.Text.Trim())
                + "&type=3"
                + "&Refreshid="
                + btnRefresh.ClientID
                + "&gvCount="
                + gvOrderList.RowCount
                + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=修改商品; center=yes; scroll=no; resizable=no; status=no');</script>", false);


    }
    /// <summary>
    /// Turns the item_no cell of every data row into a javascript: link that opens the edit dialog
    /// for that row's item.
    /// </summary>
    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // HrefUrlArg encodes twice because the browser percent-decodes a javascript: URL
            // before running it; one layer of encoding is still left inside the script string.
            string MoveLargeDouble = @"var iWidth=700;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;
                        window.showModalDialog('BasItemImputApp.aspx?menuId="
                + HrefUrlArg(Request.QueryString["menuId"].ToString())
                + "&item_no="
                    + HrefUrlArg((e.Row.DataItem as DataRowView)["item_no"].ToString().Trim())
                + "&type=3"
                + "&Refreshid="
                + btnRefresh.ClientID
                + "&gvCount="
                + gvOrderList.RowCount
                + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=商品编辑; center=yes; scroll=no; resizable=no; status=no');";

            if (!string.IsNullOrEmpty(MoveLargeDouble))
            {
                // GetColIndex gives a negative index when the item_no column is not shown, so the
                // link is skipped; the cast assumes the cell's first control is a HyperLink.
                int itemNoIdx = gvOrderList.GetColIndex("item_no");
                if (itemNoIdx >= 0)
                {
                    ((HyperLink)e.Row.Cells[itemNoIdx].Controls[0]).NavigateUrl = "javascript:" + MoveLargeDouble;
                    ((HyperLink)e.Row.Cells[itemNoIdx].Controls[0]).Style.Add("text-decoration", "underline");
                }
            }
        }
    }

    /// <summary>
    /// Opens the edit dialog for the item number held in hidItemN0; the ModifyCheck client script
    /// registered in Page_Load runs on that field before this postback.
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex;
         string MoveLargeDouble = @"var iWidth=700;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> "
            +MoveLargeDouble
            + "window.showModalDialog('BasItemImputApp.aspx?menuId="
                + UrlArg(Request.QueryString["menuId"].ToString())
                + "&item_no="
                + UrlArg(hidItemN0.Text.Trim())
                + "&type=3"
                + "&Refreshid="
                + btnRefresh.ClientID
                + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=商品编辑; center=yes; scroll=no; resizable=no; status=no');</script>", false);

       
    }
    /// <summary>
    /// Checks run in order: export disabled, empty grid, then demo or no-dongle mode unless
    /// print_demo_use is "1"; only then is the data loaded, renamed and written.
    /// </summary>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", this.Page);
            return;
        }

        if (gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }

        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            String print_demo_use = PubClass.GetSystemValue("print_demo_use");
            if (!(print_demo_use == "1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }
        // The export reads all matching rows again through DataToExcel rather than the current
        // grid page, then swaps database column names for captions.
        DataTable dtExport = DataToExcel();
        ConvertImportField(dtExport);
        // The title, and so the file name, follows the approve button: visible means the approval
        // list, hidden means the application list.
        export(dtExport, btnApprove.Visible ? "新品审核" : "新品申请");
    }

    /// <summary>
    /// Returns 1 when the application is already approved, 2 when Del reports at least one affected
    /// row, and 0 otherwise; DeleteMsg maps these codes to text.
    /// </summary>
    protected int RefuteDelete(string appItemNo)
    {
        if (!_objAppItemInfoBll.GetApprove(appItemNo))
        {
            int flag = _objAppItemInfoBll.Del(appItemNo);
            if (flag > 0)
            {
                return 2;
            }
            else
            {
                return 0;

            }
        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// Validates the application row in a fixed order and returns the code of the first failing
    /// check (0 to 13); only when all pass does it call ApproveFlag, and a positive count gives 16
    /// and runs the follow-up actions. 14 means no application row and 15 means ApproveFlag changed
    /// nothing. ApproveMsg maps each code to text.
    /// </summary>
    protected int RefuteApprove(string appItemNo)
    {
        DataTable dt = _objAppItemInfoBll.SelectOrderMessage(appItemNo);
        if (dt.Rows.Count > 0)
        {
            string itemname = dt.Rows[0]["item_name"].ToString().Trim();
            string Item_clsno = dt.Rows[0]["item_clsno"].ToString().Trim();
            string subno = dt.Rows[0]["item_subno"].ToString().Trim();
            string item_brand = dt.Rows[0]["item_brand"].ToString().Trim();
            string PurchaseSpec = dt.Rows[0]["purchase_spec"].ToString().Trim();
            string main_supcust = dt.Rows[0]["main_supcust"].ToString().Trim();
            string price = dt.Rows[0]["price"].ToString().Trim();
            string sale_price = dt.Rows[0]["sale_price"].ToString().Trim();
            string item_size = dt.Rows[0]["item_size"].ToString().Trim();
            string appBranchNo = dt.Rows[0]["app_branch_no"].ToString().Trim();
            string operId = dt.Rows[0]["oper_id"].ToString().Trim();
            #region 商品addPage
            // Unless bd_repeat_itemname is "1", an existing item with the same name blocks
            // approval with code 0.
            if (PubClass.GetSystemValue("bd_repeat_itemname") != "1")
            {
                bool itemExist = false;
                itemExist = _objItemInfoBll.ItemExist(itemname, "1&");
                if (itemExist)//新增商品，名称已经存在，请在[基本档案]->[商品设置]中修改设置或者重新输入商品名称！
                {
                    return 0;
                }
            }
            // With item_cls_end set, the class must be at most two characters shorter than the
            // length from GetClslong. If that length is 6, "0102" (length 4, 4 <= 4) gives code 1,
            // while "010203" passes.
            if (PubClass.GetSystemValue("item_cls_end").Trim().Equals("1"))
            {
                string len = PubClass.GetSystemValue("item_cls_level").Trim();
                int MyLen = 0;
             
               int.TryParse(len, out MyLen);
                long leng = _objItemInfoBll.GetClslong(Item_clsno.Trim());
                if (Item_clsno.Trim().Length <= leng-2)//系统设置了只能选择末级类别编码，请修改新品明细！
                {
                    return 1;
                }
            }
            // Unless bi_code_repeatabili is "1", a sub-number already used by an item gives code
            // 2; this runs before the empty check, so an empty sub-number can still be reported as
            // 2 if ItemExist finds it.
            if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
            {
                bool SubnoFlag = false;
                SubnoFlag = _objItemInfoBll.ItemExist(subno, "2&");
                if (SubnoFlag) //商品自编码已经存在，请在[基本档案]->[商品设置]中修改设置或者重新输入新品自编码！
                {
                    return 2;
                }
            }
            if (string.IsNullOrEmpty(subno.Trim()))//自编码不能为空，请修改新品明细！
            {
                return 3;
            }
            if (string.IsNullOrEmpty(Item_clsno.Trim()))
            {
                return 4;
            }
            if (string.IsNullOrEmpty(item_brand.Trim()))//品牌不能为空，请修改新品明细！
            {
                return 5;
            }
            if (!_dbBrand.Exists(item_brand.Trim()))//输入的品牌不存在，请修改新品明细！
            {
                return 6;
            }
            if (string.IsNullOrEmpty(PurchaseSpec.Trim()))
            {
                return 7;
            }
            // TryDec falls back to 0, so a non-numeric purchase spec such as "abc" counts as 0 and
            // gives code 8, as do "0" and negative values.
            if (SIString.TryDec(PurchaseSpec.Trim(), 0) <= 0)
            {
                return 8;
            }
            // The supplier is required unless bd_need_supplier is "0"; it must then be non-empty
            // (9) and exist as an "S" record (10).
            if (PubClass.GetSystemValue("bd_need_supplier") != "0")
            {
                if (string.IsNullOrEmpty(main_supcust.Trim()))
                {
                    return 9;
                }
                if (!_objSupcustBll.Exists(main_supcust.Trim(), "S"))//输入的供应商不存在，请查看供应商信息！
                {
                    return 10;
                }
            }

            if (string.IsNullOrEmpty(Item_clsno.Trim()))
            {
                return 11;
            }
            if (!_objItemClsBll.Exists(Item_clsno.Trim(), "0"))
            {
                return 12;

            }
            // Unless bi_inprc_saleprc is "0", a sale price below the purchase price gives 13: sale
            // 8 and price 10 fails, while equal prices pass.
            if (PubClass.GetSystemValue("bi_inprc_saleprc") != "0")
            {
                if (SIString.TryDec(sale_price.Trim(), 0) < SIString.TryDec(price.Trim()))
                {
                    return 13;
                }
            }
            #endregion
            // The approval is written only after every check has passed; the count returned by
            // ApproveFlag decides between success (16) and failure (15).
            int count = _objAppItemInfoBll.ApproveFlag(appItemNo);
            BDBranchInfoBll objBranchInfo = new BDBranchInfoBll();
            // The applying branch is loaded once here and used by the auto-purchase check below.
            DataTable bdBranch = objBranchInfo.SelectBranch(appBranchNo);
            if (count > 0)//审批成功
            {

                // With autoself_approveitem "1" and an applying branch whose trade_type is "1", a
                // self-purchase application for the new item is posted to the site's own API.
                if (CommonBLL.GetSystemValue("autoself_approveitem", "0").Equals("1")
                    && bdBranch != null && bdBranch.Rows != null && bdBranch.Rows.Count > 0
                    && bdBranch.Columns.Contains("trade_type") && bdBranch.Rows[0]["trade_type"] != null && bdBranch.Rows[0]["trade_type"].ToString().Equals("1"))
                {
                    
                    string scheme;
                    string host;
                    int port;

                    scheme = HttpContext.Current.Request.Url.Scheme;
                    host = HttpContext.Current.Request.Url.Host;
                    port = HttpContext.Current.Request.Url.Port;

                    String[] urlparts = HttpContext.Current.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    string url = $"{scheme}://{host}{(port > 0 && port != 80 ? ":" + port : "")}/{urlparts[0]}/api/SelfpurchaseApp/Insert";

                    // The master carries supplier, branch and operator from the application with
                    // approve_flag "0"; the single detail line uses the application number as
                    // item_no, and IsAutoApprove asks the API to approve it too.
                    var dto = new JalviNo.CalteNo.Application.Bas.SelfpurchaseAppDTO();
                    dto.supcust_no = main_supcust ?? "";
                    dto.branch_no = appBranchNo ?? "";
                    dto.oper_id = operId ?? "";
                    dto.approve_flag = "0";

                    
                    var detail = new List<JalviNo.CalteNo.Application.Bas.SelfpurchaseAppDetailDTO>()
                    {
                        new JalviNo.CalteNo.Application.Bas.SelfpurchaseAppDetailDTO()
                        {
                            item_no = appItemNo,
                            item_subno = subno,
                            item_name = itemname,
                            item_size=item_size,

                        }
                    };

                    var sendDTO = new JalviNo.CalteNo.Application.Bas.SelfpurchaseAppDTO()
                    {
                        master = dto,
                        detail = detail,
                        IsAutoApprove = true
                    };


                    // The post runs on a started Task that nobody waits for, so approval returns
                    // 16 without waiting for the API, and any result or exception of the post is
                    // not seen here. The URL and payload are built beforehand, so the task body
                    // does not touch HttpContext.
                    var task = new Task(() =>
                    {
                        EVMETOR.Common.WebHelper.Post(url, JsonConvert.SerializeObject(sendDTO));
                    });
                    task.Start();


                }
                // With gys_inprice_bygoods "1", purchase prices are updated by goods for the
                // applying branch when its trade_type is "1" or "8"; the branch row is loaded
                // again into the same variable for this check.
                if (CommonBLL.GetSystemValue("gys_inprice_bygoods", "0").Equals("1"))
                {
                    string branchno = string.Empty;
                    var tmp = dt.Rows[0]["app_branch_no"];
                    if (tmp != null)
                    {
                        branchno = tmp.ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(branchno))
                    {
                        // 验证分店类型是否为门店
                        bdBranch = objBranchInfo.SelectBranch(branchno);
                        if (bdBranch != null && bdBranch.Rows != null && bdBranch.Rows.Count > 0
                             && bdBranch.Columns.Contains("trade_type") && bdBranch.Rows[0]["trade_type"] != null)
                        {
                            if (bdBranch.Rows[0]["trade_type"].ToString().Equals("1")
                             || bdBranch.Rows[0]["trade_type"].ToString().Equals("8"))
                            {
                                BDAppitemInfoBll item = new BDAppitemInfoBll();
                                item.UpdateInPriceByGoods(appItemNo, branchno);
                            }
                        }
                    }

                }
                // With auto_pro_code7/8/9 on, base codes of types S7, S8 and S9 are generated from
                // the item's pro_code7/8/9 values. Exceptions here are caught and dropped, so the
                // result stays 16 once ApproveFlag has succeeded.
                try
                {
                    if (CommonBLL.GetSystemValue("auto_pro_code7", "0").Equals("1"))
                    {
                        string strPro_code7 = dt.Rows[0]["pro_code7"].ToString().Trim();
                        _objBasecode.GenerateBaseCode("S7", strPro_code7);
                    }
                    if (CommonBLL.GetSystemValue("auto_pro_code8", "0").Equals("1"))
                    {
                        string strPro_code8 = dt.Rows[0]["pro_code8"].ToString().Trim();
                        _objBasecode.GenerateBaseCode("S8", strPro_code8);
                    }
                    if (CommonBLL.GetSystemValue("auto_pro_code9", "0").Equals("1"))
                    {
                        string strPro_code9 = dt.Rows[0]["pro_code9"].ToString().Trim();
                        _objBasecode.GenerateBaseCode("S9", strPro_code9);
                    }
                }
                catch { }
                return 16;
            }
            else
            {
                //审核失败
                return 15;
            }
        }
        else
        {
            //审核失败
            return 14;
        }
    }
    /// <summary>
    /// Maps the string form of a RefuteApprove code to its message; any key not listed gives an
    /// empty string.
    /// </summary>
    public static string ApproveMsg(string msgParms)
    {
        string msgReturn = string.Empty;

        switch (msgParms)
        {
            case "0":
                msgReturn = @"新增商品，名称已经存在，请在[基本档案]->[商品设置]中修改设置或者重新输入商品名称！";
                break;
            case "1":
                msgReturn = @"系统设置了只能选择末级类别编码，请修改新品明细！";
                break;
            case "2":
                msgReturn = @"商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入新品自编码！";
                break;
            case "3":
                msgReturn = @"自编码不能为空，请修改新品明细！";
                break;
            case "4":
                msgReturn = @"类别不能为空，请修改新品明细！";
                break;
            case "5":
                msgReturn = @"品牌不能为空，请修改新品明细！";
                break;
            case "6":
                msgReturn = @"输入的品牌不存在，请修改新品明细！";
                break;
            case "7":
                msgReturn = @"进货规格不能为空，请修改新品明细！";
                break;
            case "8":
                msgReturn = @"进货规格不能为0，请修改新品明细！";
                break;
            case "9":
                msgReturn = @"供应商不能为空，请修改新品明细！";
                break;
            case "10":
                msgReturn = @"输入的供应商不存在，请修改新品明细！";
                break;
            case "11":
                msgReturn = @"商品类别不能为空，请修改新品明细！";
                break;
            case "12":
                msgReturn = @"输入的类别不存在，请修改新品明细！";
                break;
            case "13":
                msgReturn = @"零售价必须大于或等于进价！";
                break;
            case "14":
                msgReturn = @"审核失败，申请新品不存在！";
                break;
            case "15":
                msgReturn = @"审核失败！";
                break;
            case "16":
                msgReturn = @"审核成功！";
                break;
        }
        return msgReturn;
    }
    /// <summary>
    /// Maps RefuteDelete codes "0", "1" and "2" to failure, already-approved and success messages;
    /// any other key gives an empty string.
    /// </summary>
    protected string DeleteMsg(string msgParms)
    {
        string msgReturn = string.Empty;
        switch (msgParms)
        {
            case "0":
                msgReturn = @"删除失败！";
                break;
            case "1":
                msgReturn = @"已审核，不允许删除！";
                break;
            case "2":
                msgReturn = @"删除成功！";
                break;
        }
        return msgReturn;
    }

    /// <summary>
    /// Opens the item input dialog in add mode (type=1) with no item number, passing the tree
    /// dimension and the selected node's code and name as defaults for the new application.
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        string TypeNo = string.Empty;
        string TypeName = string.Empty;
        if (this.TVItemType.SelectedNode != null)
        {
            TypeNo = this.TVItemType.SelectedNode.Value.Trim();
            TypeName = this.TVItemType.SelectedNode.Text
                .Substring(TVItemType.SelectedNode.Text.IndexOf("]") + 1)
                .Trim();
        }
        // Unlike btnClothesAdd, which reads PageIndex, this reads the grid's CurrentPageIndex.
        index = this.gvOrderList.CurrentPageIndex;
        string MoveLargeDouble = @"var iWidth=680;var iHeight=480;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> "
            + MoveLargeDouble
            + "window.showModalDialog('BasItemImputApp.aspx?menuId="
                + UrlArg(Request.QueryString["menuId"].ToString())
                + "&item_no="
                + ""
                + "&typeid="
                + UrlArg(ddlTreeSelect.SelectedValue)
                + "&typeno="
                + UrlArg(TypeNo)
                + "&typename='+escape('"
                + HttpUtility.JavaScriptStringEncode(TypeName)
                + "')+'&type=1"
                + "&Refreshid="
                + btnRefresh.ClientID
                + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=新品申请; center=yes; scroll=no; resizable=no; status=no');</script>", false);


    }

    /// <summary>
    /// Sets strQurey to "0" and clears the box when it is empty or still shows the hint, otherwise
    /// "1"; then it rebinds from the first page and moves focus back to the box.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        if (this.txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码进行查询"
            || this.txtItemNo.Text.Trim() == "")
        {
            this.txtItemNo.Text = "";
            strQurey = "0";
        }
        else
        {
            strQurey = "1";
        }
        gvOrderList.CurrentPageIndex = 0;
        index = 0;
        gvOrderList.DataTableBing();
        this.txtItemNo.Focus();
    }

    /// <summary>
    /// Opens the column settings for this menu with module 1, the same module gvOrderList_Bind
    /// reads, and passes the refresh button so the grid can be reloaded.
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        //列设置
        string menuId = Request.QueryString["menuId"].ToString();
        int module = 1;
        OpenColumnsSettingWindow(menuId, module, GVar.OperId, gvOrderList, Page, this.btnRefresh.ClientID, "BasItemListApp");
    }
    #endregion

    #region 处理类别事件
    #region 类别选择
    /// <summary>
    /// Rebuilds the tree for the chosen dimension, "0" to "4" being class, brand, supplier, year
    /// and season, and clears the saved node object so no filter from the old dimension is kept.
    /// </summary>
    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            BindTree("所有类别");
        }
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            BindTree("所有品牌");
        }
        else if (this.ddlTreeSelect.SelectedValue == "2")
        {
            BindTree("所有供应商");
        }
        else if (this.ddlTreeSelect.SelectedValue == "3")
        {
            BindTree("所有年份");
        }
        else if (this.ddlTreeSelect.SelectedValue == "4")
        {
            BindTree("所有季节");
        }
        hidClsPPSup.Value = "";
    }
    #endregion

    #region 树选择
    /// <summary>
    /// Checks for an empty grid and for demo mode (unless print_demo_use is "1"), then builds the
    /// report object with all matching rows and asks the client to print.
    /// </summary>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if(gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            String print_demo_use = PubClass.GetSystemValue("print_demo_use");
            if (!(print_demo_use=="1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport Creport = new CommReport();

        // The key is "MenuId" here and "menuId" elsewhere; QueryString lookups ignore case, so
        // both read the same value.
        string MenuId = Request.QueryString["MenuId"].ToString();
        //打印机构
        ReportParameter inoper_id = new ReportParameter("inoper_id", GVar.OperName);
        //打印标题
        ReportParameter print_title = new ReportParameter("print_title", CommonBLL.GetMenuName(MenuId).Trim());
        //打印查询时间
        ReportParameter searchTime = new ReportParameter("searchTime", "");

        ReportParameter[] reportParam = new ReportParameter[] { inoper_id,
                                                                print_title,
                                                                searchTime };
        // GeAllData asks DataBindGridView for every matching row instead of one page, so the
        // printout is not cut to the visible page.
        PagingBase paging = new PagingBase();

        paging.GeAllData = true; //是否全部打印
        Creport.menuId = MenuId;
        Creport.listDf = gvOrderList.Columns;
        Creport.rptParam = reportParam;
        Creport.dtdata = DataBindGridView(paging).ResultDt;
        // The report object with columns, parameters and data goes into Session under
        // "pintQryData"; the same rows are also stored as JSON in PrintObj.
        Session["pintQryData"] = Creport;

        PrintObj = Creport.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page,
                                           this.Page.GetType(),
                                           "onrptprint", "<script>Print()</script>", false);



    }
    /// <summary>
    /// Page method that returns the JSON stored by btnPrint_Click; EnableSession is needed because
    /// PrintObj reads Session, and it returns null before any print.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }

    /// <summary>
    /// 选列第一个叶子节点
    /// </summary>
    /// <param name="treeNode"></param>
    private void SelectFirstTreeNode(TreeNode treeNode)
    {
        int intNodeNum = 0;
        foreach (TreeNode tn in treeNode.ChildNodes)
        {
            if (intNodeNum == 0)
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
            intNodeNum++;
        }
    }
    #endregion
    #endregion

    #region 绑定树数据
    /// <summary>
    /// Always clears the tree and adds one expanded root whose value is the empty string; selecting
    /// the root therefore leaves every filter empty in the query builders.
    /// </summary>
    private void BindTree(string ddlValue)
    {
        this.TVItemType.Nodes.Clear();
        TreeNode TopNode = new TreeNode(ddlValue, "");
        TopNode.Expanded = true;
        this.TVItemType.Nodes.Add(TopNode);

        if (ddlTreeSelect.SelectedValue == "0")
        {
            BindTreeByClass(TopNode);//根据类别绑定树
        }
        else if (ddlTreeSelect.SelectedValue == "1")
        {
            BindTreeByBrand(TopNode);//根据品牌绑定树
        }
        else if (ddlTreeSelect.SelectedValue == "2")
        {
            BindTreeBySupplier(TopNode);//根据供应商绑定树
        }
        else if (ddlTreeSelect.SelectedValue == "3")
        {
            BindTreeByYearSeason(TopNode, "S8");//根据年份绑定树S8
        }
        else if (ddlTreeSelect.SelectedValue == "4")
        {
            BindTreeByYearSeason(TopNode, "S9");//根据季节绑定树S9
        }
    }

    /// <summary>
    /// Year (S8) and season (S9) nodes come from base codes, one flat level under the root, shown
    /// as "[code_id]code_name".
    /// </summary>
    private void BindTreeByYearSeason(TreeNode TopNode, string typeNo)
    {
        DataTable dt = _objBasecode.SelectByTypeNoAndCodeId(typeNo, string.Empty);
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["code_id"].ToString().Trim() + "]" + dr["code_name"].ToString();
            tn.Value = dr["code_id"].ToString().Trim();
            tn.Expanded = true;
            TopNode.ChildNodes.Add(tn);

        }
    }
    /// <summary>
    /// Loads top-level classes; when DataGrantType is "1" the operator's granted classes are used
    /// instead. Each node costs one extra child query to decide whether it gets PopulateOnDemand,
    /// which later fires TVItemType_OnTreeNodePopulate when expanded.
    /// </summary>
    private void BindTreeByClass(TreeNode TopNode)
    {
        DataTable dt;
      
        if (GVar.DataGrantType != "1")
        {
            dt = _objItemClsBll.SelectByParentNo("", GVar.ItemClsDataGrant);
        }
        else
        {
            dt = _objItemClsBll.SelectClsByOperDataGrant(GVar.OperId);
        }
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString();
            tn.Value = dr["Item_clsno"].ToString().Trim();
            tn.Expanded = false;
            if (_objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant).Rows.Count > 0)
                tn.PopulateOnDemand = true;
            TopNode.ChildNodes.Add(tn);
        }

    }

    /// <summary>
    /// Fills a node's children when it is expanded on demand; only class ("0") and brand ("1")
    /// trees have children, and the existing children are cleared first so repeated population does
    /// not duplicate them.
    /// </summary>
    private void TreeBindChildDataByClass(TreeNode tn)
    {
        #region 根据类别选择
        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            tn.ChildNodes.Clear();

            DataTable dt = _objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant);
            foreach (DataRow dr in dt.Rows)
            {
                TreeNode tnTmp = new TreeNode();
                tnTmp.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString().Trim();
                tnTmp.Value = dr["Item_clsno"].ToString().Trim();
                // Each child also gets an extra query so only children that themselves have
                // sub-entries get PopulateOnDemand.
                if (_objItemClsBll.SelectByParentNo(tnTmp.Value, GVar.ItemClsDataGrant).Rows.Count > 0)
                    tnTmp.PopulateOnDemand = true;
                tn.ChildNodes.Add(tnTmp);
            }
        }
        #endregion
        #region 根据品牌选择
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            tn.ChildNodes.Clear();

            DataTable dt = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, tn.Value);
            foreach (DataRow dr in dt.Rows)
            {
                TreeNode tnTmp = new TreeNode();
                tnTmp.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString().Trim();
                tnTmp.Value = dr["item_brand"].ToString().Trim();
                if (_objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, tnTmp.Value).Rows.Count > 0)
                    tnTmp.PopulateOnDemand = true;
                tn.ChildNodes.Add(tnTmp);
            }
        }
        #endregion
    }

    /// <summary>
    /// Supplier nodes are a flat list; when supitem_ctrl is "1" a SupNo query value narrows the
    /// list to that supplier.
    /// </summary>
    private void BindTreeBySupplier(TreeNode TopNode)
    {
        string SupNo = "";
        if (PubClass.GetSystemValue("supitem_ctrl").Trim() == "1")
        {
            if (!string.IsNullOrEmpty(Request.QueryString["SupNo"]))
            {
                SupNo = Request.QueryString["SupNo"].ToString().Trim();
            }
        }
        Dictionary<string, string> parmter = new Dictionary<string, string>();
        // GetDataGrantConditions fills the dictionary first; Dictionary.Add throws on an existing
        // key, so it must not already add any of the keys added below.
        GetDataGrantConditions(ref parmter);
        parmter.Add("LoginBranchNo", GVar.LoginBranchNo);
        parmter.Add("OperId", GVar.OperId);
        parmter.Add("IsAreaOper", GVar.IsAreaOper.ToString());
        parmter.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        parmter.Add("BranchHeader", GVar.BranchHeader);
        parmter.Add("TradeType", GVar.TradeType);

        DataTable dt = _objSupcustBll.SelectSupByBranch(SupNo, parmter);
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["supcust_no"].ToString().Trim() + "]" + dr["sup_name"].ToString();
            tn.Value = dr["supcust_no"].ToString().Trim();
            tn.Expanded = true;
            TopNode.ChildNodes.Add(tn);
        }
    }

    /// <summary>
    /// Brands come from the operator's own grant when DataGrantType is "0", otherwise from the
    /// brand grant list; nodes with sub-brands load on demand.
    /// </summary>
    private void BindTreeByBrand(TreeNode TopNode)
    {
        DataTable dt;
        if (GVar.DataGrantType == "0")
        {
            dt = _objItembrandBll.SelectBrandByOperDataGrant(GVar.OperId);
        }
        else
        {
            dt = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, "");
        }
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString() ;
            tn.Value = dr["item_brand"].ToString().Trim();
            tn.Expanded = true;
            if (_objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, tn.Value).Rows.Count > 0)
                tn.PopulateOnDemand = true;
            TopNode.ChildNodes.Add(tn);
        }

    }
    #endregion

    #region 树单击事件
    /// <summary>
    /// Records the selected node for client use and rebinds the grid from the first page; the query
    /// builders read TVItemType.SelectedNode directly.
    /// </summary>
    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {

        hidItemN0.Text = "";
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            string value = TVItemType.SelectedNode.Value;
            // For a brand node "[B01]Brand A" with the brand dimension, hidClsPPSup becomes an
            // object literal with ppno 'B01' and ppname 'Brand A' and every other pair empty.
            string name = TVItemType.SelectedNode.Text.Substring(TVItemType.SelectedNode.Text.IndexOf("]") + 1).Trim();
            hidParentCls.Text = value;
            if (this.ddlTreeSelect.SelectedValue == "0")
            {
                hidClsPPSup.Value = "{clsno:'" + value + "',clsname:'" + name + "',ppno:'',ppname:'',supno:'',supname:'',yearno:'',yearname:'',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "1")
            {
                hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'" + value + "',ppname:'" + name + "',supno:'',supname:'',yearno:'',yearname:'',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "2")//供应商
            {
                hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'" + value + "',supname:'" + name + "',yearno:'',yearname:'',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "3")//年份
            {
                hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'',supname:'',yearno:'" + value + "',yearname:'" + name + "',seasonno:'',seasonname:''}";
            }
            else if (this.ddlTreeSelect.SelectedValue == "4")//季节
            {
                hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'',supname:'',yearno:'',yearname:'',seasonno:'" + value + "',seasonname:'" + name + "'}";
            }
        }
        else
        {
            if (TVItemType.SelectedNode.Parent != null)
            {
                hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
            }
        }
        // Paging resets because the filtered result may have fewer pages than the current index.
        this.gvOrderList.CurrentPageIndex = 0;
        this.gvOrderList.DataTableBing();
    }
    #endregion

    #region 节点展开事件
    protected void TVItemType_OnTreeNodePopulate(object sender, TreeNodeEventArgs e)
    {
        TreeBindChildDataByClass(e.Node);
    }
    #endregion

    #region 导出方法
    /// <summary>
    /// Renames export columns in place to captions; columns not listed keep their names. The
    /// pro_code1 to pro_code9 columns take the part after '/' of their item_pro_code setting:
    /// "1/花色" gives "花色", and "0" without a slash stays "0".
    /// </summary>
    private void ConvertImportField(DataTable dt)
    {
        Func<string, string> convert = (t) =>
        {
            if (string.IsNullOrWhiteSpace(t))
            {
                return "";
            }

            // Empty segments are dropped, so "/X" gives only one segment and the caption is "X".
            return t.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length > 1 ? t.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[1] : t.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0];
        };
        if (dt != null && dt.Columns != null && dt.Columns.Count > 0)
        {
            string proCode1 = PubClass.GetSystemValue("item_pro_code1", "0");
            string proCode2 = PubClass.GetSystemValue("item_pro_code2", "0");
            string proCode3 = PubClass.GetSystemValue("item_pro_code3", "0");
            string proCode4 = PubClass.GetSystemValue("item_pro_code4", "0");
            string proCode5 = PubClass.GetSystemValue("item_pro_code5", "0");
            string proCode6 = PubClass.GetSystemValue("item_pro_code6", "0");
            string proCode7 = PubClass.GetSystemValue("item_pro_code7", "0");
            string proCode8 = PubClass.GetSystemValue("item_pro_code8", "0");
            string proCode9 = PubClass.GetSystemValue("item_pro_code9", "0");
            // DataColumnCollection rejects duplicate names, so every resulting caption has to
            // differ from the other column names in the table.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                switch (dt.Columns[i].ColumnName)
                {
                    case "item_no":
                        dt.Columns[i].ColumnName = "货号";
                        break;
                    case "item_subno":
                        dt.Columns[i].ColumnName = "自编码";
                        break;
                    case "item_name":
                        dt.Columns[i].ColumnName = "品名";
                        break;
                    case "item_subname":
                        dt.Columns[i].ColumnName = "简称";
                        break;
                    case "item_clsno":
                        dt.Columns[i].ColumnName = "类别编码";
                        break;
                    case "item_clsname":
                        dt.Columns[i].ColumnName = "类别名称";
                        break;
                    case "item_brand":
                        dt.Columns[i].ColumnName = "品牌编码";
                        break;
                    case "brand_name":
                        dt.Columns[i].ColumnName = "品牌名称";
                        break;
                    case "unit_no":
                        dt.Columns[i].ColumnName = "单位";
                        break;
                    case "item_size":
                        dt.Columns[i].ColumnName = "规格";
                        break;
                    case "price":
                        dt.Columns[i].ColumnName = "进价";
                        break;
                    case "base_price":
                        dt.Columns[i].ColumnName = "批发价";
                        break;
                    case "sale_price":
                        dt.Columns[i].ColumnName = "零售价";
                        break;
                    case "scheme_price":
                        dt.Columns[i].ColumnName = "配送价";
                        break;
                    case "build_date":
                        dt.Columns[i].ColumnName = "申请时间";
                        break;
                    case "app_branch_no":
                        dt.Columns[i].ColumnName = "申请分店";
                        break;
                    case "app_branch_name":
                        dt.Columns[i].ColumnName = "申请分店名称";
                        break;
                    case "main_supcust":
                        dt.Columns[i].ColumnName = "主供应商编码";
                        break;
                    case "item_rem":
                        dt.Columns[i].ColumnName = "助记码";
                        break;
                    case "vip_price":
                        dt.Columns[i].ColumnName = "会员价";
                        break;
                    case "supcust_name":
                        dt.Columns[i].ColumnName = "主供应商名称";
                        break;
                    case "item_sup_flag":
                        dt.Columns[i].ColumnName = "经营方式";
                        break;
                    case "combine_sta":
                        dt.Columns[i].ColumnName = "商品类型";
                        break;
                    case "ml_rate":
                        dt.Columns[i].ColumnName = "毛利率";
                        break;
                    case "sup_ly_rate":
                        dt.Columns[i].ColumnName = "联营扣率";
                        break;
                    case "sale_min_price":
                        dt.Columns[i].ColumnName = "最低售价";
                        break;
                    case "vip_price1":
                        dt.Columns[i].ColumnName = "会员价1";
                        break;
                    case "vip_price2":
                        dt.Columns[i].ColumnName = "会员价2";
                        break;
                    case "vip_price3":
                        dt.Columns[i].ColumnName = "会员价3";
                        break;
                    case "vip_price4":
                        dt.Columns[i].ColumnName = "会员价4";
                        break;
                    case "vip_price5":
                        dt.Columns[i].ColumnName = "会员价5";
                        break;
                    case "measure_flag":
                        dt.Columns[i].ColumnName = "计价方式";
                        break;
                    case "product_area":
                        dt.Columns[i].ColumnName = "产地";
                        break;
                    case "valid_days":
                        dt.Columns[i].ColumnName = "有效期天数";
                        break;
                    case "po_cycle":
                        dt.Columns[i].ColumnName = "采购周期";
                        break;
                    case "purchase_spec":
                        dt.Columns[i].ColumnName = "进货规格";
                        break;
                    case "purchase_tax":
                        dt.Columns[i].ColumnName = "进项税";
                        break;
                    case "sale_tax":
                        dt.Columns[i].ColumnName = "销项税";
                        break;
                    case "sale_flag":
                        dt.Columns[i].ColumnName = "商品状态";
                        break;
                    case "dpfm_type":
                        dt.Columns[i].ColumnName = "提成方式";
                        break;
                    case "return_rate":
                        dt.Columns[i].ColumnName = "提成数值";
                        break;
                    case "vip_acc_num":
                        dt.Columns[i].ColumnName = "积分值";
                        break;
                    case "branch_price":
                        dt.Columns[i].ColumnName = "是否分店变价";
                        break;
                    case "base_sn_flag":
                        dt.Columns[i].ColumnName = "是否管理序列号";
                        break;
                    case "item_stock":
                        dt.Columns[i].ColumnName = "是否管理库存";
                        break;
                    case "status":
                        dt.Columns[i].ColumnName = "是否允许采购";
                        break;
                    case "en_dis":
                        dt.Columns[i].ColumnName = "是否前台打折";
                        break;
                    case "change_price":
                        dt.Columns[i].ColumnName = "是否前台议价";
                        break;
                    case "en_gift":
                        dt.Columns[i].ColumnName = "是否前台赠送";
                        break;
                    case "vip_acc_flag":
                        dt.Columns[i].ColumnName = "是否积分";
                        break;
                    case "base_price1":
                        dt.Columns[i].ColumnName = "批发价1";
                        break;
                    case "base_price2":
                        dt.Columns[i].ColumnName = "批发价2";
                        break;
                    case "base_price3":
                        dt.Columns[i].ColumnName = "批发价3";
                        break;
                    case "base_price4":
                        dt.Columns[i].ColumnName = "批发价4";
                        break;
                    case "base_price5":
                        dt.Columns[i].ColumnName = "批发价5";
                        break;
                    case "base_price6":
                        dt.Columns[i].ColumnName = "批发价6";
                        break;
                    case "base_price7":
                        dt.Columns[i].ColumnName = "批发价7";
                        break;
                    case "base_price8":
                        dt.Columns[i].ColumnName = "批发价8";
                        break;
                    case "pro_code1":
                        dt.Columns[i].ColumnName = convert(proCode1);
                        break;
                    case "pro_code2":
                        dt.Columns[i].ColumnName = convert(proCode2);
                        break;
                    case "pro_code3":
                        dt.Columns[i].ColumnName = convert(proCode3);
                        break;
                    case "pro_code4":
                        dt.Columns[i].ColumnName = convert(proCode4);
                        break;
                    case "pro_code5":
                        dt.Columns[i].ColumnName = convert(proCode5);
                        break;
                    case "pro_code6":
                        dt.Columns[i].ColumnName = convert(proCode6);
                        break;
                    case "pro_code7":
                        dt.Columns[i].ColumnName = convert(proCode7);
                        break;
                    case "pro_code8":
                        dt.Columns[i].ColumnName = convert(proCode8);
                        break;
                    case "pro_code9":
                        dt.Columns[i].ColumnName = convert(proCode9);
                        break;


                }
            }
        }           
    }
    #endregion

    #region 价格权限判断
    /// <summary>
    /// Operator "1001" sees every price; for others, each price type reads one character of
    /// GVar.PriceRight, in the order verification, wholesale, retail, VIP, VIP1, VIP2. With "1011…"
    /// the wholesale column is hidden and the others stay; types not listed always show.
    /// </summary>
    bool PriceGrant(DataControlField col)
    {
        bool bFlag = true;
        IDataField idf = (IDataField)col;
        if (!GVar.OperId.Trim().Equals("1001"))
        {
            switch (idf.PriceGrant)
            {
                case PriceGrantType.验货价:
                    if (!GVar.PriceRight.Substring(0, 1).Equals("1")) bFlag = false;
                    break;
                case PriceGrantType.批发价:
                    if (!GVar.PriceRight.Substring(1, 1).Equals("1")) bFlag = false;
                    break;
                case PriceGrantType.零售价:
                    if (!GVar.PriceRight.Substring(2, 1).Equals("1")) bFlag = false;
                    break;
                case PriceGrantType.会员价:
                    if (!GVar.PriceRight.Substring(3, 1).Equals("1")) bFlag = false;
                    break;
                case PriceGrantType.会员价1:
                    if (!GVar.PriceRight.Substring(4, 1).Equals("1")) bFlag = false;
                    break;
                case PriceGrantType.会员价2:
                    if (!GVar.PriceRight.Substring(5, 1).Equals("1")) bFlag = false;
                    break;
            }
        }
        return bFlag;
    }
    #endregion

    #region 导出功能
    /// <summary>
    /// Applies the export_setting limits, writes an .xlsx into the export folder, and tells the
    /// client to download the file name the Excel helper hands back.
    /// </summary>
    private void export(DataTable data, string title)
    {
        DataTable dt = data;
        int num = dt.Rows.Count;
        int? TempRecord = null;
        int? RecordAll = null;

        // "50000|200000" sets TempRecord 50000 and RecordAll 200000; a single value "50000" sets
        // only TempRecord, so no row cap applies. An empty setting uses 100000 and 300000, and
        // three or more parts set neither.
        var tmp = CommonBLL.GetSystemValue("export_setting");
        if (!string.IsNullOrEmpty(tmp))
        {
            var arr = tmp.Split(new[] { '|' });
            if (arr.Length == 1)
            {
                TempRecord = SIString.TryInt(arr[0]);
            }
            else if (arr.Length == 2)
            {
                TempRecord = SIString.TryInt(arr[0]);
                RecordAll = SIString.TryInt(arr[1]);
            }
        }
        else
        {
            TempRecord = 100000;
            RecordAll = 300000;
        }
        if(RecordAll.HasValue)
        {
            // Over the cap the export stops with an alert and no file is written; a null RecordAll
            // never blocks.
            if(num > RecordAll)
            {
                Alert("当前导出数据量过大，请联系管理！", this.Page);
                return;
            }
        }
        string fileName = createFileName(title, true); 
        string dir = GenerateExportDir();
        string path = Path.Combine(dir, fileName);
        string newFilePath = path;
        // TempRecord is handed to the Excel helper as is, and the helper may return a different
        // final path through newFilePath.
        JalviNo.CalteNo.Common.ExcelHelper.GenerateExcelXLSXZip(dt, path,  TempRecord, ref newFilePath);

        // Only the part after the last backslash of the returned path is kept and put under the
        // relative ExportFiles/ folder for the client script.
        newFilePath = getClientExportFilePath(newFilePath.Substring(newFilePath.LastIndexOf(@"\") + 1));
                
        ScriptManager.RegisterStartupScript(this.Page,
                                          this.Page.GetType(),
                                          "onrptexport", "<script>Export('" + newFilePath + "');</script>", false);
    }
    /// <summary>
    /// Builds "title_yyyy-MM-dd_HHmmss.ext", with xlsx when is2007 is true and xls otherwise; two
    /// exports with the same title in the same second get the same name.
    /// </summary>
    private string createFileName(string reportName,bool is2007 = false)
    {
        string fileName = string.Empty;
        string extension = @"xls";
        if(is2007)
        {
            extension = @"xlsx";
        }
        fileName +=
            string.Format("{0}_{1}.{2}", reportName, DateTime.Now.ToString("yyyy-MM-dd_HHmmss"),extension);
        return fileName;
    }
    /// <summary>
    /// Creates ~/ExportFiles on first use and adds a Modify rule for IIS_IUSRS with
    /// ContainerInherit and InheritOnly flags; an existing folder is returned unchanged.
    /// </summary>
    public virtual string GenerateExportDir()
    {
        string dir = Server.MapPath(string.Format("~/{0}", "ExportFiles"));
        if (!Directory.Exists(dir))
        {
            var now = Directory.CreateDirectory(dir);

            // security
            var ds = new System.Security.AccessControl.DirectorySecurity();
            ds.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                "IIS_IUSRS",
                System.Security.AccessControl.FileSystemRights.Modify,
                System.Security.AccessControl.InheritanceFlags.ContainerInherit,
                System.Security.AccessControl.PropagationFlags.InheritOnly,
                System.Security.AccessControl.AccessControlType.Allow
                ));
            now.SetAccessControl(ds);
        }
        return dir;
    }
    private string getClientExportFilePath(string fileName)
    {
        return "ExportFiles" + '/' + fileName;
    }
    /// <summary>
    /// Percent-encodes a value for a URL query, then escapes it for a single-quoted script string;
    /// null becomes empty. "a b&amp;c" becomes "a%20b%26c".
    /// </summary>
    private static string UrlArg(string value)
    {
        return HttpUtility.JavaScriptStringEncode(Uri.EscapeDataString(value ?? string.Empty));
    }
    /// <summary>
    /// Encodes twice before the script escape, so "a b" becomes "a%2520b" and is back to "a%20b"
    /// after the browser decodes the javascript: link once.
    /// </summary>
    private static string HrefUrlArg(string value)
    {
        return HttpUtility.JavaScriptStringEncode(Uri.EscapeDataString(Uri.EscapeDataString(value ?? string.Empty)));
    }
    #endregion
    /// <summary>
    /// Loads saved column settings, reads the paging model from the grid, fetches the page through
    /// DataBindGridView, writes the paging result back, and keeps a copy of the rows in
    /// Session["CataGlory"].
    /// </summary>
    protected void gvOrderList_Bind()
    {
        // 设置列.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvOrderList);
        PagingBase model = ColumnsSetting.GetPagingModel(gvOrderList);  // 得到分页控件设置信息.

        model = DataBindGridView(model);  // 得到数据.

        ColumnsSetting.SetPagingModel(model, gvOrderList);  // 设置分页控件.

        // The table is copied so the session copy does not share its rows with the paging model's
        // result.
        DataTable dt = model.ResultDt.Copy();//获取需要统计结构的数据源
        Session["CataGlory"] = null;
        Session["CataGlory"] = dt;//把数据源保存

    }

    /// <summary>
    /// Rebinds with the current page index and the saved strQurey, so the list looks the same after
    /// a dialog changes data.
    /// </summary>
    public void btnRefresh_Click(object sender, EventArgs e)
    {
        gvOrderList.DataTableBing();
    }

    /// <summary>
    /// True only in demo mode when more than 10 whole days have passed since GVar.SysNewDate; a
    /// value shorter than 10 characters counts as today. A date 11 days back gives true, 10 days
    /// gives false.
    /// </summary>
    protected bool DemoAndOver()
    {
        if (GVar.IsDemo)
        {
            DateTime now = DateTime.Now.Date;
            if (!string.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
            {
                string dateTime = GVar.SysNewDate;

                now = DateTime.Parse(dateTime);
            }
            TimeSpan ts = DateTime.Now - now;
            var over = ts.Days;
            if (over > 10)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the filters from the selected node and the keyword and returns the paged result.
    /// Class, brand and supplier use the node value; year and season use the node text after ']',
    /// so "[2023]2023年" filters by "2023年".
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        #region "根据类别查询"
        //品牌
        string item_brand = ""; string item_clsno = ""; string main_supcust = "";
        string year = string.Empty;
        string season = string.Empty;
        if (this.TVItemType.SelectedNode != null)
        {
            string value = TVItemType.SelectedNode.Value.Trim();
            string text = TVItemType.SelectedNode.Text.Trim();

            // The root node has an empty value, so its text is blanked and every filter stays
            // empty.
            if (String.IsNullOrEmpty(value))
            {
                text = String.Empty;
            }
            else if (text.IndexOf(']') > -1)
            {
                text = text.Substring(text.IndexOf(']') + 1);
            }

            if (this.ddlTreeSelect.SelectedValue == "0")
            {
                item_clsno = value; //类别
            }
            else if (this.ddlTreeSelect.SelectedValue == "1")
            {
                item_brand = value;//品牌
            }
            else if (this.ddlTreeSelect.SelectedValue == "2")
            {
                main_supcust = value;//供应商
            }
            else if (this.ddlTreeSelect.SelectedValue == "3")//年份
            {
                year = text;
            }
            else if (this.ddlTreeSelect.SelectedValue == "4")//季节
            {
                season = text;
            }


        }
        #endregion

        string ItemNo = String.Empty;

        // The keyword applies only when the last query set strQurey to "1"; typing without
        // pressing query does not change the filter used by paging or refresh.
        if (strQurey == "1")
        {
            if (this.txtItemNo.Text != "关键字可输入货号、品名、自编码、助记码、附加条码进行查询")
            {
                ItemNo = this.txtItemNo.Text.Trim();
            }
            else
            {
                ItemNo = "";
            }
        }

        return _objItemInfoBll.GetItmeInfoAppList(ItemNo,
            main_supcust,
            item_clsno,
            item_brand,
            year,
            season,
            GVar.DataGrantType,
            GVar.ItemClsDataGrant
        , GVar.ItemBrandDataGrant, GVar.LoginBranchNo, pageModel);
    }

    /// <summary>
    /// Same filters as DataBindGridView but with no paging model, so every matching row is
    /// returned; here year and season take the node value rather than the text.
    /// </summary>
    private DataTable DataToExcel()
    {
        #region "根据类别查询"
        //品牌
        string item_brand = ""; string item_clsno = ""; string main_supcust = "";
        string year = string.Empty;
        string season = string.Empty;
        if (this.TVItemType.SelectedNode != null)
        {
            if (this.ddlTreeSelect.SelectedValue == "0")
            {
                item_clsno = this.TVItemType.SelectedNode.Value.Trim(); //类别

            }
            else if (this.ddlTreeSelect.SelectedValue == "1")
            {
                item_brand = this.TVItemType.SelectedNode.Value.Trim();//品牌

            }
            else if (this.ddlTreeSelect.SelectedValue == "2")
            {
                main_supcust = this.TVItemType.SelectedNode.Value.Trim();//供应商

            }
            else if (this.ddlTreeSelect.SelectedValue == "3")//年份
            {
                year = this.TVItemType.SelectedNode.Value.Trim();
            }
            else if (this.ddlTreeSelect.SelectedValue == "4")//季节
            {
                season = this.TVItemType.SelectedNode.Value.Trim();
            }
        }
        #endregion
        string ItemNo = String.Empty;
        if (strQurey == "1")
        {
            if (this.txtItemNo.Text != "关键字可输入货号、品名、自编码、助记码、附加条码进行查询")
            {
                ItemNo = this.txtItemNo.Text.Trim();
            }
            else
            {
                ItemNo = "";
            }
        }
        return _objItemInfoBll.ImportItmeInfoAppList(
            ItemNo,
            main_supcust,
            item_clsno,
            item_brand,
            year,
            season,
             GVar.DataGrantType,
            GVar.ItemClsDataGrant
            , GVar.ItemBrandDataGrant, GVar.LoginBranchNo);
    }

    #region Arrow

    /// <summary>
    /// Moves one page forward and rebinds; the guard against a negative index never triggers when
    /// going forward.
    /// </summary>
    protected void hidbtnNext_Click(object sender, EventArgs e)
    {
        int pageindex = gvOrderList.CurrentPageIndex + 1;
        index = pageindex;
        if (index < 0)
        {
            index = 0;
        }
        gvOrderList.CurrentPageIndex = index;
        gvOrderList.DataTableBing();
    }

    /// <summary>
    /// Moves one page back and rebinds, stopping at page 0 so going back from the first page
    /// reloads it.
    /// </summary>
    protected void hidbtnOn_Click(object sender, EventArgs e)
    {
        int pageindex = gvOrderList.CurrentPageIndex - 1;
        index = pageindex;
        if (index < 0)
        {
            index = 0;
        }
        gvOrderList.CurrentPageIndex = index;
        gvOrderList.DataTableBing();

    }
    #endregion
}
