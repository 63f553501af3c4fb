/*
 * Handles the POS terminal's count-card operations, DY and AP audit sheets, member top-up sheets
 * and deposit orders. Most methods pass their arguments to the controller's bll object, or to a
 * business object created on the spot. Plain values come from the query string, while models and
 * tables come from the request body through GetPostData. Tables go back as binary strings from
 * DataTableConvertor or DataSetConvertor, usually renamed first so the terminal can find them.
 * Richer results are wrapped in ResponseDto or serialised to JSON. DealSOrder alone calls outside
 * the server: after a successful business update it notifies an HTTP endpoint through HttpPost, in
 * some cases encrypting the body with EncodeAES first.
 */
using Newtonsoft.Json;
using JalviNo.CalteNo.WebApi.BLL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Http;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using EVMETOR.ISHOP4.BLL;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Vip.VipAccount;
using System.Text;
using System.Net;
using EVMETOR.Common;
using System.Net.Http;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// Pos通讯控制器
    /// </summary>
    public partial class POSController : POSControllerBase
    {
        /// <summary>
        /// 校验计次卡消费次数限制
        /// </summary>
        /// <param name="sheetNo">券卡号</param>
        /// <param name="serverNo"></param>
        /// <param name="consumetimes"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string ValidateJiCiConsumeLimitUseTimes(string sheetNo, string serverNo, int consumetimes)
        {
            // The ExecuteResult is serialised with JsonConvert rather than the controller's
            // serizer, so the terminal receives it as JSON text.
            JalviNo.CalteNo.Common.ExecuteResult res = bll.ValidateJiCiConsumeLimitUseTimes(sheetNo, serverNo, consumetimes);
            return JsonConvert.SerializeObject(res);
        }


        /// <summary>
        /// 检查次卡计时卡是否符合条件可以进行收银
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="serverNo"></param>
        /// <param name="curCount"></param>
        /// <param name="spFlag"></param>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel= TraceLevel.VIP)]
        public string CheckJiciPlan(string cardId, string serverNo, string branchNo, int curCount, int spFlag, string sheetNo,int storeNum)
        {
            // The business layer's string is returned unchanged; spFlag, sheetNo and storeNum are
            // passed through without any check here.
            return bll.CheckJiciPlan(cardId, serverNo, branchNo, curCount, spFlag,sheetNo, storeNum);
        }

        /// <summary>
        /// 获取次卡计时卡余额
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="serverNo"></param>
        /// <param name="spFlag">0 为证书卡； 其它值 为协议卡</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetPlanRemainAmt(string cardId, string serverNo, string branchNo, int spFlag,string sheetNo)
        {
            return bll.GetPlanRemainAmt(cardId, serverNo, branchNo, spFlag, sheetNo);
        }


        /// <summary>
        /// 计次卡消费
        /// 成功返回true;  失败返回false。
        /// </summary>
        /// <param name="stockNo">门店编码</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<bool> JiCiConsume(string stockNo)
        {

            ResponseDto<bool> res = new ResponseDto<bool>();
            // The body must hold a TwoModelDto whose modOne is the stored-card sale flow and whose
            // modTwo is the stored-card record. If the body deserialises to null, the next line
            // throws.
            var md = GetPostData<TwoModelDto<t_rm_vip_stored_saleflow, t_rm_vip_stored>> ();
           
            var ji_ci_info = md.modOne;
            var ji_ji_info = md.modTwo;
            string msg = string.Empty;
            // The Boolean outcome and the business message travel together, so a false result
            // still reaches the terminal with its reason.
            res.Result = bll.JiCiConsume(ji_ci_info, stockNo, ji_ji_info, out msg);
            res.message = msg;
            return res;
        }

        /// <summary>
        /// 计次卡消费
        /// 成功返回true;  失败返回false。
        /// </summary>
        /// <param name="stockNo">门店编码</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<bool> JiCiConsumeNew(string stockNo, string tbItemStr)
        {

            ResponseDto<bool> res = new ResponseDto<bool>();
            var md = GetPostData<TwoModelDto<t_rm_vip_stored_saleflow, t_rm_vip_stored>>();

            var ji_ci_info = md.modOne;
            var ji_ji_info = md.modTwo;

            // A null or empty tbItemStr leaves an empty table with no columns, so the business
            // call always gets a non-null table. Otherwise the string must be a JSON array of row
            // objects so that Json.NET can build the table from it.
            DataTable tbItem = new DataTable();
            if (!string.IsNullOrEmpty(tbItemStr))
            {
                tbItem = JsonConvert.DeserializeObject<DataTable>(tbItemStr);
            }

            string msg = string.Empty;
            res.Result = bll.JiCiConsumeNew(ji_ci_info, stockNo, ji_ji_info, tbItem, out msg);
            res.message = msg;
            return res;
        }

        /// <summary>
        /// 计次卡退货
        /// 成功返回true;  失败返回false。
        /// </summary>
        /// <param name="stockNo">门店编码</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<bool> JiCiConsumeReturn(string stockNo, string tbItemStr)
        {

            ResponseDto<bool> res = new ResponseDto<bool>();
            var md = GetPostData<TwoModelDto<t_rm_vip_stored_saleflow, t_rm_vip_stored>>();

            var ji_ci_info = md.modOne;
            var ji_ji_info = md.modTwo;

            // Item rows are built the same way as in JiCiConsumeNew: an empty table when no string
            // is sent, otherwise the rows deserialised from the JSON.
            DataTable tbItem = new DataTable();
            if (!string.IsNullOrEmpty(tbItemStr))
            {
                tbItem = JsonConvert.DeserializeObject<DataTable>(tbItemStr);
            }

            string msg = string.Empty;
            res.Result = bll.JiCiConsumeReturn(ji_ci_info, stockNo, ji_ji_info, tbItem,out msg);
            res.message = msg;
            return res;
        }


        /// <summary>
        /// 次卡消费确认
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <param name="branchNo"></param>
        /// <param name="stockNo"></param>
        /// <param name="tbItemStr"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<bool> JiCiConsumeQH(string sheetNo, string branchNo,string stockNo,string tbItemStr)
        {
            ResponseDto<bool> res = new ResponseDto<bool>();
            // No body is read here. The sheet number, branch and stock number identify the
            // consumption, and the item rows again come from the optional JSON string.
            DataTable tbItem = new DataTable();
            if (!string.IsNullOrEmpty(tbItemStr))
            {
                tbItem = JsonConvert.DeserializeObject<DataTable>(tbItemStr);
            }

            string msg = string.Empty;
            res.Result = bll.JiCiConsumeQH(sheetNo, branchNo, stockNo, tbItem,out msg);
            res.message = msg;

            return res;
        }

        /// <summary>
        /// 次卡退单
        /// </summary>
        /// <param name="flow_no"></param>
        /// <param name="operGuid"></param>
        /// <param name="stockNo"></param>
        /// <param name="pay_way"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool JiCiRetOrder(string flow_no, string operGuid, string stockNo, string pay_way)
        {
            // The body combines the sale-flow model (mod) and its item table (dataTable) in one
            // object. Both are passed on together with the query-string values; a null body throws
            // before the business call.
            ModelAndDTDto<t_rm_vip_stored_saleflow> md = this.GetPostData<ModelAndDTDto<t_rm_vip_stored_saleflow>>();
            DataTable tbItem = md.dataTable;
            var ji_ci_info = md.mod;
            return bll.JiCiRetOrder(ji_ci_info, flow_no,operGuid, stockNo, pay_way, tbItem);
        }


        /// <summary>
        /// 更新计次会员卡券审核单状态
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <param name="validate">审核状态</param>
        /// <param name="custNo"></param>
        /// <param name="custTel"></param>
        /// <param name="serNo">服务商编号</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public int UpJiCiApprovedSheet(string sheetNo, string validate, string custNo, string custTel, string serNo)
        {
            return bll.UpJiCiApprovedSheet(sheetNo, validate, custNo, custTel, serNo);
        }

        /// <summary>
        /// 保存计次门店审核单表身
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public Result<int> SaveJiCiSheetItems()
        {
            // The whole body is one table of sheet detail rows, and the Result<int> from the
            // business layer is returned as it is.
            DataTable dt = this.GetPostData<DataTable>();
            return bll.SaveJiCiSheetItems(dt);
        }

        /// <summary>
        /// 再充值怎样获取会员卡信息[用券审核单号]
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace (TraceLevel = TraceLevel.VIP|TraceLevel.Track)]
        public QueryResponseDto<VipBalance> GetVipBalanceByJCSheetNo(string sheetNo)
        {
            // The balance is wrapped in a QueryResponseDto, so the terminal reads it from Result.
            return new QueryResponseDto<VipBalance>()
            {
                Result = bll.GetVipBalanceByJCSheetNo(sheetNo)
            };
        }

        /// <summary>
        /// 获取计次卡消费记录
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public string FindVipStoredConsumeRecordsBySheetNo(string sheetNo)
        {
            try
            {
                // A new PosServiceBll is created for this lookup instead of using the controller's
                // bll.
                PosServiceBll posServiceBll = new PosServiceBll();  
                DataTable dt = posServiceBll.FindVipStoredConsumeRecordsBySheetNo(sheetNo);
                dt.TableName = "FindVipStoredConsumeRecordsBySheetNo";
                return DataTableConvertor.ToBinaryString(dt);
            }
            catch
            {
                // Any exception is swallowed here, including the one thrown when the lookup
                // returns a null table. The terminal then gets null, so null means the lookup
                // failed, while no matching records still arrive as a serialised table.
                return null;
            }
        }

        /// <summary>
        /// 获取企业状态卡信息
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<decimal> GetVipStoredDiscount(string cardId)
        {
            return bll.GetVipStoredDiscount(cardId);
        }

        /// <summary>
        /// 获取券、单单据列表[DY:券单据;AP:调整单]
        /// </summary>
        /// <param name="TransNO">单据类型,供调整单或券单据列表[DY:券单据;AP:调整单]</param>
        /// <param name="BranchNO">对应门店</param>
        /// <param name="SheetNO">单据号</param>
        /// <param name="Status">审批状态</param>
        /// <param name="StartDateStr">单据日期起</param>
        /// <param name="EndDateStr">单据日期止</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string GetSheetList(string TransNO, string BranchNO, string SheetNO, int Status, string StartDateStr, string EndDateStr)
        {
            // Both dates go through ParseDateTime before the query, and nothing checks that the
            // start comes before the end.
            DateTime start_Date = ParseDateTime(StartDateStr);
            DateTime end_Date = ParseDateTime(EndDateStr);

            DataTable dtSheet = null;

            #region 调用底层API数据
            dtSheet = bll.GetSheetList(TransNO, BranchNO, SheetNO, Status, start_Date, end_Date);
            #endregion
            // The fixed name "SheetMaster" lets the terminal find the table. A null table from the
            // business call throws here.
            dtSheet.TableName = "SheetMaster";
            return DataTableConvertor.ToBinaryString(dtSheet);

        }




        /// <summary>
        /// 获取调整单表头
        /// </summary>
        /// <param name="SheetNO"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string GetAPSheet(string SheetNO)
        {
            // Master and detail come from two separate calls and are sent together as one
            // serialised object. The detail table is named "SheetDetail", the same name GetDYSheet
            // uses, so the terminal can read both sheet kinds the same way.
            MasterAndDTResultDto<t_im_sheet_master> resultDto = new MasterAndDTResultDto<t_im_sheet_master>();
            t_im_sheet_master master = bll.GetAPSheetMaster(SheetNO);
            DataTable dt = bll.GetAPSheetDetail(SheetNO);
            dt.TableName = "SheetDetail";

            resultDto.master = master;
            resultDto.dataTable = dt;
            return serizer.Serialize(resultDto);
        }

        /// <summary>
        /// 获取券单据表头[DY]
        /// </summary>
        /// <param name="SheetNO"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string GetDYSheet(string SheetNO)
        {
            MasterAndDTResultDto<t_pm_sheet_master> resultDto = new MasterAndDTResultDto<t_pm_sheet_master>();
            t_pm_sheet_master master = bll.GetDYSheetMaster(SheetNO);
            // A null detail table makes the rename on the next line throw, so a missing sheet
            // surfaces as an error rather than an empty result.
            DataTable dt = bll.GetDYSheetDetail(SheetNO);
            dt.TableName = "SheetDetail";

            resultDto.master = master;
            resultDto.dataTable = dt;
            return serizer.Serialize(resultDto);
        }

        /// <summary>
        /// 修改券单据[DY,AP]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]

        public int UpDYSheet()
        {
            t_pm_sheet_master dy_master = this.GetPostData<t_pm_sheet_master>();
            return bll.UpDYSheet(dy_master);
        }

        /// <summary>
        /// 修改调整单[DY,AP]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public int UpAPSheet()
        {
            t_im_sheet_master ap_master = this.GetPostData<t_im_sheet_master>();
            return bll.UpAPSheet(ap_master);
        }

        /// <summary>
        /// 审核单子
        /// </summary>
        /// <param name="TransNO">单据类型</param>
        /// <param name="SheetNO">单据号</param>
        /// <param name="OperID">操作员</param>
        /// <returns></returns>

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]

        public int ApproveSheet(string TransNO, string SheetNO, string OperID)
        {
            int result = 0;
            // Only the exact, case-sensitive codes "DY" and "AP" reach the business layer. Any
            // other value, null included, returns 0 without touching any sheet.
            switch (TransNO)
            {
                case "DY": result = bll.ApproveDYSheet(SheetNO, OperID);
                    break;
                case "AP": result = bll.ApproveAPSheet(SheetNO, OperID);
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 作废单子[DY,AP]
        /// </summary>
        /// <param name="TransNO"></param>
        /// <param name="SheetNO"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public int DelSheet(string TransNO, string SheetNO)
        {
            int result = 0;
            // The same routing applies as in ApproveSheet: unknown or null type codes delete
            // nothing and return 0.
            switch (TransNO)
            {
                case "DY":
                    result = bll.DelDYSheet(SheetNO);
                    break;
                case "AP":
                    result = bll.DelAPSheet(SheetNO);
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 添加券单据[DY]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string AddDYSheet()
        {
            t_pm_sheet_master dy_master = this.GetPostData<t_pm_sheet_master>();
            return bll.InDYSheet(dy_master);
        }

        /// <summary>
        /// 添加调整单[AP]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string AddAPSheet()
        {
            t_im_sheet_master ap_master = this.GetPostData<t_im_sheet_master>();
            return bll.InAPSheet(ap_master);
        }

        /// <summary>
        /// 获取券单据打印信息
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]

        public string GetDYPrintInfo(string sheetNo)
        {
            return bll.GetDYPrintInfo(sheetNo);
        }

        /// <summary>
        /// 记录会员充值单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public string InFillTendInfo()
        {
            var in_fill_info = base.GetPostData<MasterAndDetailsDto<t_rm_tend_vip_conver_master, t_rm_tend_vip_conver_detail>>();
            t_rm_tend_vip_conver_master in_fill_master = in_fill_info.master;
            List<t_rm_tend_vip_conver_detail> in_fill_detailsList = in_fill_info.detailList;
            // The "CF" sheet number is generated for the master's branch before the loop, so the
            // master and every detail row share it.
            string sheet_no = CommonBLL.GetSheetNo("CF", in_fill_master.branch_no);
            in_fill_master.sheet_no = sheet_no;
            foreach (var item in in_fill_detailsList)
            {
                item.sheet_no = sheet_no;
                // When the old and new quantities sum to zero, the average is skipped and that
                // detail keeps its posted sale_price. Otherwise sale_price is the combined amount
                // over the combined quantity: num1 100, old_amt 50, real_qty 2 and old_qty 1 give
                // 150 / 3 = 50.
                if (item.real_qty + item.old_qty != 0)
                {
                    item.sale_price = (item.num1 + item.old_amt) / (item.real_qty + item.old_qty);
                }
                // sheet_amt is added onto whatever amount the posted master already held. With a
                // posted 0 and num1 values 100 and 40 it ends at 140, but a non-zero posted value
                // would be included in the total.
                in_fill_master.sheet_amt = in_fill_master.sheet_amt + item.num1;

            }
            bool result = bll.InFillTendInfo(in_fill_master, in_fill_detailsList);
            // The sheet is approved right after a successful insert, under the master's oper_id.
            // The approval's own result is not checked, so the sheet number is still returned if
            // approval fails.
            if (result)
            {
                bll.AppTendSheet(in_fill_master.sheet_no, in_fill_master.oper_id);
            }
            // An empty string tells the terminal the insert failed; otherwise it receives the
            // newly generated sheet number.
            return result ? in_fill_master.sheet_no : string.Empty;
        }

        /// <summary>
        /// 更新会员充值单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public bool UpFillTendInfo()
        {
            var in_fill_info = base.GetPostData<MasterAndDetailsDto<t_rm_tend_vip_conver_master, t_rm_tend_vip_conver_detail>>();
            t_rm_tend_vip_conver_master in_fill_master = in_fill_info.master;
            List<t_rm_tend_vip_conver_detail> in_fill_detailsList = in_fill_info.detailList;
            // Unlike InFillTendInfo, this method recomputes no sheet number, price or total and
            // does not approve anything. The posted values go to the business layer as sent.
            bool result = bll.UpFillTendInfo(in_fill_master, in_fill_detailsList);
            return result;
        }



        /// <summary>
        /// 审核充值单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]

        public bool AppTendSheet(string SheetNO, string confirm_man)
        {
            return bll.AppTendSheet(SheetNO, confirm_man);
        }

        /// <summary>
        /// 充值单据查询[Like]
        /// </summary>
        /// <param name="card_id"></param>
        /// <param name="card_no"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public string GetTendVipInfoList(string card_id, string card_no)
        {
            DataTable dtVipSheet = bll.GetTendVipInfoList(card_id, card_no);
            // Both top-up queries name their table "GetTendVipInfoList", so the terminal handles
            // the plain result and the search result the same way.
            dtVipSheet.TableName = "GetTendVipInfoList";
            return DataTableConvertor.ToBinaryString(dtVipSheet);
        }

        /// <summary>
        /// 会员充值单查询[支持模糊查询包括单据号，操作月份，会员卡号，会员名称,会员手机，服务商，门店]
        /// </summary>
        /// <param name="card_id"></param>
        /// <param name="condition">搜索条件</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY|TraceLevel.API)]
        public string GetTendVipInfoListOfSearch(string card_id, string condition)
        {
            DataTable dtVipSheet = bll.GetTendVipInfoListOfSearch(card_id, condition);
            dtVipSheet.TableName = "GetTendVipInfoList";
            return DataTableConvertor.ToBinaryString(dtVipSheet);
        }

        /// <summary>
        /// 获取促销商品
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]

        public string GetCXItem(string branchNo, int days, int topN)
        { 
            // The table is sent without a rename and keeps whatever name the business layer gave
            // it.
            return DataTableConvertor.ToBinaryString(bll.GetCXItem(branchNo, days, topN));
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]

        public string UpdateCXItem()
        {
            // No request input is read; the method returns GetGoodSaleItems' table.
            return DataTableConvertor.ToBinaryString(bll.GetGoodSaleItems());
        }

        /// <summary>
        /// 获取定制入库单详单
        /// </summary>
        /// <param name="sheet_no"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]

        public string GetPosWOrder(string sheet_no, string branchNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetPosWOrder(sheet_no, branchNo));
        }

        /// <summary>
        /// 获取保价订单(创建，未处理)
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetSOrderByWhere(string branchNo, bool isLoadAll)
        {
            // The filter text comes from the body as a plain string and is passed on unchanged
            // with the branch and the load-all flag. The result is a whole data set.
            string where = this.GetPostData<string>();
            return JalviNo.eShop.PosModel.common.DataSetConvertor.ToBinaryString(bll.GetSOrderByWhere(branchNo, where, isLoadAll));
        }

        /// <summary>
        /// 处理定金单
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool DealSOrder(string orderNo, string operId,bool isDemo)
        {
            DataTable dt = new DataTable();
            // The method returns false straight away if the business update fails. On success, dt
            // must hold at least one row with shopid, openid and tot_amt, because row 0 is read
            // directly.
            bool flag = bll.DealSOrder(orderNo, operId, out dt);
            if (flag)
            {
                string jsonStr = "{";
                // amt is the total in hundredths, sent as an integer string: a tot_amt of 12.34
                // becomes "1234". Convert.ToInt32 rounds half-values to even, so 12.345 gives
                // 1234.5 and then 1234.
                jsonStr += "\"shopid\":\""+ dt.Rows[0]["shopid"] + "\",\"orderno\":\""+ orderNo + "\",\"openid\":\"" + dt.Rows[0]["openid"] + "\",\"oper\":0,\"amt\":\"" + Convert.ToInt32((Convert.ToDecimal(dt.Rows[0]["tot_amt"]) * 100)).ToString() + "\"";
                jsonStr += "}";

                string url = "";
                // Which endpoint is called and whether the body is encrypted depend only on the
                // first character of shopid.
                bool isTestShopId = Convert.ToString(dt.Rows[0]["shopid"]).StartsWith("5");
                //线上 测试门店ID5开头 ；线上门店id 6开头
                string info = "";
                if (isTestShopId)
                {
                    if (isDemo)
                    {
                        url = "https://demo.store-api.example/promotion/scan-code-mall/offline/order/updateStatusNet";
                    }
                    else
                    {
                        url = "https://store-api.example/promotion/scan-code-mall/offline/order/updateStatusNet";
                    }
                    #region 
                    //介入微信支付方的加密认证
                    string hexString = EncodeAES(jsonStr, bll.GetSystemValue("wxsf_privateSecretKey", ""), bll.GetSystemValue("wxsf_privateSecretOffset", ""));

                    //生成时间戳
                    DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
                    // DateTime ticks are 100-nanosecond units, so dividing by 10000 gives
                    // milliseconds since the epoch shifted to local time. A call one second later
                    // yields a value 1000 larger.
                    long ticks = (DateTime.Now.Ticks - dt1970.Ticks) / 10000;
                    string str_timestamp = ticks.ToString();

                    jsonStr = "{";
                    // The plain JSON is replaced by an envelope holding shopid, the timestamp and
                    // the Base64 cipher text, so the receiver sees the order fields only in
                    // encrypted form.
                    jsonStr += "\"shopid\":\"" + dt.Rows[0]["shopid"] + "\",\"timestamp\":\"" + str_timestamp + "\",\"offlineRequest\":\"" + hexString + "\"";
                    jsonStr += "}";

                    info = HttpPost(url, jsonStr);

                    #endregion
                }
                else
                {
                    if (isDemo)
                    {
                        // For other shops the URL comes from application settings, with isDemo
                        // choosing the test or the live entry. The body is sent unencrypted.
                        url = SIString.TryStr(System.Configuration.ConfigurationManager.AppSettings["ScanCodeStatusTest"]);
                    }
                    else
                    {
                        url = SIString.TryStr(System.Configuration.ConfigurationManager.AppSettings["ScanCodeStatus"]);
                    }
                    info = HttpPost(url, jsonStr);
                }

                // The reply must be JSON that maps onto BaseResult, and its success flag becomes
                // this method's result. An HTTP error status makes GetResponse throw before this
                // point, and the exception propagates to the caller.
                JalviNo.eShop.PosModel.common.BaseResult resultInfo = JsonConvert.DeserializeObject<JalviNo.eShop.PosModel.common.BaseResult>(info);
                return resultInfo.success;
            }
            return false;
        }

        /// <summary>
        /// Sends the body as UTF-8 JSON, blocks until the reply arrives and returns the whole
        /// response body as UTF-8 text.
        /// </summary>
        private static string HttpPost(string url, string body)
        {
            #region HTTP POST
            Encoding encoding = Encoding.UTF8;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            byte[] requestData = encoding.GetBytes(body);
            // ContentLength is set from the encoded byte count, not the character count, so
            // multi-byte characters are sized correctly, and it is set before the request stream
            // is written.
            httpWebRequest.ContentLength = requestData.Length;
            httpWebRequest.GetRequestStream().Write(requestData, 0, requestData.Length);
            HttpWebResponse responseStr = (HttpWebResponse)httpWebRequest.GetResponse();
            using (System.IO.StreamReader reader = new System.IO.StreamReader(responseStr.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
            #endregion
        }

        /// <summary>
        /// CBC加密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static string EncodeAES(string text, string key, string iv)
        {
            // Uses Rijndael with 128-bit blocks in CBC mode with PKCS7 padding. Key and IV are the
            // UTF-8 bytes of the given strings, so the IV must encode to 16 bytes and the key to a
            // length Rijndael accepts, or the property setters throw. The cipher bytes are
            // returned as Base64.
            System.Security.Cryptography.RijndaelManaged rijndaelCipher = new System.Security.Cryptography.RijndaelManaged();
            rijndaelCipher.Mode = System.Security.Cryptography.CipherMode.CBC;
            rijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(key);
            // Assigning Key after KeySize makes the key size follow the byte length of pwdBytes,
            // so a 32-byte key string gives a 256-bit key despite the line above.
            rijndaelCipher.Key = pwdBytes;
            rijndaelCipher.IV = System.Text.Encoding.UTF8.GetBytes(iv);
            System.Security.Cryptography.ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(text);
            byte[] cipherBytes = transform.TransformFinalBlock(plainText, 0, plainText.Length);

            return Convert.ToBase64String(cipherBytes);
        }

        /// <summary>
        /// CBC解密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static string DecodeAES(string text, string key, string iv)
        {
            // Reverses EncodeAES with the same mode, padding and string-to-byte rules. The input
            // must be Base64, and a wrong key or IV typically fails while the padding is removed.
            System.Security.Cryptography.RijndaelManaged rijndaelCipher = new System.Security.Cryptography.RijndaelManaged();
            rijndaelCipher.Mode = System.Security.Cryptography.CipherMode.CBC;
            rijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            byte[] encryptedData = Convert.FromBase64String(text);
            byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(key);
            rijndaelCipher.Key = pwdBytes;
            rijndaelCipher.IV = System.Text.Encoding.UTF8.GetBytes(iv);
            System.Security.Cryptography.ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
            byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
            return System.Text.Encoding.UTF8.GetString(plainText);
        }

        /// <summary>
        /// 根据条件获取定制入库单
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetGiftOrderMasterByWhere(string branchNo)
        {
            // The filter text is read from the body as a plain string and passed unchanged to the
            // business layer along with the branch.
            string where = this.GetPostData<string>();//工程单来源，消息定制出货
            return DataTableConvertor.ToBinaryString(bll.GetGiftOrderMasterByWhere(branchNo, where));
        }

        /// <summary>
        /// 根据条件获取定制入库单详单
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetGiftOrderDetailByWhere(string branchNo)
        {
            // Same body handling as GetGiftOrderMasterByWhere. The detail table is sent without a
            // rename.
            string where = this.GetPostData<string>();//工程单来源，消息定制出货

            return DataTableConvertor.ToBinaryString(bll.GetGiftOrderDetailByWhere(branchNo, where));
        }
    }
}
