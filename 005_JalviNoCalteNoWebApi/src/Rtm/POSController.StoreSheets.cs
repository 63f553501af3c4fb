/*
 * These are POS Web API actions on one part of the partial POSController: member package (certbag)
 * flows, stock sheets, price lookups, member-card queries, tax tickets, face-to-card lookups and
 * appointments. Each action takes scalar arguments from the request and, where needed, a posted
 * body read through the base GetPostData<T>. Most actions hand the work to the shared bll object.
 * Tax-ticket, system-value and appointment actions instead create their own business object for
 * the call. Results come back in one of three forms: a DataTable turned into a binary string by
 * DataTableConvertor.ToBinaryString, a ResponseDto whose success is the business call's bool and
 * whose message is its out string, or a plain value. Sheet kinds come in Save/Approve pairs that
 * share the same ResponseDto pattern.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.eShop.PosModel.Prc;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Application.Core;
using EVMETOR.ISHOP4.WEBSERVICE.BLL;
using EVMETOR.ISHOP4.WEBSERVICE;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {
        //获得某个小票类型为10（销卡脚本）或者11（套餐消费小票）的支付记录是否存在(VIPFLOW)
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetCertbagsMobilePayExist(string out_no)
        {
            // The out_no value is passed through unchanged, and the returned table is used
            // directly; among the actions here, only the vip-card status lookups substitute an
            // empty table for null.
            DataTable dt = bll.GetCertbagsMobilePayExist(out_no);
            // The table name is set before serialization so that the name is carried inside the
            // binary payload along with the rows.
            dt.TableName = "GetCertbagsMobilePayExist";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        //新增项目会员卡疗程
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public ResponseDto InCertbagFlow(string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt,
    string pay_way, string pay_card, string memo, string retmemo)
        {
            // The body has to deserialize as CheckdataAndModDto<DataTable>: mod carries the rows
            // to add and checkdata a check string, and both go to bll together with the query
            // arguments.
            CheckdataAndModDto<DataTable> dtoCert = GetPostData<CheckdataAndModDto<DataTable>>();
            DataTable dtAdd = dtoCert.mod;
            string checkdata = dtoCert.checkdata;
            string message = string.Empty;
            // Object-initializer assignments run in written order, so success is evaluated first
            // and the bll call fills message through its out parameter before message = message
            // reads it.
            return new ResponseDto() { success = bll.InCertbagFlow(card_id, flow_no, oper_id, sale_man, branch_no, amt,pay_way, pay_card, memo, dtAdd, out message,checkdata,retmemo), message = message };
        }
        //特殊服务 - 根据不支持的项目查询可用的疗程
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto CertbagFlowValidator(string card_id)
        {
            ResponseDto response=new ResponseDto();
            string msg = string.Empty;
            // card_id comes from the query, while the certbag ids and the detail data come from
            // the posted CertbagFlowValidatorDto.
            CertbagFlowValidatorDto paras = GetPostData<CertbagFlowValidatorDto>();
            // success is the validator's verdict, and msg holds whatever text bll writes to its
            // out parameter, returned unchanged as the response message.
            response.success = bll.CertbagFlowValidator(card_id, paras.certbags_ids, paras.certDetail, out msg);
            response.message = msg;
            return response;
        }

        //vip获取套餐信息
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetCertbagsInfoByVip(string card_id, string branch_no)
        {
            // Lookup by card and branch; the table is named after the action before serialization,
            // as in the other query actions.
            DataTable dt = bll.GetCertbagsInfoByVip(card_id, branch_no);
            dt.TableName = "GetCertbagsInfoByVip";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        

        //疗程退款[表头CRM.VIPCERTRETURN
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public ResponseDto ReturnCertbagFlow(string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt,
     string pay_way, string pay_card, string memo, string oriflow_no, decimal acc_num)
        {
            // The body has the same shape as in InCertbagFlow; this action also passes the
            // original flow number and acc_num so the return can be matched to an earlier flow.
            CheckdataAndModDto<DataTable> dtoCert = GetPostData<CheckdataAndModDto<DataTable>>();
            DataTable dtAdd = dtoCert.mod;
            string checkdata = dtoCert.checkdata;
            string message = string.Empty;
            // As in InCertbagFlow, success is assigned before message within the initializer, so
            // message already holds the out value from ReturnCertbagFlow when it is copied.
            return new ResponseDto()
            {
                success = bll.ReturnCertbagFlow(card_id, flow_no, oper_id, sale_man, branch_no, amt,
                    pay_way, pay_card, memo, dtAdd, out message, checkdata,oriflow_no, acc_num)
                ,
                message = message
            };
        }



        //保存小票
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto SaveDoSheet(string receiveBranchNo, string outWareHouse, string consigner,
            string operId,string branchNo, string memo)
        {
            // Sheet header values arrive as query arguments and the detail rows as a posted
            // DataTable.
            ResponseDto response = new ResponseDto();
            DataTable dt = GetPostData<DataTable>();
            string outDoSheetNo = string.Empty;
            // message carries the value bll writes to its out sheet-number argument, not an error
            // text chosen here; success alone tells the outcome.
            response.success = bll.SaveDoSheet(receiveBranchNo, outWareHouse, consigner,
                operId, branchNo, memo, dt, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //审核小票
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto ApproveDoSheet(string sheetNo, string operId, string branchNo,string memo)
        {
            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // Approval takes no body: only the sheet number, operator, branch and memo reach bll,
            // and the out value is returned as the message.
            response.success = bll.ApproveDoSheet(sheetNo, operId, branchNo, memo, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        /// <summary>
        /// The posted DataTable goes to bll and the table bll returns is serialized unchanged,
        /// keeping whatever TableName bll gave it.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetPackageRatioList()
        {
            DataTable dataTable = GetPostData<DataTable>();

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(bll.GetPackageRatioList(dataTable));
        }
        //保存收货小票存放PISHEET、PISHEETDT、PISHEETQTY
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto SavePiSheet(string operId, string currentBranchNo, string supplierNo, string supplierSaleWay, string wareHouse, string buyer, string memo, string expirationOfPayStr)
        {
            // expirationOfPayStr arrives as text and is converted with the base ParseDateTime
            // helper before the body is read and bll is called.
            DateTime expirationOfPay = ParseDateTime(expirationOfPayStr);

            DataTable dataTable = GetPostData<DataTable>();

            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // Receipt sheet save: supplier, sale way, warehouse, buyer and the parsed pay-expiry
            // date accompany the posted detail rows.
            response.success = bll.SavePiSheet(operId, currentBranchNo, supplierNo, supplierSaleWay, 
                wareHouse, buyer, memo, expirationOfPay, dataTable, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //审核小票
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto ApprovePiSheet(string sheetNo, string operId, string branchNo, string memo)
        {
            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // Same approve pattern as ApproveDoSheet, but the call goes to bll.ApprovePiSheet.
            response.success = bll.ApprovePiSheet(sheetNo, operId, branchNo, memo, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //采购进价
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetPurchasePrice()
        {
            // Price lookups GetPurchasePrice, GetDeliveryPrice, GetPrice, GetCostPrice and
            // GetWsPrice all post a TwoDataTableDto and pass dataTableOne and dataTableTwo in that
            // order; they differ only in the bll method called.
            TwoDataTableDto dataTable = GetPostData<TwoDataTableDto>();

            DataTable dataTableOne = dataTable.dataTableOne;
            DataTable dataTableTwo = dataTable.dataTableTwo;

            // The table returned by bll is serialized as is, with no TableName assignment here.
            return JalviNo.eShop.PosModel.common.DataTableConvertor
                .ToBinaryString(bll.GetPurchasePrice(dataTableOne, dataTableTwo));
        }

        //批发价
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetDeliveryPrice()
        {
            // Same two-table body as GetPurchasePrice; only the bll method differs.
            TwoDataTableDto dataTable = GetPostData<TwoDataTableDto>();

            DataTable dataTableOne = dataTable.dataTableOne;
            DataTable dataTableTwo = dataTable.dataTableTwo;

            // The result goes to bll.GetDeliveryPrice, while GetWsPrice below calls bll.GetWsPrice
            // with the same inputs.
            return JalviNo.eShop.PosModel.common.DataTableConvertor
                .ToBinaryString(bll.GetDeliveryPrice(dataTableOne, dataTableTwo));
        }
        //检查是有否开启客至会员
        [HttpPost]
        public bool KZFunCheck(string branchNo, string operId)
        {
            // flag starts true and is cleared only when the lock check below reports a failure, so
            // a true result needs every condition to pass.
            bool flag = true;
            string msg=string.Empty;
            // An out argument is always assigned by the callee, so the instance created here is
            // replaced by whatever LockCheckKZMemberIsEnabled returns.
            LockOperResult<bool> resultIsEnabled=new LockOperResult<bool>();
            // The system value vafunc_17 is read with an empty default, so a missing or empty
            // value takes the early false return below and the lock check is never called.
            string vafunc17 = bll.GetSystemValue("vafunc_17", "");
            if (string.IsNullOrEmpty(vafunc17))
            {
                Logger.Info("无法获取到客至注册码，请确认是否注册.");
                return false;
            }
            // The check passes only when all three hold: return code 0, result Code equal to Ok,
            // and Data true. For example, iRet 0 with Code Ok and Data false still yields false.
            int iRet = LockOper.LockCheckKZMemberIsEnabled(branchNo, operId, vafunc17, out resultIsEnabled, out msg);
            if (iRet != 0 || resultIsEnabled.Code != LockOperResultCode.Ok || !resultIsEnabled.Data)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Data is true exactly when the system value vafunc_35 is non-empty; the branch and
        /// operator arguments are not part of that test.
        /// </summary>
        [HttpPost]
        public Result<bool> FunCheck35(string branch_no, string operId)
        {
            var result = new Result<bool>();
            try
            {
                // The same GetSystemValue call as in KZFunCheck, but any exception here is caught
                // and turned into a result instead of propagating.
                string vafunc35 = bll.GetSystemValue("vafunc_35", "");
                result.Data = !string.IsNullOrEmpty(vafunc35);
            }
            catch (System.Exception)
            {
                // On any exception, a system error is recorded on the result and Data is forced to
                // false; on the success path the error state is left as constructed.
                result.SetSysError("操作失败，请稍后再尝试！");
                result.Data = false;
                return result;
            }
            return result;
        }
        //某个单据在自定义库存中的销售流水
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetPdjSaleflow(string branch_no, string number)
        {
            // Flow rows for one number at a branch, serialized without setting a TableName here.
            return JalviNo.eShop.PosModel.common.DataTableConvertor
                .ToBinaryString(bll.GetPdjSaleflow(branch_no, number));
        }

        //修改回单标志(PDJSALEFLOW)
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool UpdatePdjSaleflowFlag(string branch_no)
        {
            // The body is a list of strings that goes to bll together with the branch number;
            // bll's bool is returned directly, with no message.
            List<string> dados = GetPostData<List<string>>();

            return bll.UpdatePdjSaleflowFlag(branch_no, dados);
        }

        //获取盘点单号
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetCheckNoList(string branchNo, string operId)
        {
            DataTable dataTable = bll.GetCheckNoList(branchNo, operId);
            // The table is named checkNoTable instead of after the action, unlike most query
            // actions in this file.
            dataTable.TableName = "checkNoTable";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }

        /// <summary>
        /// 保存出库小票
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="wareHouse"></param>
        /// <param name="orderMan"></param>
        /// <param name="operId"></param>
        /// <param name="loginBranchNo"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto SaveDiSheet(string branchNo, string wareHouse, string orderMan,
            string operId, string loginBranchNo, string memo)
        {
            // Outbound sheet: the detail rows come from the posted DataTable, and the header comes
            // from the query arguments.
            DataTable dt = GetPostData<DataTable>();

            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // As with the other Save actions, the out value becomes the response message.
            response.success = bll.SaveDiSheet(branchNo, wareHouse, orderMan,
                operId, loginBranchNo, memo, dt, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //审核小票
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto ApproveDiSheet(string sheetNo, string operId, string branchNo,string memo)
        {
            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // The approve pattern again, this time routed to bll.ApproveDiSheet.
            response.success = bll.ApproveDiSheet(sheetNo, operId, branchNo, memo, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        /// <summary>
        /// 保存盘点小票存放CRSHEET、CRSHEETQTY
        /// </summary>
        /// <param name="checkNo"></param>
        /// <param name="branchNo"></param>
        /// <param name="operRange"></param>
        /// <param name="checkCls"></param>
        /// <param name="operId"></param>
        /// <param name="loginBranchNo"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto SaveCRSheet(string checkNo, string branchNo, string operRange, string checkCls,
            string operId, string loginBranchNo, string memo)
        {
            // Despite its name, the body is a single DataTable of count rows, passed with the
            // check number, range and class values.
            DataTable dataTableTwo = GetPostData<DataTable>();

            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            response.success = bll.SaveCRSheet(checkNo, branchNo, operRange, checkCls,
                operId, loginBranchNo, memo, dataTableTwo, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }


        //零售价
        [Trace(TraceLevel = TraceLevel.Sheet)]
        [HttpPost]
        public string GetPrice()
        {
            TwoDataTableDto dataTable = GetPostData<TwoDataTableDto>();

            DataTable dataTableOne = dataTable.dataTableOne;
            DataTable dataTableTwo = dataTable.dataTableTwo;

            // Retail price lookup; same two-table input as the other price actions, sent to
            // bll.GetPrice.
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(bll.GetPrice(dataTableOne, dataTableTwo));
        }

        /// <summary>
        /// 保存小票存放JOSHEET、JOSHEETDT、JOSHEETQTY
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="dbNo">调入营业部</param>
        /// <param name="orderMan"></param>
        /// <param name="operId"></param>
        /// <param name="reasonNo"></param>
        /// <param name="loginBranchNo"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto SaveJOSheet(string branchNo, string dbNo, string orderMan,
          string operId, string reasonNo, string loginBranchNo, string memo)
        {
            // Transfer sheet: dbNo is the receiving branch (per the XML doc), and reasonNo is
            // passed along with the posted rows.
            DataTable dt = GetPostData<DataTable>();

            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            response.success = bll.SaveJOSheet(branchNo, dbNo, orderMan,
                operId, reasonNo, loginBranchNo, memo, dt, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //审核小票
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto ApproveJoSheet(string sheetNo, string operId, string branchNo, string memo)
        {
            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // The approve pattern, routed to bll.ApproveJoSheet.
            response.success = bll.ApproveJoSheet(sheetNo, operId, branchNo, memo, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //成本价
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string GetCostPrice()
        {
            // Cost price lookup, following the same two-table pattern.
            TwoDataTableDto dataTable = GetPostData<TwoDataTableDto>();

            DataTable dataTableOne = dataTable.dataTableOne;
            DataTable dataTableTwo = dataTable.dataTableTwo;

            return JalviNo.eShop.PosModel.common.DataTableConvertor
                .ToBinaryString(bll.GetCostPrice(dataTableOne, dataTableTwo));
        }

        /// <summary>
        /// 保存退货小票存放SOSHEET、SOSHEETDT、SOSHEETQTY
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="currentBranchNo"></param>
        /// <param name="supplierNo"></param>
        /// <param name="supplierSaleWay"></param>
        /// <param name="wareHouse"></param>
        /// <param name="buyer"></param>
        /// <param name="memo"></param>
        /// <param name="expirationOfPayStr"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto SaveSOSheet(string operId, string currentBranchNo, string supplierNo, 
            string supplierSaleWay, string wareHouse, string buyer, string memo, string expirationOfPayStr)
        {
            // The date text is converted before the body is read, in the same order as
            // SavePiSheet.
            DateTime expirationOfPay = ParseDateTime(expirationOfPayStr);

            DataTable dataTable = GetPostData<DataTable>();

            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // The posted rows and the parsed date go to bll.SaveSOSheet, and the out value becomes
            // the message.
            response.success = bll.SaveSOSheet(operId, currentBranchNo, supplierNo, 
                wareHouse, buyer, memo, expirationOfPay, dataTable, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //审核拒收小票
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public ResponseDto ApproveSOSheet(string sheetNo, string operId, string branchNo,string memo)
        {
            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // The approve pattern, routed to bll.ApproveSOSheet.
            response.success = bll.ApproveSOSheet(sheetNo, operId, branchNo, memo, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }


        //批发价
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetWsPrice()
        {
            // Same input and output handling as GetDeliveryPrice, but the call goes to
            // bll.GetWsPrice.
            TwoDataTableDto dataTable = GetPostData<TwoDataTableDto>();

            DataTable dataTableOne = dataTable.dataTableOne;
            DataTable dataTableTwo = dataTable.dataTableTwo;

            return JalviNo.eShop.PosModel.common.DataTableConvertor
                .ToBinaryString(bll.GetWsPrice(dataTableOne, dataTableTwo));
        }

        /// <summary>
        /// 查询所有会员状态
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="isManageByArea"></param>
        /// <param name="vipFlag"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetListAllStatusVipCard(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll = false)
        {
            // isAll defaults to false when the client omits it; IsLike and likeRange are passed
            // through for bll to apply.
            DataTable dataTable = bll.GetListAllStatusVipCard(cardNo, isManageByArea, vipFlag, vipAccDctType, branchNo, IsLike, likeRange, isAll);
            if (dataTable == null)
            {
                // A null result is replaced by an empty DataTable, so the TableName assignment and
                // serialization always have a table to work on.
                dataTable = new DataTable();
            }
            dataTable.TableName = "GetListAllStatusVipCard";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }

        /// <summary>
        /// 获取单张卡数据
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="isManageByArea"></param>
        /// <param name="vipFlag"></param>
        /// <param name="vipAccDctType"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetSingleVipCardAllStatus(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo)
        {
            // The same null-to-empty fallback as GetListAllStatusVipCard, keyed by card id instead
            // of card number.
            DataTable dataTable = bll.GetSingleVipCardAllStatus(cardId, isManageByArea, vipFlag, vipAccDctType, branchNo);
            if (dataTable == null)
            {
                dataTable = new DataTable();
            }
            dataTable.TableName = "GetSingleVipCardAllStatus";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }

        /// <summary>
        /// 获取单张卡数据
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="isManageByArea"></param>
        /// <param name="vipAccDctType"></param>
        /// <param name="branchNo"></param>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetSingleVipCardOtherAllStatus(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
        {
            // The bool parameter cardNo is passed through as a bool, and the table is named
            // GetSingleVipCard rather than after this action.
            DataTable dataTable = bll.GetSingleVipCardOtherAllStatus(cardId, isManageByArea, vipAccDctType, branchNo, cardNo);
            if (dataTable == null)
            {
                // The empty-table fallback is used here too, so the client always receives a
                // serialized table.
                dataTable = new DataTable();
            }
            dataTable.TableName = "GetSingleVipCard";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }

        /// <summary>
        /// 修改卡号(微生活不允许手工修改会员卡号)
        /// </summary>
        /// <param name="operStatus"></param>
        /// <param name="cardStatus"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public ResponseDto UpdateCardStatus(string operStatus, string cardStatus)
        {
            // The posted body must deserialize as t_rm_vip_info; the operation and target status
            // values come from the query.
            t_rm_vip_info vipInfoDto = GetPostData<t_rm_vip_info>();

            ResponseDto response = new ResponseDto();
            string outDoSheetNo = string.Empty;
            // Whatever bll writes to its out argument is returned as the message beside the
            // success flag.
            response.success = bll.UpdateCardStatus(operStatus, cardStatus, vipInfoDto, out outDoSheetNo);
            response.message = outDoSheetNo;
            return response;
        }

        //会员(VIPCARD,VIPFLOW)
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetSaleFlowByVips(string branch_no, string card_id, string startDate,
            string endDate)
        {
            // The trailing argument is always false from this action; the date range is passed as
            // the raw strings, not parsed.
            DataTable dataTable = bll.GetSaleFlowByVips(branch_no, card_id,
                 startDate, endDate,false);
            dataTable.TableName = "GetSaleFlowByVips";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }
        //根据电话查询对应的销售流水
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetSaleFlowByKZVips(string branch_no, string mobile, string startDate,
          string endDate)
        {
            // Same as GetSaleFlowByVips, but keyed by mobile number, without the extra bool
            // argument.
            DataTable dataTable = bll.GetSaleFlowByKZVips(branch_no, mobile,
                 startDate, endDate);
            dataTable.TableName = "GetSaleFlowByKZVips";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }
        //根据流水号查询单笔销售信息[销售表头]
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetSaleFlowByFlow(string flow_no)
        {
            // Single-flow header lookup; the returned table is named and serialized directly.
            DataTable dataTable = bll.GetSaleFlowByFlow(flow_no);
            dataTable.TableName = "GetSaleFlowByFlow";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
        }
        /// <summary>
        /// 税控开票增加提供接口
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public TaxTicketSetDTO GetTaxTicketSet()
        {
            // A new PosTaxTicketBll is created for each call; this local replaces the shared bll
            // field name within the method.
            PosTaxTicketBll bll = null;

            try
            {
                bll = new PosTaxTicketBll();
                return bll.GetTaxTicketSet();
            }
            catch (System.Exception ex)
            {
                // The catch rethrows the same exception object, so failures still reach the
                // caller; the finally block only clears the local reference and does not affect
                // the returned value.
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        /// Creation goes through the posTaxbll field rather than a per-call instance; the posted
        /// RptTaxTicketMasterDTO is the ticket to create.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public ResponseDto TaxTicketCreate()
        {
            RptTaxTicketMasterDTO obj = GetPostData<RptTaxTicketMasterDTO>();

            ResponseDto response = new ResponseDto();
            string message = string.Empty;
            // res and message both come from CreateTaxTicket and are copied into the response
            // unchanged.
            bool res = this.posTaxbll.CreateTaxTicket(obj, out message);
            response.message = message;
            response.success = res;
            return response;
        }

        /// <summary>
        /// Deletion is by numeric id through the same posTaxbll field, returning its bool and out
        /// message.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public ResponseDto TaxTicketDelete(long id)
        {
            ResponseDto response = new ResponseDto();
            string message = string.Empty;
            bool res = this.posTaxbll.DeleteTaxTicket(id, out message);
            response.message = message;
            response.success = res;
            return response;
        }

        /// <summary>
        /// When no ticket matches, this returns null itself rather than a ResponseDto with an empty
        /// Result, so callers must handle both a null response and a response.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public ResponseDto<RptTaxTicketMasterDTO> TaxTicketFirstOrDefault(string flow_no)
        {
            PosTaxTicketBll bll = null;

            try
            {
                bll = new PosTaxTicketBll();
                ResponseDto<RptTaxTicketMasterDTO> response = new ResponseDto<RptTaxTicketMasterDTO>();

                // The query filter is a dictionary with the single key flow_no.
                var p = new Dictionary<string, object>();
                p.Add("flow_no", flow_no);

                var datas = bll.TaxTicketQuery(p);


                // Both a null list and an empty list end here with a null return.
                if (datas == null || datas.Count <= 0)
                {
                    return null;
                }

                // When several tickets match, only the first one in query order is returned.
                response.Result = datas.FirstOrDefault();

                return response;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FindSaleFlow(string flow_no)
        {
            // A fresh PosTaxTicketBll is used with the same flow_no filter shape as
            // TaxTicketFirstOrDefault, but this returns a serialized DataTable.
            PosTaxTicketBll bll = new PosTaxTicketBll();
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("flow_no", flow_no);
            DataTable data = bll.FindSaleFlow(p);
            // The result is named FindSaleFlow before serialization and is used without a null
            // check.
            data.TableName = "FindSaleFlow";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(data);
        }

        //扫脸 - 扫客至卡
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string FaceCardId_ex(string faceId, string cardId)
        {
            // Both ids go to bll, and its string is returned as is.
            return bll.FaceCardId_ex(faceId, cardId);
        }
        //根据faceId获取cardId
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FaceCardId(string faceId)
        {
            // The card id for the face id is whatever string bll returns.
            return bll.FaceCardId(faceId);
        }

        //业务处理
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public decimal AverageSales(string branch_no, string item_no, string beginDateStr, string endDateStr)
        {
            // Both bounds are parsed with ParseDateTime before bll receives them as DateTime
            // values.
            DateTime beginDate = ParseDateTime(beginDateStr);
            DateTime endDate = ParseDateTime(endDateStr);

            return bll.AverageSales(branch_no, item_no, beginDate, endDate);
        }
        //是否开启微生活
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public string GetPayMethodValidity()
        {
            // Returns bll's string as is; no parsing or defaulting is done here.
            return bll.GetPayMethodValidity();
        }

        //获取系统参数值
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public string GetSystemValue(string sys_var_id, string default_val)
        {
            // A new PosServiceBll held in a local named bll hides the field of the same name here,
            // so this lookup does not go through the shared object that KZFunCheck uses.
            PosServiceBll bll = new PosServiceBll();
            return bll.GetSystemValue(sys_var_id, default_val);
        }




        //----预约

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetAppointmentList(string appointmentDateStr, string cardId, string projectId, int status, string branchNo)
        {
            // An empty or null date string leaves appointmentDate null, and that null is passed to
            // bll instead of a parsed date.
            DateTime? appointmentDate = null;
            if (!string.IsNullOrEmpty(appointmentDateStr))
            {
                appointmentDate = ParseDateTime(appointmentDateStr);
            }

            VipAppointmentBll bll = null;
            try
            {
                bll = new VipAppointmentBll();
                // The int status is cast to ApponintmentStatusEnum; a C# enum cast does not check
                // the value, so numbers outside the defined members pass through unchanged.
                List<VipAppointmentDto> listData = bll.GetAppointmentList(appointmentDate, cardId, projectId, (ApponintmentStatusEnum)status, branchNo);

                // The list goes through the serizer serializer, not DataTableConvertor, so this
                // action returns a different payload format from the DataTable queries.
                return serizer.Serialize(listData);
            }
            catch (System.Exception ex)
            {
                // As in the tax-ticket actions, the exception is rethrown to the caller, and the
                // finally block only clears the local reference.
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
    }
}
