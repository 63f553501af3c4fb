/*
 * Exposes ASMX web methods that POS clients call for VIP member data, SMS verification codes, sale
 * and return lookups, store mail messages, member recharge settlement and counted-service
 * packages. Most methods create a PosServiceBll and forward their arguments unchanged, so the
 * business rules and data access live in that layer. What this class adds is argument decoding,
 * naming of returned tables and exception handling. DataTable results get a TableName before they
 * are returned, because XML serialization of an unnamed DataTable fails. Some methods first
 * replace a null table with an empty one. Later methods route through ExecuteMethod, passing a
 * delegate that receives the business object and a typed default, instead of building
 * PosServiceBll themselves.
 */
using Newtonsoft.Json;
using EVMETOR.ISHOP4.MODEL.Vip;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity.Vip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Web.Services;

/// <summary>
/// POSservice 的摘要说明
/// </summary>
public partial class PosService : System.Web.Services.WebService
{
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool SaveMombabyListSpecInfo(string cardId, List<t_rm_vip_info_spec_mombaby> spec, ref string err)
    {
        PosServiceBll bll = new PosServiceBll();
        // The card id arrives DES-encrypted, and its decrypted text is a JSON string literal, so
        // it is deserialized to get the bare id. The other methods in this class take card ids
        // exactly as sent, so a client must encrypt only for this call.
        cardId = JsonConvert.DeserializeObject<string>(PubClass.DESDecrypt(cardId, "DES_KEY_PLACEHOLDER"));
        // err is passed by ref so the business layer can return a message alongside the boolean
        // result; the caller's string is overwritten only if that layer assigns it.
        return bll.SaveMombabyListSpecInfo(cardId, spec, ref err);
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_info_spec_mombaby GetMombabySpecInfo(string vipCardId)
    {
		PosServiceBll bll = new PosServiceBll();
		// Returns a single spec record for the card, while GetMombabySpecInfoList below returns a
		// list of the same record type that SaveMombabyListSpecInfo accepts.
		return bll.GetMombabySpecInfo(vipCardId);
	}

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public List<t_rm_vip_info_spec_mombaby> GetMombabySpecInfoList(string vipCardId)
    {
        PosServiceBll bll = new PosServiceBll();
        return bll.GetMombabySpecInfoList(vipCardId);
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool UpdateComFlag(string cardId, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        // Card id and branch number are forwarded in that order. The string flag read by
        // GetOneVipComflag comes from the same business class.
        return bll.UpdateComFlag(cardId,branchNo);
    }
    [WebMethod]
    public bool UpdateVipMobile(string flownostr, string mobile, string card_id)
    {
        PosServiceBll bll = new PosServiceBll();
        // Argument order is flow string, mobile, card id. UpdateJCVip below puts its flow string
        // last, so keep the two call sites distinct when editing.
        return bll.UpdateVipMobile(flownostr,mobile,card_id);
    }

    
    [WebMethod]
    public bool UpdateJCVip(string card_id, string card_no, string cust_name, string cust_tel, string flow_no_str)
    {
        PosServiceBll bll = new PosServiceBll();
        // Forwards all five values positionally. Any reordering of the parameters has to match the
        // business method exactly, since they are all strings and the compiler will not catch a
        // swap.
        return bll.UpdateJCVip(card_id, card_no, cust_name, cust_tel, flow_no_str);
    }

    [WebMethod]
    public bool CheckCodeMsg(string mobile, string code)
    {
        PosServiceBll bll = new PosServiceBll();
        // Pairs with SendCodeMsg: the mobile and the code the user typed are handed to the
        // business layer, which holds the code stored by InsertMsgCode.
        return bll.CheckCodeMsg(mobile, code);
    }

    [WebMethod]
    public string SendCodeMsg(string mobile)
    {
        // System settings are read by key with an empty default, so a missing key reaches
        // SmsHelper as an empty credential or reference rather than failing here.
        var mess_supplier = PubClass.GetSystemValue("mess_supplier","");
        var link_net_user = PubClass.GetSystemValue("link_net_user", "");
        var link_net_pass = PubClass.GetSystemValue("link_net_pass", "");
        var link_net_ref = PubClass.GetSystemValue("link_net_ref", "");

        var strCode = "";
        int[] strs;
        // The random source is disposed by the using block once the four digits are drawn; strs
        // outlives it so the digits can be joined afterwards.
        using (var r = new RNGCryptoServiceProvider())
        {
            // Each draw is uniform over 0 through 8 because NextSecureInt receives 9 as its
            // exclusive bound.
            var s1 = NextSecureInt(r, 9);
            var s2 = NextSecureInt(r, 9);
            var s3 = NextSecureInt(r, 9);
            var s4 = NextSecureInt(r, 9);
            strs = new int[] { s1, s2, s3, s4 };
        }
        for (var i = 0; i < strs.Length; i++)
        {
            // Appending an int to a string writes its decimal text, and every value is a single
            // digit, so the code is always four characters. For example, draws 3, 0, 8, 5 give
            // "3085".
            strCode += strs[i];
        }


        var bll = new PosServiceBll();
        var sms = new SmsHelper();
        // The code is stored before the SMS goes out, so the check in CheckCodeMsg can match it.
        // If storing fails, nothing is sent.
        if (bll.InsertMsgCode(mobile, strCode))
        {
            // Returns whatever text SmsHelper.SendMessage produces. Its arguments are reference,
            // user, password, mobile and code, in that order.
            return sms.SendMessage(link_net_ref,link_net_user, link_net_pass, mobile, strCode);
        }
        else
        {
            // The failure path also returns a string, so callers distinguish success from failure
            // by content, not by type.
            return "更新验证码异常";
        }
    }

    /// <summary>
    /// Draws an unbiased value in [0, maxExclusive) from a cryptographic generator by rejection
    /// sampling one byte at a time. maxExclusive must be between 1 and 256 for the limit to make
    /// sense.
    /// </summary>
    private static int NextSecureInt(RandomNumberGenerator rng, int maxExclusive)
    {
        var buffer = new byte[1];
        // limit is the largest multiple of maxExclusive not above 256. For 9: 256 % 9 = 4, so
        // limit = 252, and bytes 0 to 251 map evenly with 28 byte values per result.
        int limit = 256 - 256 % maxExclusive;
        do
        {
            rng.GetBytes(buffer);
        }
        while (buffer[0] >= limit);
        // Because buffer[0] is below limit, the modulo lands each result on the same number of
        // byte values. For example, byte 200 gives 200 % 9 = 2.
        return buffer[0] % maxExclusive;
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public string getZJMCode(string strchar)
    {
        PosServiceBll bll = new PosServiceBll();
        return bll.getZJMCode(strchar);
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public string GetOneVipComflag(string cardId)
    {
        PosServiceBll bll = new PosServiceBll();
        return bll.GetOneVipComflag(cardId);
    }

    /// <summary>
    /// 检查卡号
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool CheckVipCardId(string cardId)
    {
        PosServiceBll bll = new PosServiceBll();
        // Returns the business layer's verdict for the card id as given; no decoding is applied
        // here.
        return bll.CheckVipCardId(cardId);
    }

    //判断销售员数据是否已经添加 
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool CheckSaleManIsValid(string saleId, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Exceptions from the business layer are rethrown to the caller, and ASMX reports
            // unhandled exceptions to the client as a SOAP fault.
            return bll.CheckSaleManIsValid(saleId, branchNo);
        }
        catch (System.Exception E)
        {
            throw E;
        }
        finally
        {
            bll = null;
        }
    }
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public string GetSysCardPwd()
    {
        PosServiceBll bll = new PosServiceBll();
        // Takes no input and returns the business layer's string directly.
        return bll.GetSysCardPwd();
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetSingleAllVipCardOnlyFaceId(string faceId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no, bool iswx)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // All six filter values are forwarded unchanged, including the flags for area
            // management and the WeChat path.
            DataTable dTable = bll.GetSingleAllVipCardOnlyFaceId(faceId, isManageByArea, vipFlag, vipAccDctType, branch_no, iswx);

            if (dTable == null)
            {
                // A null result becomes an empty table, so the client always receives a table
                // object rather than nothing.
                dTable = new DataTable();
            }
            // A DataTable returned from a web method must have a TableName to be XML-serialized.
            // The name here is also the element name the client sees.
            dTable.TableName = "GetSingleAllVipCardOnlyFaceId";
            return dTable;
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
    /// 设置默认发卡方式
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool SetVipDefaultInBranch(t_rm_vip_setup t)
    {
        // ExecuteMethod receives a delegate that gets the business object, plus the typed value
        // the method is given to fall back on; the business call happens only inside the lambda.
        return this.ExecuteMethod(
                  p => p.SetVipDefaultInBranch(t),
                  false);
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetVipGoodsByItemNoAndCardId(string[] item_no, string cardId)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                // item_no is an array of item numbers looked up together for one card; an empty
                // array is forwarded as is.
                DataTable dTable = bll.GetVipGoodsByItemNoAndCardId(item_no, cardId);
                if (dTable == null)
                {
                    dTable = new DataTable();
                }
                // Named after the method so the client can tell this result apart when
                // deserializing.
                dTable.TableName = "GetVipGoodsByItemNoAndCardId";
                return dTable;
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
        catch (Exception oe)
        {
            throw oe;
        }
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetVipGoodsByFlowIdAndCardId(decimal[] flow_id, string cardId)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                // Same shape as the item-number lookup above, but keyed by decimal flow ids
                // instead of item numbers.
                DataTable dTable = bll.GetVipGoodsByFlowIdAndCardId(flow_id, cardId);
                if (dTable == null)
                {
                    dTable = new DataTable();
                }
                dTable.TableName = "GetVipGoodsByFlowIdAndCardId";
                return dTable;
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
        catch (Exception oe)
        {
            throw oe;
        }
    }

    /// <summary>
    /// 添加会员微信openid或者jdopenid
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public bool AddVipOpenid(string cardId, string openid)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The openid is attached to the card by the business layer. The bool reports its
            // outcome unchanged.
            bool result = bll.AddVipOpenid(cardId, openid);
            return result;
        }
        catch (Exception oe)
        {
            throw oe;
        }
        finally
        {
            bll = null;
        }
    }
	
	/// <summary>
    /// 添加会员userid
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool AddVipUserid(string cardId, string userid)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Mirrors AddVipOpenid with a user id in place of an openid.
            bool result = bll.AddVipUserid(cardId, userid);
            return result;
        }
        catch (Exception oe)
        {
            throw oe;
        }
        finally
        {
            bll = null;
        }
    }

