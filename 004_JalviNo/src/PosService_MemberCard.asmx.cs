/*
 * Exposes member-card, stock, payment, gift-package, luggage and customer-order operations of the
 * partial PosService class as ASMX web methods. Most methods create a local PosServiceBll, forward
 * their arguments to the BLL method of the same or a close name, and return its result, so the
 * business rules live in that class. A few reach the BLL through ExecuteMethod with a lambda
 * instead. Methods returning a DataTable set its TableName before returning it, because XML
 * serialization of a DataTable requires a name, and several first replace a null result with an
 * empty table. The card top-up and refund methods pass a ref message string back to the SOAP
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common;
using Infrastructure = JalviNo.CalteNo.Infrastructure;

/// <summary>
/// PosService 的摘要说明
/// </summary>
public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// 会员卡余额查询
    /// </summary>
    /// <param name="cardid"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public decimal GetResidualAmtByVip(string cardid)
    {
        // The BLL instance lives only for this request, and the lookup by card id happens entirely
        // inside PosServiceBll. The finally block below only drops this local reference, so no
        // state carries over between calls.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.GetResidualAmtByVip(cardid);
        }
        catch (Exception ex)
        {
            // Any exception from the BLL is rethrown, so an ASMX client receives a SOAP fault
            // rather than a default balance of zero.
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }


    /// <summary>
    /// 查询商品库存通用版
    /// </summary>
    /// <param name="branchNo">门店</param>
    /// <param name="itemNo">商品编码</param>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public string GetItemStockQtyWithGeneral(string branchNo, string itemNo)
    {
        return string.Empty;
    }


    /// <summary>
    /// 查询商品库存通用版组合
    /// </summary>
    /// <param name="branchNo">门店</param>
    /// <param name="itemNo">商品编码</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public string GetItemStockQtyWithGeneralComb(string branchNo, string itemNo)
    {
        return string.Empty;
    }

    /// <summary>
    /// 查询商品库存通用版
    /// </summary>
    /// <param name="branchNo">门店</param>
    /// <param name="itemNo">商品编码</param>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public string GetItemStockQtyWithGeneralTurnGoodPart(string branchNo, string itemNo)
    {
        return string.Empty;
    }
    /// <summary>
    /// 商品库存查询接口
    /// </summary>
    /// <param name="branchNo">门店编码</param>
    /// <param name="itemNo">商品编码</param>
    /// <returns>大于0 可以售卖  小于0 库存不足</returns>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public decimal GetItemStockQty(string branchNo, string itemNo)
    {
        // The BLL value is returned unchanged, with no rounding or clamping here, so the sign
        // convention in the summary is decided entirely by PosServiceBll.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.GetItemStockQty(branchNo, itemNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// Unlike its neighbours, this method hands a lambda to ExecuteMethod, which supplies the
    /// object the lambda calls. The store, item and barcode values are captured by the closure and
    /// reach GetItemBarcodeStockQty unchanged.
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public decimal GetItemBarcodeStockQty(string branchNo, string itemNo, string barcode)
    {
        return ExecuteMethod<decimal>(
               bll =>
               {
                   return bll.GetItemBarcodeStockQty(branchNo, itemNo, barcode);
               });
    }


    /// <summary>
    /// 单品可用库存查询接口
    /// </summary>
    /// <param name="branchNo">门店编号</param>
    /// <param name="itemNo">品号</param>
    /// <param name="barcode">条码</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public string GetItemBarcodeRealStockQtyWithTurnGoodPart(string branchNo, string itemNo, string barcode)
    {
        return string.Empty;
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public string GetItemBarcodeRealStockQty(string branchNo, string itemNo, string barcode)
    {
        return string.Empty;
    }

    /// <summary>
    /// Turns an item-number-to-quantity map into a successful ExecuteResult whose data is a list of
    /// t_im_branch_stock rows. Only item_no and stock_qty are filled on each row.
    /// </summary>
    private ExecuteResult ConvertStockQtyToExecuteResult(Dictionary<string, decimal> dic)
    {
        List<t_im_branch_stock> stocks = new List<t_im_branch_stock>();
        // A null or empty dictionary skips the loop and leaves the list empty. The result is still
        // built as a success, so callers see success with zero rows rather than a failure.
        if (dic != null && dic.Count > 0)
        {
            // Each pair becomes one row, in the dictionary's enumeration order. For example,
            // {"1001": 5, "1002": -2} yields two rows: item_no 1001 with stock_qty 5, and item_no
            // 1002 with stock_qty -2. Negative values pass through as they are.
            foreach (var i in dic)
            {
                stocks.Add(new t_im_branch_stock()
                {
                    item_no = i.Key,
                    stock_qty = i.Value
                });
            }
        }
        // The success flag is passed as true unconditionally, and the list is attached as the
        // result's data.
        var result = ExecuteResult.Excute(true).SetData(stocks);
        return result;
    }


    /// <summary>
    /// 获取指定商品的日累计销售
    /// </summary>
    /// <param name="branchNo">门店编码</param>
    /// <param name="itemNo">商品编码</param>
    /// <returns>日销售数量</returns>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public decimal GetItemDaysum(string branchNo, string itemNo)
    {
        // The store and item codes pass through untouched. Any date window behind the daily total
        // is chosen inside the BLL, not here.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.GetItemDaysum(branchNo, itemNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 会员卡 是否存在
    /// </summary>
    /// <param name="cardNo">会员卡卡号</param>
    /// <returns>-1：会员卡不存在；0：会员还可用；1：会员过期；2：会员停止使用；3：会员卡所在的门店不允许使用；4、会员暂停使用</returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public int CheckVipExistByCardNo(string cardNo, bool isSav)
    {
        // The isSav flag, which the summary does not describe, is forwarded as-is. The integer
        // status code comes straight from the BLL, so a client must handle every code listed
        // above, including -1.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.CheckVipExistByCardNo(cardNo, isSav);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }
    /// <summary>
    /// 会员卡是否存在 ，会员卡 客户编号 客户手机号 
    /// </summary>
    /// <param name="strInput"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int CheckVipExistByOther(string strInput, bool isSav)
    {
        // A single input string may be a card number, customer number or mobile number. Deciding
        // which one it is happens inside the BLL, not in this wrapper.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.CheckVipExistByOther(strInput, isSav);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }
    /// <summary>
    /// 获取会员卡 card_id，会员卡 客户编号 客户手机号 
    /// </summary>
    /// <param name="strInput"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public string GetVipIDByOther(string strInput, bool isSav)
    {
        // Returns whatever card id string the BLL resolves from the mixed input. No empty or null
        // check is applied here.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.GetVipIDByOther(strInput, isSav);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// Same lookup as GetVipListByOther, but keyed only by card number and without the isSav flag.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipListByCardNo(string cardNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            DataTable dtVipInfo = pb.GetVipListByCardNo(cardNo);
            // The name is required for the table to serialize in the SOAP response. There is no
            // null check first, so a null result from the BLL would throw here and reach the
            // client as a fault.
            dtVipInfo.TableName = "GetVipListByCardNo";

            return dtVipInfo;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }
    /// <summary>
    /// 获取会员卡 card_id，会员卡 客户编号 客户手机号 
    /// </summary>
    /// <param name="strInput"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetVipListByOther(string strInput, bool isSav)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            DataTable dtVipInfo = pb.GetVipListByOther(strInput, isSav);
            // Naming the table after the method lets the client tell this result apart from the
            // other member lists. As above, a null result would throw at this assignment.
            dtVipInfo.TableName = "GetVipListByOther";

            return dtVipInfo;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipTypeInfo(string strNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // strNo is passed unchanged to the member-type lookup, and the returned table is named
            // after this method.
            DataTable dtVipInfo = pb.GetVipTypeInfo(strNo);
            dtVipInfo.TableName = "GetVipTypeInfo";

            return dtVipInfo;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }
    /// <summary>
    /// 修改会员卡卡号，密码，余额，积分
    /// </summary>
    /// <param name="cardId">会员卡标识</param>
    /// <param name="cardNo">会员卡卡号</param>
    /// <param name="cardType">储值类型</param>
    /// <param name="remainAcc">储值卡余额</param>
    /// <param name="decNum">积分数</param>
    /// <param name="branchNo">门店编码</param>
    /// <param name="operId">操作员编码</param>
    /// <param name="flowNo">会员卡流水号</param>
    /// <returns>true：成功；false：失败</returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool UpdateVipInfo(string cardId, string cardNo, string cardType, decimal remainAcc, decimal decNum, string branchNo, string operId, string memo, string flowNo)
    {
        // All nine values are forwarded in the same order, including memo, which the summary
        // omits. Success or failure is the BLL's boolean, returned as it is.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.UpdateVipInfo(cardId, cardNo, cardType, remainAcc, decNum, branchNo, operId, memo, flowNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 获取当前单号已经付款项
    /// </summary>
    /// <param name="flowNo"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public decimal GetBillSaleAmt(string branchNo, string flowNo)
    {
        // Both the store code and the flow number are needed; the summary documents only the flow
        // number. The paid amount is summed by the BLL.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.GetBillSaleAmt(branchNo, flowNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 获取小票流水号最大值或者最小值
    /// </summary>
    /// <param name="bMaxOrMin">true:获取最大值，false:获取最小值</param>
    /// <returns>最大值或者最小值</returns>
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public string GetHistoryFlowNo(bool bMaxOrMin, string branchNo, string posId, string flowNo)
    {
        // bMaxOrMin picks whether the BLL returns the highest or lowest receipt flow number for
        // this store, terminal and flow number.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.GetHistoryFlowNo(bMaxOrMin, branchNo, posId, flowNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 获取小票流水号最大值或者最小值
    /// </summary>
    /// <param name="bMaxOrMin">true:获取最大值，false:获取最小值</param>
    /// <returns>最大值或者最小值</returns>
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public string GetHistoryFlowNoOrMobile(bool bMaxOrMin, string branchNo, string posId, string flowNo, string mobile)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Calls the GetHistoryFlowNo overload that also takes a mobile number. The web method
            // needs a different name because ASMX message names must be unique.
            return pb.GetHistoryFlowNo(bMaxOrMin, branchNo, posId, flowNo, mobile);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }


    /// <summary>
    /// Stored-value card payment. mess is passed by ref, so any text the BLL writes into it is
    /// serialized back to the SOAP caller along with the returned amount.
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    [WebMethod]
    public decimal SavCardPlusAmt(string branchNo, bool isManageByArea, string cardId,
        string cardNo, string password, decimal payAmt, bool bPayNeedPass, string flowNO, string cashierNo,
        bool bIsStudy, string PayCardNum, DataTable dtTendVipInfo, ref string mess)
    {
        PosServiceBll pb = new PosServiceBll();

        try
        {
            // The argument order differs from the web signature: the BLL takes dtTendVipInfo
            // before PayCardNum, while clients send PayCardNum first. Keep this swap if either
            // signature changes.
            return pb.SavCardPlusAmt(branchNo, isManageByArea, cardId, cardNo, password, payAmt, bPayNeedPass, flowNO,
                cashierNo, bIsStudy, dtTendVipInfo, PayCardNum, ref mess);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// DataSet variant of SavCardPlusAmt. This BLL call returns a result wrapper, and only its Data
    /// member, the decimal amount, is sent back.
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    [WebMethod]
    public decimal SavCardPlusAmt2(string branchNo, bool isManageByArea, string cardId,
        string cardNo, string password, decimal payAmt, bool bPayNeedPass, string flowNO, string cashierNo,
        bool bIsStudy, string PayCardNum, DataSet ds, ref string mess)
    {
        PosServiceBll pb = new PosServiceBll();

        try
        {
            return pb.SavCardPlusAmt2(branchNo, isManageByArea, cardId, cardNo, password, payAmt, bPayNeedPass, flowNO, cashierNo, bIsStudy, ds, PayCardNum).Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// Routes through ExecuteMethod, like GetItemBarcodeStockQty, with the card id captured by the
    /// lambda.
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    [WebMethod]
    public string LastFlowNoWithVipPLUSSale(string cardId)
    {
        return ExecuteMethod<string>(
                p =>
                {
                    return p.LastFlowNoWithVipPLUSSale(cardId);
                });
    }

    /// <summary>
    /// Stored-value top-up. oriPayNum and the ref mess string are forwarded, and mess carries the
    /// BLL's message back to the client.
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    [WebMethod]
    public decimal SavCardAddAmt(string branchNo, bool isManageByArea, string cardId,
        string cardNo, decimal addAmt, string flowNO, string cashierN0, int oriPayNum, bool bIsStudy, string payCardNum, DataTable dtTendVipInfo, ref string mess)
    {
        PosServiceBll pb = new PosServiceBll();

        try
        {
            return pb.SavCardAddAmt(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, oriPayNum, bIsStudy, payCardNum,
                dtTendVipInfo, ref mess);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    [WebMethod]
    public decimal SavCardAddAmt2(string branchNo, bool isManageByArea, string cardId,
      string cardNo, decimal addAmt, string flowNO, string cashierN0, int oriPayNum, bool bIsStudy, string payCardNum, DataSet ds, ref string mess)
    {
        PosServiceBll pb = new PosServiceBll();

        try
        {
            return 0;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 查询当前流水号是否已经付款
    /// </summary>
    /// <param name="flowNO">流水单单号</param>
    /// <param name="payList">付款科目列表（格式：付款科目编码1#付款科目编码2#）</param>
    /// <param name="payAmt">已经付款的金额(如：1000.00)</param>
    /// <returns>返回true:表示该流水已付款，false:表示该流水目前未付款</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool CheckSavPay(string flowNO, string payList, decimal payAmt)
    {
        // payList is passed to the BLL in the '#'-separated form given in the summary. No
        // splitting or validation happens in this method.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.CheckSavPay(flowNO, payList, payAmt);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    public decimal SavCardRerutnAddAmt(string branchNo, bool isManageByArea, string cardId, string cardNo,
        decimal addAmt, string flowNO, string cashierN0, bool bIsStudy, string payCardNum, DataTable dtTendVipInfo, ref string mess)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Here too the BLL takes dtTendVipInfo before payCardNum, the reverse of the web
            // signature. The BLL returns a wrapper, and its Data is the amount returned.
            return pb.SavCardRerutnAddAmt(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, bIsStudy, dtTendVipInfo,
                payCardNum, ref mess).Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }
    [TraceAttribute(TraceLevel = TraceLevel.PLUSSale)]
    [WebMethod]
    public decimal SavCardRerutnAddAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo,
        decimal addAmt, string flowNO, string cashierN0, bool bIsStudy, string payCardNum, DataSet ds, ref string mess)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // DataSet counterpart of SavCardRerutnAddAmt. It keeps the same argument swap, passes
            // mess by ref, and returns the wrapper's Data.
            return pb.SavCardRerutnAddAmt2(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, bIsStudy, ds,
                payCardNum, ref mess).Data;
        }
        catch (Exception ex)
        {
            throw ex; ;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 卡实时消费
    /// </summary>
    /// <param name="dataset"></param>
    /// <param name="isStore"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public decimal GetVipCurConsumeAcc(DataSet dataset, bool isStore)
    {
        // strMess is declared outside the try block so the finally block can read whatever message
        // the BLL wrote into it.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        string strMess = string.Empty;
        try
        {
            // The DataSet must hold at least two tables: the first and second are passed as
            // separate tables. A DataSet with fewer tables, or a null one, throws before the BLL
            // is reached.
            return pb.GetVipCurConsumeAcc(dataset.Tables[0], dataset.Tables[1], isStore, ref strMess);
        }
        catch (Exception ex)
        {
            // The exception text is logged before rethrowing. The finally block then runs as well,
            // so a failure can produce two log entries.
            SaveErrorLog(ex.Message);
            throw ex;
        }
        finally
        {
            // This check runs on both success and failure, and only a non-empty message from the
            // BLL is logged.
            if (!string.IsNullOrEmpty(strMess))
            {
                SaveErrorLog(strMess);
            }
            pb = null;
        }
    }

    /// <summary>
    /// 获取会员最后零售价
    /// </summary>
    /// <param name="item_no"></param>
    /// <param name="vip_no"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public decimal GetLastVipPrice(string item_no, string vip_no)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Both codes are trimmed, so " 1001 " is looked up as "1001". A null argument throws
            // before the BLL is reached.
            return pb.getLastVipPrice(item_no.ToString().Trim(), vip_no.ToString().Trim());
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 大礼包防伪码是否存在
    /// </summary>
    /// <param name="sheetNO"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool IsTendSheetNO(string sheetNO)
    {
        // Checks only whether the anti-counterfeit sheet number exists, not which member holds it.
        // IsTendVipSheetNO adds the card id check.
        PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.IsTendSheetNO(sheetNO);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 某会员是否已经使用了指定的大礼包
    /// </summary>
    /// <param name="sheetNO"></param>
    /// <param name="cardID"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool IsTendVipSheetNO(string sheetNO, string cardID)
    {
        PosServiceBll pb = new PosServiceBll();
        try
        {
            // The result depends on both the sheet number and the card id, so the same sheet can
            // answer differently for different members.
            return pb.IsTendVipSheetNO(sheetNO, cardID);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }

    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool ReturnTend(string branchNo, string flowNo, string cashierNo, string saleMan, string cardId, string cardNo, DataTable dtTendVipInfo)
    {

        PosServiceBll pb = new PosServiceBll();
        try
        {
            // All seven inputs, including the gift-package table, are forwarded as one call. The
            // boolean reports the BLL's outcome.
            return pb.ReturnTend(branchNo, flowNo, cashierNo, saleMan, cardId, cardNo, dtTendVipInfo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// //根据会员卡号 查询【储值换购大礼包】的大礼包明细
    /// </summary>
    /// <param name="card_id">会员卡号</param>
    /// <returns>大礼包明细</returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetSaleTendItem(string card_id)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            DataTable dt = pb.GetSaleTendItem(card_id);
            // The table is named after the method so it can be serialized. A null result from the
            // BLL would throw at this assignment.
            dt.TableName = "GetSaleTendItem";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 根据券号获取流水号
    /// </summary>
    /// <param name="rdm_no">券号</param>
    /// <returns>对应流水号</returns>
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public string GetFlowNo(string rdm_no, bool bf)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // The bf flag is forwarded unchanged. Its effect on which flow number is returned is
            // decided in the BLL.
            return pb.GetFlowNo(rdm_no, bf);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 根据凭证号获取流水号
    /// </summary>
    /// <param name="voucherNo">凭证号</param>
    /// <returns>流水号</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public string GetFlowNoByVoucherNo(string voucherNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Looks up the flow number by voucher number through the BLL and returns it unchanged.
            return pb.GetFlowNoByVoucherNo(voucherNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }


    /// <summary>
    /// 保存广电银券信息
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool SaveFJYBill(DataTable dt)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // The whole DataTable goes to the BLL as received. Its expected columns are not
            // checked here.
            return pb.SaveFJYBill(dt);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    #region 行李托运

    /// <summary>
    /// The table returned by SavePosLuggage is passed back without setting TableName here, so its
    /// name is whatever the BLL assigned.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable SavePosLuggage(DataSet ds, bool isJC, string returnflow, string reasonNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.SavePosLuggage(ds, isJC, returnflow, reasonNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    /// <summary>
    /// 取得行李托运资料
    /// </summary>
    /// <param name="flow_no"></param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public DataTable GetPosLuggageJTHByFlowNo(string flow_no)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            DataTable dt = pb.GetPosLuggageJTHByFlowNo(flow_no);
            // The table name differs from the method name. Clients reading the name see
            // "GetPosLuggageByFlowNo".
            dt.TableName = "GetPosLuggageByFlowNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    #endregion 行李托运

    #region 客订

    /// <summary>
    /// The order DataSet is saved as a whole by the BLL, and the boolean reports success.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public bool SavePosCusOrder(DataSet ds)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            return pb.SavePosCusOrder(ds);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool SavePosCusAmt(DataSet ds)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Only the DataSet is forwarded. Which tables carry the amounts is decided by the BLL.
            return pb.SavePosCusAmt(ds);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetPosCusOrder(string flow_no, string branchNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // As with SavePosLuggage, TableName is not set here, so the returned table must
            // already be named for serialization to succeed.
            return pb.GetPosCusOrder(flow_no, branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool ReturnPosCusOrder(string newFlowNo, string oldFlowNo, string branchNo, string operId, string counterNo, string saleMan, decimal orderAmt, string checkdata)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Links the new flow number to the original order for the return. Amount, operator,
            // counter and salesperson pass through unchanged.
            return pb.ReturnPosCusOrder(newFlowNo, oldFlowNo, branchNo, operId, counterNo, saleMan, orderAmt, checkdata);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public bool ReturnPosCusOrderWithPayWay(string newFlowNo, string oldFlowNo, string branchNo, string operId, string counterNo, string saleMan, decimal orderAmt, ref string payWay, string payCard, string checkdata)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // payWay is passed by ref, so any value the BLL writes back reaches the client
            // alongside the boolean result.
            return pb.ReturnPosCusOrderWithPayWay(newFlowNo, oldFlowNo, branchNo, operId, counterNo, saleMan, orderAmt, ref payWay
                , payCard, checkdata);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public bool UpdateCusOrder(string newFlowNo, string oldFlowNo, DateTime outDate)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // outDate is forwarded as received. Any time-of-day or time-zone handling happens in
            // the BLL.
            return pb.UpdateCusOrder(newFlowNo, oldFlowNo, outDate);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            pb = null;
        }
    }

    #endregion 客订

    #region 序列号暂存

    /// <summary>
    /// 判断序列号暂存表里是否存在当前序列号
    /// </summary>
    /// <param name="itemNo">商品编号</param>
    /// <param name="itemSn">序列号</param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public bool IsExistItemSn(string itemNo, string itemSn)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        // There is no try or finally here, so BLL exceptions propagate directly. Only the
        // wrapper's IsSuccess flag is returned, and any message it carries is dropped.
        var result = pb.IsExistItemSn(itemNo, itemSn);
        return result.IsSuccess;
    }

    /// <summary>
    /// 退货时判断序列号是否存在
    /// </summary>
    /// <param name="itemNo">商品编号</param>
    /// <param name="itemSn">序列号</param>
    /// <param name="returnSrcFlowNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public bool IsExistItemSnForReturn(string itemNo, string itemSn, string returnSrcFlowNo)//返回商品编号和序列号是否存在
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        // Same as IsExistItemSn, but the source flow number of the return is also passed, and only
        // IsSuccess is returned.
        var result = pb.IsExistItemSnForReturn(itemNo, itemSn, returnSrcFlowNo);
        return result.IsSuccess;
    }

    #endregion 序列号暂存

    #region 大礼包

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetTendVipInfo(string cardId)
    {
        PosServiceBll pb = new PosServiceBll();
        DataTable dt = pb.GetTendVipInfo(cardId);
        // nameof yields the literal "t_rm_tend_vip_info". The three gift-package member queries in
        // this region share that table name. A null result would throw here.
        dt.TableName = nameof(t_rm_tend_vip_info);
        return dt;
    }

    /// <summary>
    /// 读取可换油买油大礼包信息
    /// </summary>
    /// <param name="cardId">会员ID</param>
    /// <returns></returns>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetTendVipInfoOfSearch(string cardId, string condition)
    {
        PosServiceBll pb = new PosServiceBll();
        // condition is forwarded as a free string. How it filters the packages is decided by the
        // BLL.
        DataTable dt = pb.GetTendVipInfoOfSearch(cardId, condition);
        dt.TableName = nameof(t_rm_tend_vip_info);
        return dt;
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetAllTendVipInfo(string cardId)
    {
        PosServiceBll pb = new PosServiceBll();
        DataTable dt = pb.GetAllTendVipInfo(cardId);
        // Uses the same table name as GetTendVipInfo, so clients cannot tell the two results apart
        // by name alone.
        dt.TableName = nameof(t_rm_tend_vip_info);
        return dt;
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetAllTendItemInfo(string flowNo)
    {
        PosServiceBll pb = new PosServiceBll();
        DataTable dt = pb.GetAllTendItemInfo(flowNo);
        // nameof gives "GetAllTendItemInfo", so the table name tracks the method name if the
        // method is renamed.
        dt.TableName = nameof(GetAllTendItemInfo);

        return dt;
    }

    #endregion 大礼包


    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetListVipHealthInfo(string cardId)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            DataTable dt = pb.GetListVipHealthInfo(cardId); ;
            // A null result is replaced by an empty table. Without this, the TableName assignment
            // below would throw.
            if (dt == null) { dt = new DataTable(); }
            dt.TableName = "GetListVipHealthInfo";
            return dt;
        }
        catch (Exception ex) { throw ex; }
        finally
        {
            pb = null;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetListVipCard(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll = false)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // All eight arguments, including the optional isAll, are forwarded in order. A null
            // result becomes an empty, named table.
            DataTable dt = pb.GetListVipCard(cardNo, isManageByArea, vipFlag, vipAccDctType, branchNo, IsLike, likeRange, isAll); ;
            if (dt == null) { dt = new DataTable(); }
            dt.TableName = "GetListVipCard";
            return dt;
        }
        catch (Exception ex) { throw ex; }
        finally
        {
            pb = null;
        }
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetListVipCardAlone(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll = false)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Same arguments and null handling as GetListVipCard, but it calls the BLL's
            // GetListVipCardAlone and names the table accordingly.
            DataTable dt = pb.GetListVipCardAlone(cardNo, isManageByArea, vipFlag, vipAccDctType, branchNo, IsLike, likeRange, isAll); ;
            if (dt == null) { dt = new DataTable(); }
            dt.TableName = "GetListVipCardAlone";
            return dt;
        }
        catch (Exception ex) { throw ex; }
        finally
        {
            pb = null;
        }

    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetSingleVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // Takes a card id rather than a card number and has no fuzzy-match options. It still
            // returns an empty named table when the BLL yields null.
            DataTable dt = pb.GetSingleVipCard(cardId, isManageByArea, vipFlag, vipAccDctType, branchNo);
            if (dt == null) { dt = new DataTable(); }
            dt.TableName = "GetSingleVipCard";
            return dt;
        }
        catch (Exception ex) { throw ex; }
        finally
        {
            pb = null;
        }

    }

    /// <summary>
    /// 根据会员类型获取类别折扣
    /// </summary>
    /// <param name="vipType"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipTypeClsDiscount(string vipType)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll pb = new PosServiceBll();
        try
        {
            // A null result becomes an empty table, so a member type with no category discounts
            // still returns a serializable table.
            DataTable dt = pb.GetVipTypeClsDiscount(vipType);
            if (dt == null) { dt = new DataTable(); }
            dt.TableName = "GetVipTypeClsDiscount";
            return dt;
        }
        catch (Exception ex) { throw ex; }
        finally
        {
            pb = null;
        }
    }
}
