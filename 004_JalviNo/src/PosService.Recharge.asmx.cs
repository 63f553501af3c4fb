/*
 * Serves a point-of-sale client over ASMX SOAP with stored-value card top-ups and reversals, gift
 * and certificate-bag checks, recharge-rule lookups, VIP purchase history and pay or sale flow
 * queries. Most web methods create a fresh business object (PosServiceBll, RMVipInfoBll or
 * RMVipSaveSetBll), pass their arguments straight through and return its result, so no state is
 * kept between calls. Returned DataTables get a fixed TableName before leaving, which the
 * DataTable XML serializer needs and which clients read. Some entry points take a DES-encrypted
 * argument that is decrypted with PubClass.DESDecrypt and parsed with Json.NET before forwarding,
 * and a few delegate through the shared ExecuteMethod helper instead of their own try block.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Data;
using JalviNo.CalteNo.Infrastructure.Logging;
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Domain;
using EVMETOR.ISHOP4.BLL;
using Newtonsoft.Json;
using JalviNo.CalteNo.Application.MiniApp;
using JalviNo.CalteNo.Application.Client;

public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// Top-up entry with 15 arguments, forwarded to the SavCardAddAmtByRMB overload of the same
    /// shape. The boolean comes from that overload, and any exception it raises reaches the SOAP
    /// caller after the finally block has run.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardAddAmtByRMB1(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt, checkdata);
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
    /// Extends the top-up with memo type, gift code, gift quantities and a sale id, and calls the
    /// 20-argument SavCardAddAmtByRMB overload. SavCardAddAmtByRMB2 below reaches the same overload
    /// after turning its integer memo type into a string.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardAddAmtSPay(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, string memoType, string snedCode, int sendGiftQty, int sendGiftCnt, string saleId,string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt, memoType, snedCode, sendGiftQty, sendGiftCnt, saleId,checkdata);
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
    /// Returns the validation string that PosServiceBll produces for a card's leftover gift
    /// certificates; this layer adds no checks of its own.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public string ResidualGiftValidate(string cardId, string sendCertCode, int sendCertQty, int sendCertCnt)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            return bll.ResidualGiftValidate(cardId, sendCertCode, sendCertQty, sendCertCnt);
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
    /// Uses RMVipInfoBll rather than PosServiceBll, and reports its outcome only through a message
    /// string, not through a return value of the business call.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public string CertBagValidate(string cardId, string sendCertBagId, int sendCertBagQty, int sendCertBagCnt)
    {
        RMVipInfoBll bll = new RMVipInfoBll();
        try
        {
            string msg = string.Empty;
            // The four keys are distinct literals, so Add cannot hit a duplicate. The integer
            // quantities travel as text, e.g. sendCertBagQty 2 becomes "2".
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("card_id", cardId);
            data.Add("sendCertBagCode", sendCertBagId);
            data.Add("sendCertBagQty", sendCertBagQty.ToString());
            data.Add("sendCertBagCnt", sendCertBagCnt.ToString());
            // The business method's return value is not used; whatever it writes into msg by
            // reference is what the client receives.
            bll.CertBagValidate(data, ref msg);

            // If the business call leaves msg untouched, the client gets the empty string it was
            // initialized with.
            return msg;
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
    /// Accepts the whole top-up request as one encrypted JSON payload instead of many SOAP
    /// parameters; checkdata travels alongside as plain text.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardAddAmtSPay2(string strRequest, string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Decryption has to come before deserialization because the payload arrives as
            // ciphertext. A wrong key or corrupted payload throws here and propagates to the
            // caller.
            strRequest = PubClass.DESDecrypt(strRequest, "YOUR_DES_SECRET_KEY");

            // Json.NET maps the decrypted JSON onto SavCardAddRequest by property name, so the
            // client must send field names that match that type.
            SavCardAddRequest savCardAddRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<SavCardAddRequest>(strRequest);
            return bll.SavCardAddAmtByRMB2(savCardAddRequest, checkdata);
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
    /// Reverses a stored-value top-up. Only cardId arrives encrypted; every other argument is used
    /// as sent.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardInverseAmt(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string memoType, string saleId, bool isSpecSav, decimal specAccNum, string voucherNo, string memo, string checkdata)
    {
        // The decrypted text is itself a JSON string literal, so Json.NET parses it to strip the
        // quotes and escapes: a plaintext of "\"A1\"" yields A1. This runs before ExecuteMethod,
        // so a decryption or parse error is raised outside the helper.
        cardId = JsonConvert.DeserializeObject<string>(PubClass.DESDecrypt(cardId, "YOUR_DES_SECRET_KEY"));
        // Hands ExecuteMethod a lambda over the business object plus false as its second argument;
        // an empty string fills the last parameter of SavCardInverseAmt.
        return ExecuteMethod(bll => bll.SavCardInverseAmt(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, memoType, saleId, isSpecSav, specAccNum, voucherNo, memo, checkdata,""),false);
    }

    /// <summary>
    /// Widest argument-list top-up: adds gift amount text, saving amount text and card type to the
    /// SavCardAddAmtSPay arguments and calls SavCardAddAmtByRMBNew.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardAddAmtSPayNew(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, string memoType, string snedCode, int sendGiftQty, int sendGiftCnt, string saleId, string txtGiftAmt, string tbxSavAmt, string card_type,string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.SavCardAddAmtByRMBNew(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt, memoType, snedCode, sendGiftQty, sendGiftCnt, saleId, txtGiftAmt, tbxSavAmt, card_type, checkdata);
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
    /// Same decrypt-then-deserialize path as SavCardAddAmtSPay2, but the request object goes to
    /// SavCardAddAmtByRMBNew2.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardAddAmtSPayNew2(string strRequest, string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            strRequest = PubClass.DESDecrypt(strRequest, "YOUR_DES_SECRET_KEY");
            SavCardAddRequest savCardAddRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<SavCardAddRequest>(strRequest);
            return bll.SavCardAddAmtByRMBNew2(savCardAddRequest, checkdata);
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
    /// Forwards a GWQ amount send for one card, store and flow number to PosServiceBll and returns
    /// its boolean.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool PaySendGWQAmt(string cardId, string cardNo, string branchNo, string flowNO, string cashierNO, decimal sendGWQAmt)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.PaySendGWQAmt(cardId, cardNo, branchNo, flowNO, cashierNO, sendGWQAmt);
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
    /// Variant of SavCardAddAmtSPay that takes memoType as an integer.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool SavCardAddAmtByRMB2(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, int memoType, string snedCode, int sendGiftQty, int sendGiftCnt, string saleId, string checkdata)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The integer is turned into the string form the 20-argument overload receives by
            // appending a hash: memoType 3 becomes "3#".
            return bll.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt, memoType.ToString().Trim() + "#", snedCode, sendGiftQty, sendGiftCnt, saleId,checkdata);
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
    /// 会员充值使用充值规则
    /// </summary>
    /// <param name="RechareAmt">充值金额</param>
    /// <param name="BranchNo">门店编码</param>
    /// <returns>datatable转化的xml</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetUsedRechargeType(decimal RechareAmt, string BranchNo, string vip_type)
    {
        // dt starts as an empty table but is replaced by whatever the business call returns.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = new DataTable();
        try
        {
            dt = bll.GetUsedRechargeType(RechareAmt, BranchNo, vip_type);
            // A DataTable returned from a web method needs a TableName to serialize as XML. A null
            // result from the business call would make this line throw.
            dt.TableName = "GetUsedRechargeType";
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
    /// This method and the next two pass the same recharge amount, store and VIP type to
    /// PosServiceBll and return the decimal it computes; the latter two also pass SendAcc.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public decimal GetRechargeSentAmt(decimal RechareAmt, string BranchNo, string vip_type)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            return bll.GetRechargeSentAmt(RechareAmt, BranchNo, vip_type);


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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public decimal GetRechargeSentAcc(decimal RechareAmt, decimal SendAcc, string branchNo, string vip_type)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            return bll.GetRechargeSentAcc(RechareAmt, SendAcc, branchNo, vip_type);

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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public decimal GetRechargeSentCnt(decimal RechareAmt, decimal SendAcc, string branchNo, string vip_type)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // Forwards to the business method spelled GetRechargeSendCnt, which differs in
            // spelling from this web method.
            return bll.GetRechargeSendCnt(RechareAmt, SendAcc, branchNo, vip_type);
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
    /// Builds a two-table answer for a recharge amount: the matching save-set rule rows, and the
    /// spec rows tied to the first of them. flowId may be null.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataSet GetRechargeSent(decimal rechareAmt, string cardType, string branchNo, decimal? flowId)
    {
        DataSet ds = new DataSet();
        RMVipSaveSetBll bll = new RMVipSaveSetBll();
        try
        {
            // Rules come from RMVipSaveSetBll; the nullable flowId is passed through unchanged.
            DataTable dt = bll.GetSaveSetDt(rechareAmt, branchNo, cardType, flowId);

            DataTable dtSpec = null;
            // Only the first matching rule's flow_id drives the spec lookup. Any further rows are
            // returned, but no spec rows are fetched for them.
            if (dt != null && dt.Rows.Count > 0)
            {
                dtSpec = bll.GetVipSaveSetSpec(EVMETOR.Common.SIString.TryStr(dt.Rows[0]["flow_id"]));
            }
            // When no rule matched or the spec lookup gave null, an empty table with the five
            // expected columns is used, so the client always finds a GetSpec table with one
            // schema.
            if (dtSpec == null)
            {
                dtSpec = new DataTable();
                dtSpec.Columns.Add("check_flag", typeof(string));
                dtSpec.Columns.Add("check_flag_desc", typeof(string));
                dtSpec.Columns.Add("check_item_no", typeof(string));
                dtSpec.Columns.Add("check_item_name", typeof(string));
                dtSpec.Columns.Add("pay_rate", typeof(decimal));
            }
            dtSpec.TableName = "GetSpec";

            // A null rule table is left out, so the DataSet then holds only GetSpec. An empty but
            // non-null rule table is still added: no match then yields GetSaveSet with 0 rows plus
            // an empty GetSpec.
            if (dt != null)
            {
                dt.TableName = "GetSaveSet";
                ds.Tables.Add(dt);
            }
            ds.Tables.Add(dtSpec);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        // There is no finally block here; the DataSet is returned once the try has completed.
        return ds;
    }

    /// <summary>
    /// 发放储值金额查询
    /// </summary>
    /// <param name="BranchNo">门店编码</param>
    /// <returns>datatble转化的xml</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSavingGrant(string BranchNo)
    {
        RMVipInfoBll bll = new RMVipInfoBll();
        try
        {
            // The table from RMVipInfoBll is named before return, so a null table would throw at
            // the naming step.
            DataTable dt = bll.GetSavingGrant(BranchNo);
            dt.TableName = "GetSavingGrant";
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
    /// Fetches stored-value amounts for a store between BeginDate and EndDate through RMVipInfoBll.
    /// The dates arrive as DateTime, unlike the string dates of the VIP history queries below.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSavAmt(string BranchNo, DateTime BeginDate, DateTime EndDate)
    {
        RMVipInfoBll bll = new RMVipInfoBll();
        try
        {
            DataTable dt = bll.GetSavAmt(BranchNo, BeginDate, EndDate);
            dt.TableName = "GetSavAmt";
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
    /// 查找业务节点下的发放规则
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_saveset GetRechargeSet(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Passes null as the final argument, where GetSaveSet and GetRechargeCertBag below
            // forward the caller's flowId.
            t_rm_vip_saveset model = bll.GetRechargeSet(RechareAmt, SendAmt, BranchNo, vip_type, null);

            return model;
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
    /// 查找充值规则（修改兼容字段充值方式）
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_saveset GetSaveSet(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, decimal? flowId)
    {
        // Goes through ExecuteMethod with null as the helper's second argument and returns the
        // t_rm_vip_saveset model it yields. GetRechargeCertBag below follows the same pattern.
        return ExecuteMethod(bll => bll.GetSaveSet(RechareAmt, SendAmt, BranchNo, vip_type, flowId), null);
    }

    /// <summary>
    /// 查找业务节点下的领券规则
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_saveset GetRechargeCertBag(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, decimal? flowId)
    {
        return ExecuteMethod(bll => bll.GetRechargeCertBag(RechareAmt, SendAmt, BranchNo, vip_type, flowId), null);
    }


    /// <summary>
    /// Forwards the old and remaining amounts for a card, with a memo, and returns PosServiceBll's
    /// boolean outcome.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool CardSmallAmtByRMB(string branchNo, string cashierNo, string cardNo, decimal decOldAmt, decimal decRemainAmt, string memo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {

            return bll.CardSmallAmtByRMB(branchNo, cashierNo, cardNo, decOldAmt, decRemainAmt, memo);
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
    /// Forwards likeRange and isManageByArea to the business query. The result table is named
    /// GetPayFlow, the same name that GetVipBillFlow and GetPayFlow use, so clients tell these
    /// results apart by method.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipBillFlows(string cardID, string likeRange, bool isManageByArea, string branchNo, string startDate, string endDate, string itemNo, bool fuzzyQuery)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetVipBillFlows(cardID, likeRange, isManageByArea, branchNo, startDate, endDate, itemNo, fuzzyQuery);
            dt.TableName = "GetPayFlow";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipBillFlow(string cardID, bool isManageByArea, string branchNo, string startDate, string endDate, string itemNo, bool fuzzyQuery)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Calls the six-argument GetVipBillFlow with card, store, date range, item and fuzzy
            // flag.
            DataTable dt = bll.GetVipBillFlow(cardID, branchNo, startDate, endDate, itemNo, fuzzyQuery);
            dt.TableName = "GetPayFlow";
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
    /// Each per-card history query from here through GetVipJici forwards to the PosServiceBll
    /// method of the same name and names the table after the web method.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipLastFlow(string cardID)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {




            DataTable dt = bll.GetVipLastFlow(cardID);
            dt.TableName = "GetVipLastFlow";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipUsualBrand(string cardID)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {




            DataTable dt = bll.GetVipUsualBrand(cardID);
            dt.TableName = "GetVipUsualBrand";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipUsualGoods(string cardID)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {




            DataTable dt = bll.GetVipUsualGoods(cardID);
            dt.TableName = "GetVipUsualGoods";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipGoodsUseDays(string cardID, string branchNo, string buyDate, string validDate, string itemNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {




            // Buy and valid dates are passed on as strings, unchanged.
            DataTable dt = bll.GetVipGoodsUseDays(cardID, branchNo, buyDate, validDate, itemNo);
            dt.TableName = "GetVipGoodsUseDays";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipJicun(string cardID, string flowNo, string itemNo, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetVipJicun(cardID, flowNo, itemNo, branchNo);
            dt.TableName = "GetVipJicun";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipJici(string cardID)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            DataTable dt = bll.GetVipJici(cardID);
            dt.TableName = "GetVipJici";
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
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.JICISYN)]
    public string AddSendJiCiSheet(t_rm_vip_stored model)
    {
        // Goes through ExecuteMethod with null as its second argument and returns the string the
        // business call yields for the jici sheet model.
        return ExecuteMethod(bll => bll.AddSendJiCiSheet(model), null);
    }

    /// <summary>
    /// sendFlowNo has a default of "" for callers compiled against this class.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public void SendGiftGoodsVip(string selCardID, string selItemNo, string startDate, string endDate, string num, string giftOperID, string giftBranchNo, string sendFlowNo = "")
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            bll.SendGiftGoodsVip(selCardID, selItemNo, startDate, endDate, num, giftOperID, giftBranchNo, sendFlowNo);
        }
        catch (Exception exp)
        {
            // Before rethrowing, writes every argument into one formatted log line so a failed
            // gift send can be traced. The exception text itself is not part of that message.
            SaveErrorLog(string.Format("SendGiftGoodsVip--selCardID:{0},selItemNo:{1},startDate:{2},endDate:{3},num:{4},giftOperID:{5},giftBranchNo:{6},sendFlowNo:{7}", selCardID, selItemNo, startDate, endDate, num, giftOperID, giftBranchNo, sendFlowNo));
            throw exp;
        }
        finally
        {
            bll = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetPayFlow(string flowNO)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {


            // Null store and mobile make this the plain flow-number lookup of the shared business
            // GetPayFlow; GetPayFlowByMobile below passes both.
            DataTable dt = bll.GetPayFlow(flowNO, null, null);
            dt.TableName = "GetPayFlow";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetPayFlowByMobile(string flowNO, string branchNo, string mobile)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {


            DataTable dt = bll.GetPayFlow(flowNO, branchNo, mobile);
            dt.TableName = "GetPayFlow";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetSealFlow(string flowNO)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {


            // Forwards to the business method GetSaleFlow and names the result GetSaleFlow.
            DataTable dt = bll.GetSaleFlow(flowNO);
            dt.TableName = "GetSaleFlow";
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
    /// GetListSaleFlow and GetListPayFlow take a store and a flow number and return tables named
    /// after themselves.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetListSaleFlow(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetListSaleFlow(storeNo, flowNo);
            dt.TableName = "GetListSaleFlow";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetListPayFlow(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetListPayFlow(storeNo, flowNo);
            dt.TableName = "GetListPayFlow";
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.FLOW)]
    public t_rm_gift_certificate GetGiftInfo(string giftNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // Only the Data member of the business result reaches the client, as a
            // t_rm_gift_certificate.
            return bll.GetGiftInfo(giftNo).Data;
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public DataTable GetCertBaseInfoLst(List<string> certs, string branchNo)
    {
        // Sends the certificate list to GetCertBaseInfoLst through ExecuteMethod, with null as the
        // helper's second argument.
        return ExecuteMethod(bll => bll.GetCertBaseInfoLst(certs, branchNo), null);
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public t_rm_gift_certificate GetAllGiftInfo(string giftNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // Unlike GetGiftInfo, this business call returns the model directly.
            return bll.GetAllGiftInfo(giftNo);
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool UpdateVipChangeAmt(string payWay, string cardId, decimal payAmt)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // Forwards pay way, card and amount to UpdateVipChangeAmt and returns its boolean.
            return bll.UpdateVipChangeAmt(payWay, cardId, payAmt);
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool UpdateGiftInfo(string branchNo, string flowNo, string payOper, string giftcertNo, bool isCertUse, string useCardID)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            var res = bll.UpdateGiftInfo(branchNo, flowNo, payOper, giftcertNo, isCertUse, useCardID);
            // The business call returns a result object; only its IsSuccess flag is returned, so
            // nothing else in the result reaches the client.
            return res.IsSuccess;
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool UpdateGiftCert(string branchNo, string flowNo, string payOper, string giftcertNos, string useCardID)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // giftcertNos arrives as one string and is passed to UpdateGiftCert unchanged.
            return bll.UpdateGiftCert(branchNo, flowNo, payOper, giftcertNos, useCardID);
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
        

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP | TraceLevel.SYNC)]
    public bool UpdateGiftInfoRoball(string flowNo, string giftcertNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // Forwards the flow number and certificate number to UpdateGiftInfoRoball and returns
            // its boolean.
            return bll.UpdateGiftInfoRoball(flowNo, giftcertNo);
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool UpdateGift(string branchNo, string cashierNo, string giftcertNo, string flowNo, bool isCertUse, bool IsUse)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Passes both the isCertUse and IsUse flags through, together with store, cashier,
            // certificate and flow number.
            return bll.UpdateGift(branchNo, cashierNo, giftcertNo, flowNo, isCertUse, IsUse);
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

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PX)]
    public bool UpdateSoldqty(decimal newsale, decimal flowno)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {

            // flowno arrives as a decimal rather than a string and is forwarded together with the
            // new sold quantity.
            return bll.UpdateSoldqty(newsale, flowno);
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