    /// <summary>
    /// 根据微信openid或者jdopenid获取会员cardid
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public string GetVipCardIdByOpenId(string openid)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Reverse of AddVipOpenid: resolves a card id from an openid, returning the business
            // layer's string as is.
            string result = bll.GetVipCardIdByOpenId(openid);
            return result;
        }
        catch (Exception oe)
        {
            throw oe;
        }
        finally
        {
            bll = null;
        }
    }
	
	/// <summary>
    /// 根据卡号获取openid
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public string GetOpenidOfNull(string card_id)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Unlike most methods here, failures are not propagated.
            return bll.GetOpenidOfNull(card_id);
        }
        catch (Exception)
        {
            // Any exception becomes an empty string, so callers cannot tell a lookup failure from
            // a card with no openid.
            return "";
        }
    }
	
    /// <summary>
    /// 根据卡号获取支付宝
    /// </summary>
	[TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public string GetZfbIdOfNull(string card_id)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetZfbIdOfNull(card_id);
        }
        catch (Exception)
        {
            // Same swallowing as GetOpenidOfNull: any exception yields an empty string.
            return "";
        }
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public decimal GetThFlownoAcc(string flowno)
    {
        // The business call returns a wrapper whose Data member holds the decimal amount; only
        // that value reaches the client, with 0 as the default given to ExecuteMethod.
        return this.ExecuteMethod(
               (bll) => bll.GetThFlownoAcc(flowno).Data,
                0);
    }

    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public DataTable GetReturnSaleFlow(string branchNo, string flowNo, string itemNo)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();
            try
            {
                // Looks up returnable sale lines by branch, flow number and item number together.
                DataTable dTable = bll.GetReturnSaleFlow(branchNo, flowNo, itemNo);
                if (null == dTable)
                {
                    dTable = new DataTable();
                }
                // This table is named after the sale flow table rather than the method, so clients
                // that select it by name depend on this exact text.
                dTable.TableName = "t_rm_saleflow";
                return dTable;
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
        catch (Exception oe)
        {
            throw oe;
        }
    }


    /// <summary>
    /// 获取缺货小票
    /// </summary>
    /// <param name="branchNo">门店</param>
    /// <param name="billNo">缺货小票号</param>
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    [WebMethod]
    public DataTable IsJCSheetNO(string branchNo, string billNo)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();

            try
            {
                // Queries by branch and bill number; a null result is replaced below before
                // naming.
                DataTable dTable = bll.IsJCSheetNO(branchNo, billNo);
                if (null == dTable)
                {
                    dTable = new DataTable();
                }
                dTable.TableName = "GetJCSheetNO";
                return dTable;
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
        catch (Exception oe)
        {
            throw oe;
        }
    }

    /// <summary>
    /// 退货结算
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetReturnPay(string branchNo, string billNo)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();

            try
            {
                // The trade-version setting defaults to "1", and only an exact, case-sensitive "A"
                // turns the flag on, so any other value, including a missing setting, passes
                // false.
                var virticalShop = PubClass.GetSystemValue("TradeVersions", "1") == "A"?true:false;
                // The flag is passed as the third argument and changes nothing else in this
                // method.
                DataTable dTable = bll.GetReturnPay(branchNo, billNo, virticalShop);
                if (null == dTable)
                {
                    dTable = new DataTable();
                }
                dTable.TableName = "GetReturnPay";
                return dTable;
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
        catch (Exception oe)
        {
            throw oe;
        }
    }

    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool CanalGiftTempNo(string flowNo)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();

            try
            {
                // The bool from the business layer is returned directly; exceptions propagate as
                // in the other wrappers.
                return bll.CanalGiftTempNo(flowNo);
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
        catch (Exception oe)
        {
            throw oe;
        }
    }

    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public DataTable GetSaleFlowGatherWeb(string branchNo, string billNo)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();

            try
            {
                // Same null-to-empty and naming pattern as the return lookups, for the gathered
                // payment rows of a bill.
                DataTable dt = bll.GetSaleFlowGatherWeb(branchNo, billNo);
                if (null == dt)
                {
                    dt = new DataTable();
                }
                dt.TableName = "GetSaleFlowGatherWeb";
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
        catch (Exception oe)
        {
            throw oe;
        }
    }


    /// <summary>
    /// 获取销售单总金额
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    public decimal GetSaleFlowByAmount(string flowNo)
    {
        try
        {
            PosServiceBll bll = new PosServiceBll();

            try
            {
                // Returns the bill's total as computed by the business layer; the method adds no
                // rounding or default.
                return bll.GetSaleFlowByAmount(flowNo);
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
        catch (Exception oe)
        {
            throw oe;
        }
    }

    [TraceAttribute(TraceLevel = TraceLevel.PAY)]
    [WebMethod]
    public DataTable GetListRetSaleFlow(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // There is no null substitution here, so this method relies on the business layer
            // always returning a table; a null would throw at the TableName assignment.
            DataTable dt = bll.GetListRetSaleFlow(storeNo, flowNo);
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
    public DataTable GetSaleReturnList(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetSaleReturnList(storeNo, flowNo);
            // This reuses the name "GetListSaleFlow" from GetListRetSaleFlow, so clients see the
            // same table name for both results.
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
    public DataTable GetSaleList(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetSaleList(storeNo, flowNo);
            // Like the two methods above, this assumes a non-null table from the business layer.
            dt.TableName = "GetSaleList";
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
    public DataTable GetReturnList(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetReturnList(storeNo, flowNo);
            // Same pattern as GetSaleList, with a return-list table name.
            dt.TableName = "GetReturnList";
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

    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public DataTable GetListJCSaleFlow(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // Filters by both store and flow number; the variant below takes only the flow number.
            DataTable dt = bll.GetListJCSaleFlow(storeNo, flowNo);
            dt.TableName = "GetListJCSaleFlow";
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


    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public DataTable GetListJCSaleFlowNoNLimitBranchNo(string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // Only the flow number is passed, so the lookup is not limited to one branch, unlike
            // GetListJCSaleFlow.
            DataTable dt = bll.GetListJCSaleFlowNoNLimitBranchNo(flowNo);
            dt.TableName = "GetListJCSaleFlowNoNLimitBranchNo";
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

    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    [WebMethod]
    public DataTable GetJCData(string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetJCData(flowNo);
            // Each of these flow-number lookups names its table after the method, so results stay
            // distinguishable on the client.
            dt.TableName = "GetJCData";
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
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetYJCGoods(string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetYJCGoods(flowNo);
            dt.TableName = "GetYJCGoods";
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
    [TraceAttribute(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetYJCCHGoods(string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // Same pattern as GetYJCGoods, against a different business query.
            DataTable dt = bll.GetYJCCHGoods(flowNo);
            dt.TableName = "GetYJCCHGoods";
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
    [TraceAttribute(TraceLevel = TraceLevel.Other)]
    public DataTable GetPrintJC(string storeNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // Data for printing is fetched by store and flow number; a null result would fail at
            // the naming line.
            DataTable dt = bll.GetPrintJC(storeNo, flowNo);
            dt.TableName = "GetPrintJC";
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
    [TraceAttribute(TraceLevel = TraceLevel.Sys)]
    public bool CheckNewMailMsg(string branchNo, string msgOper)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // Returns only whether new messages exist for the branch and operator.
            return bll.CheckNewMailMsg(branchNo, msgOper);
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
    [TraceAttribute(TraceLevel = TraceLevel.Sys)]
    public int NewCheckNewMailMsg(string branchNo, string msgOper)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            // Takes the same arguments as CheckNewMailMsg but returns an int from the business
            // layer instead of a bool.
            return bll.NewCheckNewMailMsg(branchNo, msgOper);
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
    [TraceAttribute(TraceLevel = TraceLevel.Sys)]
    public DataTable GetMailMsgInfo(string branchNo, string msgOper)
    {
        PosServiceBll bll = new PosServiceBll();

        try
        {
            DataTable dt = bll.GetMailMsgInfo(branchNo, msgOper);
            // A missing result becomes an empty table so naming and serialization still succeed.
            if (dt == null)
                dt = new DataTable();
            dt.TableName = "GetMailMsgInfo";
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
    /// 检查是否存在会员充值欠款
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool ExistsRecPayDebt(string sheetNo)
    {
        // The lambda returns the business layer's answer for the sheet, and false is the default
        // handed to ExecuteMethod.
        return this.ExecuteMethod(
            (bll) => { return bll.ExistsRecPayDebt(sheetNo); },
            false);
    }

    /// <summary>
    /// 会员其他资料查询服务
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable VipFundsQuery(VipFundsQueryRequest request)
    {
        return this.ExecuteMethod(
            (bll) => {
                // The whole request object is forwarded; which filters it applies is decided in
                // the business layer.
                var dt = bll.VipFundsQuery(request);
                // Unlike the older wrappers, a null table is not replaced, so the client can
                // receive null here instead of an empty table.
                if (dt != null)
                    dt.TableName = "VipFundsQuery";
                return dt;
            },
            null);
    }

    #region 会员充值

    /// <summary>
    /// 获取客户充值单
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetRecPayFlow(string branchNo, string cardId)
    {
        return this.ExecuteMethod(
               (bll) =>
               {
                   // Looks up recharge flows by branch and card id. A null result passes through
                   // unnamed, as in VipFundsQuery.
                   var dt = bll.GetRecPayFlow(branchNo, cardId);
                   if (dt != null)
                       dt.TableName = "GetRecPayFlow";
                   return dt;
               },
               null);
    }

    /// <summary>
    /// 结算充值流水，包括会员欠款流水的结算
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool DoVipSettleAccounts(t_vip_recpay_master master, List<t_vip_recpay_detail> details, DataTable dtPayFlow)
    {
        return this.ExecuteMethod(
               (bll) =>
               {
                   // The master, its detail rows and the payment-flow table go to the business
                   // layer in one call, so settlement of a recharge sheet and its payments is
                   // requested together rather than piecewise.
                   return bll.DoVipSettleAccounts(master, details, dtPayFlow);
               },
               false);
    }

    #endregion


    #region 计次卡方法

    /// <summary>
    /// 获取已购计次包
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetJiCiPackageBought(string branchNo, string cardId)
    {
        return this.ExecuteMethod(
               (bll) =>
               {
                   // Lists packages already bought on the card at the branch, naming the table
                   // only when one is returned.
                   var dt = bll.GetJiCiPackageBought(branchNo, cardId);
                   if (dt != null)
                       dt.TableName = "GetJiCiPackageBought";
                   return dt;
               },
               null);
    }

    /// <summary>
    /// 获取可升级计次包
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataSet GetJiCiPackageUpgradable(string branchNo, string sheetNo, decimal minMoney)
    {
        // Returns a DataSet, and no table names are set here; minMoney is forwarded unchanged as
        // the business layer's threshold.
        return this.ExecuteMethod(
              (bll) => { return bll.GetJiCiPackageUpgradable(branchNo, sheetNo, minMoney); },
              null);
    }

    /// <summary>
    /// 获取计次包项目详细
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public DataTable GetJiCiPackageItems(string package_no, string stockNo)
    {
        return this.ExecuteMethod(
               (bll) =>
               {
                   // Fetches the item rows of one package for the given stock location.
                   var dt = bll.GetJiCiPackageItems(package_no, stockNo);
                   if (dt != null)
                       dt.TableName = "GetJiCiPackageItems";
                   return dt;
               },
               null);
    }

    /// <summary>
    /// 计次包升级
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public bool JiCiPackageUpgrade(JiCiPackageUpgradeRequest request)
    {
        // The upgrade is described entirely by the request object; the bool is the business
        // layer's result, and false is the default given to ExecuteMethod.
        return this.ExecuteMethod(
               (bll) => { return bll.JiCiPackageUpgrade(request); },
               false);
    }

    /// <summary>
    /// 获取计次包转让方案列表
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataSet GetJiCiPackageTFPlanList(string branchNo)
    {
        // Returns the transfer plans for a branch as a DataSet straight from the business layer.
        return this.ExecuteMethod(
                (bll) => { return bll.GetJiCiPackageTFPlanList(branchNo); },
                null);
    }

    /// <summary>
    /// 获取计次包在某个转让方案中的[item_amount]
    /// </summary>
    /// <param name="ids">计次包id逗号分隔</param>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataSet GetJiCiPackageDetailBy(string planNo, string ids, string stockNo)
    {
        // ids is a comma-separated string of package ids that is forwarded as one string, without
        // splitting or validation here.
        return this.ExecuteMethod(
                 (bll) => { return bll.GetJiCiPackageDetailBy(planNo, ids, stockNo); },
                 null);
    }

    /// <summary>
    /// 获取计次包某单据经过的转让方案下的count
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public DataSet GetJiCiPackageDetailBySheetNo(string sheetNo, string stockNo)
    {
        // Same kind of result as GetJiCiPackageDetailBy, keyed by a sheet number instead of a plan
        // and id list.
        return this.ExecuteMethod(
                  (bll) => { return bll.GetJiCiPackageDetailBySheetNo(sheetNo, stockNo); },
                  null);
    }

    /// <summary>
    /// 删除计次包单据
    /// </summary>
    /// <param name="sheetNo">计次包单号</param>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public int DelJiCiPackageSheet(string sheetNo)
    {
        // The int from the business layer is returned as is, and 0 is the default given to
        // ExecuteMethod.
        return this.ExecuteMethod(
            (bll) => { return bll.DelJiCiPackageSheet(sheetNo); },
                    0);
    }

    /// <summary>
    /// 审核计次购卡单
    /// </summary>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    public int ApproveJiCiPackageSheet(ApproveJiCiPackageSheetRequest request)
    {
        // Approval parameters travel in the request object, and the int result comes from the
        // business layer.
        return this.ExecuteMethod(
                 (bll) => { return bll.ApproveJiCiPackageSheet(request); },
                      0);
    }

    /// <summary>
    /// 更新计次购卡单
    /// </summary>
    [TraceAttribute(TraceLevel = TraceLevel.VIP)]
    [WebMethod]
    public int UpdateJiCiPackageSheet(t_rm_vip_stored_package mod)
    {
        // The whole sheet model is forwarded for update; 0 is the default given to ExecuteMethod,
        // as in the other package sheet methods.
        return this.ExecuteMethod(
                 (bll) => { return bll.UpdateJiCiPackageSheet(mod); },
                      0);
    }
    #endregion

}
