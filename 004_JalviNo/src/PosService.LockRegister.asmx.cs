/*
 * Exposes ASMX web methods for the point-of-sale client: member card lookups and payments, cashier
 * day-end figures, member record creation and update, and software-lock login sessions. Most
 * methods create a PosServiceBll, forward their arguments and return its result, and the lookups
 * name the returned DataTable before sending it. The lock methods answer with tab-separated text
 * whose first field is Y or N. LockRegisterV2 takes an AES-encrypted JSON request, encrypts its
 * reply, and calls the private CheckPosLoginStatusV2 before a LOGIN to refuse duplicate sessions.
 * Member writes take a DES-encrypted JSON record and report results as small integer codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Common;
using System.Net.Sockets;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Adm;
using JalviNo.CalteNo.Domain.Admin.Implement;
using EVMETOR.ISHOP4.BLL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// PosService 的摘要说明
/// </summary>
public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// 查询会员信息
    /// </summary>
    /// <param name="cardId">查询值</param>
    /// <param name="isManageByArea">是否区域管理</param>
    /// <param name="vipFlag">会员标识</param>
    /// <param name="vipAccDctType">会员账户类型</param>
    /// <param name="branch_no">查询的门店号</param>
    /// <returns>会员信息</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public System.Data.DataTable GetSingleAllVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no)
    {
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetSingleAllVipCard(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no);
            // A null result from the bll becomes an empty table, so the caller receives a table
            // object in every non-exception case.
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
            // ASMX can only serialize a DataTable that has a TableName, so each lookup sets one;
            // clients see this name in the returned XML.
            dt.TableName = "GetSingleAllVipCard";
            return dt;
        }, null);
    }

    /// <summary>
    /// Same flow as GetSingleAllVipCard but calls the bll's JC variant; it keeps the table name
    /// GetSingleAllVipCard, so clients read both results the same way.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public System.Data.DataTable GetSingleAllVipCardJC(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no)
    {
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetSingleAllVipCardJC(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no);
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
            dt.TableName = "GetSingleAllVipCard";
            return dt;
        }, null);
    }

    #region 判断是否外区会员卡
    /// <summary>
    /// 判断查询输入的会员卡号是否为外区会员卡
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool IsOtherAreaVip(string cardId, bool isManageByArea, string branchNo, bool isExact, bool isVague)
    {
        // Each call gets its own PosServiceBll. The catch rethrows and the finally only drops the
        // local reference, so any bll exception reaches the SOAP caller as a fault.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.IsOtherAreaVip(cardId, isManageByArea, branchNo, isExact, isVague);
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

    #region 申请会员卡支付


    /// <summary>
    /// 会员卡申请支付
    /// </summary>
    /// <param name="branchNo">当前门店号</param>
    /// <param name="flowNo">交易单号</param>
    /// <param name="cashierNo">收银员</param>
    /// <param name="saleMan">营业员</param>
    /// <param name="cardId">会员卡</param>
    /// <param name="cardNo">密码</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool SVPPay(string branchNo, string flowNo, string cashierNo, string saleMan, string cardId, string cardNo,
        DataTable dtTendVipInfo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The bll returns a wrapper and only its Data flag is passed back; other members of
            // the wrapper are not returned to the client.
            bool result = bll.SVPPay(branchNo, flowNo, cashierNo, saleMan, cardId, cardNo, dtTendVipInfo).Data;
            return result;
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

    #region 插入其他储值支付
    /// <summary>
    /// 会员卡插入其他储值支付
    /// </summary>
    /// <param name="branchNo">当前门店号</param>
    /// <param name="cashierNO">收银员</param>
    /// <param name="shiftNumber">班次</param>
    /// <param name="flowNO">交易单号</param>
    /// <param name="cardId">会员号</param>
    /// <param name="cardNo">密码</param>
    /// <param name="payWay">会员账户</param>
    /// <param name="payAmt">金额</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool InTendVipPayFlow(string branchNo, string cashierNO, string shiftNumber, string flowNO, string cardId, string cardNo, string payWay, decimal payAmt, string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // All nine arguments, including checkdata, go unchanged to the bll, which alone
            // decides the boolean outcome.
            return bll.InTendVipPayFlow(branchNo, cashierNO, shiftNumber, flowNO, cardId, cardNo, payWay, payAmt, checkdata);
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
    #region 获取会员信息(查询)

    /// <summary>
    /// 获取会员信息(查询)
    /// </summary>
    /// <param name="cardNo">会员卡查询值</param>
    /// <param name="vipFlag">会员标识</param>
    /// <param name="vipAccDctType">会员账户类型</param>
    /// <param name="branchNo">门店号</param>
    /// <param name="IsLike">是否进行模糊查询</param>
    /// <param name="likeRange">IsLike=1时 1=姓名 2 = 生日 3 =电话4 =会员卡号</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public System.Data.DataTable GetListVipCardNotStatus(string cardNo, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The web method calls the bll's GetListVipCard and names the table after that method.
            // likeRange matters only when IsLike is true, per the parameter docs.
            System.Data.DataTable dt = bll.GetListVipCard(cardNo, vipFlag, vipAccDctType, branchNo, IsLike, likeRange);
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
            dt.TableName = "GetListVipCard";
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

    #region 获取会员卡信息【查询跨区域卡禁止大类】
    /// <param name="cardNo">cardNo:true然为输入的卡查询不判断区域信息</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSingleAllVipCardOther(string cardId, bool isManageByArea, int vipFlag,
                                                         string vipAccDctType, string branch_no, bool cardNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The bool named cardNo is passed straight through; per its doc, true makes the lookup
            // skip the area check for the entered card.
            System.Data.DataTable dt = bll.GetSingleAllVipCardOther(cardId, isManageByArea, vipFlag,
                                                         vipAccDctType, branch_no, cardNo);
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
            dt.TableName = "GetSingleAllVipCard";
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
    /// 获取会员卡信息【查询跨区域卡禁止大类】无大类信息
    /// </summary>
    /// <param name="cardNo">cardNo:true然为输入的卡（外区会员卡）查询不判断区域信息</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public System.Data.DataTable GetSingleVipCardOther(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The table reaches the client as GetSingleVipCard, the same name
            // GetSingleVipCardOtherAlone uses.
            System.Data.DataTable dt = bll.GetSingleVipCardOther(cardId, isManageByArea, vipAccDctType, branchNo, cardNo);
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
            dt.TableName = "GetSingleVipCard";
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
    /// 获取会员卡信息【查询跨区域卡禁止大类】无大类信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public System.Data.DataTable GetSingleVipCardOtherAlone(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Differs from GetSingleVipCardOther only in the bll method called; both results reach
            // the client named GetSingleVipCard.
            System.Data.DataTable dt = bll.GetSingleVipCardOtherAlone(cardId, isManageByArea, vipAccDctType, branchNo, cardNo);
            if (dt == null)
            {
                dt = new System.Data.DataTable();
            }
            dt.TableName = "GetSingleVipCard";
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

    #region POS日结数据

    #region 一日结账
    /// <summary>
    /// 收银员一日结账
    /// </summary>
    /// <param name="branchNo">门店编码</param>
    /// <param name="cashierId">收银员编号</param>
    /// <param name="dtFrom">结账开始时间</param>
    /// <param name="dtTo">结账结束时间</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataSet GetPayCash(string branchNo, string cashierId, DateTime dtFrom, DateTime dtTo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The DataSet is returned exactly as the bll built it, with no null replacement or
            // table renaming, unlike the member lookups.
            DataSet ds = bll.GetPayCash(branchNo, cashierId, dtFrom, dtTo);
            return ds;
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

    #region 按营业员进行日结账
    /// <summary>
    /// 按营业员进行日结账
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetAccountHistoryList(string branchNo, string cashierId, string posId)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Unlike the member lookups, a null result is returned as is, and the table keeps
            // whatever name the bll gave it.
            DataTable dt = bll.GetAccountHistoryList(branchNo, cashierId, posId);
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

    /// <summary>
    /// 统计某段时间的结帐信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataSet GetAccountHistoryDetail(string branchNo, string cashierId, DateTime? startTime, DateTime? endTime)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Null start or end times are forwarded as null; the bll decides how an open-ended
            // range is treated.
            DataSet ds = bll.GetAccountHistoryDetail(branchNo, cashierId, startTime, endTime);
            return ds;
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
    /// 获取前台台账数据表里面的最后一次台账数据
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DateTime GetBossAsissAccountLastTime(string branchNo, string cashierId, string posId)
    {
        // default(DateTime), which is DateTime.MinValue, is the second argument handed to
        // ExecuteMethod alongside the query.
        return ExecuteMethod<DateTime>(p =>
        {
            return p.GetBossAsissAccountLastTime(branchNo, cashierId, posId);
        }, default(DateTime));
    }

    /// <summary>
    /// 插入日结账信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool InsertAccountRecord(string branchNo, string cashierId, string posId, DateTime dtStart, DateTime dtEnd, decimal sumAmt, out string errMsg)
    {
        PosServiceBll bll = new PosServiceBll();
        // There is no try block here, so bll exceptions propagate directly; errMsg is filled only
        // by the bll.
        return bll.InsertAccountRecord(branchNo, cashierId, posId, dtStart, dtEnd, sumAmt, out errMsg);
    }
    #endregion


    /// <summary>
    /// 软件加密
    /// </summary>
    [WebMethod]
    public string LockRegister(string operType, string macAddr, string ipAddr)
    {
        // Returns Y for any arguments without contacting the lock; LockRegister1 and
        // LockRegisterV2 perform the actual lock operations.
        return "Y";
    }

    /// <summary>
    /// 软件加密
    /// </summary>
    [WebMethod]
    public string LockRegister1(string operType, string macAddr, string ipAddr, string branchNo, string operId, string tradeV)
    {
        string returnStr = string.Empty;
        string MacIpAddr = string.Empty;

        try
        {
            // The ipAddr argument is overwritten with the client address of the HTTP request.
            ipAddr = Context.Request.UserHostAddress;

            // A null operType throws here and ends in the catch with the N/t exception text.
            // Comparisons below use upper-case names, so login and LOGIN match alike.
            operType = operType.ToUpper();
            if (operType == string.Empty)
            {
                returnStr = "N\\t操作类型参数异常！ ";
            }
            else
            {
                // The client-supplied macAddr is the machine key passed to every lock operation
                // below.
                MacIpAddr = macAddr;
                #region "登录"
                if (operType == "LOGIN")
                {
                    // The status check runs with status 0. If it reports an existing session, the
                    // method returns at once with N and the service's message, or with a default
                    // already-logged-in text when that message is empty.
                    LogInAppService service = new LogInAppService();

                    string errMsg = string.Empty;
                    string customer = string.Empty;

                    //检查是否已登录
                    if (service.CheckPOSLoginStatus(operId, MacIpAddr, branchNo, ref errMsg, ref customer, "0"))
                    {
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            returnStr = string.Format("N\t{0}", errMsg);
                        }
                        else
                        {
                            returnStr = string.Format("N\t{0}", "该账号已登录，禁止再进行登录！");
                        }

                        return returnStr;
                    }

                    //用户登录
                    LockOperResult<LockLoginResultData> data = null;
                    // A non-zero return means the lock call itself failed and returnStr holds its
                    // message. A zero return with a non-success Code means the lock refused the
                    // login, and data.Message explains why.
                    int result = LockOper.RegisterLoginSoft(MacIpAddr, operId, branchNo, 1, ref data, ref returnStr);
                    if (result != 0)
                    {
                        returnStr = string.Format("N\t{0}", returnStr);
                    }
                    else if (data.Code != LockOperResultCode.Success)
                    {
                        returnStr = string.Format("N\t{0}", data.Message);
                    }
                    else
                    {
                        //自动回款
                        try { service.ValueCardAutoRebate(operId, branchNo); }
                        catch (Exception) { }

                        // Auto-rebate failures above are caught and ignored, so they never block a
                        // successful login. After Y come eight tab-separated fields: lock state
                        // and online type as Y or N, LockNo, SerialNo, the message,
                        // ControlIdentification, customer and RegNum.
                        returnStr = string.Format("Y\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}",
                            data.Data.State == LockState.Success ? "Y" : "N",
                            data.Data.Type == LockType.Online ? "Y" : "N",
                            data.Data.LockNo,
                            data.Data.SerialNo,
                            data.Message,
                            data.Data.ControlIdentification, customer,
                            data.Data.RegNum);
                    }
                }
                #endregion
                #region "刷新"
                else if (operType == "ONLINE")
                {
                    LockOperResult<LockRefreshResultData> data = null;
                    // On success with IsOnline true, the reply is whatever text RegisterOnLineSoft
                    // left in returnStr, which starts empty. A dropped session yields N with a
                    // logged-off message.
                    int result = LockOper.RegisterOnLineSoft(MacIpAddr, operId, branchNo, 1, ref data, ref returnStr);
                    if (result != 0)
                    {
                        returnStr = string.Format("N\t{0}", returnStr);
                    }
                    else if (data.Code != LockOperResultCode.Success)
                    {
                        returnStr = string.Format("N\t{0}", data.Message);
                    }
                    else if (!data.Data.IsOnline)
                    {
                        returnStr = string.Format("N\t{0}", "登录已掉线！");
                    }
                }
                #endregion
                #region "退出"
                else if (operType == "LOGOUT")
                {
                    LockOperResult<string> data = null;
                    // Logout answers plain Y on success; failures follow the same N-prefixed
                    // pattern as login.
                    int result = LockOper.RegisterLogoutSoft(MacIpAddr, operId, branchNo, 1, ref data, ref returnStr);
                    if (result != 0)
                    {
                        returnStr = string.Format("N\t{0}", returnStr);
                    }
                    else if (data.Code != LockOperResultCode.Success)
                    {
                        returnStr = string.Format("N\t{0}", data.Message);
                    }
                    else
                    {
                        returnStr = "Y";
                    }
                }
                #endregion
                #region "检测"
                else if (operType == "CHECKSERVER")
                {
                    // CHECKSERVER answers N in this method.
                    returnStr = "N";
                }
                #endregion
                #region "GUID"
                else if (operType == "GETGUID")
                {
                    // GETGUID echoes the client's macAddr after an N/t prefix.
                    MacIpAddr = macAddr;
                    returnStr = "N/t" + MacIpAddr;
                }
                #endregion
                else
                {
                    returnStr = "N/t操作类型异常！";
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from a null operType, becomes a text reply rather than
            // a SOAP fault.
            returnStr = "N/t异常信息:" + ex.Message;
        }
        return returnStr;
    }

    [WebMethod]
    public string LockRegisterV2(string jsonStr)
    {
        string returnStr = string.Empty;

        try
        {
            // LicenseInit is called with LicenseHelperV2Common.DB_HOST before the request is
            // decoded.
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            // The request is AES-decrypted as GB2312 text with _BS_AESKEY and _BS_AESVOR. A wrong
            // key or malformed input throws into the catch, which still returns an encrypted N/t
            // reply.
            var data = SignatureTool.AESDecrypt(jsonStr, "GB2312", this._BS_AESKEY, this._BS_AESVOR);
            var jObj = JObject.Parse(data);
            // Absent JSON properties become empty strings, so only the emptiness check below
            // rejects them, and type is upper-cased so matching ignores case. Example:
            // {"type":"login","operId":"1001","branchNo":"0001","tradeV":"x"} gives operType LOGIN
            // with sysGuid, dynamicKey and posId empty.
            var type = jObj["type"] != null ? jObj["type"].ToString() : "";
            var operType = type.ToUpper();
            var operUser = jObj["operId"] != null ? jObj["operId"].ToString() : "";
            var branchNo = jObj["branchNo"] != null ? jObj["branchNo"].ToString() : "";
            var sysGuid = jObj["sysGuid"] != null ? jObj["sysGuid"].ToString() : "";
            var tradeV = jObj["tradeV"] != null ? jObj["tradeV"].ToString() : "";
            var dynamicKey = jObj["dynamicKey"] != null ? jObj["dynamicKey"].ToString() : "";
            var posId = jObj["posId"] != null ? jObj["posId"].ToString() : "";
            // type, tradeV, operId and branchNo are required for every operation; sysGuid,
            // dynamicKey and posId are not checked here.
            if (operType == string.Empty || tradeV == string.Empty || operUser == string.Empty || branchNo == string.Empty)
            {
                returnStr = "N\\t操作类型参数异常！ ";
            }
            else
            {
                #region "登录"
                if ("LOGIN".Equals(operType))
                {
                    var errMsg = string.Empty;
                    var customer = string.Empty;
                    var lockResult = new LockOperResult<LockLoginResultData>();
                    // A detected duplicate session returns early, with its reply serialized and
                    // encrypted here instead of at the method end, so it is still encrypted
                    // exactly once.
                    var isStatus = CheckPosLoginStatusV2(operUser, sysGuid, branchNo, tradeV, ref errMsg, ref customer);
                    if (isStatus)
                    {
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            lockResult.Code = LockOperResultCode.Fail;
                            lockResult.Message = string.Format("N\t{0}", errMsg);
                        }
                        else
                        {
                            lockResult.Code = LockOperResultCode.Fail;
                            lockResult.Message = string.Format("N\t{0}", "该账号已登录，禁止再进行登录！");
                        }
                        var returnJson = JsonConvert.SerializeObject(lockResult);
                        return SignatureTool.AESEncrypt(returnJson, "GB2312", this._BS_AESKEY, this._BS_AESVOR);
                    }

                    SysSettingService syservice = new SysSettingService();
                    // The WEBXKFWDBID system setting is read and passed to LoginSoftV2 unchanged.
                    int result = LoginSoftV2(sysGuid, operUser, branchNo, 1, tradeV, dynamicKey, 
                        syservice.GetSystemValByVarId("WEBXKFWDBID","",false) ,
                        ref lockResult, ref errMsg, "");
                    // A non-zero return means the call failed and errMsg holds the reason;
                    // otherwise lockResult.Code carries the lock's own verdict. In both failure
                    // cases the message gets an N and tab prefix.
                    if (result != 0)
                    {
                        lockResult.Code = LockOperResultCode.Fail;
                        lockResult.Message = string.Format("N\t{0}", errMsg);
                    }
                    else
                    {
                        if (lockResult.Code != LockOperResultCode.Success)
                        {
                            lockResult.Message = string.Format("N\t{0}", lockResult.Message);
                        }
                        else
                        {
                            //自动回款
                            try
                            {
                                LogInAppService service = new LogInAppService();
                                service.ValueCardAutoRebate(operUser, branchNo);
                            }
                            catch (Exception) { }
                            // Auto-rebate errors are ignored. customer is copied into Data only on
                            // success, and a failed result leaves Data as the lock call set it.
                            lockResult.Data.Customer = customer;
                        }
                    }

                    // LOGIN and ONLINE reply with the serialized LockOperResult; the other
                    // operations reply with plain text. Both forms are encrypted at the end.
                    returnStr = JsonConvert.SerializeObject(lockResult);
                }
                #endregion
                #region "刷新"
                else if ("ONLINE".Equals(operType))
                {
                    var lockResult = new LockOperResult<LockLoginResultData>();
                    // ONLINE additionally requires dynamicKey; without it a failed result is
                    // returned and no lock call is made.
                    if (String.IsNullOrEmpty(dynamicKey))
                    {
                        lockResult.Code = LockOperResultCode.Fail;
                        lockResult.Message = "操作类型参数异常";
                    }
                    else
                    {
                        var ipAddr = IPHelper.GetIP();
                        string extData = "[*]" + LicenseHelperV2Common.Db_V + "[*]" + posId + "[**]"+ ipAddr;
                        var result = OnlineRefreshSoftV2(sysGuid, operUser,
                            branchNo, 1, tradeV, dynamicKey,extData, ref lockResult, ref returnStr, "");
                        // On a non-zero return, the message from returnStr is used without the N
                        // prefix that the LOGIN path adds.
                        if (result != 0)
                        {
                            lockResult.Code = LockOperResultCode.Fail;
                            lockResult.Message = returnStr;
                        }
                    }
                    returnStr = JsonConvert.SerializeObject(lockResult);
                }
                #endregion
                #region "退出"
                else if ("LOGOUT".Equals(operType))
                {
                    // Named logoutData: "data" already holds the decrypted request in this method (CS0136).
                    LockOperResult<LockLoginResultData> logoutData = null;
                    // Logout sends an empty extData; its reply is plain Y or N text, not JSON.
                    int result = LogoutSoftV2(sysGuid, operUser, branchNo, 1, tradeV, dynamicKey, "", ref logoutData, ref returnStr, "");

                    if (result == 0)
                    {
                        if (logoutData.Code == LockOperResultCode.Success)
                        {
                            returnStr = "Y";
                        }
                        else
                        {
                            returnStr = string.Format("N\t{0}", logoutData.Message);
                        }
                    }
                    else
                    {
                        returnStr = string.Format("N\t{0}", returnStr);
                    }
                }
                #endregion
                #region "检测"
                else if ("CHECKSERVER".Equals(operType))
                {

                    // CHECKSERVER answers N here as well.
                    returnStr = "N";
                }
                #endregion

                else
                {
                    returnStr = "N/t操作类型异常！";
                }
            }
        }
        catch (Exception ex)
        {
            returnStr = "N/t异常信息:" + ex.Message;
        }
        // Every path that reaches this point, including exceptions, is encrypted with the same key
        // and GB2312 encoding the request used.
        returnStr = SignatureTool.AESEncrypt(returnStr, "GB2312", this._BS_AESKEY, this._BS_AESVOR);
        return returnStr;
    }

    /// <summary>
    /// 判断是否存在已登录用户，解决重复登录问题
    /// </summary>
    /// <param name="operid">登录账户</param>
    /// <param name="errMsg">异常信息</param>
    /// <returns>True：存在 False：不存在</returns>
    private bool CheckPosLoginStatusV2(string operid, string qGuid, string branchNo, string tradeV, ref string errMsg, ref string customer, string status = "0")
    {
        // Returns true with errMsg set when the login must be refused. The status parameter is
        // recomputed below from the login_control setting before it is used, so the value the
        // caller passes has no effect.
        bool result = false; ;
        errMsg = string.Empty;
        //获取当前在线用户信息
        List<OnlineUser> onlineUsers = OnlineListSoftV2(tradeV, ref errMsg, branchNo, operid, "");
        //当前账号是否存在已登录
        var entity = onlineUsers.Where(e => e.oper_id == operid);
        // Where yields a sequence of this operator's online records, possibly empty. When it is
        // empty, both lookups below return null and the method returns false.
        if(entity != null)
        {
            try
            {
                SysSettingService server = new SysSettingService();
                // An empty login_control means mode 0. Mode 1 is chosen only when the grant lookup
                // returns 0, the lock reports a LockNo, and the DES-decrypted setting equals that
                // LockNo. Every other outcome, including an exception from the setting or lock
                // calls, falls back to mode 0.
                var settingControl = server.GetSystemValByVarId("login_control", "", true);
                if (string.IsNullOrEmpty(settingControl))
                {
                    status = "0";
                }
                else
                {
                    //判断锁的信息
                    LockOperResult<LockGrantResultData> lockRegInfo = new LockOperResult<LockGrantResultData>();
                    // lockRegInfo is filled by reference, and both its zero return code and a
                    // non-empty LockNo are required before the setting is decrypted.
                    var regResult = GrantInfoSoftV2("", operid, branchNo, 0, tradeV, "", ref lockRegInfo, ref errMsg);

                    if (regResult == 0 && lockRegInfo.Data != null && !string.IsNullOrEmpty(lockRegInfo.Data.LockNo) && !string.IsNullOrEmpty(settingControl))
                    {
                        string lockNo = EVMETOR.Common.SIString.DESDecrypt(settingControl);
                        //不是指定的锁
                        if (string.IsNullOrEmpty(lockNo) || !lockNo.Equals(lockRegInfo.Data.LockNo))
                        {
                            status = "0";
                        }
                        else
                        {
                            status = "1";
                        }
                    }
                    else
                    {
                        status = "0";
                    }
                }
            }
            catch (Exception)
            {
                status = "0";
            }

            //查找是否存在前台在线的账户
            var entityPos = entity.FirstOrDefault(e => "是".Equals(e.pos_online));
            //查找是否存在后台在线的账户
            var entityWeb = entity.FirstOrDefault(e => "是".Equals(e.web_online) && e.branch_no.Trim() == branchNo.Trim());
            switch (status)
            {
                case "0":
                    // A POS session blocks login only if both guids have at least 32 characters
                    // and differ after the 32nd. Guids sharing every character but ending A1 and
                    // B2 block; identical tails pass even when the first 32 characters differ. A
                    // guid shorter than 32 never blocks.
                    if (entityPos != null && entityPos.guid != ""
                        && qGuid != entityPos.guid
                        && qGuid.Length >= 32 && entityPos.guid.Length >= 32
                        && qGuid.Substring(32) != entityPos.guid.Substring(32))
                    {
                        errMsg = "该账号已登录，禁止再进行登录！";
                        result = true;
                        return result;
                    }
                    // In mode 0, an open back-office session on the same branch also blocks the
                    // POS login.
                    if (entityWeb != null)
                    {
                        errMsg = "该账号已在后台登录，禁止登录前台，如需同时进行登录，请先后台退出，登录前台后再通过前台一键登录功能进行后台登录！";
                        result = true;
                        return result;
                    }
                    break;
                // Mode 1, the configured lock, checks only for another POS session, so a
                // back-office session on the branch may stay open.
                case "1":
                    if (entityPos != null && entityPos.guid != ""
                        && qGuid != entityPos.guid
                        && qGuid.Length >= 32 && entityPos.guid.Length >= 32
                        && qGuid.Substring(32) != entityPos.guid.Substring(32))
                    {
                        errMsg = "该账号已登录，禁止再进行登录！";
                        result = true;
                        return result;
                    }
                    break;
                default:
                    break;
            }
        }
        return result;
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Sys)]
    public string GetLicenseV()
    {
        string result = "";
        //软件锁
        LockOperResult<LockLoginResultData> lockResult = null;
        string errMsg = string.Empty;
        try
        {
            // The query uses fixed arguments, not caller input. A non-zero code or a null result
            // both count as failure, and 未知错误 is used when no message came back.
            int code = LicenseVSoftV2("", "1001", "0000", 0, "","", ref lockResult, ref errMsg);
            if (code != 0 || lockResult == null)
            {
                result = string.Format("N\t{0}", string.IsNullOrEmpty(errMsg) ? "未知错误" : errMsg);
            }
            else
            {
                if (lockResult.Code == LockOperResultCode.Success)
                {
                    // On success the reply is Y and a tab followed by the license content from the
                    // lock.
                    result = string.Format("Y\t{0}", lockResult.Data.Content);
                }
                else
                {
                    result = string.Format("N\t{0}", string.IsNullOrEmpty(lockResult.Message) ? "未知错误" : lockResult.Message);
                }
            }
        }
        catch (Exception ex)
        {
            result = string.Format("N\t{0}", ex.Message);
        }
        return result;
    }


    /// <summary>
    /// Builds a key from the client IP and its hardware address. SendARP is asked for the address
    /// of the client IP with a 6-byte length; when the result is 0, only the IP is returned.
    /// </summary>
    protected string getComputorIndex(string strClientIP)
    {
        try
        {
            string computorIP = strClientIP;

            int dest = inet_addr(strClientIP);
            int source = inet_addr("");
            long macinfo = new long();
            int len = 6;

            int res = SendARP(dest, 0, ref macinfo, ref len);

            // X formatting drops leading zeros, so the hex string is padded to 12 digits below.
            string macAddr = macinfo.ToString("X");
            while (macAddr == "0")
            {
                return computorIP;
            }

            while (macAddr.Length < 12)
            {
                macAddr = macAddr.Insert(0, "0");
            }

            string CompleteMacAddr = "";
            int i;
            for (i = 0; i < 11; i++)
            {
                if (((i % 2) == 0))
                {
                    if ((i == 10))
                    {
                        CompleteMacAddr = CompleteMacAddr.Insert(0, macAddr.Substring(i, 2));
                    }
                    else
                    {
                        CompleteMacAddr = "-" + CompleteMacAddr.Insert(0, macAddr.Substring(i, 2));
                    }
                }
            }


            return CompleteMacAddr.Trim().Replace("-", "").Replace(".", "") + "-" + computorIP.Trim();

        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    #region 获取会员默认积分比例信息
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public decimal GetVipPVpoint(string strFlowNo, string strStoreNo, string strCardNo)
    {
        // Passes all three identifiers to the bll and returns its ratio with no error handling.
        PosServiceBll bll = new PosServiceBll();
        return bll.GetVipPVpoint(strFlowNo, strStoreNo, strCardNo);
    }
    #endregion

    #region 多商家模式拉取会员
    /// <summary>
    /// 多商家模式拉取会员
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public string VipBranch(t_rm_vip_info mod)
    {
        PosServiceBll bll = new PosServiceBll();
        // Only card_id of the posted record is used; its other fields are ignored.
        return bll.VipBranch(mod.card_id);
    }
    #endregion

    #region 发送会员信息

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int SendVipInfo(string strMod)
    { 
        try
        {
            // The payload is DES-decrypted with the PosDesKey app setting and deserialized; any
            // failure there lands in the catch and returns 4.
            t_rm_vip_info mod = JsonConvert.DeserializeObject<t_rm_vip_info>(PubClass.DESDecrypt(strMod, System.Configuration.ConfigurationManager.AppSettings["PosDesKey"]));
            PosServiceBll bll = new PosServiceBll();
            // Result codes: 0 saved, 1 card_id already exists, 2 duplicate mobile, 3 unknown
            // father_card, and 4 for a duplicate social_id, a failed insert or any exception. The
            // checks run in this order, and the first hit decides the result.
            if (bll.CheckVipCardId(mod.card_id))
            {
                return 1;
            }

            // The mobile duplicate check runs only when the can_vip_tel_same setting reads 1; the
            // bll receives card_id together with the mobile.
            if (!string.IsNullOrEmpty(mod.mobile) && PubClass.GetSystemValue("can_vip_tel_same", "0").Equals("1")
                && bll.ExistsMobileSame(mod.card_id, mod.mobile))
            {
                return 2;
            }

            // A father_card, when given, must already exist as a card.
            if(!string.IsNullOrEmpty(mod.father_card) && !bll.CheckVipCardId(mod.father_card))
            {
                return 3;
            }

            if(!string.IsNullOrEmpty(mod.social_id) &&  PubClass.GetSystemValue("can_vip_social_same", "0").Equals("1")
                && bll.ExistsSocialSame(mod.card_id, mod.social_id))
            {
                return 4;
            }

            // New-member bonus points are applied only after the insert reports a positive count.
            if (bll.SendVipInfo(mod) > 0)
            {
                //更新新会员赠送积分
                bll.ExeNewVipGiveScore(mod.card_id);
                return 0;
            }
            return 4;
        }
        catch
        {
            return 4;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int UpdateSendVipInfo(string strMod)
    {
        try
        {
            // Uses the same decryption and result codes as SendVipInfo, except 1, because there is
            // no check for an existing card_id here.
            t_rm_vip_info mod = JsonConvert.DeserializeObject<t_rm_vip_info>(PubClass.DESDecrypt(strMod, System.Configuration.ConfigurationManager.AppSettings["PosDesKey"]));
            
            PosServiceBll bll = new PosServiceBll();

            if (!string.IsNullOrEmpty(mod.mobile) && PubClass.GetSystemValue("can_vip_tel_same", "0").Equals("1")
                && bll.ExistsMobileSame(mod.card_id, mod.mobile))
            {
                return 2;
            }

            if (!string.IsNullOrEmpty(mod.father_card) && !bll.CheckVipCardId(mod.father_card))
            {
                return 3;
            }

            if (!string.IsNullOrEmpty(mod.social_id) && PubClass.GetSystemValue("can_vip_social_same", "0").Equals("1")
                && bll.ExistsSocialSame(mod.card_id, mod.social_id))
            {
                return 4;
            }

            //取得需要修改的日志
            var vipInfoDataTable =  bll.GetVipInfoByCardNo(mod.card_no);
            Dictionary<string, string> logDic = new Dictionary<string, string>();
            if(vipInfoDataTable != null && vipInfoDataTable.Rows != null 
                && vipInfoDataTable.Rows.Count > 0)
            {
                // Stored values are trimmed before comparing, so a stored 123 with a trailing
                // space against a new 123 logs nothing. Each key is its label plus the new value,
                // and the labels differ, so the two Add calls never collide.
                if (vipInfoDataTable.Rows[0]["mobile"] != null && vipInfoDataTable.Rows[0]["mobile"].ToString().Trim() != mod.mobile)
                {
                    logDic.Add("手机号："+mod.mobile, mod.mobile);
                }
                if (vipInfoDataTable.Rows[0]["vip_name"] != null && vipInfoDataTable.Rows[0]["vip_name"].ToString().Trim() != mod.vip_name)
                {
                    logDic.Add("姓名：" + mod.vip_name, mod.vip_name);
                }
            }

            // Log rows are written only after the update reports changed rows. Logging errors are
            // caught and ignored, so the caller still gets 0.
            if (bll.UpdateSendVipInfo2(mod) > 0)
            {
                //修改成功
                SYSOperatorLogBll logBll = new SYSOperatorLogBll();
                try
                {
                    if(logDic != null && logDic.Count > 0)
                    {
                        foreach(var key in logDic)
                        {
                            // Each log row records the operator, machine name, branch, U as modify
                            // type and the new value as modify_values.
                            var m = new EVMETOR.ISHOP4.MODEL.t_sys_operator_log();
                            m.oper_date = DateTime.Now;
                            m.oper_id = mod.oper_id;
                            m.computer_name = System.Environment.MachineName.ToUpper();
                            m.trans_no = "会员档案";
                            m.description = key.Key;
                            m.branch_no = mod.branch_no;
                            m.modify_type = "U";
                            m.modify_values = key.Value;
                            m.table_name = "t_rm_vip_info";
                            m.memo = "后台数据库日志";
                            logBll.Insert(m);
                        }
                    }
                }
                catch(Exception) { }
                return 0;
            }
            return 4;
        }
        catch
        {
            return 4;
        }
    }

    #endregion

    #region 插入指定特殊会员信息

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    
    public bool InsertMombabySpecInfo(t_rm_vip_info_spec_mombaby spec, ref string err)
    {
        PosServiceBll bll = new PosServiceBll();
        // err is passed by reference so the bll can report why an insert failed.
        return bll.InsertMombabySpecInfo(spec, ref err);
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool UpdateMombabySpecInfo(t_rm_vip_info_spec_mombaby spec, ref string err)
    {
        PosServiceBll bll = new PosServiceBll();
        // Works as an upsert keyed by spec.CardId: an existing record is updated, otherwise one is
        // inserted, and err carries the message from whichever call runs.
        if (bll.ExistsMombabySpecInfo(spec.CardId))
        {
            return bll.UpdateMombabySpecInfo(spec, ref err);
        }
        else
        {
            //插入
           return  bll.InsertMombabySpecInfo(spec, ref err);
        }
      
    }
    #endregion


}
