/*
 * Exposes point-of-sale operations as ASMX web methods on the partial PosService class, covering
 * store sheets, price lookups, member-card queries, tax tickets, appointments, scratch cards, the
 * online points mall, special stored-value orders and item-range counts. Each method builds a
 * fresh business-layer object for the call (PosServiceBll, PosTaxTicketBll, VipAppointmentBll or
 * RMVipInfoBll), forwards its arguments and returns the result, so these methods share no state
 * between requests. Many methods that return a DataTable name it first, because ASMX cannot
 * XML-serialize an unnamed table. Methods with a try block mostly rethrow, while the scratch-card
 * group logs through SaveErrorLog and returns null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using EVMETOR.ISHOP4.WEBSERVICE;
using System.Data;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Application.Bas;
using EVMETOR.ISHOP4.WEBSERVICE.BLL;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.CalteNo.Application.WeiXin;
using JalviNo.CalteNo.Domain;
using EVMETOR.ISHOP4.BLL;
using t_rm_vip_info = EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info;

/// <summary>
/// Summary description for Service
/// </summary>
public partial class PosService : System.Web.Services.WebService
{
    #region 调货单

    /// <summary>
    /// 新增调货单
    /// </summary>
    /// <param name="branchNo">转出门店</param>
    /// <param name="wareHouse">转入门店</param>
    /// <param name="orderMan">订货员</param>
    /// <param name="operId">操作员(登录用户)</param>
    /// <param name="loginBranchNo">当前操作员所在门店</param>
    /// <param name="memo">备注</param>
    /// <param name="details">明细</param>
    /// <param name="message">异常信息</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool SaveDiSheet(string branchNo, string wareHouse, string orderMan, string operId,
        string loginBranchNo, string memo, DataTable details, out string message)
    {
        // A new PosServiceBll per request means nothing is cached between sheet saves; validation
        // and persistence happen in the BLL, and both the returned flag and message come straight
        // from it, with no checks added here.
        PosServiceBll bll = new PosServiceBll();
        // The argument order is passed through unchanged, so a change to the BLL signature must be
        // mirrored here and in every SOAP client, since the web method's parameter names form part
        // of the service contract.
        return bll.SaveDiSheet(branchNo, wareHouse, orderMan, operId, loginBranchNo, memo, details, out message);
    }

    /// <summary>
    /// 调货单审核
    /// </summary>
    /// <param name="sheetNo">调货单号</param>
    /// <param name="operId">操作员</param>
    /// <param name="branchNo">操作员所在门店</param>
    /// <param name="memo">备注</param>
    /// <param name="message">错误消息</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool ApproveDiSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
    {
        // Approval identifies the transfer sheet by sheetNo alone; operId and branchNo record who
        // approves and from which store, and are forwarded untouched along with memo.
        PosServiceBll bll = new PosServiceBll();
        // No try block here, so any exception from the BLL becomes a SOAP fault for the client
        // rather than a false result with a message.
        return bll.ApproveDiSheet(sheetNo, operId, branchNo, memo, out message);
    }
    #endregion

    #region 盘点单

    /// <summary>
    /// 保存盘点单
    /// </summary>
    /// <param name="checkNo">盘点单号</param>
    /// <param name="branchNo">门店</param>
    /// <param name="operRange">盘点范围</param>
    /// <param name="checkCls">盘点类型、进出存、零售价</param>
    /// <param name="operId">操作员</param>
    /// <param name="loginBranchNo">操作员所在门店</param>
    /// <param name="memo">备注</param>
    /// <param name="details">明细</param>
    /// <param name="message">message</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool SaveCRSheet(string checkNo, string branchNo, string operRange, string checkCls, string operId,
        string loginBranchNo, string memo, DataTable details, out string message)
    {
        // Unlike the transfer and purchase sheets, the caller supplies the stocktake number
        // (checkNo) itself, together with the range and class of the count.
        PosServiceBll bll = new PosServiceBll();
        // The details DataTable is handed over as received; its column layout is whatever the BLL
        // reads, so clients and BLL must agree on it.
        return bll.SaveCRSheet(checkNo, branchNo, operRange, checkCls, operId, loginBranchNo, memo, details, out message);
    }
    #endregion

    #region 商品调价单

    /// <summary>
    /// 获取零售类型价格类型
    /// </summary>
    /// <param name="condition">查询条件：operId:操作员,branchNo:门店,baseOnSalePriceType:用哪个零售价类型,baseOnTransPrice:按调出调入价,baseOnTransPriceType:调出调入价类型,
    /// exchangeRange:上下浮动价范围,isValue:输入框里输入的是差价还是折扣,ws_rel_con:给用户输入价格的倍数(更大的价格范围,就需要除以10倍的差价),ws_rel_con</param>
    /// <param name="items">商品信息</param>
    /// <returns>零售价</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetPrice(DataTable condition, DataTable items)
    {
        // The condition table carries the pricing switches listed above as columns; items carries
        // the goods to price, and both reach the BLL unchanged.
        PosServiceBll bll = new PosServiceBll();
        // The returned table is passed back without setting a TableName here, so its name is
        // whatever the BLL gave it.
        return bll.GetPrice(condition, items);
    }


    #endregion

    #region 门店进货单

    /// <summary>
    /// 保存门店进货单
    /// </summary>
    /// <param name="branchNo">门店</param>
    /// <param name="dbNo">供应商</param>
    /// <param name="orderMan">订货员</param>
    /// <param name="operId">操作员</param>
    /// <param name="reasonNo">原因</param>
    /// <param name="loginBranchNo">操作员所在门店</param>
    /// <param name="memo">备注</param>
    /// <param name="details">商品明细</param>
    /// <param name="message">异常信息</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool SaveJOSheet(string branchNo, string dbNo, string orderMan, string operId, string reasonNo,
        string loginBranchNo, string memo, DataTable details, out string message)
    {
        // The purchase sheet adds a supplier (dbNo) and a reason code (reasonNo) to the same save
        // pattern used for transfers.
        PosServiceBll bll = new PosServiceBll();
        // message is an out parameter, so it is always assigned by the BLL before this method
        // returns normally.
        return bll.SaveJOSheet(branchNo, dbNo, orderMan, operId, reasonNo, loginBranchNo, memo, details, out message);
    }

    /// <summary>
    /// 进货单审批接口
    /// </summary>
    /// <param name="sheetNo">进货单号</param>
    /// <param name="operId">操作员</param>
    /// <param name="branchNo">所在门店</param>
    /// <param name="memo">备注</param>
    /// <param name="message">异常信息</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool ApproveJoSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
    {
        // Same shape as the transfer and price-adjustment approvals: sheet number, approver,
        // approver's store and memo.
        PosServiceBll bll = new PosServiceBll();
        // Result and message come entirely from the BLL; this wrapper adds no error handling.
        return bll.ApproveJoSheet(sheetNo, operId, branchNo, memo, out message);
    }
    #endregion

    #region 进货改进价单
    /// <summary>
    /// 获取进货条目成本价
    /// </summary>
    /// <param name="condition">查询条件：operId:操作员,branchNo:门店,baseOnCostPrice:是否按进货价的方式</param>
    /// <param name="items">商品信息</param>
    /// <returns>成本价信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetCostPrice(DataTable condition, DataTable items)
    {
        // condition holds operId, branchNo and the baseOnCostPrice switch; items lists the goods
        // whose cost price is wanted.
        PosServiceBll bll = new PosServiceBll();
        // As with GetPrice, the table is returned as the BLL built it, without renaming.
        return bll.GetCostPrice(condition, items);
    }
    #endregion

    #region 调价单

    /// <summary>
    /// 保存调价单
    /// </summary>
    /// <param name="operId">操作员</param>
    /// <param name="currentBranchNo">当前门店</param>
    /// <param name="supplierNo">供应商</param>
    /// <param name="supplierSaleWay">供应商销售方式</param>
    /// <param name="wareHouse">所在仓库</param>
    /// <param name="buyer">采购员</param>
    /// <param name="memo">备注</param>
    /// <param name="expirationOfPay">缴费日期</param>
    /// <param name="details">条目</param>
    /// <param name="message">信息</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool SaveSOSheet(string operId, string currentBranchNo, string supplierNo, string supplierSaleWay, string wareHouse,
        string buyer, string memo, DateTime expirationOfPay, DataTable details, ref string message)
    {
        // message is passed by ref, not out, so the caller must give it a value first and the BLL
        // may read it as well as overwrite it.
        PosServiceBll bll = new PosServiceBll();
        // expirationOfPay travels as a DateTime, so SOAP clients send it in XML date-time form.
        return bll.SaveSOSheet(operId, currentBranchNo, supplierNo, wareHouse, buyer, memo, expirationOfPay, details, ref message);
    }

    /// <summary>
    /// 调价单审批
    /// </summary>
    /// <param name="sheetNo">调价单号</param>
    /// <param name="operId">操作员</param>
    /// <param name="branchNo">操作员所在门店</param>
    /// <param name="memo">备注</param>
    /// <param name="message">异常信息</param>
    /// <returns>bool</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool ApproveSOSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
    {
        // Approval of the price-adjustment sheet follows the same pattern as the other approvals
        // in this class.
        PosServiceBll bll = new PosServiceBll();
        // The out message is assigned by the BLL; exceptions are not caught here.
        return bll.ApproveSOSheet(sheetNo, operId, branchNo, memo, out message);
    }
    #endregion

    #region 批发商品价格设置单

    /// <summary>
    /// 获取批发价格
    /// </summary>
    /// <param name="condition">查询条件：operId:操作员,branchNo:操作员所属门店,hsalePriceType:按哪个零售价计算,jhSupplierType:供应商类型,jhSupplier:供应商
    /// wscal_mode:按什么方式取批发价,ws_rel_con:批发价格设置倍数，jcldiscshow:自动带出批发折扣标识</param>
    /// <param name="items">商品条目信息</param>
    /// <returns>批发价格信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetWsPrice(DataTable condition, DataTable items)
    {
        // condition carries the wholesale settings (price type, supplier, calculation mode,
        // multiplier, discount flag) as columns; the method is traced at ITEM level rather than
        // Sheet.
        PosServiceBll bll = new PosServiceBll();
        // The returned table goes back to the client without renaming here.
        return bll.GetWsPrice(condition, items);
    }
    #endregion

    #region 会员卡查询
    /// <summary>
    /// 根据会员内码/卡号查询会员所有信息（批量）
    /// </summary>
    /// <param name="cardNo">会员卡内码</param>
    /// <param name="isManageByArea">是否区域管理</param>
    /// <param name="vipFlag">是否会员查询</param>
    /// <param name="vipAccDctType">会员账户类型　'0':积分，'1':储值，'2':券</param>
    /// <param name="branchNo">门店</param>
    /// <param name="IsLike">是否模糊匹配(手机号2015-09-11)</param>
    /// <param name="likeRange">模糊匹配值(手机号2015-09-11)</param>
    /// <returns>会员数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetListAllStatusVipCard(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType,
        string branchNo, bool IsLike, string likeRange, bool isAll = false)
    {
        // The BLL reference is declared outside the try so the finally block can reach it.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // All eight arguments, including isAll, pass through unchanged; IsLike with likeRange
            // switches the BLL to a partial match on the given value.
            DataTable data = bll.GetListAllStatusVipCard(cardNo, isManageByArea, vipFlag, vipAccDctType, branchNo, IsLike, likeRange, isAll);
            // A null result is replaced with an empty table so the name can still be set and the
            // client receives an empty, named table rather than nothing.
            if (null == data)
                data = new DataTable();
            // The fixed name lets the client find the table after XML round-trip; ASMX refuses to
            // serialize a DataTable whose TableName is empty.
            data.TableName = "GetListAllStatusVipCard";
            return data;
        }
        catch (Exception ex)
        {
            // Rethrows so the failure reaches the client as a SOAP fault; nothing is logged here.
            throw ex;
        }
        finally
        {
            // Runs on success and on failure alike, dropping the reference to the per-request BLL.
            bll = null;
        }
    }

    /// <summary>
    /// 根据会员内码/卡号查询会员所有信息（单条）
    /// </summary>
    /// <param name="cardId">会员卡内码</param>
    /// <param name="isManageByArea">是否区域管理</param>
    /// <param name="vipFlag">是否会员查询</param>
    /// <param name="vipAccDctType">会员账户类型　'0':积分，'1':储值，'2':券</param>
    /// <param name="branchNo">门店</param>
    /// <returns>会员数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSingleVipCardAllStatus(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType,
        string branchNo)
    {
        // Single-card variant of the lookup above: it takes an internal card id instead of a
        // number with match options.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Arguments pass straight to the BLL, which decides how vipFlag and vipAccDctType
            // filter the result.
            DataTable data = bll.GetSingleVipCardAllStatus(cardId, isManageByArea, vipFlag, vipAccDctType, branchNo);
            // Same null-to-empty rule as the batch lookup, so callers never receive a null table
            // from this method.
            if (null == data)
                data = new DataTable();
            // Clients must read this result by the name GetSingleVipCardAllStatus.
            data.TableName = "GetSingleVipCardAllStatus";
            return data;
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
    /// 根据会员内码或者卡号查询会员不同于刚开卡时的其他所有信息（单条）
    /// </summary>
    /// <param name="cardId">会员卡内码或卡号</param>
    /// <param name="isManageByArea">是否区域管理</param>
    /// <param name="vipAccDctType">会员账户类型　'0':积分，'1':储值，'2':券</param>
    /// <param name="branchNo">门店</param>
    /// <param name="cardNo">卡号还是卡内码的区分标识</param>
    /// <returns>会员数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSingleVipCardOtherAllStatus(string cardId, bool isManageByArea, string vipAccDctType,
        string branchNo, bool cardNo)
    {
        // Variant that takes either a card number or an internal code in cardId, with the bool
        // cardNo telling the BLL which of the two was given.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // No vipFlag here, unlike the two lookups above; the remaining filters are forwarded
            // as received.
            DataTable data = bll.GetSingleVipCardOtherAllStatus(cardId, isManageByArea, vipAccDctType, branchNo, cardNo);
            // Null is again replaced with an empty table before naming.
            if (null == data)
                data = new DataTable();
            // The table name differs from the method name; client code reading by name must use
            // GetSingleVipCard.
            data.TableName = "GetSingleVipCard";
            return data;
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
    /// 根据会员操作状态对会员卡进行状态转换
    /// </summary>
    /// <param name="operStatus">会员操作状态</param>
    /// <param name="cardStatus">卡状态</param>
    /// <param name="objVip">会员信息</param>
    /// <param name="msg">错误信息</param>
    /// <returns>操作是否成功</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool UpdateCardStatus(string operStatus, string cardStatus, t_rm_vip_info objVip, out string msg)
    {
        // objVip is the t_rm_vip_info type from EVMETOR.ISHOP4.WEBSERVICE, chosen by the using
        // alias at the top of the file to settle which of the imported types of that name is
        // meant.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The BLL applies the transition from operStatus and cardStatus and fills msg; the
            // bool is returned unchanged.
            bool bl = bll.UpdateCardStatus(operStatus, cardStatus, objVip, out msg);
            return bl;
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
    /// 根据CARD_ID获取会员卡在指定时间范围内的消费数据
    /// </summary>
    /// <param name="card_id">会员卡号</param>
    /// <param name="startDate">开始日期</param>
    /// <param name="endDate">结束日期</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSaleFlowByVips(string branch_no, string card_id, string startDate, string endDate)
    {
        // Returns sales made with the card between the two dates; the dates arrive as strings and
        // are interpreted by the BLL.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The fifth argument is always false from this method; the table is used without a
            // null check, so the BLL is relied on to return one.
            DataTable data = bll.GetSaleFlowByVips(branch_no, card_id, startDate, endDate, false);
            // The name lets the client pick out the combined store and head-office purchase rows.
            data.TableName = "GetSaleFlowByVips";
            return data; //返回门店和总部会员购物数据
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
    /// 根据MOBILE获取会员卡在指定时间范围内的消费数据
    /// </summary>
    /// <param name="mobile">会员手机号</param>
    /// <param name="startDate">开始日期</param>
    /// <param name="endDate">结束日期</param>
    /// <returns>返回门店和总部会员购物数据</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSaleFlowByKZVips(string branch_no, string mobile, string startDate, string endDate)
    {
        // Same query keyed by mobile number instead of card id, through a separate BLL method.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Result is named GetSaleFlowByKZVips; no null guard precedes the naming.
            DataTable data = bll.GetSaleFlowByKZVips(branch_no, mobile, startDate, endDate);
            data.TableName = "GetSaleFlowByKZVips";
            return data;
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
    /// 根据单据号码查询消费数据
    /// </summary>
    /// <param name="flow_no">FLOW_NO（由BRANC_NO及流水号组成）</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSaleFlowByFlow(string flow_no)
    {
        // flow_no identifies one sale and, per its parameter comment, combines the branch number
        // with the serial number.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Returns the rows for that single flow number, named GetSaleFlowByFlow.
            DataTable data = bll.GetSaleFlowByFlow(flow_no);
            data.TableName = "GetSaleFlowByFlow";
            return data; //返回门店和总部会员购物数据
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

    #region 扫描开票

    /// <summary>
    /// 获取百旺参数设置
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public TaxTicketSetDTO GetTaxTicketSet()
    {
        // Tax-ticket methods use PosTaxTicketBll rather than PosServiceBll.
        PosTaxTicketBll bll = new PosTaxTicketBll();
        try
        {
            // The settings come back as a TaxTicketSetDTO, which ASMX serializes as XML for the
            // client.
            TaxTicketSetDTO data = bll.GetTaxTicketSet();
            return data;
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
    /// 新增RptTaxTicketMaster
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="err"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool TaxTicketCreate(RptTaxTicketMasterDTO entity, ref string err)
    {
        // Creates a tax-ticket master record from the DTO the client sends.
        PosTaxTicketBll bll = new PosTaxTicketBll();
        try
        {
            // err is ref, so the caller's initial value is visible to the BLL, which may replace
            // it with an error text.
            var data = bll.CreateTaxTicket(entity, ref err);
            return data;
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
    /// 删除RptTaxTicketMaster
    /// </summary>
    /// <param name="id"></param>
    /// <param name="err"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool TaxTicketDelete(long id, ref string err)
    {
        // Deletion is by the numeric record id, not by flow number.
        PosTaxTicketBll bll = new PosTaxTicketBll();
        try
        {
            // Returns the BLL's success flag; err carries any reason set by the BLL.
            var data = bll.DeleteTaxTicket(id, ref err);
            return data;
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
    [Trace(TraceLevel = TraceLevel.Other)]
    public RptTaxTicketMasterDTO TaxTicketFirstOrDefault(string flow_no)
    {
        // Looks up the tax ticket for one sale flow number and returns a single DTO or null.
        PosTaxTicketBll bll = new PosTaxTicketBll();
        try
        {
            // TaxTicketQuery takes a key/value condition map; only the flow_no key is supplied, so
            // matching on other fields is not done here.
            Dictionary<string, object> condition = new Dictionary<string, object>();
            condition.Add("flow_no", flow_no);
            var data = bll.TaxTicketQuery(condition);
            // Both a null list and an empty list come back to the client as null.
            if (data == null || data.Count <= 0)
                return null;
            // With several matches, only the first in the order the BLL returned is sent; two
            // tickets for one flow number yield just the first.
            return data.FirstOrDefault();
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
    /// 根据FLOW_NO查SALE_FLOW数据
    /// </summary>
    /// <param name="flow_no"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.PAY)]
    public DataTable FindSaleFlow(string flow_no)
    {
        // Reads sale flow rows through the tax-ticket BLL, traced at PAY level.
        PosTaxTicketBll bll = new PosTaxTicketBll();
        try
        {
            // Uses the same dictionary condition form as TaxTicketFirstOrDefault, again keyed only
            // by flow_no.
            Dictionary<string, object> condition = new Dictionary<string, object>();
            condition.Add("flow_no", flow_no);
            DataTable ds = bll.FindSaleFlow(condition);
            // The table is named FindSaleFlow so it can be serialized and identified by the
            // client.
            ds.TableName = "FindSaleFlow";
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

    #region 人脸匹配
    /// <summary>
    /// 人脸匹配卡号
    /// </summary>
    /// <param name="faceId"></param>
    [Trace(TraceLevel = TraceLevel.Other)]
    [WebMethod]
    public string FaceCardId_ex(string faceId, string cardId)
    {
        // Takes both a face id and a card id and returns whatever string the BLL produces for the
        // pair.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The string result is passed back unchanged; exceptions are rethrown.
            return bll.FaceCardId_ex(faceId, cardId);
        }
        catch (Exception e)
        {
            throw e;
        }
        finally
        {
            bll = null;
        }
    }
    #endregion

    #region 面部识别卡号过期
    /// <summary>
    /// 人脸匹配卡号
    /// </summary>
    /// <param name="faceId"></param>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public string FaceCardId(string faceId)
    {
        // Takes only the face id; the result string comes straight from the BLL.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // No card id is passed, unlike FaceCardId_ex.
            return bll.FaceCardId(faceId);
        }
        catch (Exception e)
        {
            throw e;
        }
        finally
        {
            bll = null;
        }
    }
    #endregion

    #region 商品档案商品日销量
    /// <summary>
    /// 门店商品档案界面，显示门店商品日销量。（该商品柜台平均销量：该商品多次销售日均数量。）
    /// </summary>
    /// <param name="branch_no">门店</param>
    /// <param name="item_no">商品编码</param>
    /// <param name="beginDate">开始日期</param>
    /// <param name="endDate">结束日期</param>
    /// <returns>销量</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public decimal AverageSales(string branch_no, string item_no, DateTime beginDate, DateTime endDate)
    {
        // Returns the store's daily average sales of one item over the date range, as computed by
        // the BLL.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The dates are passed as DateTime values, so SOAP clients send them in XML date-time
            // form.
            return bll.AverageSales(branch_no, item_no, beginDate, endDate);
        }
        catch (Exception e)
        {
            throw e;
        }
        finally
        {
            bll = null;
        }
    }
    #endregion

    #region 付款方式校验

    /// <summary>
    /// 付款方式校验
    /// </summary>
    /// <returns>1:正常付款方式大于1 2:付款方式不允许为空 3:正常付款方式等于1</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.PAY)]
    public string GetPayMethodValidity()
    {
        // Returns a string status code for the configured payment methods; the codes are those
        // listed in the returns comment.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The code is passed through unchanged, and exceptions are rethrown.
            return bll.GetPayMethodValidity();
        }
        catch (Exception e)
        {
            throw e;
        }
        finally
        {
            bll = null;
        }
    }
    #endregion

    #region 获取信用卡是否校验

    /// <summary>
    /// 获取信用卡是否校验
    /// </summary>
    /// <param name="sys_var_id">变量ID</param>
    /// <param name="default_val">默认变量</param> 
    /// <returns>sys_var_val</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetSystemValue(string sys_var_id, string default_val)
    {
        // Reads one system variable, with default_val handed to the BLL alongside sys_var_id.
        PosServiceBll bll = new PosServiceBll();
        // No try block, so exceptions propagate directly as SOAP faults.
        return bll.GetSystemValue(sys_var_id, default_val);
    }
    #endregion

    #region 预约服务

    /// <summary>
    /// 取得预约列表
    /// </summary>
    /// <param name="appointmentDate">预定日期</param>
    /// <param name="cardId">服务人员</param>
    /// <param name="projectId">支持项目</param>
    /// <param name="status">预约状态</param>
    /// <returns>预约列表</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public List<VipAppointmentDto> GetAppointmentList(DateTime? appointmentDate, string cardId, string projectId,
        ApponintmentStatusEnum status)
    {
        // Appointment methods use VipAppointmentBll and follow the same rethrow-and-clear pattern.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            // appointmentDate is nullable and passed through as is; the fifth argument is always
            // an empty string from this method.
            return bll.GetAppointmentList(appointmentDate, cardId, projectId, status, string.Empty);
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
    /// 取得预约信息
    /// </summary>
    /// <param name="vGuid">预约GUID</param>
    /// <returns>预约信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public VipAppointmentDto GetAppointment(string vGuid)
    {
        // Fetches a single appointment by its GUID string.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            // Returns the DTO from the BLL unchanged.
            return bll.GetAppointment(vGuid);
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
    /// 新增预约
    /// </summary>
    /// <param name="dto">预约信息</param>
    /// <param name="message">错误信息</param>
    /// <returns>预约信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public VipAppointmentDto AddAppointment(VipAppointmentDto dto, out string message)
    {
        // Returns the appointment DTO from the BLL; message is an out value set by the BLL.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            // The DTO the client sends is handed to the BLL, and the DTO it returns is what the
            // client receives.
            return bll.AddAppointment(dto, out message);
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
    /// 删除预约信息
    /// </summary>
    /// <param name="guids">预约guid</param>
    /// <param name="message">出错信息</param>
    /// <returns>预约列表</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool DeleteAppointments(List<string> guids, out string message)
    {
        // Deletes several appointments in one call; a single message covers the whole batch.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            // The bool reports the outcome of the batch as decided by the BLL.
            return bll.DeleteAppointments(guids, out message);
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
    /// 修改预约信息
    /// </summary>
    /// <param name="dto">预约信息</param>
    /// <param name="message">出错信息</param>
    /// <returns>预约信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool UpdateAppointment(VipAppointmentDto dto, out string message)
    {
        // Update, confirm, cancel and activate each take the full DTO and return a bool plus an
        // out message.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            // Result and message come straight from the BLL.
            return bll.UpdateAppointment(dto, out message);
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
    /// 确认预约
    /// </summary>
    /// <param name="dto">预约信息</param>
    /// <param name="message">出错信息</param>
    /// <returns>预约信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool ConfirmAppointment(VipAppointmentDto dto, out string message)
    {
        // Confirmation is a separate BLL call from a general update.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            return bll.ConfirmAppointment(dto, out message);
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
    /// 取消预约
    /// </summary>
    /// <param name="dto">预约信息</param>
    /// <param name="message">出错信息</param>
    /// <returns>预约信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool CancelAppointment(VipAppointmentDto dto, out string message)
    {
        // Cancellation goes through its own BLL call with the same DTO shape.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            return bll.CancelAppointment(dto, out message);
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
    /// 激活预约
    /// </summary>
    /// <param name="dto">预约信息</param>
    /// <param name="message">出错信息</param>
    /// <returns>预约信息</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool ActiveAppointment(VipAppointmentDto dto, out string message)
    {
        // Activation returns the BLL's flag and message unchanged.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            return bll.ActiveAppointment(dto, out message);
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
    /// 取得所有理疗师
    /// </summary>
    /// <returns>理疗师列表</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public List<TechnicianInfoDTO> GetTechnicianInfos(string technicianNo, string technicianName, string branchNo)
    {
        // All three filters are strings passed through; their matching rules belong to the BLL.
        VipAppointmentBll bll = new VipAppointmentBll();
        try
        {
            return bll.GetTechnicianInfos(technicianNo, technicianName, branchNo);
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
    /// 预约时OFFLINE查询未完成疗程
    /// </summary>
    /// <param name="serverNo">顾问(美疗师)</param>
    /// <param name="serverName">会员卡号</param>
    /// <param name="branchNo">门店</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJcPlanList(string serverNo, string serverName, string branchNo)
    {
        // The BLL type is written with its full namespace, so this call always uses the
        // EVMETOR.ISHOP4.WEBSERVICE.BLL class.
        EVMETOR.ISHOP4.WEBSERVICE.BLL.VipAppointmentBll bll = new EVMETOR.ISHOP4.WEBSERVICE.BLL.VipAppointmentBll();
        try
        {
            // Returns the BLL's DataTable without setting a name here.
            return bll.GetJcPlanList(serverNo, serverName, branchNo);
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

    #region 线上刮刮卡
    /// <summary>
    /// 线上刮刮卡:线上刮刮卡
    /// </summary>
    /// <param name="lastTime">开始时间</param>
    /// <returns>线上刮刮卡记录集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public string GetOnlinePrizeList(DateTime lastTime)
    {
        // In this region errors are logged and swallowed instead of rethrown, so clients see null
        // or false rather than a SOAP fault.
        try
        {
            PosServiceBll bll = new PosServiceBll();
            // The list is serialized to JSON; a null list from the BLL becomes the string "null",
            // whereas a failure returns an actual null reference.
            return Newtonsoft.Json.JsonConvert.SerializeObject(bll.GetOnlinePrizeList(lastTime));
        }
        catch (Exception ex)
        {
            // Only the exception message is logged; the stack trace is not passed to SaveErrorLog.
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 线上刮刮卡:获取抽奖统计信息
    /// </summary>
    /// <returns>线上刮刮卡记录集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public DataSet GetDrawInfo()
    {
        // ds starts as null and is returned only when the BLL call succeeds.
        PosServiceBll bll = new PosServiceBll();
        DataSet ds = null;
        try
        {
            // The DataSet is returned as the BLL built it, with no table renaming here.
            ds = bll.GetDrawInfo();
            return ds;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 线上刮刮卡:查询刮刮卡记录
    /// </summary>
    /// <param name="startTime">开始时间</param>
    /// <param name="endTime">结束时间</param>
    /// <param name="mobile">手机号</param>
    /// <param name="shopid">门店</param>
    /// <returns>线上刮刮卡记录集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public string GetOnlinePrize(string startTime, string endTime, string mobile, string shopid)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();
            // Query results are returned as a JSON string, as in GetOnlinePrizeList.
            return Newtonsoft.Json.JsonConvert.SerializeObject(bll.GetOnlinePrize(startTime, endTime, mobile, shopid));
        }
        catch (Exception ex)
        {
            // On failure the message is logged and the method falls through to return null.
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 线上刮刮卡:领取奖项
    /// </summary>
    /// <param name="shop_id">门店</param>
    /// <param name="val">奖项记录(JSON)</param>
    /// <returns>是否成功</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public bool SavePrize(string shop_id, string val, ref string message)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();
            // val must be a JSON array of RptOnlinePrizeDTO; malformed JSON throws here and ends
            // in the catch, returning false with message left as the caller set it.
            List<RptOnlinePrizeDTO> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RptOnlinePrizeDTO>>(val);
            // shop_id and the deserialized list go to the BLL, which may update message through
            // the ref parameter.
            return bll.SavePrize(shop_id, list, ref message);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return false;
    }

    /// <summary>
    /// 线上刮刮卡:获取抽奖记录
    /// </summary>
    /// <param name="startTime">开始日期</param>
    /// <param name="endTime">结束日期</param>
    /// <param name="cardNo">卡号</param>
    /// <returns>线上刮刮卡记录集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.BILL)]
    public DataTable GetLotteryHis(string startTime, string endTime, string cardNo, string branchNo)
    {
        // Lottery history is traced under both the VIP and BILL levels combined.
        PosServiceBll bll = new PosServiceBll();
        DataTable data = null;
        try
        {
            // A null result would make the TableName assignment throw, which the catch turns into
            // a logged error and a null reply.
            data = bll.GetLotteryHis(startTime, endTime, cardNo, branchNo);
            // The table is named LotteryHis for the client.
            data.TableName = "LotteryHis";
            return data;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    #endregion

    #region 线上积分商城
    /// <summary>
    /// 线上积分商城:更新线上积分兑换商品的库存
    /// </summary>
    /// <param name="olScoreItem">线上积分兑换商品信息</param>
    /// <param name="isSend">是否配送</param>
    /// <param name="branchNo">门店编码</param>
    /// <returns>成功/失败</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.BILL | TraceLevel.Error)]
    public bool OLScoreUpdateStock(DataTable olScoreItem, bool isSend, string branchNo,
      string card_id, string operId, decimal adAcc)
    {
        // Updates online points-mall stock for the items in olScoreItem, with card, operator and
        // the adAcc amount passed along to the BLL.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The bool comes from the BLL; exceptions are rethrown rather than logged.
            return bll.OLScoreUpdateStock(olScoreItem, isSend, branchNo, card_id, operId, adAcc);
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
    /// 线上积分商城:更新线上积分兑换商品的库存
    /// </summary>
    /// <param name="oLScoreFlowNo">线上积分兑换流水号</param>
    /// <param name="item_no">线上商品id</param>
    /// <returns>成功/失败</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.BILL | TraceLevel.Error)]
    public DataTable OLScoreItembarcode(string oLScoreFlowNo, string item_no)
    {
        // Returns barcode rows for one online exchange flow number and online item id.
        PosServiceBll bll = new PosServiceBll();
        DataTable data = null;
        try
        {
            // No null guard precedes naming the table OLScoreItembarcode.
            data = bll.OLScoreItembarcode(oLScoreFlowNo, item_no);
            data.TableName = "OLScoreItembarcode";
            return data;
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
    /// 刮刮卡:奖品领取、新单生成
    /// </summary>
    /// <param name="flow_nos">刮刮卡流水列表</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.WOrder)]
    public bool UpdateLotteryLoss(List<string> flow_nos)
    {
        // Delegates to ExecuteMethod with a lambda that calls UpdateLotteryLoss with the flow
        // numbers and true, and passes false as the second argument.
        return ExecuteMethod<bool>(
             bll => bll.UpdateLotteryLoss(flow_nos, true),
             false);
    }
    #endregion

    #region 特殊储值订单
    /// <summary>
    /// 获取特殊储值单数据
    /// </summary>
    /// <param name="cardId">会员内码</param>
    /// <param name="isPay">是否已支付</param>
    /// <param name="branchNo">门店</param>
    /// <returns>特殊储值单数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSpecSavList(string cardId, bool isPay, string branchNo)
    {
        // Lists special stored-value orders for a member, filtered by paid state and store.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The table is named GetSpecSavList; several methods below reuse the same name.
            DataTable data = bll.GetSpecSavList(cardId, isPay, branchNo);
            data.TableName = "GetSpecSavList";
            return data;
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
    /// 获取特殊储值单冲正数据
    /// </summary>
    /// <param name="cardId">会员内码</param>
    /// <returns>特殊储值单数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetReversibleSavList(string cardId)
    {
        // Lists the member's special stored-value orders that can be reversed.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Named GetReversibleSavList for the client.
            DataTable data = bll.GetReversibleSavList(cardId);
            data.TableName = "GetReversibleSavList";
            return data;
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
    /// 根据特储流水获取单条特殊储值数据
    /// </summary>
    /// <param name="flowId">特储流水</param>
    /// <returns>特殊储值单数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSpecSav(decimal flowId)
    {
        // Fetches one special stored-value record by its decimal flow id; the result still uses
        // the list table name.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable data = bll.GetSpecSav(flowId);
            data.TableName = "GetSpecSavList";
            return data;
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
    /// 根据特储流水批量获取特殊储值明细
    /// </summary>
    /// <param name="specSavFlowIds">特储流水</param>
    /// <returns>特殊储值单数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSpecSavByFlowNo(string specSavFlowIds)
    {
        // specSavFlowIds is one string carrying several flow ids for a batch lookup; its separator
        // format is whatever the BLL parses.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The result again takes the shared name GetSpecSavList.
            DataTable data = bll.GetSpecSavByFlowNo(specSavFlowIds);
            data.TableName = "GetSpecSavList";
            return data;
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
    /// 获取特殊储值单明细
    /// </summary>
    /// <param name="flowNo">流水号</param>
    /// <returns>特殊储值单数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetSpecSavPayFlow(string flowNo)
    {
        // Returns payment-flow detail for a special stored-value order by flow number, under the
        // shared name.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable data = bll.GetSpecSavPayFlow(flowNo);
            data.TableName = "GetSpecSavList";
            return data;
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
    /// 获取特殊储值单明细
    /// </summary>
    /// <param name="flowNo">流水号</param>
    /// <returns>特殊储值单数据集</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetReturnSpecSavPayFlow(string flowNo)
    {
        // Return-side counterpart of GetSpecSavPayFlow; only this one names its table
        // GetReturnSpecSavList.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable data = bll.GetReturnSpecSavPayFlow(flowNo);
            data.TableName = "GetReturnSpecSavList";
            return data;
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

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Other)]
    public DataTable GetGZSaleFlow(string flowNos)
    {
        // flowNos is a single string that may carry several flow numbers, parsed by the BLL.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The result is named GetGZSaleFlow; no null guard precedes the naming.
            DataTable data = bll.GetGZSaleFlow(flowNos);
            data.TableName = "GetGZSaleFlow";
            return data;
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

    #region 根据要求到物料类别
    /// <summary>
    /// 根据要求到物料类别
    /// </summary>
    /// <param name="items">item_no,需要到数量</param>
    /// <returns>满足要求的数量</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public string GetItemClassNames(string items)
    {
        // These three methods use RMVipInfoBll and have no try block, so exceptions propagate as
        // SOAP faults.
        RMVipInfoBll bll = new RMVipInfoBll();
        string itemClassRange = string.Empty;
        // The BLL also returns a class range through the out parameter, but only the count string
        // goes back to the client.
        string num = bll.GetItemClassNames(items, out itemClassRange);
        bll = null;
        return num;
    }
    #endregion

    #region 根据要求到品牌
    /// <summary>
    /// 根据要求到品牌
    /// </summary>
    /// <param name="items">item_no,需要到数量</param>
    /// <returns>满足要求的数量</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public string GetItemBrandNames(string items)
    {
        // Same pattern as GetItemClassNames, but the BLL counts against brands instead of item
        // classes.
        RMVipInfoBll bll = new RMVipInfoBll();
        string itemClassRange = string.Empty;
        // The out range from the BLL is not passed on; the client receives only the count string.
        string num = bll.GetItemBrandNames(items, out itemClassRange);
        bll = null;
        return num;
    }

    #endregion

    #region 根据要求到商品
    /// <summary>
    /// 根据要求到商品
    /// </summary>
    /// <param name="items">item_no,需要到数量</param>
    /// <returns>满足要求的数量</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public string GetItemNames(string items)
    {
        // Same pattern again, counting against individual items.
        RMVipInfoBll bll = new RMVipInfoBll();
        string itemClassRange = string.Empty;
        // Only the count string reaches the client; the range from the out parameter stays local.
        string num = bll.GetItemNames(items, out itemClassRange);
        bll = null;
        return num;
    }
    #endregion
}
