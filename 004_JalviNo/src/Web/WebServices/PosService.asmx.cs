/*
 * Exposes point-of-sale operations as ASMX web methods. Almost every method creates a business
 * object for the one call (mostly PosServiceBll, sometimes RMVipInfoBll, RMVipSpecSetBll or
 * DRController) and returns what it produces. Some do this directly; others go through the shared
 * generic ExecuteMethod helper, which hands a business object to a lambda and returns the lambda's
 * value. Methods returning a DataTable set its TableName first, because a DataTable must be named
 * to be serialized as a web method result. All module checks go through ValidateCode, which reads
 * a licence setting and passes it to ValueAddedFunV2. GetTeachnicianAppointments turns the
 * technician's start times into "start-end" slot strings.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Services;
using Newtonsoft.Json;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Common.Cashier;
using JalviNo.CalteNo.Common.Ezbuy;
using JalviNo.CalteNo.Domain.Cashier;
using JalviNo.CalteNo.Domain.Core.Api;
using JalviNo.CalteNo.WebApi.DR;
using JalviNo.CalteNo.WebApi.QueueNumber;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.Model;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Stock;
using JalviNo.CalteNo.Common.Commrok;
using JalviNo.eShop.FrameWorkLib;
using JalviNo.eShop.FrameWorkLib.File;
using JalviNo.CalteNo.WebApi.GlobalOrderRecord;
using JalviNo.EYBaby.Domain.Commons;
using JalviNo.CalteNo.Application.FinancialSystem.Service;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.WebApi.MaterialsTreasure;
using Log4NetTools;
using TZLife.Application.YunEWM;
using JalviNo.CalteNo.WebApi.Cashier;
using JalviNo.CalteNo.WebApi.CashierOrderProcessing;
using JalviNo.CalteNo.WebApi.OnecardFlow;
using JalviNo.CalteNo.Common.Weixin;
using JalviNo.CalteNo.WebApi.CardServices;
using JalviNo.CalteNo.Common.Ezbuy.Model;
using JalviNo.CalteNo.Common.Alipay;
using JalviNo.CalteNo.Common.Weixin.Model;
using JalviNo.CalteNo.WebApi.Card;
using JalviNo.CalteNo.WebApi.BasicArchives;
using JalviNo.CalteNo.WebApi.CashierOrderProcessing.ParameterType;
using JalviNo.CalteNo.WebApi.DR.Models;
using JalviNo.EYBaby.Domain.DTO.MemberDTO;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.Domain.DTO.MemberDTO.Request;
using JalviNo.CalteNo.WebApi.SystemSet;
using JalviNo.EYBaby.Domain.Models.APIModels.SystemSetModel.RequestModel;
using JalviNo.CalteNo.Domain.DTO.MemberDTO.Response;
using JalviNo.EYBaby.Domain.DTO.MemberDTO.Response;
using JalviNo.CalteNo.Application.FinancialSystem.ViceManagement.Models;
using EVMETOR.ISHOP4.BLL.RMTransfer.RMTDTO;
using JalviNo.CalteNo.Common.Plus;
using JalviNo.CalteNo.Domain.Core;
using JalviNo.CalteNo.Common.XI;
using JalviNo.CalteNo.Common.LTX;
using JalviNo.CalteNo.Common.WeixinJson;

#endregion



    /// <summary>
    ///     Summary description for PosService
    /// </summary>
    public partial class PosService : WebService
    {
        /// <summary>
        /// Static and read-only, so a single value is shared by every instance of this partial
        /// class.
        /// </summary>
        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

          /// <summary>
          /// Response envelope with an error code, an error message and a plain string payload in
          /// Result.
          /// </summary>
          public class ReturnMsg
        {
            public string ErrorCode { get; set; }
            public string ErrorMessage { get; set; }
            public string Result { get; set; }
        }

        /// <summary>
        /// Same envelope shape as ReturnMsg, except that Result carries a typed TakeOutInfo instead
        /// of a string.
        /// </summary>
        public class RetReturnMsg
        {
            public string ErrorCode { get; set; }
            public string ErrorMessage { get; set; }

            public TakeOutInfo Result { get; set; }
        }

        /// <summary>
        /// Payload for RetReturnMsg. It holds an order id, a status and a refund status, all kept
        /// as strings.
        /// </summary>
        public class TakeOutInfo
        {
            public string orderId { get; set; }
            public string status { get; set; }
            public string refundStatus { get; set; }
        }

        #region 排队叫号

        /// <summary>
        /// 得到门店的所有服务台和服务（为了开台）
        /// </summary>
        /// <parame name="items">
        /// "服务台','服务"
        /// service为(“品牌”,"门店号","品牌号","开台号","开台单位")
        /// </parame>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetStoredNames(string items)
        {
            RMVipInfoBll bll = new RMVipInfoBll();
            string errMsg = string.Empty;
            // The business call fills errMsg through its out parameter, but only the names string
            // is returned, so a caller cannot see that error text.
            var strNames = bll.GetStoredNames(items, out errMsg);

            bll = null;

            return strNames;
        }

        #endregion

        #region 会员日志
     
        /// <summary>
        /// Returns the balance decimal computed by the business layer for the card. Any exception
        /// is rethrown, so an ASMX client receives it as a SOAP fault rather than a default value.
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        /// <summary>
        /// 卡充值
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public decimal GetVipSpecSaveBalanceByCardId(string cardId)
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.GetVipSpecSaveBalanceByCardId(cardId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        #endregion
        #region 促销计划查询打印

        /// <summary>
        ///     促销计划适用门店查询
        /// </summary>
        /// <returns>DataTable</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Prc)]
        public DataTable GetPromotionPlanQuery(DateTime beginDate, DateTime endDate, string plan_no, string item_no,
            string branch_no)
        {
            // The lambda assumes the business call returns a table. Naming it
            // "GetPromotionPlanQuery" lets it serialize, and clients can find it by that name.
            return ExecuteMethod(bll =>
            {
                var dt = bll.GetPromotionPlanQuery(beginDate, endDate, plan_no, item_no, branch_no);
                dt.TableName = "GetPromotionPlanQuery";

                return dt;
            });
        }

        #endregion

        #region 获取会员的记录

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.PRODUCT | TraceLevel.Other)]
        public DataTable GetOldSaleFlowNew(string vipType, string card_id)
        {
            // The table is returned with whatever name the business layer gave it; no TableName is
            // set here.
            return ExecuteMethod(bll => bll.GetOldSaleFlowNew(vipType, card_id));
        }

        #endregion

        #region 会员计次卡

        /// <summary>
        ///     获取会员计次卡信息和计次列表
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="cardType"></param>
        /// <returns>DataSet</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataSet GetVipPlusPlanAndInfo(string cardId, string cardType)
        {
            // Returns the DataSet unchanged. Unlike the single-table methods, nothing is renamed
            // here.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.GetVipPlusPlanAndInfo(cardId, cardType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        ///     计次充值或服务计次验证
        /// </summary>
        /// <param name="plusNo">计次券码</param>
        /// <param name="cardId">会员卡号</param>
        /// <returns>DataSet</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string PlusCertValidate(string plusNo, string cardId)
        {
            // Returns the validation verdict string exactly as the business layer produces it.
            // Nothing is interpreted at this level.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.PlusCertValidate(plusNo, cardId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        ///     计次卡销售
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="plusNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="branchNo"></param>
        /// <param name="casherNo"></param>
        /// <param name="saleId"></param>
        /// <param name="dtPayFlow"></param>
        /// <param name="sellWay"></param>
        /// <param name="memo"></param>
        /// <returns>bool</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool BuyVipPlus(string cardId, string plusNo, string flowNo, string branchNo, string casherNo,
            string saleId, DataTable dtPayFlow, string sellWay, string memo)
        {
            // Forwards every sale field and the payment-flow table in a single call. The bool it
            // returns is the only success signal the client gets.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.BuyVipPlus(cardId, plusNo, flowNo, branchNo, casherNo, saleId, dtPayFlow, sellWay, memo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        ///     根据会员卡号查询会员卡上的所有计次卡的信息
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns>DataTable</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetVipPlusInfo(string cardId)
        {
            return ExecuteMethod(bll =>
            {
                var dt = bll.GetVipPlusInfo(cardId);
                // The null check lets an empty lookup pass through as null instead of failing on
                // the TableName assignment.
                if (dt != null)
                    dt.TableName = "GetVipPlusInfo";

                return dt;
            });
        }

        /// <summary>
        ///     修改会员计次已打印通知时间
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns>DataTable</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool UpdateLastshowmsgDate(string cardId)
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                // Returns true or false as the business layer reports for the update. Exceptions
                // are rethrown to the client.
                return bll.UpdateLastshowmsgDate(cardId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        ///     获取会员所有的计次
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns>DataTable</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetVipCertificate(string cardId)
        {
            return ExecuteMethod(bll =>
            {
                var dt = bll.GetVipCertificate(cardId);
                // Same null guard as GetVipPlusInfo, so a card with no result yields null rather
                // than an exception.
                if (dt != null)
                    dt.TableName = "GetVipCertificate";

                return dt;
            });
        }

        /// <summary>
        ///     计次卡退卡
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="flowNo"></param>
        /// <param name="giftcert_nos"></param>
        /// <param name="branchNo"></param>
        /// <param name="casherNo"></param>
        /// <param name="saleId"></param>
        /// <param name="dsRet"></param>
        /// <returns>bool</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.Data)]
        public bool RefundVipPlus(string cardId, string flowNo, string giftcert_nos, string branchNo, string casherNo,
            string saleId, DataSet dsRet)
        {
            return ExecuteMethod(bll =>
            {
                // Here the lambda returns a bool, which shows that ExecuteMethod is generic over
                // the result type. The client-supplied dsRet is forwarded unchanged.
                var o = bll.RefundVipPlus(cardId, flowNo, giftcert_nos, branchNo, casherNo, saleId, dsRet);
                return o;
            });
        }

        #endregion

        #region 判断会员计次卡是否超出本月消费限制

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetPlusCurrentMonthAmount(string cardId)
        {
            return ExecuteMethod(bll =>
            {
                // Only returns the amount; any comparison against a monthly limit happens outside
                // this method.
                var o = bll.GetPlusCurrentMonthAmount(cardId);
                return o;
            });
        }

        #endregion

        #region 取消会员计次卡是否超出每月限次

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetPlusConsume(string cardId, string itemNo)
        {
            return ExecuteMethod(bll =>
            {
                var dt = bll.GetPlusConsume(cardId, itemNo);
                // The table is named "PlusLimit" rather than after the method, so clients must
                // look it up under that name.
                dt.TableName = "PlusLimit";

                return dt;
            });
        }

        #endregion

        /// <summary>
        ///     提供外部门店库存查询
        /// </summary>
        /// <param name="itemNos">商品编号;商品编号 </param>
        /// <param name="operId">操作员(可以为空或null)</param>
        /// <param name="branchNo">门店(必传)</param>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string FindStockByItemNos(string itemNos, string operId, string branchNo)
        {
            // itemNos is forwarded unsplit, in the semicolon-joined form the parameter docs
            // describe, and the business layer interprets it.
            try
            {
                var stocks = ExecuteMethod(bll => bll.FindStockByItemNos(itemNos, operId, branchNo));
                // A null or empty stock list becomes null rather than "[]". Because the catch
                // below also returns null, a caller cannot tell "no stock rows" apart from a
                // failure.
                return stocks != null && stocks.Count > 0 ? JsonConvert.SerializeObject(stocks) : null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 保存押金代收
        /// </summary>
        /// <param name="salespe"></param>
        /// <param name="pay"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool SaveDepositCollect(t_rm_salespe_info salespe, DataTable pay)
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                // Saves the deposit record together with its payment table in one business call.
                // The bool result is passed straight back.
                return bll.SaveDepositCollect(salespe, pay);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        /// Returns the deduction-flow DataSet for the card without renaming any of its tables.
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        /// <summary>
        /// 获取会员计次卡扣次流水
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public DataSet GetVipPlusFlow(string cardId)
        {
            return ExecuteMethod(bll => bll.GetVipPlusFlow(cardId));
        }


        /// <summary>
        /// 押金回收查询
        /// </summary>
        /// <param name="branch_no"></param>
        /// <param name="flow_no"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetDepositQuery(string branch_no, string flow_no, string state = "DJ")
        {
            // state defaults to "DJ" only for C# callers that omit it. The value is forwarded to
            // the business query unchanged.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                var dt = bll.GetDepositQuery(branch_no, flow_no, state);
                // The table is named "DepositQuery" for serialization. A null result from the
                // business layer fails here and the exception is rethrown.
                dt.TableName = "DepositQuery";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        /// Updates the deposit's payment state from the sheet number, payment code, amount and
        /// operator. The business layer's bool is returned directly.
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        /// <summary>
        /// 更新押金收银状态
        /// </summary>
        /// <param name="sheetno"></param>
        /// <param name="payno"></param>
        /// <param name="payamount"></param>
        /// <param name="operid"></param>
        /// <returns></returns>
        public bool UpdateDepositStatus(string sheetno, string payno, decimal payamount, string operid)
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.UpdateDepositStatus(sheetno, payno, payamount, operid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        /// Checks one licensed module. It builds a system-setting key from the module key and reads
        /// the licence value. It then normalises that value for key "24" and passes it to
        /// ValueAddedFunV2. The returned ExecuteResult is successful unless the setting is blank,
        /// the check returns non-zero, or an exception occurs. On failure, message is filled by ref
        /// wherever this method sets it.
        /// </summary>
        internal ExecuteResult ValidateCode(string key, string branch_no, string oper_id, ref string message)
        {
            // The result starts as successful, and only the failure paths below set Success to
            // false.
            var result = ExecuteResult.Excute(true);
            try
            {
                // For example, key "18" becomes "vafunc_18".
                var vafunc_key = string.Format("vafunc_{0}", key);
                var P_RESERVED = string.Empty;

                switch (key)
                {
                    // Key "23" does not follow the "vafunc_{key}" pattern and reads the
                    // "vafunc_yzf" setting instead.
                    case "23":
                        vafunc_key = "vafunc_yzf";
                        break;
                }

                var bll = new PosServiceBll();
                var licenceno = bll.GetSystemValue(vafunc_key, string.Empty);
                switch (key)
                {
                    // This branch applies only when the key is literally "24".
                    case "24":
                        // Drops the first four characters when the value is longer than four. For
                        // example, "ABCD1234" becomes "1234" and "ABCDE" becomes "E". A value of
                        // exactly four characters is kept whole.
                        licenceno = licenceno.Length > 4 ? licenceno.Substring(4, licenceno.Length - 4) : licenceno;
                        break;
                }


                // A blank licence fails the check without setting a message, so message keeps
                // whatever text the caller passed in.
                if (string.IsNullOrWhiteSpace(licenceno))
                {
                    result.Success = false;
                    return result;
                }

                var Resultbol = new LockOperResult<bool>();
                var LoginResult = new LockOperResult<LockLoginResultData>();
                // The licence and branch are passed with zero and empty-string arguments for the
                // rest. A return value of 0 means the module check passed.
                int rtn = ValueAddedFunV2(key, licenceno, branch_no, 0, "", "", ref LoginResult, ref P_RESERVED);
                if (rtn != 0)
                {
                    // Detail text that ValueAddedFunV2 writes into P_RESERVED is preferred. The
                    // fixed invalid-licence text is used only when it left that empty.
                    if (!string.IsNullOrEmpty(P_RESERVED))
                        message = P_RESERVED;
                    else
                        message = "许可证号无效！";
                    result.Message = message;
                    result.Success = false;
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the exception type and stack trace, and that full text
                // becomes both the ref message and the failed result's message.
                message = ex.ToString();
                result = ExecuteResult.Excute(false, message);
            }
            return result;
        }

        #region FunCheck18检查批发模块

        /// <summary>
        /// 检查批发模块
        /// </summary>
        /// <param name="branch_no">门店内码</param>
        /// <param name="oper_id">操作员</param>
        /// <param name="message">返回程序员错误消息</param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool FunCheck18(string branch_no, string oper_id, ref string message)
        {
            // message is a ref parameter, so SOAP clients get any failure text back alongside the
            // bool.
            return ValidateCode("18", branch_no, oper_id, ref message).Success;
        }

        #endregion

        #region 锁后台增值函数  20160119
        /// <summary>
        /// 检查团购模块
        /// </summary>
        /// <param name="branch_no"></param>
        /// <param name="oper_id"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool FunCheck23(string branch_no, string oper_id, ref string message)
        {
            // Uses key "23", which ValidateCode redirects to the "vafunc_yzf" setting.
            return ValidateCode("23", branch_no, oper_id, ref message).Success;
        }

        #region 检查押金模块
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool FunCheck24(string branch_no, string oper_id, ref string message)
        {
            // The key comes from SystemKeyConstants.Vfunc24. The substring rule in ValidateCode
            // runs only if that value equals "24".
            return ValidateCode(JalviNo.CalteNo.Domain.SystemKeyConstants.Vfunc24.Value, branch_no, oper_id, ref message).Success;
        }
        #endregion

        #region 检查顺丰宝模块
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FunCheck31(string branch_no, string oper_id)
        {
            // This variant has no ref parameter. The local message is not returned; the text
            // reaches the client through the serialized result instead.
            string message = string.Empty;
            // Returns the whole ExecuteResult as JSON, so the client gets Success and Message in
            // one string instead of a bool.
            return JsonConvert.SerializeObject(ValidateCode("31", branch_no, oper_id, ref message));
        }
        #endregion

        #region 检查储值收银模块
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool FunCheck35(string branch_no, string oper_id, ref string message)
        {
            // Same bool-plus-ref-message contract as FunCheck18, using key "35".
            return ValidateCode("35", branch_no, oper_id, ref message).Success;
        }
        #endregion
        #endregion

        #region 模块授权判断
        /// <summary>
        /// 模块授权判断
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="payAmt"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string IsLimit(string cardNo, decimal payAmt)
        {
            // On an exception, only ex.Message is logged and an empty string is returned. Callers
            // therefore receive "" instead of a fault.
            var bll = new PosServiceBll();
            try
            {
                return bll.IsLimit(cardNo, payAmt);
            }
            catch (Exception ex)
            {
                // 保存错误日志文件
                SaveErrorLog(ex.Message);
            }
            return "";
        }
        #endregion

        #region 会员储值回调接口（包括会员卡充值和服务卡充值）

        /// <summary>
        /// 获取充的规则
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetRechargeSpecData(string branchNo)
        {
            // The lambda ignores the business object it is given and uses an RMVipSpecSetBll for
            // the branch lookup.
            return ExecuteMethod(bll =>
            {
                var bp = new RMVipSpecSetBll();
                var dt = bp.GetDataByBranchNo(branchNo);
                dt.TableName = "GetRechargeSpecData";
                return dt;
            });
        }

        /// <summary>
        /// 获取充值的所有特价
        /// </summary>
        /// <param name="planNo"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetVipSaveSetSpec(string planNo)
        {
            // Uses RMVipSpecSetBll in the same way, and names the table after the method so the
            // client can find it.
            return ExecuteMethod(bll =>
            {
                var bp = new RMVipSpecSetBll();
                var dt = bp.GetVipSaveSetSpec(planNo);
                dt.TableName = "GetVipSaveSetSpec";
                return dt;
            });
        }
        #endregion

        #region 获取多门店服务sql

        /// <summary>
        /// 多门店服务获得服务列表
        /// </summary>
        /// <param name="qTxt">搜索字符串</param>
        /// <param name="branchNo">门店</param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetServiceInfo(string qTxt, string branchNo)
        {
            var bll = new PosServiceBll();
            DataTable dt = null;

            try
            {
                // If the business call returns null, the TableName assignment throws. That
                // exception is logged and dt is still null, so the method returns null.
                dt = bll.GetServiceInfo(qTxt, branchNo);
                dt.TableName = "Services";

                return dt;
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message); // 保存错误日志文件
            }
            return dt;
        }

        /// <summary>
        /// 获取计次方案
        /// </summary>
        /// <param name="serverNo"></param>
        /// <param name="serviceId"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetJiCiPlanList3(string serverNo, string serviceId, string branchNo)
        {
            // Same pattern as GetServiceInfo: a failure is logged and dt is returned as null. On
            // success the table is named "JiCiPlan".
            var bll = new PosServiceBll();
            DataTable dt = null;

            try
            {
                dt = bll.GetJiCiPlanList3(serverNo, serviceId, branchNo);
                dt.TableName = "JiCiPlan";
                return dt;
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message); // 保存错误日志文计
            }
            return dt;
        }
        #endregion

        #region 服务开单获取员工可预约时间

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetTeachnicianAppointments(string technician_no, string branch_no, DateTime date)
        {
            // Builds appointment slots for a technician on one day. It encrypts a small JSON
            // query, fetches the start times, works out a slot length, and returns a one-column
            // "showTime" table of "start-end" strings.
            var bll = new DRController();
            DataTable dt = null;

            try
            {
                // The JSON is assembled by hand with keys id, id2 and date. The date is formatted
                // as yyyy-MM-dd, so the time of day in date is dropped.
                var json = "{\"id\":\"" + technician_no + "\",\"id2\":\"" + branch_no + "\",\"date\":\"" +
                           date.ToString("yyyy-MM-dd") + "\"}";
                var model = new SearchModel();
                // Only the encrypted form of the JSON is sent, placed in SearchModel.id.
                model.id = AESHelper.Encrypt(json);
                var apiResult = bll.QueryTechnicianWorkTimes(model);


                var result = new List<string>();

                // An unsuccessful call or an empty list adds no slots, so the method still returns
                // an empty but named table rather than null.
                if (apiResult.success && apiResult.data.Any())
                {
                    var interval = new TimeSpan();

                    // With two or more start times, the slot length is the gap between the two
                    // earliest ones.
                    if (apiResult.data.Count > 1)
                    {
                        // The times are sorted as strings. This matches time order only when the
                        // hours are zero-padded, such as "09:00" before "10:00".
                        var sortTimes = apiResult.data.OrderBy(e => e).ToList();
                        var startTimes = sortTimes[0].Split(':');
                        var endTimes = sortTimes[1].Split(':');

                        var startDate = new DateTime(date.Year, date.Month, date.Day, int.Parse(startTimes[0]),
                            int.Parse(startTimes[1]), 0);
                        var endDate = new DateTime(date.Year, date.Month, date.Day, int.Parse(endTimes[0]),
                            int.Parse(endTimes[1]), 0);
                        // For example, data "09:00","10:00","09:30" sorts to "09:00","09:30",
                        // which gives an interval of 30 minutes.
                        interval = endDate - startDate;
                    }
                    else
                    {
                        var dbn = new PosServiceBll();
                        // With a single start time, the slot length comes from the branch's
                        // configured interval in minutes.
                        var minute = dbn.GetAppIntervalByBranchNo(branch_no);
                        if (minute == -1)
                        {
                            // A result of -1 from the branch lookup is treated as "not configured"
                            // and replaced by a 30-minute default.
                            minute = 30;
                        }
                        // Converts the minutes to ticks. For example, 30 minutes gives a 30-minute
                        // TimeSpan.
                        interval = new TimeSpan(minute * TimeSpan.TicksPerMinute);
                    }


                    // Iterates the times in their original order, not the sorted one. The table
                    // rows therefore follow the order the API returned.
                    foreach (var s in apiResult.data)
                    {
                        var serviceInfo = s.Split(':');
                        // Each start time gets the same interval. Continuing the example, "09:00"
                        // becomes "09:00-09:30" and "10:00" becomes "10:00-10:30". "23:45" plus 30
                        // minutes rolls into the next day but shows as "00:15".
                        var endDate = new DateTime(date.Year, date.Month, date.Day, int.Parse(serviceInfo[0]),
                                int.Parse(serviceInfo[1]), 0)
                            .AddTicks(interval.Ticks);
                        result.Add(s + "-" + endDate.ToString("HH:mm"));
                    }
                }
                
                // The table always has a single string column named "time", and rows are added one
                // per slot.
                dt = new DataTable();
                var dcTime = new DataColumn("time");
                dt.Columns.Add(dcTime);
                dt.TableName = "showTime";
                foreach (var t in result)
                {
                    var dr = dt.NewRow();
                    dr.SetField("time", t);
                    dt.Rows.Add(dr);
                }

                return dt;
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
                // 保存错误日志文件
            }
            // Reached only after an exception. Any parse failure or API error therefore yields
            // null after being logged.
            return dt;
        }

        #endregion

        #region 服务开单

        /// <summary>
        /// 判断卡内是否已经存在服务号和服务内码
        /// </summary>
        /// <param name="card_no"></param>
        /// <param name="server_no"></param>
        /// <param name="service_id"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool IsVipStoredExists2(string card_no, string server_no, string service_id, string branchNo)
        {
            // Returns the business layer's answer on whether the card already holds this service
            // number and service id at the branch.
            return ExecuteMethod(bll => bll.IsVipStoredExists2(card_no, server_no, service_id, branchNo));
        }

        /// <summary>
        /// 获取会员计次方案
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="server_no"></param>
        /// <param name="serviceId"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetJiCiPlanList4(string cardId, string server_no, string serviceId, string branchNo)
        {
            // Same log-and-return-null pattern as GetJiCiPlanList3. The only difference is that
            // the card id is also passed.
            var bll = new PosServiceBll();
            DataTable dt = null;

            try
            {
                dt = bll.GetJiCiPlanList4(cardId, server_no, serviceId, branchNo);
                dt.TableName = "JiCiPlan";
                return dt;
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message); // 保存错误日志文件
            }
            return dt;
        }
        #endregion

        #region 微信扫码绑定JSF_ID
        /// <summary>
        /// 检查是否存在该JSF_ID
        /// </summary>
        /// <param name="wx_id"></param>
        /// <param name="ali_id"></param>
        /// <param name="card_id"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool IsExistJsfID(string wx_id, string ali_id, string card_id)
        {
            // Forwards the WeChat id, the Alipay id and the card id together, and returns the
            // business layer's bool.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.IsExistJsfID(wx_id, ali_id, card_id);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
        /// <summary>
        /// 根据jsfid获取卡号
        /// </summary>
        /// <param name="jsf_id"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetCardIdByJsfID(string jsf_id, bool iswx = true)
        {
            // iswx defaults to true for C# callers and is forwarded unchanged along with jsf_id.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.GetCardIdByJsfID(jsf_id, iswx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
        /// <summary>
        /// 绑定会员卡与微信支技宝
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="faceId"></param>
        /// <param name="mobile"></param>
        /// <param name="isBind"></param>
        /// <param name="iswx"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool BindFaceId(string cardId, string faceId, string mobile = "", bool isBind = true, bool iswx = true)
        {
            // mobile, isBind and iswx have defaults only for C# callers. All five values go
            // straight to the business layer.
            PosServiceBll bll = new PosServiceBll();
            try
            {
                return bll.BindFaceId(cardId, faceId, mobile, isBind, iswx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
        #endregion

        #region 新办卡赠送优惠券信息查询

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetNewCardSendCouponInfo(string cardId)
        {
            var bll = new PosServiceBll();
            DataTable dt = null;
            try
            {
                // A null table from the business layer fails on the TableName line. The exception
                // is rethrown to the client.
                dt = bll.GetNewCardSendCouponInfo(cardId);
                dt.TableName = "GetNewCardSendCouponInfo";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        #endregion 

        #region 版本信息
        [Trace(TraceLevel = TraceLevel.Other)]
        [WebMethod]
        public string GetGrantInfoSoftV2(string operId, string branchNo, string tradeV)
        {
            string retStr = "";
            try
            {
                // objLock is filled by GrantInfoSoftV2 through its ref parameter, and that filled
                // object is what gets serialized.
                LockOperResult<LockGrantResultData> objLock = new LockOperResult<LockGrantResultData>();
                string p_reserved = string.Empty;
                // The call's return value and p_reserved are not read. The JSON of objLock is the
                // whole response.
                GrantInfoSoftV2("", operId, branchNo, 0, tradeV, "", ref objLock, ref p_reserved);
                retStr = JsonConvert.SerializeObject(objLock);
                return retStr;
            }
            catch (Exception ex)
            {
                throw ex;
            }
           
        }
        #endregion

        #region 判断会员卡是否储值分店


        /// <summary>
        /// 判断会员卡是否储值分店
        /// </summary>
        /// <param name="branch_no"></param>
        /// <param name="area_no"></param>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool IsBranchSelfSav(string branch_no, string area_no = "")
        {
            var bll = new PosServiceBll();
            try
            {
                // Forwards branch_no and area_no (empty by default for C# callers) and returns the
                // business layer's bool.
                return bll.GetBranchChainModeInfo(branch_no, area_no);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
        #endregion

        #region 获取历史销售金额
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetHistorySaleAmtAndSaleCount(string startDate, string endDate)
        {
            var bll = new PosServiceBll();
            DataTable dt = null;
            try
            {
                // The date strings are passed through unparsed, so their format is whatever the
                // business layer accepts.
                dt = bll.GetHistorySaleAmtAndSaleCount(startDate,endDate);
                // A null result is replaced by an empty table, so a successful call always returns
                // a named table.
                if (dt == null)
                {
                    dt = new DataTable();
                }
                dt.TableName = "GetHistorySaleAmtAndSaleCount";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
        #endregion
       
        #region 美容外科临床单保存
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool SaveGzwWOrder(DataSet ds)
        {
            var bll = new PosServiceBll();
            try
            {
                // Saves the whole client-supplied DataSet in one business call and returns its
                // bool.
                return bll.SaveGzwWOrder(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }
        #endregion


        #region 储值支付接口
        /// <summary>
        /// 提交储值卡支付状态
        /// </summary>
        /// <param name="branchNo">门店</param>
        /// <param name="flowNo">收银流水</param>
        /// <param name="cardId">储值卡id</param>
        /// <param name="cardNo">储值卡号</param>
        ///  /// <param name="payAmt">支付金额</param>
        /// <param name="payNum">支付次数</param>
        /// <returns>大于等于0成功，小于0失败</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.Data)]
        public decimal CheckSaveCardPayStatus(string branchNo, string flowNo, string cardId, string cardNo, decimal payAmt, decimal payNum)
        {
            // Passes -1 as ExecuteMethod's second argument. Under this method's documented
            // convention, a negative return means failure.
            return ExecuteMethod(c => c.CheckSaveCardPayStatus(branchNo, flowNo, cardId, cardNo, payAmt, payNum), -1);
        }

        #region 储值卡支付、退货
        /// <summary>
        ///收银完成检查是否储值支付 
        /// </summary>
        /// <param name="branchNo">门店</param>
        /// <param name="flowNo">收银流水</param>
        /// <param name="cardId">储值卡id</param>
        /// <param name="cardNo">储值卡号</param>
        /// <param name="accNum">此次支付或退货的储值账户余额</param>
        /// <param name="remainAcc">储值卡最终可使用的储值余额</param>
        /// <returns>true正常，false异常</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.Data)]
        public bool CheckVipPayStatus(string branchNo, string flowNo, string cardId, string cardNo, decimal accNum, decimal remainAcc)
        {
            // Passes false as ExecuteMethod's second argument, which matches the documented "false
            // means abnormal" result.
            return ExecuteMethod(c => c.CheckVipPayStatus(branchNo, flowNo, cardId, cardNo, accNum, remainAcc), false);
        }


        #endregion

        #endregion

        /// <summary>
        /// 获取所有店铺
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetAllShopId()
        {
            var bll = new PosServiceBll();
            DataTable dt = null;
            try
            {
                dt = bll.GetAllShopId();
                // Same null-to-empty-table substitution as GetHistorySaleAmtAndSaleCount, so
                // clients always receive a table named "GetAllShopId".
                if (dt == null)
                {
                    dt = new DataTable();
                }
                dt.TableName = "GetAllShopId";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        /// 返回会员卡下对应子业务所在店铺编码
        /// </summary>
        /// <param name="cardId">会员卡</param>
        /// <returns>店铺编码</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public DataTable GetSubShopidByCardId(string cardId)
        {
            var bll = new PosServiceBll();
            DataTable dt = null;
            try
            {
                dt = bll.GetSubShopidByCardId(cardId);
                // A card with no sub-business rows still returns an empty table named
                // "GetSubShopidByCardId".
                if (dt == null)
                {
                    dt = new DataTable();
                }
                dt.TableName = "GetSubShopidByCardId";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        /// <summary>
        /// 返回会员卡下微信支付店铺编码
        /// </summary>
        /// <param name="orderno">订单号</param>
        /// <returns>店铺编码</returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetWXShopId(string orderno)
        {
            var bll = new PosServiceBll();
                try
                {
                    // Returns the shop code string for the order exactly as the business layer
                    // gives it. Exceptions are rethrown.
                    return bll.GetWXShopId(orderno);

                }
                catch (Exception ex)
                {
                    throw ex;
                }
				finally
            {
                bll = null;
            }
        }
        #region 更新历史销售单

        /// <summary>
        /// Runs the business call without a try block, so any exception propagates directly. The
        /// result string is passed back unchanged.
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        /// <summary>
        /// 更新历史销售单
        /// </summary>
        /// <returns></returns>
        public string UpgradeHistoryWaitUpload()
        {
            var bll = new PosServiceBll();
            return bll.UpgradeHistoryWaitUpload();
        }
        #endregion

        #region 更新最新升级文件版本号

        /// <summary>
        /// Returns nothing, so the client learns only whether the call completed or faulted.
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        /// <summary>
        /// 获取操作日志
        /// </summary>
        /// <returns></returns>
        public void GetOperLog(string trans_no,string description,string modify_type,string modify_values,string table_name,string memo,string oper_id,string computer_name,string branch_no)
        {
            var bll = new PosServiceBll();
            // All nine text fields are forwarded in the same order they arrive.
            bll.GetOperLog(trans_no,description, modify_type, modify_values, table_name,memo, oper_id, computer_name, branch_no);
        }
        #endregion

        #region 2019中秋活动

        /// <summary>
        /// 绑定收银员登录微信openId
        /// </summary>
        /// <param name="cashierId">收银员</param>
        /// <param name="openId">openId</param>
        /// <returns>返回状态码
        ///  0、社保卡正常的 ，1、非好孕会员卡，2、符合条件的会员卡但无消费次数，3、成功
        /// </returns>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public int BindCashierLoginWxOpenId(string cashierId, string openId)
        {
            int code = 0;
            var bll = new PosServiceBll();
            try
            {
                // Reads the Data field of the business result as the status code. The initial 0 is
                // never returned on its own, because any failure is rethrown instead.
                code = bll.BindCashierLoginWxOpenId(cashierId, openId).Data;

                return code;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bll = null;
            }
        }

        #endregion

    }
