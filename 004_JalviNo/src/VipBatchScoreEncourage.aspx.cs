/*
 * Rewards member points in bulk, either from an uploaded Excel sheet of card IDs and point values
 * or by applying one value to cards chosen on screen. The import path keeps only rows whose card
 * ID is among the cards this login may operate on, saves them, stamps those cards' date and
 * requeries the grid limited to them via the static Card_Ids. The manual path arrives as a
 * postback naming btnSet and runs SaveInfo with card IDs and points taken from hidden fields. Grid
 * queries and printing both go through VipDataBind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.eShop.FrameWorkLib;
using Microsoft.Reporting.WebForms;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain;
using System.Configuration;
using System.IO;
using AjaxPro;
using JalviNo.CalteNo.Application.Core;
/// <summary>
///  会员批量积分奖励
/// </summary>
public class ProCode_Vip_VipBatchScoreEncourage : BasePage
{
    protected System.Web.UI.UpdatePanel UpdatePanel1;
    protected System.Web.UI.HtmlControls.HtmlButton btnQuery;
    protected System.Web.UI.HtmlControls.HtmlButton btnGift;
    protected System.Web.UI.HtmlControls.HtmlInputText hideFileName;
    protected System.Web.UI.HtmlControls.HtmlInputFile fileUploadItemNo;
    protected System.Web.UI.HtmlControls.HtmlButton btnImport;
    protected System.Web.UI.HtmlControls.HtmlButton btnPrint;
    protected System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected System.Web.UI.WebControls.TextBox hidGvID;
    protected Controls_UCBranchNo txtBranch;
    protected Controls_UCBaseCode txtCardType;
    protected System.Web.UI.WebControls.TextBox txtCardId;
    protected System.Web.UI.WebControls.CheckBox chkSYJF;
    protected System.Web.UI.WebControls.TextBox txtSYJF;
    protected System.Web.UI.WebControls.CheckBox chkXFJED;
    protected System.Web.UI.WebControls.TextBox txtXFJED;
    protected System.Web.UI.WebControls.CheckBox chkXFJEX;
    protected System.Web.UI.WebControls.TextBox txtXFJEX;
    protected EVMETOR.WebControl.GridViewEx gvVip;
    protected System.Web.UI.WebControls.TextBox hidVipSheet_No;
    protected System.Web.UI.WebControls.TextBox hidNum;

    RMVipInfoBll _bll = new RMVipInfoBll();
    /// <summary>
    /// 会员管理区域色 
    /// </summary>
    public string VipManageByArea
    {
        // Reads the area-management switch stored in ViewState on the first load; when it is
        // missing, it reads as "0". GetCardBysysAll treats "1" as area mode and "0" as network
        // mode.
        get
        {
            if (ViewState["vip_manage_by_area"] == null)
            {
                return "0";
            }
            else
            {
                return ViewState["vip_manage_by_area"].ToString();
            }
        }
    }
    /// <summary>
    /// Static, so the value is held at class level rather than per page instance.
    /// UploadAndImportFile fills it with the quoted IDs of the imported cards just before
    /// requerying and empties it right after, which is how VipDataBind narrows that one query to
    /// those cards.
    /// </summary>
    static string Card_Ids = string.Empty;
    protected void Page_Load(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(ProCode_Vip_VipBatchScoreEncourage), this.Page);
        if (!IsPostBack)
        {
            // The switch is read once, with "0" as the fallback, and kept in ViewState; the grid
            // is reset only on this first load.
            ViewState["vip_manage_by_area"] = PubClass.GetSystemValue(SystemKeyConstants.vip_manage_by_area, "0");

            gvVip.ResetEmptyData();
        }
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');$('#divTree').height(window.screen.availHeight-window.screenTop - 79);selectText();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvVip', 'SheetDetailDiv')", this.Page);
        //执行页面底部按钮命令
        string eventSource = Request.Params.Get(postEventSourceID);
        string eventArgument = Request.Params.Get(postEventArgumentID);
        // The bottom button's command arrives as a raw postback. When the event source is btnSet's
        // client ID and an argument is present, SaveInfo runs; without an argument, nothing
        // happens here.
        if (eventSource == "ctl00_MPContent_btnSet")
        {
            if (!string.IsNullOrEmpty(eventArgument))
            {
                ExecFunc(eventArgument);
            }
        }

    }
    /// <summary>
    /// funcName is not used, so every call saves.
    /// </summary>
    public void ExecFunc(string funcName)
    {
        SaveInfo();
    }

    /// <summary>
    /// 导入按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string filename = hideFileName.Value.Trim();
        // hideFileName holds the chosen file path; an empty value stops the import before anything
        // is uploaded.
        if (string.IsNullOrEmpty(filename))
        {
            Alert("请先选择要导入的文件，然后再导入!", this.Page);
            return;
 
        }

        UploadAndImportFile(filename, "fileUploadItemNo");
    }



    /// <summary>
    /// 
    /// 执行文件上传操作
    /// </summary>
    /// <param name="fileName">完整路径文件名</param>
    /// <param name="strUploadType">文件上传类型：会员导入 int_book_no;商品导入 "int_book_no" or "gvBookDetail";供应商导入 "fileUploadSupNo" </param>
    private void UploadAndImportFile(string fileName, string strUploadType)
    {
        try
        {
            //根据配置文件中指定的路径，创建上传文件存放路径
            string restrUploadTypePath = string.Empty;
            // The upload folder comes from the ChartImageHandler app setting: its third
            // ';'-separated segment with the first four characters removed, mapped to a server
            // path. A missing key, fewer than three segments or a segment shorter than four
            // characters throws and ends in the configuration alert.
            try
            {
                //有时上传导入文件会出现一个HttpRequestValidationException的异常，产生原因是HTTP请求包含潜在危险的客户端输入Request.Form值，这里首相采用将web.config文件中的validateRequest改为false
                //但是现在还会出现异常 Exception: System.Web.HttpUnhandledException: 未处理“System.Web.HttpRequestValidationException”类型的异常。

                restrUploadTypePath = Server.MapPath(ConfigurationManager.AppSettings["ChartImageHandler"].Split(';')[2].Substring(4));

            }
            catch (Exception)
            {
                Alert("Web.config配置文件中上传路径ChartImageHandler未配置正确!", this.Page);
                return;
            }
            if (!Directory.Exists(restrUploadTypePath))
            {
                Directory.CreateDirectory(restrUploadTypePath);
            }

            //获取用户输入要导入的文件名称
            string fileNewTemp = Path.GetFileNameWithoutExtension(fileName);
            //获取要导入的文件扩展名类型
            string fileExtTemp = Path.GetExtension(fileName);
            //给用户输入的真实名称上加上当前的系统时间作为导入磁盘路径的文件名
            string fileNewName = string.Format("{0}{1}{2}", fileNewTemp, DateTime.Now.ToString("yyyyMMddhhmmss"), fileExtTemp);
            //将文件存放路径和文件名进行合并作为完整的磁盘上的绝对路径
            string serverFolder = Path.Combine(restrUploadTypePath, fileNewName);
            //首先判断文件是否存放，如果存在就先删除
            if (File.Exists(serverFolder))
            {
                // The saved name is the base name plus a timestamp to the second, then the
                // extension; a same-named file from that second is deleted first.
                File.Delete(serverFolder);
            }
            //判断上传的文件是否符合要求，必须是以.XLS或者.xlsx结束
            if (!fileExtTemp.ToUpper().Equals(".XLS") && !fileExtTemp.ToUpper().Equals(".XLSX"))
            {
                // The extension check comes before the save, so a rejected file leaves nothing on
                // disk.
                Alert("导入的格式不正确，只能导入xls文件", this.Page);
                return;
            }
            //接着判断上传的是哪一种类型的导入，并执行相应地导入操作
            if (strUploadType.Equals("fileUploadItemNo"))
            {
                // The file is written only for the fileUploadItemNo type, which is what
                // Button1_Click passes.
                fileUploadItemNo.PostedFile.SaveAs(serverFolder);

            }
            DataTable dtExcel = null;
            //上面指定的绝对路径文件名中的值没有使用用户输入的名称，而是使用时间加动态名的形式是为了使导入文件后缀名(文档都应该有自己的后缀名『像xls，png都是后缀名』，)
            //可能会有乱码的形式，为了避免这种情况采用时间加动态名的形式进行保存，可以在文档的末尾中添加后缀名保证其完整性
            if (fileExtTemp.ToUpper().Equals(".XLS") || fileExtTemp.ToUpper().Equals(".XLSX"))
            {
                dtExcel = JalviNo.CalteNo.Common.ExcelHelper.GetDataTable(serverFolder, false, null, false);
            }
            // Every early exit from here on deletes the saved file before alerting.
            if (dtExcel == null || dtExcel.Rows.Count == 0)
            {
                if (File.Exists(serverFolder))
                {
                    File.Delete(serverFolder);
                }
                Alert("导入文件没有任何有效数据！", this.Page);
                return;
            }
            int col_cnt = dtExcel.Columns.Count;
            // ConvertDt2RechargeDTO reads columns 0 and 1 by position, so a sheet with fewer than
            // two columns is rejected here.
            if (col_cnt < 2)
            {
                if (File.Exists(serverFolder))
                {
                    File.Delete(serverFolder);
                }
                Alert("导入文件至少包含两列，第一列为会员ID，第二列为积分值！", this.Page);
                return;
            }
            //获取能够操作的vip
            List<CardImportDto> cardAll = GetCardBysysAll();
            if (cardAll == null || cardAll.Count == 0)
            {
                if (File.Exists(serverFolder))
                {
                    File.Delete(serverFolder);
                }
                Alert("当前登录的账号没有可以操作的会员！", this.Page);
                return;
            }

            List<CardImportDto> upCards = ConvertDt2RechargeDTO(dtExcel);
            // The join keeps only uploaded rows whose card ID is among the operable cards. For
            // example, operable A, B, C and uploaded B:10, D:5 give {B: 10}, and D is dropped
            // silently, as the later alert says. A card ID repeated in the file makes ToDictionary
            // throw, and the outer catch shows its message.
            Dictionary<string, decimal> up_acc_vip_dic = cardAll
                .Join(upCards, a => a.card_id, b => b.card_id, (a, b) => b)
                .ToDictionary(c => c.card_id, c => c.now_acc_num);//有效做积分更新的卡号
            if (up_acc_vip_dic == null || up_acc_vip_dic.Count == 0)
            {
                if (File.Exists(serverFolder))
                {
                    File.Delete(serverFolder);
                }
                Alert("该账号只能操作当前权限范围内的会员，请检查导入的会员信息！", this.Page);
                return;
            }

            #region 存储过程实现
            string msg = "";

            // The date update below runs whatever this returns. Both must succeed for ret to stay
            // true, and msg carries the save's failure text.
            bool ret = _bll.SaveBathScoreEncourageImport(up_acc_vip_dic, BasePage.GVar.OperId, BasePage.GVar.LoginBranchNo, ref msg);
             string spCardId = string.Empty;
            string spCardIdPx = string.Empty;
            #region 获取要导入的卡号
            // Two lists are built from the same keys: spCardId as plain A,B, for UpdateVipDate,
            // and spCardIdPx as 'A','B', with quotes doubled, for the grid filter.
            foreach (var up in up_acc_vip_dic)
            {
                spCardId += up.Key + ",";
                spCardIdPx += "'" + up.Key.Replace("'", "''") + "',";  
 
              }
            #endregion
            DateTime dtn = System.DateTime.Now;
            bool retpx = _bll.UpdateVipDate(spCardId.TrimEnd(','), dtn) > 0;
            ret = ret && retpx;
 
            //删除服务端的文件
            if (File.Exists(serverFolder))
            {
                File.Delete(serverFolder);
            }


            // On success the grid is requeried while Card_Ids is set, so it shows just the
            // imported cards. Card_Ids is then emptied so later queries use the screen filters
            // again.
            if (ret)
            {
                Card_Ids = spCardIdPx.TrimEnd(',');
          
                btnQuery_Click(null, null);
                Alert("导入完成,无效的会员号会自动舍弃；共导入【"+up_acc_vip_dic.Count+"】个会员！", this.Page);
                Card_Ids = "";
            }
            else
            {
                Alert("导入失败:" + msg, this.Page);
            }
#endregion
      
        }
        catch (Exception ex)
        {
            // Any exception, including the ArgumentException rethrown by the helpers below, ends
            // here as an alert with its message.
            Alert(ex.Message.ToString(), this.Page);
        }
    }
    //获取能操作的卡号
    public List<CardImportDto> GetCardBysysAll()
    {
        // Returns the cards active today (start date on or before today, end date on or after,
        // compared as yyyy-mm-dd text) with their points, where null counts as 0. Branch 0000 gets
        // no branch filter. Otherwise, in area mode, cards must belong to branches whose class
        // code equals the first two characters of the login branch's class code; network mode is
        // below. Any other switch value adds no filter.
        try
        {
            string loginBranchNo = BasePage.GVar.LoginBranchNo;
            // Single quotes in the branch number are doubled because it is spliced into the SQL
            // text below.
            string safeBranchNo = loginBranchNo == null ? null : loginBranchNo.Replace("'", "''");
            string isVipOnly = BasePage.GVar.IsVipOnly;
            string tradeType = BasePage.GVar.TradeType;
            string selbase =
                @" select card_id,isnull(now_acc_num,0)  as now_acc_num   from t_rm_vip_info as a
                            left join t_bd_branch_info as b  on a.branch_no=b.branch_no 
                         where 1=1
                            and convert(varchar(10),a.vip_start_date,121)<=convert(varchar(10),getdate(),121) 
                            and convert(varchar(10),a.vip_end_date,121)>=convert(varchar(10),getdate(),121) 
                            {0}  ";
            string sqlWhere = string.Empty;
            //为设置里头的参数
            if (VipManageByArea == "1" && loginBranchNo != "0000")
            {

                //按区域管理,且当前登录用户非总部不需要判断经营方式
                sqlWhere = " and  a.branch_no IN( select branch_no from t_bd_branch_info where branch_clsno=\r\n                                (SELECT LEFT(branch_clsno,2) FROM dbo.t_bd_branch_info WHERE branch_no='" + safeBranchNo + "' ))";

            }
            //按网络管理
            if (VipManageByArea == "0" && loginBranchNo != "0000")
            {
                // Network mode with trade type 1 allows the branches the login branch heads, and
                // the login branch itself when it is listed with trade type 1, plus every
                // IsVipOnly 0 branch when IsVipOnly is 0. Other trade types allow IsVipOnly 0
                // branches when IsVipOnly is 0; otherwise only the login branch, and only if it is
                // flagged IsVipOnly 1.
                if (tradeType == "1")
                {
                    if (isVipOnly == "0")
                    {
                        sqlWhere = @" AND ( b.IsVipOnly='0' or a.branch_no 
                            IN( select branch_no from t_bd_branch_info 
                                where branch_header = '" + safeBranchNo + @"'  or (trade_type = '1' and branch_no ='" + safeBranchNo + @"' ) ) )";

                    }
                    else
                    {
                        sqlWhere = @" AND a.branch_no IN( select branch_no from t_bd_branch_info where branch_header = '" + safeBranchNo + @"' or (trade_type = '1' and branch_no ='" + safeBranchNo + "') )";

                    }

                }
                else
                {
                    if (isVipOnly == "0")
                    {
                        sqlWhere = @" and b.IsVipOnly='0' ";

                    }
                    else
                    {
                        sqlWhere = @" and b.IsVipOnly='1' and a.branch_no='" + safeBranchNo + "' ";

                    }

                }

            }
            selbase = string.Format(selbase, sqlWhere);
            // The query's column names match CardImportDto's properties. Any failure is rethrown
            // as an ArgumentException carrying only the message.
            return EVMETOR.ISHOP4.DAL.DBHelper.GetData(selbase).ToList<CardImportDto>();
        }
        catch (Exception ex)
        {

            throw new ArgumentException(ex.Message);
        }
    }
    /// <summary>
    /// 转换从excel导入后的数据类型
    /// </summary>
    /// <param name="dt">从Excel导入的数据源表格</param>
    /// <returns></returns>
    private List<CardImportDto> ConvertDt2RechargeDTO(DataTable dt)
    {
        try
        {
            List<CardImportDto> blindDTO = new List<CardImportDto>();
            DataRowCollection rows = dt.Rows;
            foreach (DataRow dr in rows)
            {
                // Column 0 is the card ID and column 1 the points. Rows with a blank card ID are
                // skipped, and a points value that Convert.ToDecimal cannot parse aborts the whole
                // conversion.
                object dr_card_id = dr[0];
                object dr_now_at_num = dr[1];
                if (dr_card_id == null || dr_card_id.ToString().Trim() == "")
                { continue; }

                string card_id = dr_card_id.ToString().Trim();
                string now_at_num = dr_now_at_num == null ? "0" : dr_now_at_num.ToString();
                blindDTO.Add(new CardImportDto()
                {
                    card_id = card_id,
                    now_acc_num = Convert.ToDecimal(now_at_num),
                });

            }

            return blindDTO;
        }
        catch (Exception ex)
        {


            throw new ArgumentException(ex.Message);

        }
    }
    /// <summary>
    /// 保存数据
    /// </summary>
    protected void SaveInfo()
    {
        // Card IDs and the points value come from hidden fields; if either is blank, nothing is
        // saved and no message is shown.
        string vipNum = hidVipSheet_No.Text.ToString().Trim();
        string pNum = hidNum.Text.ToString().Trim();
        if (vipNum != "" && pNum != "")
        {
            string msg = "";
            // vipNum goes unchanged to both the save and the date update. Both must succeed for
            // the success alert, which is followed by a requery.
            bool ret = _bll.SaveBathScoreEncourage(vipNum, pNum, BasePage.GVar.OperId, BasePage.GVar.LoginBranchNo, ref msg);
            #region 更新时间
            DateTime dt = System.DateTime.Now;
            bool retpx = _bll.UpdateVipDate(vipNum, dt) > 0;
            ret = ret && retpx;
            #endregion

            if (ret)
            {
                Alert("批量积分奖励保存成功！", this.Page);
                btnQuery_Click(null, null);


            }
            else
            {
                Alert("批量积分奖励保存失败:" + msg, this.Page);
            }
        }
    }
    /// <summary>
    /// 查询按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {

        // Clearing the hidden selection and going back to page 0 makes the rebind start fresh.
        // SaveInfo and the import also call this, with null sender and args.
        hidVipSheet_No.Text = "";
        hidNum.Text = "";
        gvVip.CurrentPageIndex = 0;
        gvVip.DataTableBing();

    }
    /// <summary>
    /// 查询数据,提供表格重新绑定
    /// </summary>
    protected void gvVip_Bind()
    {

        // Column settings are keyed by the menuId query value, list type 1 and the operator, so
        // menuId must be present or Trim throws. The grid's paging model goes in, VipDataBind
        // fills it, and the result is set back on the grid.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, BasePage.GVar.OperId, this.gvVip);
        PagingBase pagebase = ColumnsSetting.GetPagingModel(gvVip);
        pagebase = VipDataBind(pagebase);
        ColumnsSetting.SetPagingModel(pagebase, gvVip);  //这句代码很重要，主要是用来为web的列表加载分页条目的

    }
    public PagingBase VipDataBind(PagingBase pageModel)
    {
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        // oper_id, sale_flag and sale_id are added with Add, so they must not already be present
        // after GetDataGrantConditions; the two keys set by indexer simply overwrite.
        GetDataGrantConditions(ref dicParam);

        string strvip_type = txtCardType.objNo.Text.ToString().Trim();//卡类型
        string strCardId = txtCardId.Text.ToString().Trim();//卡号
        //批量积分奖励
        string lj_num = "";
        string xf_num_d = "";
        string xf_num_x = "";
        // Each points or spend threshold is passed only when its checkbox is both checked and
        // enabled; otherwise it is sent as an empty string.
        if (chkSYJF.Checked && chkSYJF.Enabled) {

            lj_num = txtSYJF.Text.ToString().Trim();
        }
        if (chkXFJED.Checked && chkXFJED.Enabled)
        {
            xf_num_d = txtXFJED.Text.ToString().Trim();
        }
        if (chkXFJEX.Checked && chkXFJEX.Enabled)
        {

            xf_num_x = txtXFJEX.Text.ToString().Trim();
        }
        string branch_no = txtBranch.objNo.Text.ToString().Trim();//部门
        bool isAreaOper = BasePage.GVar.IsAreaOper;
        string cBranchAearNo = BasePage.GVar.CBranchAearNo;
        dicParam["currentBranchTradeType"] = BasePage.GVar.TradeType;
        dicParam["isVipOnly"] = BasePage.GVar.IsVipOnly;
        dicParam.Add("oper_id", BasePage.GVar.OperId);
        dicParam.Add("sale_flag", BasePage.GVar.Sale_flag.ToString());
        dicParam.Add("sale_id", BasePage.GVar.Sale_id);
        hidVipSheet_No.Text = "";
        //批量积分奖励导入的卡号
        if (!string.IsNullOrEmpty(Card_Ids))
        {
            strCardId = Card_Ids;

        }
        else
        {
             
            if (!string.IsNullOrEmpty(strCardId)) { strCardId = "'" + strCardId.Replace("'", "''") + "'"; }
        }
 
              pageModel = _bll.GetBathScoreEncourageByCardIdsVipInfo(pageModel, branch_no, strvip_type, strCardId,
                lj_num, xf_num_d, xf_num_x, dicParam, isAreaOper, cBranchAearNo, VipManageByArea, BasePage.GVar.LoginBranchNo);
           
        
        
        return pageModel;


    }

    /// <summary>
    /// 显示列设置
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // The query button's client ID is handed to the settings window along with the menu, list
        // type 1 and operator.
        string menuId = Request.QueryString["menuId"].ToString();
        OpenColumnsSettingWindow(menuId, 1, BasePage.GVar.OperId, gvVip, this.Page, btnQuery.ClientID, null);
    }


    /// <summary>
    /// 打印按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {

        // Printing needs rows on screen. In demo or no-dog mode it is also blocked unless the
        // print_demo_use system value is 1.
        if (gvVip.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        //演示版和单机版不允许打印
        if (BasePage.GVar.IsDemo || BasePage.GVar.IsNoneDog)
        {
            if (!(PubClass.GetSystemValue("print_demo_use") == "1"))
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport rptDetail = new CommReport();
        // QueryString lookups ignore case, so MenuId reads the same value as menuId elsewhere.
        string MenuId = Request.QueryString["MenuId"].ToString();
        string ReportName = "BasicCode";//报表名称，这里需和ReportList/ReportShow.aspx页面下的ReportDocument reportDocument =new ReportDocument()语句的声明保持一致
        ReportParameter[] rptParam = new ReportParameter[]{
            new ReportParameter("inoper_id",BasePage.GVar.OperName),
            new ReportParameter("print_title",CommonBLL.GetMenuName(MenuId).Trim()), //打印的表头信息 会员积分批量奖励
            new ReportParameter("searchTime",""),
        };

        PagingBase pageModel = new PagingBase();
        // GeAllData asks VipDataBind for every matching row under the current screen filters, not
        // just one page. The rows, columns and parameters go to Session["pintQryData"] for the
        // report page opened below.
        pageModel.GeAllData = true;  //查询所有数据
        rptDetail.menuId = MenuId;
        rptDetail.listDf = gvVip.Columns;
        rptDetail.rptParam = rptParam;
        rptDetail.dtdata = this.VipDataBind(pageModel).ResultDt;
        Session["pintQryData"] = rptDetail;

        //执行服务端脚本
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + ReportName + "&menuId=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(MenuId)) + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);
    }



}
/// <summary>
/// Holds one card ID and points value, both for the operable-card query and for rows parsed from
/// the upload.
/// </summary>
public class CardImportDto
{
    public string card_id { get; set; }
    public  decimal now_acc_num { get; set; }
}
