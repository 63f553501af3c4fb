/*
 * Exposes the POS terminal's member (VIP) card, stored-value recharge and stock-query actions as
 * HTTP POST methods on the partial POSController. Each action reads its input from query
 * parameters, from posted data read through GetPostData, or from both, and hands the work to a
 * business-layer object, mostly the bll field. Table results are given a fixed table name and
 * packed into a binary string by DataTableConvertor or DataSetConvertor. Object results are either
 * serialised to text by serizer or returned directly. Several recharge actions take a wrapper
 * whose mod part is DES-encrypted JSON, and pass its checkdata value to the business layer as the
 * final key argument.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Domain.Core;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.eShop.PosModel.vip;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.SISService.eshop;
using EVMETOR.Payments;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {
        /// <summary>
        /// 获取库存信息
        /// </summary>
        /// <param name="itemNo"></param>
        /// <param name="subNo"></param>
        /// <param name="branchNO"></param>
        /// <param name="clsNo"></param>
        /// <param name="ppNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetStockQuery(string itemNo, string subNo, string branchNO, string clsNo, string ppNo)
        {
            // Stock rows are fetched with the five filters exactly as received and converted
            // straight to the binary string. There is no null check, so the converter receives
            // whatever table the business layer returns.
            DataTable dt  = this.bll.GetStockQuery(itemNo, subNo, branchNO,clsNo, ppNo);
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetStockQueryByKey(string branchNO, string keyQuery, string cashierNo, string loginBranchNo, string loginTradeType, bool isNoZero)
        {
            // The system setting Look_Franchise_Stock is read with "1" as its fallback and trimmed
            // below. Its value therefore comes from configuration, not from the caller.
            string lookFranchiseStock = _sysSetSrv.GetSystemValByVarId("Look_Franchise_Stock", "1", true);
            // loginBranchNo and loginTradeType are trimmed before the query, so a null value for
            // either throws NullReferenceException before the business layer is reached. isNoZero
            // and keyQuery pass through unchanged.
            DataTable dt = this.bll.GetStockQueryByKey(branchNO, keyQuery, cashierNo, loginBranchNo.Trim(), loginTradeType.Trim(), isNoZero, lookFranchiseStock.Trim());
            // A null table is returned to the client as null rather than as an empty converted
            // table. GetGoodsByVip and GetValueTendByVipNo instead substitute an empty table.
            if (dt!=null)
                return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
            else
                return null;
            
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipCardInfo(string cardNo)
        {
            // The card's table is converted without being renamed, so it keeps whatever name the
            // business layer gave it.
            DataTable dt = this.bll.GetVipCardInfo(cardNo);
            return eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);

        }
        /// <summary>
        /// 获取会员卡更详尽的信息
        /// </summary>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipCardData(string cardNo, string vipAccDctType)
        {
            // Unlike the table-returning actions, this returns the business object serialised to
            // text by serizer. vipAccDctType is forwarded unchanged alongside cardNo.
            var result = serizer.Serialize(this.bll.GetVipCardData(cardNo, vipAccDctType));
            return result;

        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]

        public string GetVipInfo(string cardNo)
        {
            // Follows the same pattern as GetVipCardData: the business-layer result for cardNo is
            // serialised by serizer and returned as text.
            var result = serizer.Serialize(this.bll.GetVipInfo(cardNo));
            return result;

        }


        /// <summary>
        /// 根据卡类型暂停销售指定的商品按卡类型
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<bool> CheckVipTypeIsValid(string typeId, bool isManageByArea, string branchNo)
        {
            // This is a pure pass-through. The Result<bool> from the business layer, including any
            // error it carries, reaches the POS client unchanged.
            return this.bll.CheckVipTypeIsValid(typeId, isManageByArea, branchNo);
        }

        /// <summary>
        /// 根据卡号暂停销售指定的商品按卡类型
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="isManageByArea"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<bool> CheckVipTypeIsValidByCardId(string cardId, bool isManageByArea, string branchNo)
        {
            // This takes a card id where CheckVipTypeIsValid takes a type id. isManageByArea and
            // branchNo are forwarded the same way, and the Result<bool> is returned as is.
            return this.bll.CheckVipTypeIsValidByCardId(cardId, isManageByArea, branchNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipCardInfoByOthers(string whereVar, int type)
        {
            // How whereVar is matched depends on type, which the business layer interprets. There
            // is no null substitution here, so the rename on the next line throws if the layer
            // returns no table.
            DataTable dt = this.bll.GetVipCardInfoByOthers(whereVar, type);
            dt.TableName = "GetVipCardInfoByOthers";
            return eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);

        }


        /// <summary>
        /// 储值卡修改密码
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="cardId"></param>
        /// <param name="oldPass"></param>
        /// <param name="newPass"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public ResponseDto<bool> SavCardUpdatePass(string cardNo, string cardId, string oldPass, string newPass)
        {
            ResponseDto<bool> resDto = new ResponseDto<bool>();
            string msg = string.Empty;
            // The boolean result and the out message are both kept in the response. The client
            // therefore gets the layer's message text alongside the outcome, whether the password
            // change succeeded or not.
            resDto.Result = this.bll.SavCardUpdatePass(cardNo, cardId, oldPass, newPass, out msg);
            resDto.message = msg;
            return resDto;
        }

        /// <summary>
        /// 根据会员消费情况获取商品
        /// </summary>
        /// <param name="branchNo">门店编号</param>
        /// <param name="vipNum">会员号</param>
        /// <returns></returns>
        /// 
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetGoodsByVip(string branchNo, decimal vipNum)
        {

            DataTable dt = this.bll.GetGoodsByVip(branchNo, vipNum);
            // A null result is replaced by an empty table, so the rename and conversion below
            // always run. The client then receives an empty table named GetGoodsByVip instead of
            // null.
            if (dt == null)
            {
                dt = new DataTable();
            }
            dt.TableName = "GetGoodsByVip";
            return eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        /// <summary>
        /// 积分抵现
        /// </summary>
        /// <param name="add_score">积分</param>
        /// <returns>-3:可抵扣现金小于积分抵扣标准;-2:会员积分小于抵现积分;-1：更新失败;1：成功</returns>
        /// 
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<int> AddScore(decimal add_score)
        {
            Result<int> result = new Result<int>();
            // The posted body is a single encrypted string. It is DES-decrypted with the fixed
            // key, and the plain text is deserialised as JSON into t_rm_vip_info, so the client
            // has to encrypt with the same key.
            var r = this.GetPostData<string>();
            t_rm_vip_info vip = JsonConvert.DeserializeObject<t_rm_vip_info>(JalviNo.CalteNo.Common.PubClass.DESDecrypt(r, "<DES_KEY>"));
            // A null object after deserialisation, for example when the decrypted text is the JSON
            // literal null, ends the call with an error Result and no score change. Text that is
            // not valid JSON throws from JsonConvert instead.
            if (vip == null)
            {
                return result.SetError("会员信息反序列化失败!");
            }
            // add_score arrives as a query parameter while the member record comes from the body.
            // Both go to the business layer, and its Result<int> code is returned unchanged.
            return this.bll.AddScore(vip, add_score);

        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetValueTendByVipNo(string cardNo)
        {
            DataTable dt = this.bll.GetValueTendByVipNo(cardNo);
            // This uses the same null handling as GetGoodsByVip: an empty table named
            // GetValueTendByVipNo is sent instead of null.
            if (dt == null)
            {
                dt = new DataTable();
            }
            dt.TableName = "GetValueTendByVipNo";
            return eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<int> CheckDelTendVip(string cardId, string itemNo)
        {
            // The Result<int> from the business layer is returned without any check in the
            // controller.
            return this.bll.CheckDelTendVip(cardId, itemNo);
        }


        /// <summary>
		/// 更新会员积分
		/// </summary>
		/// <param name="card_id">卡号</param>
		[HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<int> UpTendVipInfo(string card_id)
        {
            Result<int> result = new Result<int>();
            // The row list comes from the request body and card_id from the query. A null list
            // returns an error Result before the business layer is called.
            List<t_rm_tend_vip_info> rm_vips = this.GetPostData<List<t_rm_tend_vip_info>>();
            if (rm_vips == null)
                return result.SetError("POS端传过来的数据不能为null!");
            return this.bll.UpTendVipInfo(card_id,rm_vips);

        }
        /// <summary>
        /// 获取卡的结算信息
        /// </summary>
        /// <param name="strFlowNo">单据号</param>
        /// <param name="strStoreNo">门店台号</param>
        /// <param name="strCardNo">卡号</param>
        /// <returns>decimal</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetVipPayPoint(string strFlowNo, string strStoreNo, string strCardNo)
        {
            // The three identifiers are forwarded unchanged, and the decimal from the business
            // layer is returned as the action result.
            return this.bll.GetVipPayPoint(strFlowNo, strStoreNo, strCardNo);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetVipPayRemainPoint(string strFlowNo, string strStoreNo, string strCardNo)
        {
            // Takes the same three keys as GetVipPayPoint and calls the business layer's
            // GetVipPayRemainPoint.
            return this.bll.GetVipPayRemainPoint(strFlowNo, strStoreNo, strCardNo);
        }

        /// <summary>
        /// 插入会员商品流水
        /// </summary>
        /// <param name="branchNo">店ID</param>
        /// <param name="card_id">卡ID</param>
        /// <param name="operId">操作人ID</param>
        /// <param name="adAcc">积分</param>
        /// <returns>int</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public int InserGoodsFlow(string branchNo, string card_id, string operId, decimal adAcc)
        {
            DataTable dt = this.GetPostData<DataTable>();
            // A missing table returns 0 without calling the business layer. A caller cannot tell
            // this apart from a 0 returned by the layer itself.
            if (dt == null)
                return 0;
            return this.bll.InserGoodsFlow(dt,branchNo, card_id, operId, adAcc);
        }
        /// <summary>
        /// 会员储值卡储值存取
        /// </summary>
        /// <param name="storeNo">门店台号</param>
        /// <param name="cashierNO">营业员号ID</param>
        /// <param name="shiftNumber">班次</param>
        /// <param name="sheetNo">会员卡交易单号</param>
        /// <param name="cardId">卡号ID</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="addAmt">增加金额</param>
        /// <param name="addAcc">积分</param>
        /// <param name="strRemainAmt">卡余额</param>
        /// <param name="payAmt">付款金额</param>
        /// <param name="payType">付款方式(99现金6储值6卡
         /// 1信用卡（凭卡号输入，直接将数据记录下来）2支票 3折价 4电子礼券）</param>
        /// <param name="payCardNum">储值卡号</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool SavCardAddAmtByRMB(string storeNo, string cashierNO, string shiftNumber, string sheetNo,
                                        string cardId, string cardNo, decimal addAmt, decimal addAcc,
                                        string strRemainAmt, decimal payAmt, string payType, string payCardNum)
        {
            // The body carries a single string, held in strSpName, which is forwarded as the last
            // argument. All other values come from query parameters.
            string strSpName = this.GetPostData<string>();
            return this.bll.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo,
                                        cardId, cardNo, addAmt, addAcc,
                                        strRemainAmt, payAmt, payType, payCardNum, strSpName);
        }
        /// <summary>
        /// 会员重量
        /// </summary>
        /// <param name="storeNo">门店台号</param>
        /// <param name="cashierNO">营业员号ID</param>
        /// <param name="shiftNumber">班次</param>
        /// <param name="sheetNo">会员卡交易单号</param>
        /// <param name="cardId">卡号ID</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="addAmt">增加金额</param>
        /// <param name="addAcc">积分</param>
        /// <param name="strRemainAmt">卡余额</param>
        /// <param name="payAmt">付款金额</param>
        /// <param name="payType">付款方式(99现金6储值6卡
         /// 1信用卡（凭卡号输入，直接将数据记录下来）2支票 3折价 4电子礼券）</param>
        /// <param name="payCardNum">储值卡号</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool SavCardAddAmtByRMBForWeight(string storeNo, string cashierNO, string shiftNumber, string sheetNo,
                                        string cardId, string cardNo, decimal addAmt, decimal addAcc,
                                        string strRemainAmt, decimal payAmt, string payType, string payCardNum, string snedCode,
                                           int sendGiftQty, int sendGiftCnt)
        {
            string strSpName = this.GetPostData<string>();
            // Follows the same shape as SavCardAddAmtByRMB. snedCode, sendGiftQty and sendGiftCnt
            // are added ahead of strSpName.
            return this.bll.SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo,
                                        cardId, cardNo, addAmt, addAcc,
                                        strRemainAmt, payAmt, payType, payCardNum, snedCode,
                                         sendGiftQty, sendGiftCnt, strSpName);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool SavCardAddAmtByRMBForWeightBySendCnt(string storeNo, string cashierNO, string shiftNumber, string sheetNo,
                                        string cardId, string cardNo, decimal addAmt, decimal addAcc,
                                        string strRemainAmt, decimal payAmt, string payType, string payCardNum, string snedCode,
                                           int sendGiftQty, int sendGiftCnt, string sendCnt, string sendAmt, string saleId)
        {
            string strSpName = this.GetPostData<string>();
            // Calls the business method of the same name as SavCardAddAmtByRMBForWeight, but the
            // overload that also takes sendCnt, sendAmt and saleId before strSpName.
            return this.bll.SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo,
                                        cardId, cardNo, addAmt, addAcc,
                                        strRemainAmt, payAmt, payType, payCardNum, snedCode,
                                         sendGiftQty, sendGiftCnt, sendCnt, sendAmt, saleId, strSpName);
        }


        /// <summary>
        /// 会员储值卡储值存取[用于退货] 解决多次退货多赠券可能情况
        /// </summary>
        /// <param name="storeNo">门店台号</param>
        /// <param name="cashierNO">营业员号ID</param>
        /// <param name="shiftNumber">班次</param>
        /// <param name="sheetNo">会员卡交易单号</param>
        /// <param name="cardId">卡号ID</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="addAmt">增加金额</param>
        /// <param name="addAcc">积分</param>
        /// <param name="strRemainAmt">卡余额</param>
        /// <param name="payAmt">付款金额</param>
        /// <param name="payType">付款方式(99现金6储值6卡
         /// 1信用卡（凭卡号输入，直接将数据记录下来）2支票 3折价 4电子礼券）</param>
        /// <param name="payCardNum">储值卡号</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool SavCardAddAmtByRMB1(string storeNo, string cashierNO, string shiftNumber, string sheetNo,
                                        string cardId, string cardNo, decimal addAmt, decimal addAcc,
                                        string strRemainAmt, decimal payAmt, string payType, string payCardNum,
                                        string sendCnt, string sendAmt)
        {
            string strSpName = this.GetPostData<string>();
            // Uses the SavCardAddAmtByRMB overload that also takes sendCnt and sendAmt as strings,
            // placed ahead of strSpName.
            return this.bll.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo,
                                        cardId, cardNo, addAmt, addAcc,
                                        strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt, strSpName);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool SavCardAddAmtSPay()
        {
            // All input comes from the body: a wrapper whose mod holds the DTO and whose checkdata
            // becomes the final key argument. If the body yields no wrapper, entity is null and
            // the next line throws.
            CheckdataAndModDto<SavCardAddAmtByRMBDTO> entity = this.GetPostData<CheckdataAndModDto<SavCardAddAmtByRMBDTO>>();
            SavCardAddAmtByRMBDTO dto = entity.mod;
            string key = entity.checkdata;
            // dto.memoType is passed as the DTO holds it. This differs from the
            // SavCardAddAmtByRMB2 action below, which appends "#" to the memo type first.
            return this.bll.SavCardAddAmtByRMB(dto.storeNo, dto.cashierNO, dto.shiftNumber, dto.sheetNo,
                                        dto.cardId, dto.cardNo, dto.addAmt, dto.addAcc,
                                        dto.strRemainAmt, dto.payAmt, dto.payType, dto.payCardNum, dto.sendCnt, dto.sendAmt,
                                        dto.memoType, dto.sendCode, dto.sendGiftQty, dto.sendGiftCnt, dto.saleId, key);
        }


        /// <summary>
        /// 会员储值卡赠送剩余券数量
        /// </summary>
        /// <param name="cardId">卡号ID</param>
        /// /// <param name="sendCertCode">赠送卡劵的ID</param>
        /// <param name="sendCertQty">赠送卡劵的数量</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string ResidualGiftValidate(string cardId, string sendCertCode,int sendCertQty,int sendCertCnt)
        {
            // The result is the string produced by the business layer, returned unchanged to the
            // POS client.
            return this.bll.ResidualGiftValidate(cardId, sendCertCode, sendCertQty, sendCertCnt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string CertBagValidate(string cardId, string sendCertBagId, int sendCertBagQty, int sendCertBagCnt)
        {
            // A fresh RMVipInfoBll is created for this call rather than using bll or
            // _RMVipInfoBll.
            RMVipInfoBll bll = new RMVipInfoBll();
            string msg = string.Empty;
            // The arguments go into a dictionary under fixed keys, with the integer counts written
            // as text. For example, sendCertBagQty 2 and sendCertBagCnt 1 become "2" and "1".
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("card_id", cardId);
            parameters.Add("sendCertBagCode", sendCertBagId);
            parameters.Add("sendCertBagQty", sendCertBagQty.ToString());
            parameters.Add("sendCertBagCnt", sendCertBagCnt.ToString());
            // The client receives only the out message from CertBagValidate, so the outcome
            // reaches it as text alone.
            bll.CertBagValidate(parameters, out msg);
            return msg;
        }

        /// <summary>
        /// 会员储值卡储值存取
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIPEncrypt)]
        public bool SavCardAddAmtSPay2()
        {
            CheckdataAndModDto<string> entity = this.GetPostData<CheckdataAndModDto<string>>();
            string key = entity.checkdata;
            string json = entity.mod;
            // mod is an encrypted JSON string. It is decrypted with the fixed DES key and
            // deserialised into SavCardAddRequest.
            SavCardAddRequest reqDto = JsonConvert.DeserializeObject<SavCardAddRequest>(JalviNo.CalteNo.Common.PubClass.DESDecrypt(json, "<DES_KEY>"));
            // The request and checkdata go to the business layer's SavCardAddAmtByRMB2, which
            // takes a request object and is a different method from this controller's
            // SavCardAddAmtByRMB2 action.
            bool result = this.bll.SavCardAddAmtByRMB2(reqDto, key);
            return result;
        }

        /// <summary>
        /// 会员储值卡储值负存取[用于退货]
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIPEncrypt)]
        public bool SavCardInverseAmt()
        {
            CheckdataAndModDto<SavCardAddAmtByRMBDTO> entity = this.GetPostData<CheckdataAndModDto<SavCardAddAmtByRMBDTO>>();

            string key = entity.checkdata;
            var dto= entity.mod;
            // Only cardId inside the DTO is encrypted. After decryption it is itself a JSON string
            // literal, so DeserializeObject<string> removes the quoting: a decrypted text of
            // "\"A1\"" yields A1.
            string json = JsonConvert.DeserializeObject<string>(JalviNo.CalteNo.Common.PubClass.DESDecrypt(dto.cardId, "<DES_KEY>"));
            // The decoded card id is passed where the other actions pass dto.cardId; every other
            // field is used as sent. key goes in the second-to-last position, just before
            // dto.other.
            bool result = this.bll.SavCardInverseAmt(dto.storeNo, dto.cashierNO, dto.shiftNumber, dto.sheetNo,
                                        json, dto.cardNo, dto.addAmt, dto.addAcc,
                                        dto.strRemainAmt, dto.payAmt, dto.payType,
                                        dto.payCardNum, dto.memoType, dto.saleId, dto.isSpecSav, dto.specAccNum, dto.voucherNo, dto.memo,key, dto.other);
            return result;
        }

        /// <summary>
        /// 会员储值卡储值存取
        /// </summary>
        /// <param name="txtGiftAmt">赠送金额</param>
        /// <param name="tbxSavAmt">储值金额</param>
        /// <param name="card_type">卡类型</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool SavCardAddAmtSPayNew(string txtGiftAmt, string tbxSavAmt, string card_type)
        {
            // This reads the same wrapper as SavCardAddAmtSPay, with the DTO in mod and the key in
            // checkdata.
            CheckdataAndModDto<SavCardAddAmtByRMBDTO> entity = this.GetPostData<CheckdataAndModDto<SavCardAddAmtByRMBDTO>>();
            string key = entity.checkdata;
            var dto = entity.mod;
            // txtGiftAmt, tbxSavAmt and card_type come from the query and are inserted after the
            // DTO fields, just before key, in the call to SavCardAddAmtByRMBNew.
            bool result = this.bll.SavCardAddAmtByRMBNew(dto.storeNo, dto.cashierNO, dto.shiftNumber, dto.sheetNo,
                                        dto.cardId, dto.cardNo, dto.addAmt, dto.addAcc,
                                        dto.strRemainAmt, dto.payAmt, dto.payType, dto.payCardNum, dto.sendCnt, dto.sendAmt,
                                        dto.memoType, dto.sendCode, dto.sendGiftQty, dto.sendGiftCnt, dto.saleId,
                                        txtGiftAmt, tbxSavAmt, card_type, key);
            return result;

        }

        /// <summary>
        /// 会员储值卡储值存取
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIPEncrypt)]
        public bool SavCardAddAmtSPayNew2()
        {
            CheckdataAndModDto<string> entity = this.GetPostData<CheckdataAndModDto<string>>();
            string key = entity.checkdata;
            string json = entity.mod;
            // This decrypts and deserialises in the same way as SavCardAddAmtSPay2. The resulting
            // request goes to SavCardAddAmtByRMBNew2 instead of SavCardAddAmtByRMB2.
            SavCardAddRequest reqDto = JsonConvert.DeserializeObject<SavCardAddRequest>(JalviNo.CalteNo.Common.PubClass.DESDecrypt(json, "<DES_KEY>"));
            return this.bll.SavCardAddAmtByRMBNew2(reqDto, key);  
        }


        /// <summary>
        /// 会员赠送GWQ积分
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool PaySendGWQAmt(string cardId, string cardNo,
                                        string branchNo, string flowNO, string cashierNO, decimal sendGWQAmt)
        {

            // All six values are forwarded unchanged, and the boolean from the business layer is
            // returned.
            return this.bll.PaySendGWQAmt(cardId, cardNo, branchNo, flowNO, cashierNO, sendGWQAmt);
        }

        /// <summary>
        /// 会员储值卡储值存取
        /// </summary>
        /// <param name="storeNo">门店台号</param>
        /// <param name="cashierNO">营业员号ID</param>
        /// <param name="shiftNumber">班次</param>
        /// <param name="sheetNo">会员卡交易单号</param>
        /// <param name="cardId">卡号ID</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="addAmt">增加金额</param>
        /// <param name="addAcc">积分</param>
        /// <param name="strRemainAmt">卡余额</param>
        /// <param name="payAmt">付款金额</param>
        /// <param name="payType">付款方式(99现金6储值6卡
         /// 1信用卡（凭卡号输入，直接将数据记录下来）2支票 3折价 4电子礼券）</param>
        /// <param name="payCardNum">储值卡号</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIPEncrypt)]
        public bool SavCardAddAmtByRMB2(string storeNo, string cashierNO, string shiftNumber, string sheetNo,
                                        string cardId, string cardNo, decimal addAmt, decimal addAcc,
                                        string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt,
                                        int memoType, string snedCode, int sendGiftQty, int sendGiftCnt, string saleId)
        {
            string strSpName = this.GetPostData<string>();
            // memoType is turned into text with "#" appended, so memoType 3 is passed as "3#".
            // strSpName from the body goes last, after saleId.
            bool reslut = this.bll.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo,
                                        cardId, cardNo, addAmt, addAcc,
                                        strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt, memoType.ToString().Trim() + "#",
                                        snedCode, sendGiftQty, sendGiftCnt, saleId, strSpName);
            return reslut;



        }
        #region 会员储值相关
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetUsedRechargeType(decimal RechareAmt, string BranchNo, string vip_type)
        {
            DataTable dt = new DataTable();
            // The table from the business layer replaces the newly created one. The rename below
            // assumes it is not null.
            dt = this.bll.GetUsedRechargeType(RechareAmt, BranchNo, vip_type);
            dt.TableName = "GetUsedRechargeType";
            return eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetRechargeSentAmt(decimal RechareAmt, string BranchNo, string vip_type)
        {
            // The recharge amount, branch and member type are forwarded, and the business layer's
            // decimal is returned.
            return this.bll.GetRechargeSentAmt(RechareAmt, BranchNo, vip_type);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetRechargeSentAcc(decimal RechareAmt, decimal SendAcc, string branchNo, string vip_type)
        {
            // Like GetRechargeSentAmt, but with SendAcc added as the second argument.
            return this.bll.GetRechargeSentAcc(RechareAmt, SendAcc, branchNo, vip_type);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetRechargeSentCnt(decimal RechareAmt, decimal SendAcc, string branchNo, string vip_type)
        {
            // The action is named GetRechargeSentCnt but calls the business layer's
            // GetRechargeSendCnt, with the same arguments as GetRechargeSentAcc.
            return this.bll.GetRechargeSendCnt(RechareAmt, SendAcc, branchNo, vip_type);
        }
        /// <summary>
        /// 根据给定的金额查询返回储值规则的相关信息
        /// </summary>
        /// <param name="branchNo">门店编号</param>
        /// <param name="cardType">卡类型</param>
        /// <param name="rechareAmt">储值金额</param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetRechargeSent(decimal rechareAmt, string cardType, string branchNo, string flowIdStr)
        {
            // flowIdStr is converted to a nullable decimal by ParamsConvertor before being used to
            // select the save-set rows.
            decimal? flowId = ParamsConvertor.ConvertToDecimal(flowIdStr);
            DataSet ds = new DataSet();
            RMVipSaveSetBll saveSetBll = new RMVipSaveSetBll();
            try
            {
                // The save-set rows are chosen by amount, branch, card type and the optional flow
                // id.
                DataTable dtSaveSet = saveSetBll.GetSaveSetDt(rechareAmt, branchNo, cardType, flowId);
                DataTable dtSpec = null;
                if (dtSaveSet != null && dtSaveSet.Rows.Count > 0)
                {
                    // Spec rows are looked up only by the flow_id of the first save-set row.
                    // TryStr turns that cell into text, and any further rows are not used for the
                    // lookup.
                    dtSpec = saveSetBll.GetVipSaveSetSpec(EVMETOR.Common.SIString.TryStr(dtSaveSet.Rows[0]["flow_id"]));

                }
                // When there is no save-set row or no spec table, an empty table with the five
                // spec columns is built. The client then always receives the spec schema.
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
                // GetSaveSet is added only when the layer returned a table, while GetSpec is
                // always added after it. The DataSet therefore holds one or two tables, and they
                // are best found by name, not by position.
                if (dtSaveSet != null)
                {
                    dtSaveSet.TableName = "GetSaveSet";
                    ds.Tables.Add(dtSaveSet);
                }
                ds.Tables.Add(dtSpec);
            }
            catch (Exception ex)
            {
                // Any exception from either lookup is rethrown to the caller, so no partial
                // DataSet is returned.
                throw ex;
            }
            // The whole DataSet is converted with DataSetConvertor, not DataTableConvertor, so the
            // client must read a set of tables.
            return eShop.PosModel.common.DataSetConvertor.ToBinaryString(ds);

        }

        /// <summary>
        /// 获取门店的储值赠次规则
        /// </summary>
        /// <param name="BranchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public string GetSavingGrant(string BranchNo)
        {
            // This uses the _RMVipInfoBll field instead of bll. The rename below assumes the
            // returned table is not null.
            DataTable dt = _RMVipInfoBll.GetSavingGrant(BranchNo);
            dt.TableName = "GetSavingGrant";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        /// <summary>
        /// 获取某时间段内储值记录
        /// </summary>
        /// <param name="BranchNo"></param>
        /// <param name="beginDateStr"></param>
        /// <param name="endDateStr"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSavAmt(string BranchNo, string beginDateStr, string endDateStr)
        {
            // Both date strings go through ParseDateTime before the query, so the business layer
            // receives DateTime values, not text.
            DateTime beginSaveTime = ParseDateTime(beginDateStr);
            DateTime endSaveTime = ParseDateTime(endDateStr);
            // The query uses the branch and the two parsed times, and the table is renamed
            // GetSavAmt before conversion.
            DataTable dt = _RMVipInfoBll.GetSavAmt(BranchNo, beginSaveTime, endSaveTime);
            dt.TableName = "GetSavAmt";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public t_rm_vip_saveset GetRechargeSet(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type)
        {
            // null is passed as the final argument, in the place where GetSaveSet and
            // GetRechargeCertBag pass a flow id parsed from flowIdStr.
            t_rm_vip_saveset dt = this.bll.GetRechargeSet(RechareAmt, SendAmt, BranchNo, vip_type, null);
            return dt;
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public t_rm_vip_saveset GetSaveSet(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, string flowIdStr)
        {
            // flowIdStr is converted the same way as in GetRechargeSent, and the nullable result
            // is forwarded as the final argument.
            decimal? flowId = ParamsConvertor.ConvertToDecimal(flowIdStr);
            return this.bll.GetSaveSet(RechareAmt, SendAmt, BranchNo, vip_type, flowId);
        }
        /// <summary>
        /// 储值赠送优惠劵策略
        /// </summary>
        /// <param name="RechareAmt"></param>
        /// <param name="SendAmt"></param>
        /// <param name="BranchNo"></param>
        /// <param name="vip_type"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public t_rm_vip_saveset GetRechargeCertBag(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, string flowIdStr)
        {
            // The flow id is parsed as in GetSaveSet, and the t_rm_vip_saveset returned by
            // GetRechargeCertBag goes back to the client directly.
            decimal? flowId = ParamsConvertor.ConvertToDecimal(flowIdStr);
            return this.bll.GetRechargeCertBag(RechareAmt,SendAmt, BranchNo,  vip_type, flowId);
        }
        /// <summary>
        /// 会员储值卡小额储值存取
        /// </summary>
        /// <param name="branchNo">门店台号</param>
        /// <param name="cashierNo">营业员</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="decOldAmt">冲正前余额</param>
        /// <param name="decRemainAmt">冲正后余额</param>
        /// <param name="memo">备注</param>
        /// <returns>bool</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool CardSmallAmtByRMB(string branchNo, string cashierNo, string cardNo, decimal decOldAmt, decimal decRemainAmt, string memo)
        {
            // The old and new balances are forwarded as given, with no check in the controller
            // that they differ.
            return this.bll.CardSmallAmtByRMB(branchNo, cashierNo, cardNo, decOldAmt, decRemainAmt, memo);
        }
        #endregion
        #region 会员单据查询



        /// <summary>
        /// 根据会员卡号查询默认日期范围的会员单据
        /// </summary>
        /// <param name="cardID">会员卡号</param>
        /// <param name="likeRange">日期范围</param>
        /// <returns>会员单据</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipBillFlows(string cardID, string likeRange, bool isManageByArea, string branchNo, string startDate, string endDate, string itemNo, bool fuzzyQuery)
        {

            // All eight filters are forwarded unchanged. The table is named GetPayFlow, the same
            // name GetVipBillFlow uses, so both results arrive under one table name.
            DataTable dt = this.bll.GetVipBillFlows(cardID, likeRange, isManageByArea, branchNo, startDate,endDate, itemNo, fuzzyQuery);
            dt.TableName = "GetPayFlow";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);

        }

        /// <summary>
        /// 根据会员卡号查询日期段内会员的单据
        /// </summary>
        /// <param name="cardID">会员卡号</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <returns>会员单据</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipBillFlow(string cardID, string branchNo, string startDate, string endDate, string itemNo,  bool fuzzyQuery)
        {
            // This differs from GetVipBillFlows by taking no likeRange or isManageByArea. It still
            // names its table GetPayFlow.
            DataTable dt = this.bll.GetVipBillFlow(cardID, branchNo, startDate, endDate, itemNo, fuzzyQuery);
            dt.TableName = "GetPayFlow";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 根据会员卡号获取最新交易流水
        /// </summary>
        /// <param name="cardID"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipLastFlow(string cardID)
        {
            // The rename assumes the business layer returns a table for every cardID, including
            // one with no flows.
            DataTable dt = this.bll.GetVipLastFlow(cardID);
            dt.TableName = "GetVipLastFlow";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        /// <summary>
        /// 根据会员卡行获取会员常购买的品牌
        /// </summary>
        /// <param name="cardID">会员卡号</param>
        /// <returns>会员常购买的品牌</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipUsualBrand(string cardID)
        {
            // The rename assumes a non-null table, as in GetVipLastFlow, before conversion to the
            // binary string.
            DataTable dt = this.bll.GetVipUsualBrand(cardID);
            dt.TableName = "GetVipUsualBrand";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

    }

}
