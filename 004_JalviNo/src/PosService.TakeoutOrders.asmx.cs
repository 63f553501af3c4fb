/*
 * Exposes point-of-sale web methods. Most of them create a fresh PosServiceBll, forward their
 * arguments to the method of the same name, and return its result, rethrowing any exception to the
 * SOAP caller. Methods that return a DataTable often set its TableName first, because a DataTable
 * needs a non-empty name to be serialized as a web-method result. UpdateOrderState and
 * QueryOrderState contact the remote takeout service directly. They normalize the business type,
 * resolve an online branch number through the bll, choose a URL from app settings by the demo
 * flag, POST a JSON body through CreatePostHttpResponse, and map the JSON reply onto a bool plus
 * ref error fields. No state is kept between calls except the certificate callback, which
 * CreatePostHttpResponse sets on the process-wide ServicePointManager each time it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Services;
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.WEBSERVICE;
using System.Configuration;
using System.Linq.Expressions;

using EvmetorPayCore;
using JalviNo.CalteNo.Infrastructure.Extensions;



using Newtonsoft.Json;
using JalviNo.CalteNo.Infrastructure.Consts;
using JalviNo.CalteNo.WebApi.Adm;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Infrastructure.Common;
using Newtonsoft.Json.Linq;

/// <summary>
/// PosService 说明
/// </summary>
public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// 以会员卡取称重明细
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="vipNum"></param>
    /// <param name="cashierNo"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetGoodsByVipForWeight(string branchNo, decimal vipNum, string cashierNo = "")
    {
        // ExecuteMethod takes a delegate that receives a PosServiceBll, and the value the delegate
        // returns becomes the web method's result.
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetGoodsByVipForWeight(branchNo, vipNum, cashierNo);
            // A null table from the bll is replaced with an empty one. This lets the name be set
            // on the next line, and the client receives an empty table instead of null.
            if (dt == null)
            {
                dt = new DataTable();
            }
            // The fixed name lets the table serialize in the SOAP reply, and the client can find
            // it under this name.
            dt.TableName = "GetGoodsByVipForWeight";
            return dt;
        });
    }

    /// <summary>
    /// 根据会员卡用礼品券 称重
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetVipGiftCertInfoForWeight(string cardId)
    {
        // The bll is created outside the try so the finally block can clear it. Exceptions are
        // rethrown unchanged to the caller.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The second argument to the bll is passed as null, so only the card id selects the
            // certificates.
            DataTable dt = bll.GetVipGiftCertInfoForWeight(cardId, null);
            dt.TableName = "GetVipGiftCertInfoForWeight";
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
    /// 保存称重小票
    /// </summary>
    /// <param name="ds"></param>
    /// <param name="isJC">是否拣货调用</param>
    /// <returns>返回:sheet_no,result</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable SavePosLuggageForWeight(DataSet ds, bool isJC, string returnflow)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The DataSet, the picking flag and returnflow are passed through unchanged. The
            // returned table comes straight from the bll, without renaming.
            return bll.SavePosLuggageForWeight(ds, isJC, returnflow);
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
    /// 平价
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PX)]
    public bool ChangeSalePrice(string itemNo, string branchNo,
                       string operID,
                       decimal oldSalePrice,
                       decimal newSalePrice,
                       string computerName, ref string errorMsg)
    {
        // The result starts as false. Any exception therefore ends in a false return with its
        // message in errorMsg, rather than being thrown like in the neighbouring methods.
        bool result = false;
        try
        {
            PosServiceBll bll = new PosServiceBll();
            result = bll.ChangeSalePrice(itemNo, branchNo, operID, oldSalePrice, newSalePrice, computerName);


        }
        catch (Exception ex)
        {
            // Only the exception message is kept. Because false can also be the bll's own answer,
            // an empty errorMsg on a false result means the bll declined the price change without
            // throwing.
            errorMsg = ex.Message;
        }
        return result;
    }

    /// <summary>
    /// 根据会员编号取得会员3品顾客画像数据
    /// </summary>
    /// <param name="card_id"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipSaleOfThree(string card_id)
    {
        // Unlike the rethrowing methods, this one logs failures through SaveErrorLog and returns
        // null, so callers must handle a null table.
        try
        {
            PosServiceBll bll = new PosServiceBll();
            DataTable dt = bll.GetVipSaleOfThree(card_id);
            dt.TableName = "GetVipSaleOfThreeInfo";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            return null;
        }

    }

    /// <summary>
    /// The three arguments are forwarded unchanged, including the caller-built strwhere condition
    /// text. Any exception is rethrown.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetCHOrderNewByWhere(string currentBranchNo, string branchNo, string strwhere)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetCHOrderNewByWhere(currentBranchNo, branchNo, strwhere);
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
    /// The flow table is handed to the bll as is, and its bool result is returned. Exceptions
    /// propagate to the caller.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool UploadVipBirthdayPlanFlow(DataTable dtFlow)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UploadVipBirthdayPlanFlow(dtFlow);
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
    /// 当前会员是否需要扫一扫使用生日优惠券
    /// </summary>
    /// <param name="vipCardId"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool IsTheMembersEnjoyedABirthdayDiscount(string vipCardId)
    {
        // Returns the bll's answer for the given card id. Exceptions are rethrown rather than
        // turned into false.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.IsTheMembersEnjoyedABirthdayDiscount(vipCardId);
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
    /// 根据会员编号取得会员新客活动
    /// </summary> 
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetNewCustomerPlanDetails(List<string> planNos, string cardId)
    {
        // No null substitution happens here, unlike GetGoodsByVipForWeight. The plan numbers and
        // card id go to the bll unchanged.
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetNewCustomerPlanDetails(planNos, cardId);
            dt.TableName = "GetNewCustomerPlanDetails";
            return dt;
        });
    }


    #region "微信在线定单"
    /// <summary>
    /// 获取退货单信息（主信息,包含操作员过滤条件）
    /// </summary>
    /// <param name="currentBranchNo">当前门店号</param>
    /// <param name="branchNo">当前操作员门店号</param>
    /// <param name="strwhere">其它条件,e.g:webapp打印单条件:sheet_no = 'xx' and ((box is null) or (box = ''))</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetToRetCHOrderByWhere(string currentBranchNo, string branchNo, string strwhere)
    {
        // strwhere is appended by the bll as extra condition text, so its content must follow the
        // form shown in the parameter doc.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetToRetCHOrderByWhere(currentBranchNo, branchNo, strwhere);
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
    /// 订单处理
    /// </summary>
    /// <param name="sheet_no">单据编号</param>
    /// <param name="orderState">订单状态:W未收提,V已收提</param>
    /// <param name="backReason">退货原因:-1接受退货,-2拒绝退货,-3门店拒绝接单,-4门店无货,-5到店自提</param>
    /// <returns>true成功,false失败</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public bool DealCHOrder(string sheet_no, string orderState, string backReason)
    {
        // The state and reason codes are passed to the bll without any validation here.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.DealCHOrder(sheet_no, orderState, backReason);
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
    /// 更新门店现找现业务类型状态
    /// </summary>
    /// <param name="strType"></param>
    /// <param name="sheet_no"></param>
    /// <param name="curFlowID"></param>
    /// <param name="modify_oper"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    [WebMethod]
    public bool UpdateCHOrderNewState(string strType, string sheet_no, string curFlowID, string modify_oper)
    {
        // Passes the type, sheet number, flow id and operator through, and returns the bll's bool.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpdateCHOrderNewState(strType, sheet_no, curFlowID, modify_oper);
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
    /// 门店现找现业务单据明细
    /// </summary>
    /// <param name="sheet_no"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    [WebMethod]
    public DataTable GetCHOrderNewDetail(string sheet_no)
    {
        // Returns the detail table from the bll without renaming it.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetCHOrderNewDetail(sheet_no);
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
    /// 检查当前门店是否有新的客户预约订货
    /// </summary>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.WOrder)]
    [WebMethod]
    public string CheckNewChOrderNew(string branchNo)
    {
        // Returns the bll's string for the branch. Exceptions are rethrown.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.CheckNewChOrderNew(branchNo);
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
    /// 同意/拒绝外卖订单
    /// </summary>
    /// <param name="funcName">ReceiveOrder接单,RejectOrder拒单</param>
    /// <param name="online_billno">线上单据</param>
    /// <param name="businessType">业务类型(外卖ELM) 对应线上渠道key</param>
    /// <param name="reason">拒单原因</param>
    /// <param name="offline_branchNo">线下门店</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.WOrder)]
    public bool UpdateOrderState(string funcName, string online_billno, string businessType, string reason, string offline_branchNo, ref string errMsg, ref string errStatus, bool isDemo)
    {
        // The result starts as true. If the configured URL key is missing, or the reply
        // deserializes to null, the method reports success without any error fields being set.
        bool result = true;
        PosServiceBll bll = new PosServiceBll();
        try
        {
            string lineBranchNoStr = string.Empty;
            // A trimmed business type longer than two characters that contains "EL" collapses to
            // "EL" for the branch lookup. For example, "ELM" becomes "EL", but "EL" itself is left
            // as it is. The match is case-sensitive, so "elm" is kept.
            if (businessType.Trim().Length > 2 && businessType.Trim().Contains("EL"))
            {
                businessType = "EL";
            }
            // The online branch number is looked up with the short business type, before it is
            // widened again below.
            lineBranchNoStr = bll.GetLineBranchNo(businessType, offline_branchNo);
            // The value posted to the remote service is "ELM". Tracing "ELM": the lookup uses "EL"
            // and the body carries "ELM". Tracing "elm": it stays "elm" for both the lookup and
            // the body, since it neither contains "EL" nor equals "EL" after ToUpper… correction:
            // ToUpper gives "ELM", which is not "EL", so "elm" is posted unchanged.
            if (businessType.ToUpper() == "EL")
            {
                businessType = "ELM";
            }
            string connchainType = string.Empty;
            // The demo flag chooses the TakeOutTestUrl setting, otherwise TakeOutUrl is used. A
            // missing key returns true without sending anything.
            if (isDemo)
            {
                if (ConfigurationManager.AppSettings["TakeOutTestUrl"] == null)
                    return result;
                connchainType = SIString.TryStr(ConfigurationManager.AppSettings["TakeOutTestUrl"]);
            }
            else
            {
                if (ConfigurationManager.AppSettings["TakeOutUrl"] == null)
                    return result;
                connchainType = SIString.TryStr(ConfigurationManager.AppSettings["TakeOutUrl"]);
            }
            // Json.NET serializes the anonymous object with these property names exactly as
            // written: onlineOrderNo, lineBranchNo, businessType, func, denyReason.
            var par = new { onlineOrderNo = online_billno, lineBranchNo = lineBranchNoStr, businessType = businessType, func = funcName, denyReason = reason };
            // CreatePostHttpResponse also returns the response attached to a WebException. Bodies
            // from HTTP error statuses are therefore read and parsed the same way as successful
            // ones.
            HttpWebResponse rsp = CreatePostHttpResponse(connchainType, //连锁同步云发送消息指令
                JsonConvert.SerializeObject(par));
            Stream stream = rsp.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);
            // The whole body is read as UTF-8, and the reader and response are closed before
            // parsing, so the connection is released even if parsing fails.
            string readLine = sr.ReadToEnd();
            sr.Close();
            rsp.Close();
            // A null deserialization result skips every check below and leaves the result true.
            ReturnMsg msg = JsonConvert.DeserializeObject<ReturnMsg>(readLine);
            if (msg !=null)
            {
                // An empty error code is treated as failure, with a fixed "order not found"
                // message. errStatus is left as the caller passed it.
                if (string.IsNullOrEmpty(msg.ErrorCode))
                {
                    result = false;
                    errMsg = "没有找到这个订单";
                }
                else if (msg.ErrorCode.ToLower() != "sucess")
                {
                    // Any other error code fails. The comparison above is done in lowercase, so
                    // the literal matches regardless of case. For example, a code "FAIL" yields
                    // false, the reply's message in errMsg, and "fail" in errStatus.
                    string msgErrorCode = msg.ErrorCode.ToLower();
                    result = false;
                    errMsg = msg.ErrorMessage;
                    errStatus = msgErrorCode;
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            // Network, parsing and lookup errors all reach the SOAP caller as exceptions, not as
            // false.
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    /// <summary>
    /// 查询订单配送状态
    /// </summary>
    /// <param name="funcName">订单配送295 UpdateOrderDispatch, CancelOrderDispatch</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.WOrder)]
    public bool QueryOrderState(string funcName, string online_billno, string businessType, string reason, string offline_branchNo, ref string errMsg, ref string errStatus, ref string Status, ref string refundStatus,bool isDemo)
    {

        // The initial instance is replaced by the deserialized reply further down. If the URL key
        // is missing, the method returns before that replacement.
        RetReturnMsg msg = new RetReturnMsg();
        // Same true default as UpdateOrderState. A missing URL key or a null reply therefore
        // reports success.
        bool ret = true;
        PosServiceBll bll = new PosServiceBll();
        try
        {
            string lineBranchNoStr = string.Empty;
            // Business type normalization is identical to UpdateOrderState: long values containing
            // "EL" become "EL" for the lookup, then "EL" is posted as "ELM".
            if (businessType.Trim().Length > 2 && businessType.Trim().Contains("EL"))
            {
                businessType = "EL";
            }
            lineBranchNoStr = bll.GetLineBranchNo(businessType, offline_branchNo);
            if (businessType.ToUpper() == "EL")
            {
                businessType = "ELM";
            }

            string connchainType = string.Empty;
            if (isDemo)
            {
                if (ConfigurationManager.AppSettings["TakeOutTestUrl"] == null)
                    return ret;
                connchainType = SIString.TryStr(ConfigurationManager.AppSettings["TakeOutTestUrl"]);
            }
            else
            {
                if (ConfigurationManager.AppSettings["TakeOutUrl"] == null)
                    return ret;
                connchainType = SIString.TryStr(ConfigurationManager.AppSettings["TakeOutUrl"]);
            }
            // The payload has the same shape as UpdateOrderState. funcName selects the dispatch
            // operation, and reason is sent as denyReason.
            var par = new { onlineOrderNo = online_billno, lineBranchNo = lineBranchNoStr, businessType = businessType, func = funcName, denyReason = reason };
            HttpWebResponse rsp = CreatePostHttpResponse(connchainType, //连锁同步云发送消息指令
                JsonConvert.SerializeObject(par));
            Stream stream = rsp.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);
            string readLine = sr.ReadToEnd();
            sr.Close();
            rsp.Close();
            // RetReturnMsg carries, besides the error fields, a Result of type TakeOutInfo that
            // holds the order's status values.
            msg = JsonConvert.DeserializeObject<RetReturnMsg>(readLine);
            if (msg !=null)
            {
                // An empty error code fails here without setting errMsg or errStatus, unlike
                // UpdateOrderState.
                if (string.IsNullOrEmpty(msg.ErrorCode))
                {
                    ret = false;
                }
                else if (msg.ErrorCode.ToLower() != "sucess")
                {
                    // A non-matching code is stored lowercased in errStatus, with the reply's
                    // message in errMsg.
                    ret = false;
                    errStatus = msg.ErrorCode.ToLower();
                    errMsg = msg.ErrorMessage;
                }

                // Status and refundStatus are copied whenever Result is present, even if the error
                // code marked the call as failed. When Result is absent, the ref values keep what
                // the caller passed in.
                TakeOutInfo takeOutorder = msg.Result;
                if (takeOutorder != null)
                {
                    Status = takeOutorder.status;
                    refundStatus = takeOutorder.refundStatus;
                }
            }
            return ret;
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
    /// 外卖退单审核
    /// </summary>
    /// <param name="orderno"></param>
    /// <param name="branchNo"></param>
    /// <param name="businessType"></param>
    /// <param name="orderState"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.WOrder)]
    public bool UpdateRetApplyState(string orderno, string branchNo, string businessType, string orderState)
    {
        // Forwards the order number, branch, business type and state to the bll, and returns its
        // bool.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpdateRetApplyState(orderno, branchNo, businessType, orderState);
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
    /// 更新连锁门店现业务：状态、业务类型
    /// </summary>
    /// <param name="dtCHOrder"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public bool UpdatePosCHOrder(DataTable dtCHOrder)
    {
        // The whole table is handed to the bll, which applies the state and type updates.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpdatePosCHOrder(dtCHOrder);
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
    /// Accepts a server certificate only when the SSL check reported no policy errors. Any name
    /// mismatch or chain error rejects it.
    /// </summary>
    private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                                         System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// 创建POST方式的请求 
    /// </summary> 
    public static HttpWebResponse CreatePostHttpResponse(string url, string parameters)
    {
        HttpWebRequest request = null;
        // The callback is assigned on the process-wide ServicePointManager, so it applies to every
        // HTTPS request in the app domain, not only this one.
        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
        request = WebRequest.Create(url) as HttpWebRequest;
        // The request is sent as HTTP/1.0 with a JSON content type. The body is the caller's
        // already-serialized string.
        request.ProtocolVersion = HttpVersion.Version10;
        request.Method = "POST";
        request.ContentType = "application/json;charset=utf-8";
        request.UserAgent = DefaultUserAgent;
        // This adds a custom header literally named "ContentLength", holding the UTF-8 byte count
        // of the body. For example, "{}" gives "2". It is a separate header from the standard
        // Content-Length.
        request.Headers.Add("ContentLength", Encoding.UTF8.GetBytes(parameters).Length + "");
        // Disposing the writer closes the request stream, which completes the body before
        // GetResponse is called. StreamWriter writes UTF-8 without a byte-order mark.
        Stream stream = request.GetRequestStream();
        using (StreamWriter writer = new StreamWriter(stream))
        {
            writer.Write(parameters);
        }
        HttpWebResponse re;
        try
        {
            // A non-success HTTP status raises WebException inside GetResponse.
            re = request.GetResponse() as HttpWebResponse;
        }
        catch (WebException webEx)
        {
            // The error response is returned so callers can read its body. When the failure has no
            // response, such as a timeout or a DNS failure, Response is null and null is returned.
            re = webEx.Response as HttpWebResponse;
        }
        return re;
    }




    /// <summary>
    /// 调价商品列表
    /// </summary>
    /// <param name="t1"></param>
    /// <param name="t2"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PX)]
    public DataTable GetPXItemInfo(DateTime t1, DateTime t2, string branchNo)
    {
        // The date range and branch go to the bll, and the result is named "PXItemInfo" so it
        // serializes.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetPXItemInfo(t1, t2, branchNo);
            dt.TableName = "PXItemInfo";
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
    /// 插入配送流水
    /// </summary>
    /// <param name="send"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.SendCus)]
    [WebMethod]
    public bool InsertCSFlow(EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_salecust_send send)
    {

        // The send record model is passed through to the bll, and its bool is returned.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.InsertCSFlow(send);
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
    /// 配送完成
    /// </summary>
    /// <param name="sheet_no"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.SendCus)]
    [WebMethod]
    public bool UpdateCSFlow(string sheet_no)
    {
        // Marks the sheet as delivered through the bll. Exceptions are rethrown.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpdateCSFlow(sheet_no);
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
    /// 获取配送/自提单据商品信息
    /// </summary>
    /// <param name="branch_no">门店代码</param>
    /// <param name="pay_flag">0:自提,1:配送,-1全部</param>
    /// <param name="flow_no">线上单据号</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetCSOrderNewDetail(string branch_no, string pay_flag, string flow_no)
    {
        // pay_flag is passed through as a string code, with values as in the parameter doc.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetCSOrderNewDetail(branch_no, pay_flag, flow_no);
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

    /// <summary>
    /// 获取销售流水主信息
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="flowNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetSaleFlowInfo(string branchNo, string flowNo)
    {
        // Returns the bll's table for the branch and flow number, unrenamed.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetSaleFlowInfo(branchNo, flowNo);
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
    /// 获取支付流水
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="flowNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetPayFlowDetails(string branchNo, string flowNo)
    {
        // Same pattern as GetSaleFlowInfo, but for the payment flow rows.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetPayFlowDetails(branchNo, flowNo);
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
    /// 获取查询配送相关信息
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="flowNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable WsGetSelect(string branchNo, string flowNo)
    {
        // Forwards branch and flow number, and returns the bll's table.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.WsGetSelect(branchNo, flowNo);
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

    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public bool CusSend_Update(EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_salecust_send send)
    {

        // The bll returns a count. Any positive value maps to true, so zero or a negative count
        // gives false.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.CusSend_Update(send) > 0 ? true : false;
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

    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public bool IsExistEvmetorPayFlowNo(string value)
    {
        // Returns whether the bll finds the given pay flow number.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.IsExistEvmetorPayFlowNo(value);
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
    /// 拣货、作废时更新库存
    /// </summary>
    /// <param name="dtSale"></param>
    /// <param name="isJC"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public bool SavePosJcItemStock(DataTable dtSale, bool isJC)
    {
        // The picking flag is passed with the sale table so the bll can apply the matching stock
        // change.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.SavePosJcItemStock(dtSale, isJC);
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
    /// 获取供应商
    /// </summary>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetSupplies(string branchNo)
    {
        // There is no try/catch here, so exceptions from the bll propagate directly. The same
        // holds for the supplier and customer lookups below.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetSupplies(branchNo);
    }

    /// <summary>
    /// 按条件获取供应商
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetSuppliesByFilter(string branchNo, string supNo)
    {
        // Forwards branch and supplier number to the bll's filtered lookup.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetSuppliesByFilter(branchNo, supNo);
    }

    /// <summary>
    /// 获取客户
    /// </summary>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetCustomersByFilter(string branchNo, string supNo, string operId)
    {
        // The supNo argument is forwarded as the filter, together with branch and operator.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetCustomersByFilter(branchNo, supNo, operId);
    }

    /// <summary>
    /// 获取礼品卡信息
    /// </summary>
    /// <param name="certb_id"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetCertbagsInfoList(string certb_id)
    {
        // Names the returned table so it serializes. There is no null check before the name is
        // set.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = bll.GetCertbagsInfoList(certb_id);
        dt.TableName = "GetCertbagsInfoList";
        return dt;
    }
    /// <summary>
    /// 礼品卡充值
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="flow_no"></param>
    /// <param name="oper_id"></param>
    /// <param name="sale_man"></param>
    /// <param name="branch_no"></param>
    /// <param name="amt"></param>
    /// <param name="pay_way"></param>
    /// <param name="pay_card"></param>
    /// <param name="memo"></param>
    /// <param name="certDetail"></param>
    /// <param name="err"></param>
    /// <param name="checkdata"></param>
    /// <param name="retmemo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool InCertbagFlow(
        string card_id,
        string flow_no,
        string oper_id,
        string sale_man,
        string branch_no,
        decimal amt,
        string pay_way,
        string pay_card,
        string memo,
        DataTable certDetail,
        ref string err,
        string checkdata,
        string retmemo
        )
    {
        // err is passed by ref, so any message the bll writes reaches the SOAP caller unchanged.
        PosServiceBll bll = new PosServiceBll();
        bool result = bll.InCertbagFlow(card_id,
                                        flow_no,
                                        oper_id,
                                        sale_man,
                                        branch_no,
                                        amt,
                                        pay_way,
                                        pay_card,
                                        memo,
                                        certDetail,
                                        ref err,
                                        checkdata,
                                        retmemo);
        return result;
    }


    /// <summary>
    /// 礼品卡付款时，校验充值信息是否存在。
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="certbags_ids"></param>
    /// <param name="certDetail"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool CertbagFlowValidator(string card_id,
        List<string> certbags_ids,DataTable certDetail, ref string message)
    {
        // message is passed by ref to the bll, which reports the validation outcome through it.
        PosServiceBll bll = new PosServiceBll();
        return bll.CertbagFlowValidator( card_id, certbags_ids,certDetail, ref message);
    }

    /// <summary>
    /// 会员退卡时获取礼品卡信息
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="branch_no"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetCertbagsInfoByVip(string card_id, string branch_no)
    {
        // Names the table returned for the card and branch before returning it.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = bll.GetCertbagsInfoByVip(card_id, branch_no);
        dt.TableName = "GetCertbagsInfoByVip";
        return dt;
    }
    /// <summary>
    /// 礼品卡退款
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="flow_no"></param>
    /// <param name="oper_id"></param>
    /// <param name="sale_man"></param>
    /// <param name="branch_no"></param>
    /// <param name="amt"></param>
    /// <param name="pay_way"></param>
    /// <param name="pay_card"></param>
    /// <param name="memo"></param>
    /// <param name="certDetail"></param>
    /// <param name="err"></param>
    /// <param name="checkdata"></param>
    /// <param name="oriflow_no"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool ReturnCertbagFlow(
        string card_id,
        string flow_no,
        string oper_id,
        string sale_man,
        string branch_no,
        decimal amt,
        string pay_way,
        string pay_card,
        string memo,
        DataTable certDetail,
        ref string err,
        string checkdata,
        string oriflow_no, decimal acc_num)
    {
        // Same argument flow as InCertbagFlow, plus the original flow number and acc_num for the
        // refund.
        PosServiceBll bll = new PosServiceBll();
        bool result = bll.ReturnCertbagFlow(card_id,
                                        flow_no,
                                        oper_id,
                                        sale_man,
                                        branch_no,
                                        amt,
                                        pay_way,
                                        pay_card,
                                        memo,
                                        certDetail,
                                        ref err,
                                        checkdata,
                                        oriflow_no,
                                        acc_num);
        return result;
    }

    #region 配送单据

    /// <summary>
    /// 保存配送单据并审核 明细包含子框
    /// </summary>
    /// <param name="receiveBranchNo"></param>
    /// <param name="outWareHouse"></param>
    /// <param name="consigner"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="memo"></param>
    /// <param name="details"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Sheet)]
    public bool SaveDoSheet(string receiveBranchNo, string outWareHouse, string consigner, string operId,
        string branchNo, string memo, DataTable details, out string message)
    {
        // message is an out parameter filled by the bll, whatever the result.
        PosServiceBll bll = new PosServiceBll();
        return bll.SaveDoSheet(receiveBranchNo, outWareHouse, consigner, operId, branchNo, memo, details, out message);
    }


    /// <summary>
    /// 配送单据审核
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="memo"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Sheet)]
    public bool ApproveDoSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
    {
        // Approval is delegated entirely to the bll. Its message comes back through out.
        PosServiceBll bll = new PosServiceBll();
        return bll.ApproveDoSheet(sheetNo, operId, branchNo, memo, out message);
    }


    #endregion

    #region 采购单据

    /// <summary>
    /// 商品装箱率列表
    /// </summary>
    /// <param name="itemList">包含item_no,supplier_no字段</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetPackageRatioList(DataTable itemList)
    {
        // The item list table is forwarded as is, and the bll's ratio table is returned.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetPackageRatioList(itemList);
    }

    /// <summary>
    /// 保存采购信息
    /// </summary>
    /// <param name="operId">操作员(必须)</param>
    /// <param name="currentBranchNo">操作门店(必须)</param>
    /// <param name="supplierNo">供应商(必须)</param>
    /// <param name="supplierSaleWay">进货模式(必须)</param>
    /// <param name="wareHouse">收货仓库(必须)</param>
    /// <param name="buyer">交易员</param>
    /// <param name="memo">备注</param>
    /// <param name="expirationOfPay">付款期限</param>
    /// <param name="details">明细(必须,条码Item_no,数量num)</param>
    /// <param name="message">错误信息</param>
    /// <returns>true成功,false失败</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Sheet)]
    public bool SavePiSheet(string operId, string currentBranchNo, string supplierNo,
        string supplierSaleWay, string wareHouse, string buyer, string memo, DateTime expirationOfPay,
        DataTable details, ref string message)
    {
        // All header fields and the detail table go to the bll. message is passed by ref for error
        // text.
        PosServiceBll bll = new PosServiceBll();

        return bll.SavePiSheet(operId, currentBranchNo, supplierNo,
        supplierSaleWay, wareHouse, buyer, memo, expirationOfPay,
        details, ref message);
    }


    /// <summary>
    /// 采购单据审核
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="memo"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Sheet)]
    public bool ApprovePiSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
    {
        // Same approval pattern as ApproveDoSheet, for purchase sheets.
        PosServiceBll bll = new PosServiceBll();
        return bll.ApprovePiSheet(sheetNo, operId, branchNo, memo, out message);
    }


    /// <summary>
    /// 获取采购价
    /// </summary>
    /// <param name="condition">含supplier_no</param>
    /// <param name="items">列表(item_no,normal_price,surprice)</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetPurchasePrice(DataTable condition, DataTable items)
    {
        // The condition and item tables are forwarded. The bll returns the priced table.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetPurchasePrice(condition, items);
    }


    #endregion

    #region
    /// <summary>
    /// 获取配送价
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="items"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetDeliveryPrice(DataTable condition, DataTable items)
    {
        // Mirrors GetPurchasePrice for delivery prices.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetDeliveryPrice(condition, items);
    }
    #endregion

    #region  获取登陆页面隐私协议
    /// <summary>
    /// 获取登陆页面隐私协议
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    public string GetPrivacyLink()
    {
        // The link data comes from the LoginController's GetLink. JObject.ToString produces
        // indented JSON text for the client.
        LoginController loginController = new LoginController();
        JObject jobj = loginController.GetLink();
        return jobj.ToString();
    }
    #endregion

    /// <summary>
    /// 获取客户IP地址
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    public string GetClientIP()
    {
        // Returns the address string from IPHelper.GetIP as is.
        string ip = IPHelper.GetIP();
        return ip.ToString();
    }

    /// <summary>
    /// 开智相关功能注册码校验
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="operId"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    [WebMethod]
    public bool KZFunCheck(string branchNo, string operId)
    {
        // The result stays true only if the registration code is found and all three lock check
        // conditions pass.
        bool result = true;
        string msg = string.Empty;
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The code is read from the system value "vafunc_17", with "" as the second argument.
            // A null or empty value logs an info line and returns false before any lock check.
            string kzCode = bll.GetSystemValue("vafunc_17", "");
            if (string.IsNullOrEmpty(kzCode))
            {
                Logger.Info("无法获取到客至注册码，请确认是否注册.");
                return false;
            }

            LockOperResult<bool> resultData = new LockOperResult<bool>();
            // The check fails if the return code is non-zero, if the result's code is not Success,
            // or if its Data is false. The text written into msg is not passed back to the caller.
            int recode = LockOper.LockCheckKZMemberIsEnabled(branchNo, operId, kzCode, ref resultData, ref msg);
            if (recode != 0 || resultData.Code != LockOperResultCode.Success || !resultData.Data)
            {
                result = false;
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged with its full text, including the stack trace, and becomes
            // false instead of being thrown.
            result = false;
            SaveErrorLog(ex.ToString());
            return result;
        }

        return result;

    }


    #region  拼多多
    ///<summary>
    /// 取得拼多多订单信息
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetPdjSaleflow(string branch_no, string number)
    {
        // Forwards branch and number to the bll, and returns its order table.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetPdjSaleflow(branch_no, number);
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
    /// 修改拼多多订单打印状态
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public bool UpdatePdjSaleflowFlag(string branch_no, List<string> flowNoList)
    {
        // The flow number list is passed to the bll, which updates the print flag for each one.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpdatePdjSaleflowFlag(branch_no, flowNoList);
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

 
    /// <summary>
    /// 校验单据
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="operId"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public DataTable GetCheckNoList(string branchNo, string operId)
    {
        // Names the check table "checkNoTable" so it can be serialized to the caller.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetCheckNoList(branchNo, operId);
            dt.TableName = "checkNoTable";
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
}
