/*
 * Exposes point-of-sale operations as ASMX web methods on the partial PosService class, covering
 * store gift orders, scanned-receipt refunds, shopping-card flows and customers, store closing,
 * and VIP gift, coupon and card-change queries. Most methods create a new PosServiceBll for each
 * call, forward their arguments unchanged, name any returned DataTable and rethrow failures, so no
 * state is shared between requests. A few build their own results:
 * GetVipCumalativeFullGiftGoodsDic packs per-sheet gifted quantities into one delimited string,
 * and GetVipGiftInfo calls other web methods of this class directly and bundles four tables into
 * one DataSet. ChangeCard uses the private getCardInfo to load both cards, then moves the stored
 * balance and reports the outcome as an integer code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;
using EVMETOR.Common;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json;

/// <summary>
/// PosService 的摘要说明
/// </summary>
public partial class PosService : System.Web.Services.WebService
{

    /// <summary>
    /// 完成赠送的门店订单状态
    /// </summary>
    /// <param name="orderNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.WOrder)]
    public bool DealGiftOrder(string orderNo, string order_status)
    {
        // A fresh business-layer object is created on every request, and nothing is kept on the
        // service instance, so concurrent calls do not share BLL state. Every wrapper below
        // follows this same create, forward, rethrow shape.
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The boolean from the business layer is returned to the POS client unchanged, and
            // order_status is passed through without checks here.
            return psb.DealGiftOrder(orderNo, order_status);
        }
        catch (Exception ex)
        {
            // Failures are not turned into a return value; the exception leaves the web method,
            // and the ASMX runtime reports it to the SOAP client as a fault.
            throw ex;
        }
        finally
        {
            // The finally block runs on both the return path and the throw path.
            psb = null;
        }
    }

    /// <summary>
    /// 根据门店订单获取需要退货门店的信息
    /// </summary>
    /// <param name="orderNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string ScanShopingNeedRefundFull(string orderNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The refund information comes back as a string built by the business layer and is
            // relayed without parsing.
            return psb.ScanShopingNeedRefundFull(orderNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 扫描小票退货时，查询对应小票的可退商品
    /// </summary>
    /// <param name="orderNo"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string ScanShopingNeedRefundPart(string orderNo, string refundDto)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // refundDto is passed through as raw text; any parsing of it happens in the business
            // layer.
            return psb.ScanShopingNeedRefundPart(orderNo, refundDto);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 扫描小票退货时，查询对应小票的可退商品
    /// </summary>
    /// <param name="dtoStr"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string ScanShopingBeforeRefundPart(string dtoStr)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The business layer wraps its answer in a Result<string>.
            Result<string> result=psb.ScanShopingBeforeRefundPart(dtoStr);
            // Only the Data member is sent to the client, so anything else the Result carries does
            // not cross this web method boundary.
            return result.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 获取退货门店订单明细
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="where"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataSet ScanShopingRefundOrder(string branchNo, string where)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // branchNo and the where text are both forwarded as given, and the DataSet is returned
            // without renaming its tables.
            return psb.ScanShopingRefundOrder(branchNo, where);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 存储购物卡交易流水信息
    /// </summary>
    /// <param name="gzcustomer"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public int InsertGZFlow(EVMETOR.ISHOP4.WEBSERVICE.t_rm_gzcustomer gzcustomer)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The integer from InsertGZFlow is passed straight back to the caller.
            return psb.InsertGZFlow(gzcustomer);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 存储购物卡交易流水信息
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public int UpdateGZFlow(string pay_no, DataTable dtGzPay, string oper_id, string flows)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The list starts empty, so the business layer receives an empty list rather than null
            // when no flows text is sent.
            List<EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount.ReceiveAccountFlow> objFlows = new List<EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount.ReceiveAccountFlow>();
            // Null, empty or whitespace-only flows text skips deserialization and keeps the empty
            // list.
            if (!string.IsNullOrWhiteSpace(flows)) {
                // The text must be a JSON array of ReceiveAccountFlow objects. Malformed JSON
                // makes JsonConvert throw, and that exception is rethrown below. The JSON literal
                // null deserializes to a null list, which then replaces the empty one.
                objFlows = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount.ReceiveAccountFlow>>(flows);
            }
            // dtGzPay reaches the business layer exactly as the SOAP client sent it.
            return psb.UpdateGZFlow(pay_no, dtGzPay, oper_id,objFlows);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 插入客户备用表
    /// </summary>
    /// <param name="gzcustomer"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public int InsertGZCustomer(EVMETOR.ISHOP4.WEBSERVICE.t_rm_gzcustomer_temp gzcustomer)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            return psb.InsertGZCustomer(gzcustomer);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <sumamry>
    /// 查询购物卡信息
    /// </sumamry>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetGZCustomer(string strWhere)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // strWhere is forwarded unchanged, and the returned table keeps whatever TableName the
            // business layer gave it.
            return psb.GetGZCustomer(strWhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 获取购物卡流水号
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string GetGZCustomerNo(string strBranch)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The numbering is done in the business layer and keyed by strBranch.
            return psb.GetGZCustomerNo(strBranch);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <sumamry>
    /// 查询购物卡信息
    /// </sumamry>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetGZCustomerFlow(string strWhere)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            return psb.GetGZCustomerFlow(strWhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 查询POS购物卡撤销信息
    /// </summary>
    /// <param name="strWhere"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetGZHCustomer(string strWhere)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // This uses the same shape as GetGZCustomer but calls a separate query for POS
            // shopping-card cancellation records.
            return psb.GetGZHCustomer(strWhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 获取购物卡零售支付积分
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public decimal GetGZVipAllAmt(string cardID)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // GetVipGiftInfo calls this method directly to fill its fourth table when vipCreditAmt
            // is positive.
            return psb.GetGZVipAllAmt(cardID);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 通过交易流水号获取修改的会员卡信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string GetGZCustomerCardId(string flowNos)
    {
        // Unlike its neighbours, this method does not create PosServiceBll itself. The call is
        // written as a lambda over bll and handed to ExecuteMethod, and the lambda's string is the
        // value returned.
        return ExecuteMethod<string>(bll => bll.GetGZCustomerCardId(flowNos));
    }

    /// <summary>
    /// 关店操作
    /// </summary>
    /// <param name="storeNo"></param>
    /// <returns></returns>
    [System.Web.Services.WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Sys)]
    public bool IsCloseStore(string storeNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The store number is the only input. The boolean result comes from
            // PosServiceBll.IsCloseStore unchanged.
            return psb.IsCloseStore(storeNo);
        }
        catch (Exception ex)
        {

            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    //——————————————VIP，POS接口——————————————

    /// <summary>
    /// 根据ｖｉｐ卡号查询此会员ｖｉｐ已定义获赠的赠品信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipGiftGoodsInfo(string cardID, string branchNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // GetVipGiftInfo also calls this method, and the table returned here becomes the first
            // table of its DataSet.
            DataTable dt = psb.GetVipGiftGoodsInfo(cardID, branchNo);
            // An ASMX method returning a DataTable serializes it to XML, which fails when
            // TableName is empty. The fixed name also lets clients find the table inside
            // GetVipGiftInfo's DataSet.
            dt.TableName = "GetVipGiftGoodsInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 在结单成功之后改变已赠送赠品的状态
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public void UpdateVipGiftGoodsStatus(string strFlowID, string getOperID, string getBranchNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // Nothing is returned to the caller, so the only sign of failure a client sees is the
            // rethrown exception.
            psb.UpdateVipGiftGoodsStatus(strFlowID, getOperID, getBranchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 获取ＶＩＰ当前积累赠送满赠单号信息
    /// </summary>
    /// <returns>满赠信息集合</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public string GetVipCumalativeFullGiftGoodsDic(string cardID, string cardType, string branchNo)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The result holds one sheet|quantity pair per qualifying sheet, with pairs joined by
            // &. It stays empty when no sheet qualifies.
            string strSheets = "";  //符合条件的满赠单号
            // The sheets are chosen by store and card type only. The card number is used just for
            // the per-sheet quantity lookup below.
            DataTable dtSheet = psb.GetVipCumalativeFullGiftSheet(branchNo, cardType); //ＶＩＰ累计满赠所有单据

            if (dtSheet.Rows.Count > 0)
            {
                foreach (DataRow dr in dtSheet.Rows)
                {
                    // The sheet number is trimmed so that padded database values do not carry
                    // spaces into the packed string or the quantity lookup.
                    string strSheet = dr["sheet_no"].ToString().Trim();
                    string beginDate = dr["begin_date"].ToString();
                    string endDate = dr["end_date"].ToString();
                    decimal giftedGoods = 0;

                    //获取当前满赠单，已赠送的商品数量
                    giftedGoods = psb.GetVipCumalativeGiftedGoodsQtySum(cardID, strSheet);

                    // Sheets with no gifted quantity are left out. For example, sheets S1 with 3,
                    // S2 with 0 and S3 with 1.5 produce S1|3&S3|1.5.
                    if (giftedGoods > 0)
                    {
                        // The & separator is added only once the string already has content, so
                        // the string never starts with a separator.
                        strSheets += (strSheets == "" ? "" : "&") + strSheet + "|" + giftedGoods.ToString();
                    }

                }
            }
            return strSheets;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 获取VIP累计满赠已赠送的商品信息
    /// </summary>
    /// <returns>满赠信息DataTable对象</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipCumalativeFullGiftGoodsInfo(string strSheets)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // strSheets is passed on unparsed to the business layer.
            DataTable dt = psb.GetVipCumalativeGiftedGoodsInfo(strSheets);
            dt.TableName = "GetVipCumalativeGiftedGoodsInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 保存VIP累计满赠赠品信息
    /// </summary>
    /// <param name="operID">经办人</param>
    /// <param name="branchNo">门店号</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public void SaveVipCumalativeFullGiftGoods(string strInfo, string operID, string branchNo, string saleMan)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // strInfo is forwarded as an opaque string together with the operator, store and
            // salesperson.
            psb.SaveVipCumalativeFullGiftGoods(strInfo, operID, branchNo,saleMan);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 根据会员类型，积分查询，零售积分查询会员
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipMultiAccAmtInfo(string strTypeID, string strAccVal, string strAmtVal, bool isGetAll)
    {
        // The lambda names the table before returning it, so the DataTable can be serialized by
        // this ASMX method.
        return ExecuteMethod<DataTable>(bll => {
            DataTable dt = bll.GetVipMultiAccAmtInfo(strTypeID, strAccVal, strAmtVal, isGetAll);
            dt.TableName = "GetVipMultiAccAmtInfo";
            return dt;
        });
    }

    /// <summary>
    /// 查询多积分内容
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipMultiAcc(string strTypeID, string strAmtVal)
    {

        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // strTypeID and strAmtVal are forwarded unchanged, and the table is named before
            // returning for the same serialization reason.
            DataTable dt = psb.GetVipMultiAcc(strTypeID, strAmtVal);
            dt.TableName = "GetVipMultiAcc";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 获取会员的全部的赠送信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataSet GetVipGiftInfo(string cardId, string cardType, decimal vipCreditAmt, bool isNoticeGiftInfo, string branchNo)
    {
        // The DataSet always holds four tables in a fixed order: gift goods, cumulative gift
        // string, gift certificates and shopping-card amount. Clients can therefore read them by
        // name or by position even when the optional parts are skipped.
        DataSet dts = new DataSet();
        try
        {
            // The names given here matter only for dt1, dt2 and dt3. dt is replaced by the result
            // of GetVipGiftGoodsInfo, which sets the same name itself.
            DataTable dt = new DataTable("GetVipGiftGoodsInfo");
            DataTable dt1 = new DataTable("GetVipCumalativeFullGiftGoodsDic");
            DataTable dt2 = new DataTable("GetVipGiftCertInfo");
            DataTable dt3 = new DataTable("GetGZVipAllAmt");
            //获取满赠信息
            dt = GetVipGiftGoodsInfo(cardId, branchNo);
            //获取累计满赠信息
            string strSheets = GetVipCumalativeFullGiftGoodsDic(cardId, cardType, branchNo);
            // The packed sheet string is wrapped in a one-column, one-row table so it can travel
            // inside the DataSet. For example, an empty string still yields one row holding an
            // empty value.
            dt1.Columns.Add("GetVipCumalativeFullGiftGoodsDic", typeof(string));
            DataRow dr = dt1.NewRow();
            dr["GetVipCumalativeFullGiftGoodsDic"] = strSheets;
            dt1.Rows.Add(dr);

            //判断购物卡赠送信息
            if (isNoticeGiftInfo)
            {
                // This call gets its own PosServiceBll, separate from the ones created inside the
                // other web methods called above.
                EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
                try
                {
                    DataTable dt2temp = psb.GetVipGiftCertInfo(cardId, branchNo);
                    // Renaming the fetched table keeps the name that clients expect for the third
                    // table.
                    dt2temp.TableName = "GetVipGiftCertInfo";
                    dt2 = dt2temp;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    psb = null;
                }
            }
            //判断会员是否赠送购物券
            if (vipCreditAmt>0)
            {
                // vipCreditAmt only acts as a switch here; the value stored in the table comes
                // from GetGZVipAllAmt, not from the argument. When the switch is off, dt3 stays
                // empty with no columns.
                decimal vipCredit = GetGZVipAllAmt(cardId);
                dt3.Columns.Add("GetGZVipAllAmt", typeof(decimal));
                DataRow dr2 = dt3.NewRow();
                dr2["GetGZVipAllAmt"] = vipCredit;
                dt3.Rows.Add(dr2);
            }

            // The tables are added in this fixed order, and each has a distinct name, as
            // DataSet.Tables.Add requires.
            dts.Tables.Add(dt);
            dts.Tables.Add(dt1);
            dts.Tables.Add(dt2);
            dts.Tables.Add(dt3);

            return dts;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 会员卡换卡
    /// </summary>
    /// <param name="oldCard">旧vip</param>
    /// <param name="newCard">新vip</param>
    /// <param name="operID">经办人</param>
    /// <param name="branchNo">门店号</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int ChangeCard(string oldCard, string newCard, string operID, string branchNo)
    {
        // Return codes: 0 success, 1 old card not found, 2 or 3 old card in the wrong status, 4
        // new card missing, 5 new card in the wrong status, 6 new card expired, 7 card types
        // differ, 8 GetNewCard failed, 9 any exception.
        int retVal = 0;
        try
        {
            EVMETOR.ISHOP4.BLL.RMVipInfoBll vipBll = new EVMETOR.ISHOP4.BLL.RMVipInfoBll();
            // These defaults are used when the store row is not found, and they are passed on to
            // both getCardInfo lookups.
            string IsVipOnly = "0";
            string areaNo = "";
            string branchTradeType = "";
            DataTable bt = new EVMETOR.ISHOP4.BLL.BDBranchInfoBll().SelectBranchByBranchNo(branchNo);
            if (bt != null && bt.Rows.Count > 0)
            {
                IsVipOnly = bt.Rows[0]["IsVipOnly"].ToString();
                areaNo = bt.Rows[0]["branch_clsno"].ToString();
                branchTradeType = bt.Rows[0]["trade_type"].ToString();
            }
            // The old card is looked up with the same store context and operator as the new card,
            // so the same visibility filters apply to both.
            EVMETOR.ISHOP4.MODEL.t_rm_vip_info oldCardInfo = getCardInfo(oldCard, branchNo, vipBll, IsVipOnly, areaNo, operID, branchTradeType);//旧实体馆
            if (oldCardInfo == null)
            {
                retVal = 1;
                return retVal;
            }
            // With can_vip_card_change set to 1, only old cards in status 2 or 3 can be swapped;
            // otherwise only status 0 is accepted. A non-numeric status makes Convert.ToDecimal
            // throw, which ends as code 9.
            if (EVMETOR.ISHOP4.BLL.CommonBLL.GetSystemValue("can_vip_card_change", "0").Equals("1"))
            {
                if (Convert.ToDecimal(oldCardInfo.card_status) != 2 && Convert.ToDecimal(oldCardInfo.card_status) != 3)
                {
                    retVal = 2;
                    return retVal;
                }
            }
            else
            {
                if (Convert.ToDecimal(oldCardInfo.card_status) != 0)
                {
                    retVal = 3;
                    return retVal;
                }
            }

            EVMETOR.ISHOP4.MODEL.t_rm_vip_info newCardInfo = getCardInfo(newCard, branchNo, vipBll, IsVipOnly, areaNo, operID, branchTradeType);//新实体馆
            if (newCardInfo == null)
            {
                // A missing new card is created only when pos_vip_newadd is 1 and TradeVersions is
                // M; in every other case the method returns 4.
                if (EVMETOR.ISHOP4.BLL.CommonBLL.GetSystemValue("pos_vip_newadd", "0").Trim().Equals("1") && PubClass.GetSystemValue("TradeVersions").Trim() == "M")
                {
                    // The new record takes the old card's type and password, is valid for two
                    // years from now and starts in status 0, so it passes the status and type
                    // checks below.
                    EVMETOR.ISHOP4.MODEL.t_rm_vip_info addJson = new EVMETOR.ISHOP4.MODEL.t_rm_vip_info();
                    addJson.card_id = newCard;
                    addJson.card_no = newCard;
                    addJson.card_type = oldCardInfo.card_type;
                    addJson.pass = oldCardInfo.pass;
                    addJson.vip_start_date = DateTime.Now;
                    addJson.vip_end_date = DateTime.Now.AddYears(2);
                    addJson.sav_start_date = DateTime.Now;
                    addJson.sav_end_date = DateTime.Now.AddYears(2);
                    addJson.oper_id = operID;
                    addJson.oper_date = DateTime.Now;
                    addJson.branch_no = branchNo;
                    addJson.card_status = "0";
                    addJson.use_num = 99999;
                    vipBll.Insert(addJson);
                    // The card is read back through getCardInfo, so the inserted record must also
                    // pass the same lookup filters. If it still cannot be found, the method
                    // returns 4.
                    newCardInfo = getCardInfo(newCard, branchNo, vipBll, IsVipOnly, areaNo, operID, branchTradeType);
                    if (newCardInfo == null)
                    {
                        retVal = 4;
                        return retVal;
                    }
                }
                else
                {
                    retVal = 4;
                    return retVal;
                }
            }
            if (newCardInfo == null)
            {
                retVal = 4;
                return retVal;
            }
            if (Convert.ToDecimal(newCardInfo.card_status) != 0)
            {
                retVal = 5;
                return retVal;
            }
            if (newCardInfo.vip_end_date < DateTime.Now)
            {
                retVal = 6;
                return retVal;
            }
            // Both types are trimmed before comparing, so padded values still match.
            if (oldCardInfo.card_type.Trim() != newCardInfo.card_type.Trim())
            {
                retVal = 7;
                return retVal;
            }

            // Balances are stored as encrypted text. Both are decrypted, summed and re-encrypted
            // onto the new card. For example, old 50.00 plus new 20.50 stores the encrypted text
            // of 70.50.
            decimal oldRes = Convert.ToDecimal(vipBll.Decrypt(oldCardInfo.residual_amt));
            decimal newRes = Convert.ToDecimal(vipBll.Decrypt(newCardInfo.residual_amt));
            newRes = oldRes + newRes;
            newCardInfo.residual_amt = vipBll.Encrypt(newRes.ToString());
            // These fields are set on the old card before GetNewCard, so they are part of what
            // that call receives.
            oldCardInfo.memo = vipBll.Encrypt("0");
            oldCardInfo.oper_id = operID;
            oldCardInfo.branch_no = branchNo;
            string errorMsg = "";
            // GetNewCard reports its reason through errorMsg, but the caller only sees code 8
            // here.
            if (!vipBll.GetNewCard(oldCardInfo, newCardInfo, ref errorMsg))
            {
                retVal = 8;
                return retVal;
            }

            oldCardInfo.residual_amt = vipBll.Encrypt("0");
            oldCardInfo.now_acc_num = 0;
            oldCardInfo.card_status = Convert.ToInt16(CardStatus.换卡).ToString();
            retVal = 0;
        }
        catch (Exception)
        {
            // Any exception, whether from a lookup, decryption, conversion or the business layer,
            // becomes code 9, and its details are not returned.
            retVal = 9;
        }
        return retVal;

    }

    /// <summary>
    /// 获取会员卡信息
    /// </summary>
    EVMETOR.ISHOP4.MODEL.t_rm_vip_info getCardInfo(string card_id, string branchNo, EVMETOR.ISHOP4.BLL.RMVipInfoBll bll, string IsVipOnly, string areaNo, string operId, string branchTradeType)
    {
        // When the vip_manage_by_area setting is absent, the value "0" is used.
        string vipManageByArea = PubClass.GetSystemValue(JalviNo.CalteNo.Domain.SystemKeyConstants.vip_manage_by_area, "0");
        // sale_flag stays true and sale_id stays empty when the operator lookup returns null.
        bool sale_flag = true;
        string sale_id = "";
        DataTable dt = new EVMETOR.ISHOP4.BLL.SYSOperatorBll().SelectOperatorById(operId);
        if (dt != null)
        {
            // DBNull is not null, so ?? has no effect on it, but DBNull.ToString() gives an empty
            // string. bool.TryParse accepts only true or false in any letter case, so an empty
            // value or 1 gives false.
            string sale_flag_str = (dt.Rows[0]["sale_flag"] ?? "").ToString();
            if (!bool.TryParse(sale_flag_str, out sale_flag))
            {
                sale_flag = false;
            }
            sale_id = (dt.Rows[0]["sale_id"] ?? "").ToString();
        }
        // These keys are the filter set GetOldCardVipInfo reads. condition carries the card
        // number, while area login is always reported as False.
        Dictionary<string, string> Param = new Dictionary<string, string>();  //参数
        Param.Add("condition", card_id);
        Param.Add("condition2", "");
        Param.Add("isAreaLogin", false.ToString());
        Param.Add("vipManageByArea", vipManageByArea);
        Param.Add("isVipOnly", IsVipOnly);
        Param.Add("currentBranchTradeType", branchTradeType);
        Param.Add("loginBranchNo", branchNo);
        Param.Add("areaNo", areaNo);
        Param.Add("oper_id", operId);

        Param.Add("sale_flag", sale_flag.ToString());
        Param.Add("sale_id", sale_id);


        // The first argument is passed through exactly as written.
        DataTable vipDt = bll.GetOldCardVipInfo(1, Param);
        // A card that is missing or filtered out yields null, which ChangeCard turns into code 1
        // for the old card or code 4 for the new card. When several rows match, only the first is
        // used.
        if (vipDt == null || vipDt.Rows.Count < 1)
        {
            return null;
        }
        EVMETOR.ISHOP4.MODEL.t_rm_vip_info model = new EVMETOR.ISHOP4.MODEL.t_rm_vip_info();
        // Text columns are copied with ToString, so a DBNull value becomes an empty string rather
        // than null.
        model.card_id = vipDt.Rows[0]["card_id"].ToString();
        model.card_no = vipDt.Rows[0]["card_no"].ToString();
        model.vip_name = vipDt.Rows[0]["vip_name"].ToString();
        model.social_id = vipDt.Rows[0]["social_id"].ToString();
        model.vip_tel = vipDt.Rows[0]["mobile"].ToString();
        // residual_amt keeps its stored encrypted form, which ChangeCard decrypts later.
        model.residual_amt = vipDt.Rows[0]["residual_amt"].ToString();
        model.card_status = vipDt.Rows[0]["card_status"].ToString();
        model.card_type = vipDt.Rows[0]["card_type"].ToString();
        // Numeric and date columns are set only when they are not DBNull; otherwise the model
        // keeps its defaults.
        if (vipDt.Rows[0]["save_amt"] != DBNull.Value)
        {
            model.save_amt = Convert.ToDecimal(vipDt.Rows[0]["save_amt"].ToString());
        }
        if (vipDt.Rows[0]["oper_date"] != DBNull.Value)
        {
            model.oper_date = Convert.ToDateTime(vipDt.Rows[0]["oper_date"].ToString());
        }
        if (vipDt.Rows[0]["now_acc_num"] != DBNull.Value)
        {
            model.now_acc_num = Convert.ToDecimal(vipDt.Rows[0]["now_acc_num"].ToString());
        }
        if (vipDt.Rows[0]["acc_num"] != DBNull.Value)
        {
            model.acc_num = Convert.ToDecimal(vipDt.Rows[0]["acc_num"].ToString());
        }
        if (vipDt.Rows[0]["dec_num"] != DBNull.Value)
        {
            model.dec_num = Convert.ToDecimal(vipDt.Rows[0]["dec_num"].ToString());
        }
        return model;
    }

    /// <summary>
    /// 通过卡号获取券信息
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetCertBaseInfo(string cert_code)
    {

        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // cert_code is forwarded unchanged, and the table is named so it can be serialized and
            // recognised by the client.
            DataTable dt = psb.GetCertBaseInfo(cert_code);
            dt.TableName = "GetCertBaseInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }



    /// <summary>
    /// 根据卡号，查询该卡的使用门店
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetCertUseBranch(string cert_code)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The use-branch rows come straight from the business layer, and only the table name
            // is set here.
            DataTable dt = psb.GetCertUseBranch(cert_code);
            dt.TableName = "GetCertLimitGoods";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// 根据卡号，查询该卡的限制商品
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataTable GetCertLimitGoods(string cert_code)
    {

        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The limit-goods rows for the coupon are returned under a fixed table name.
            DataTable dt = psb.GetCertLimitGoods(cert_code);
            dt.TableName = "GetCertLimitGoods";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }


    /// <summary>
    /// （单人一单）查找该VIP当天手动发卡已使用的卡券数量
    /// </summary>
    /// <param name="card_id">vip卡号</param>
    /// <param name="certCode">卡券卡号</param>
    /// <returns>已使用的张数</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int GetMemberUsedCertNums(string card_id, string certCode)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // The count comes from the business layer and is returned as is.
            return psb.GetMemberUsedCertNums(card_id, certCode);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// （每次下单）查询该VIP在的领取手动发券数量
    /// </summary>
    /// <param name="card_id">vip卡号</param>
    /// <param name="certCode">卡券卡号</param>
    /// <returns>向会员发送的总张数</returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int GetMemberGotCertNumsForAll(string card_id, string certCode)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            // This total covers all issued coupons for the card and certificate code, and it comes
            // back unchanged from the business layer.
            return psb.GetMemberGotCertNumsForAll(card_id, certCode);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }

    /// <summary>
    /// certCode and giftNOs are forwarded unchanged, and the integer count from the business layer
    /// is returned. It uses the same create, forward, rethrow pattern as the methods above.
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int GetMemberUsedNumFromGift(string certCode, string giftNOs)
    {
        EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll psb = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
        try
        {
            return psb.GetMemberUsedNumFromGift(certCode, giftNOs);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            psb = null;
        }
    }
}
