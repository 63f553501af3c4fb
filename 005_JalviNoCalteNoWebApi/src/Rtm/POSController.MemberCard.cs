/*
 * Serves a point-of-sale Web API over HTTP POST. It covers member goods collection, sale and
 * payment flow lookups, gift certificates, stock and sales figures, member lookup and charging,
 * stored-value card top-ups and refunds, flow numbers, payment-provider bills and deposited items.
 * Each action hands its work to the shared `bll` object from the base controller. Most table
 * results get a `TableName` and are encoded with `DataTableConvertor.ToBinaryString`, while the
 * other actions pass bool, decimal, string or `Result` values straight back. Actions that need
 * structured input read it from the request body with `GetPostData<T>`, and several stop early
 * with false, zero or an error result when that body is null.
 */
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.eShop.FrameWorkLib;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Web;
using System.Security.Cryptography;
using System.Collections.Generic;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using System.Web.Http;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {
        #region  会员领取商品相关
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        /// <summary>
        /// 获取会员个人常用商品资料
        /// </summary>
        /// <param name="cardID"></param>
        /// <returns></returns>
        public string GetVipUsualGoods(string cardID)
        {
            // The business-layer table gets the action's name before `ToBinaryString` encodes it.
            // The same set-name-then-encode pattern repeats in most of the table-returning actions
            // below.
            DataTable dt = this.bll.GetVipUsualGoods(cardID);
            dt.TableName = "GetVipUsualGoods";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 获取日产品使用天数
        /// </summary>
        /// <param name="cardID">会员卡号</param>
        /// <param name="branchNo">门店编号</param>
        /// <param name="buyDate">购买日期</param>
        /// <param name="validDate">有效日期</param>
        /// <param name="itemNo">商品编号</param>
        /// <returns></returns>
        public string GetVipGoodsUseDays(string cardID, string branchNo, string buyDate,
            string validDate, string itemNo)
        {
            // All five filters, including both dates, stay strings. They are not parsed or checked
            // here and reach `bll.GetVipGoodsUseDays` exactly as posted, in the same order as the
            // action's parameters.
            DataTable dt = this.bll.GetVipGoodsUseDays(cardID, branchNo, buyDate, validDate, itemNo);
            dt.TableName = "GetVipGoodsUseDays";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        /// <summary>
        /// 获取会员商品库存
        /// </summary>
        /// <param name="cardID"></param>
        /// <returns></returns>
        public string GetVipJicun(string cardID, string flowNo, string itemNo, string branchNo)
        {
            // The four lookup keys go to the business layer in the order card, flow, item, branch,
            // which differs from nothing but must match the bll signature if either side changes.
            DataTable dt = this.bll.GetVipJicun(cardID, flowNo, itemNo, branchNo);
            dt.TableName = "GetVipJicun";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 获取会员产品计次
        /// </summary>
        /// <param name="cardID"></param>
        /// <returns></returns>
        public string GetVipJici(string cardID)
        {
            DataTable dt = this.bll.GetVipJici(cardID);
            dt.TableName = "GetVipJici";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.ITEM)]
        /// <summary>
        /// 取货
        /// </summary>
        /// <returns></returns>
        public string AddSendJiCiSheet()
        {
            // The sheet to collect against comes from the request body, not from the query
            // parameters. It is deserialized as `t_rm_vip_stored` and handed on without a null
            // check here. The string that `bll.AddSendJiCiSheet` produces is the whole response.
            var sheet = GetPostData<t_rm_vip_stored>();
            string str = this.bll.AddSendJiCiSheet(sheet);
            return str;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        /// <summary>
        /// 领取指定商品
        /// </summary>
        /// <param name="selCardID"></param>
        /// <param name="selItemNo"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="num"></param>
        /// <param name="giftOperID"></param>
        /// <param name="giftBranchNo"></param>
        /// <param name="sendFlowNo"></param>
        public void SendGiftGoodsVip(string selCardID, string selItemNo, string startDate, string endDate, string num, string giftOperID, string giftBranchNo, string sendFlowNo)
        {
            // The action returns nothing, so the caller learns of success only by the absence of
            // an exception.
            try
            {
                bll.SendGiftGoodsVip(selCardID, selItemNo, startDate, endDate, num, giftOperID, giftBranchNo, sendFlowNo);
            }
            catch (Exception ex)
            {
                // The log text lists all eight arguments as name:value pairs in call order,
                // starting with the "SendGiftGoodsVip--" prefix, so the failing request can be
                // matched in the error log.
                SaveErrorLog(string.Format("SendGiftGoodsVip--selCardID:{0},selItemNo:{1},startDate:{2},endDate:{3},num:{4},giftOperID:{5},giftBranchNo:{6},sendFlowNo:{7}",
                    selCardID, selItemNo, startDate, endDate, num, giftOperID, giftBranchNo, sendFlowNo));

                // The exception is raised again after logging, so the caller still sees the
                // failure instead of an empty success.
                throw ex;
            }
        }
        #endregion

        #region  POS
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 无会员时，刷新需要付款的数据
        /// </summary>
        /// <param name="flowNO"></param>
        /// <returns></returns>
        public string GetPayFlow(string flowNO)
        {
            // Passing null for both branch number and mobile makes this the plain flow-number form
            // of the same `bll.GetPayFlow` query that `GetPayFlowByMobile` calls with both filled
            // in.
            DataTable dt = this.bll.GetPayFlow(flowNO, null, null);
            dt.TableName = "GetPayFlow";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public string GetPayFlowByMobile(string flowNO, string branchNo, string mobile)
        {
            DataTable dt = this.bll.GetPayFlow(flowNO, branchNo, mobile);
            // The table is named "GetPayFlow" rather than after this action, so both pay-flow
            // actions return tables with the same name.
            dt.TableName = "GetPayFlow";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        /// <summary>
        /// 无会员时，刷新商品明细列表
        /// </summary>
        /// <param name="flowNO"></param>
        /// <returns></returns>
        public string GetSealFlow(string flowNO)
        {
            // This action is named `GetSealFlow` but calls `bll.GetSaleFlow` and names the table
            // "GetSaleFlow". The table name follows the bll method, not the action.
            DataTable dt = this.bll.GetSaleFlow(flowNO);
            dt.TableName = "GetSaleFlow";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        /// <summary>
        /// 无会员时，刷新挂单数据
        /// </summary>
        /// <param name="storeNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public string GetListSaleFlow(string storeNo, string flowNo)
        {
            // The store number comes first, then the flow number, matching the bll parameter
            // order.
            DataTable dt = this.bll.GetListSaleFlow(storeNo, flowNo);
            dt.TableName = "GetListSaleFlow";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        /// <summary>
        /// POS有会员时刷新需要付款的数据
        /// </summary>
        /// <param name="storeNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public string GetListPayFlow(string storeNo, string flowNo)
        {
            // This action has the same two inputs as `GetListSaleFlow` but reads the pay-side list
            // through `bll.GetListPayFlow`.
            DataTable dt = this.bll.GetListPayFlow(storeNo, flowNo);
            dt.TableName = "GetListPayFlow";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.Prc)]
        [HttpPost]
        /// <summary>
        /// 查满多少金额送赠品券
        /// </summary>
        /// <param name="giftNo">赠品券号</param>
        public Result<t_rm_gift_certificate> GetGiftInfo(string giftNo)
        {
            // The `Result` wrapper from the business layer is returned as an object and left to
            // the Web API formatter to serialize.
            return bll.GetGiftInfo(giftNo);
        }

        //通过赠品号获取赠品劵信息
        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        public string GetCertBaseInfoLst(string branchNo)
        {
            // The certificate numbers arrive as a list in the request body, while the branch comes
            // from the query parameters.
            var giftNoList = GetPostData<List<string>>();

            DataTable dt = bll.GetCertBaseInfoLst(giftNoList, branchNo);
            // Unlike the neighbouring actions, no `TableName` is set here, so the encoded table
            // keeps whatever name the business layer gave it.
            return DataTableConvertor.ToBinaryString(dt);
        }
        [Trace(TraceLevel = TraceLevel.Prc)]
        [HttpPost]
        /// <summary>
        /// 查满多少送赠品券（所有）
        /// </summary>
        /// <param name="giftNo">赠品券号</param>
        public string GetAllGiftInfo(string giftNo)
        {
            // Unlike `GetGiftInfo`, this action serializes the bll result to a string itself with
            // the controller's `serizer`, instead of returning the object.
            return serizer.Serialize(bll.GetAllGiftInfo(giftNo));
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 为存券
        /// </summary>
        /// <param name="payWay"></param>
        /// <param name="cardId"></param>
        /// <param name="payAmt"></param>
        /// <returns></returns>
        public bool UpdateVipChangeAmt(string payWay, string cardId, decimal payAmt)
        {
            // The bool from the business layer is the whole answer. The pay way, card and amount
            // are forwarded unchanged.
            bool flag = bll.UpdateVipChangeAmt(payWay, cardId, payAmt);
            return flag;
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 更新赠品券 (批量未验证)
        /// </summary>
        /// <param name="branchNo">门店号</param>
        /// <param name="flowNo">销售流水号</param>
        /// <param name="giftcertNo">赠品券号</param>
        /// <param name="isCertUse">赠品劵是否被使用过</param>
        /// <param name="useCardID">使用者会员卡号</param>
        public Result<bool> UpdateGiftInfo(string branchNo, string flowNo, string payOper, string giftcertNo, bool isCertUse, string useCardID)
        {
            // Both the use flag and the using member's card are forwarded. The `Result<bool>`
            // comes back as built by the business layer.
            return bll.UpdateGiftInfo(branchNo, flowNo, payOper, giftcertNo, isCertUse, useCardID);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 更新赠品券
        /// </summary>
        /// <param name="branchNo">门店号</param>
        /// <param name="flowNo">销售流水号</param>
        /// <param name="giftcertNos">赠品券号</param>
        /// <param name="useCardID">使用者会员卡号</param>
        public bool UpdateGiftCert(string branchNo, string flowNo, string payOper, string giftcertNos, string useCardID)
        {
            // Every certificate number travels inside the single `giftcertNos` string and is
            // forwarded unsplit. Any splitting is left to `bll.UpdateGiftCert`.
            return bll.UpdateGiftCert(branchNo, flowNo, payOper, giftcertNos, useCardID);
        }
        [Trace(TraceLevel = TraceLevel.Prc)]
        [HttpPost]

        /// <summary>
        /// 更新Roball赠品券
        /// </summary>
        /// <param name="flowNo">销售小票号</param>
        /// <param name="giftcertNo">赠品券号（我们这儿传微信赠品券list用,区分）</param>

        public bool UpdateGiftInfoRoball(string flowNo, string giftcertNo)
        {
            // The certificate string is forwarded unsplit together with the receipt number. No
            // branch or operator is supplied on this path.
            return bll.UpdateGiftInfoRoball(flowNo, giftcertNo);
        }
        [Trace(TraceLevel = TraceLevel.Prc)]
        [HttpPost]
        //误操作归还
        public bool UpdateGiftLYQReturn(string flowNo)
        {
            // Only the flow number identifies what is handed back. The bool result is passed
            // through.
            return bll.UpdateGiftLYQReturn(flowNo);
        }
        [Trace(TraceLevel = TraceLevel.Prc)]
        [HttpPost]
        //更新赠品券
        public bool UpdateGift(string branchNo, string cashierNo, string giftcertNo, string flowNo, bool isCertUse, bool IsUse)
        {  //是否提货||记录赠品券已经使用过||可继续使用
            // The two flags go to the business layer in the same positions, `isCertUse` then
            // `IsUse`. Because both are bool, swapping them at either end would compile but change
            // the meaning.
            return bll.UpdateGift(branchNo, cashierNo, giftcertNo, flowNo, isCertUse, IsUse);
        }

        [Trace(TraceLevel = TraceLevel.Prc | TraceLevel.Sys)]
        [HttpPost]
        /// <summary>  更新POS退货虚拟已销数量
        /// 
        /// </summary>
        /// <param name="newsale"></param>
        /// <param name="flowno"></param>
        public bool UpdateSoldqty(decimal newsale, decimal flowno)
        {
            // Both values are decimals, so the flow number must be purely numeric to reach this
            // action. The bll bool result is returned as is.
            return bll.UpdateSoldqty(newsale, flowno);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 获取会员卡余额
        /// </summary>
        /// <param name="cardid">会员卡ID</param>
        /// <returns>卡余额</returns>
        public decimal GetResidualAmtByVip(string cardid)
        {
            // The balance is looked up by card ID and returned as a bare decimal, with no wrapper
            // or message.
            return bll.GetResidualAmtByVip(cardid);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        /// <summary>
        /// 获取商品库存数量
        /// </summary>
        /// <param name="branchNo">门店编号</param>
        /// <param name="itemNo">商品编号</param>
        /// <returns>商品库存数量</returns>
        public Result<List<object>> GetItemStockQtyWithGeneral(string branchNo, string itemNo, int itemType)
        {
            // The integer item type is forwarded along with branch and item. The list of objects
            // inside the `Result` is returned without inspection.
            return bll.GetItemStockQtyWithGeneral(branchNo, itemNo, itemType);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        /// <summary>
        /// 获取商品库存数量
        /// </summary>
        /// <param name="branchNo">门店编号</param>
        /// <param name="itemNo">商品编号</param>
        /// <returns>商品库存数量</returns>
        public decimal GetItemStockQty(string branchNo, string itemNo)
        {
            // This returns a bare decimal quantity for the branch and item. Use
            // `GetItemStockQtyWithGeneral` when the item type or a `Result` wrapper is needed.
            return bll.GetItemStockQty(branchNo, itemNo);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public decimal GetItemBarcodeStockQty(string branchNo, string itemNo, string barcode)
        {
            // Adding the barcode narrows the stock figure to one barcode of the item in the
            // branch.
            decimal stockQty = bll.GetItemBarcodeStockQty(branchNo, itemNo, barcode);
            return stockQty;
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        /// <summary>
        /// 获取商品库存，实仓+在途仓
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="itemNo"></param>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public Result<decimal> GetItemBarcodeRealStockQty(string branchNo, string itemNo, string barcode)
        {
            // This is the same three-key lookup as `GetItemBarcodeStockQty`, but it is returned
            // inside a `Result<decimal>` built by the business layer.
            return bll.GetItemBarcodeRealStockQty(branchNo, itemNo, barcode);
        }

        /// <summary>
        /// Turns an item-number-to-quantity map into a list of `t_im_branch_stock` rows carrying
        /// only `item_no` and `stock_qty`, then wraps the list as an `ExecuteResult`.
        /// </summary>
        private ExecuteResult ConvertStockQtyToExecuteResult(Dictionary<string, decimal> dic)
        {
            List<t_im_branch_stock> list = new List<t_im_branch_stock>();

            // A null or empty map skips the loop and leaves the list empty. A map {"A": 3, "B": 0}
            // yields two rows, A with 3 and B with 0, in the dictionary's enumeration order.
            if (dic != null && dic.Count > 0)
            {
                foreach (var data in dic)
                {
                    list.Add(new t_im_branch_stock() { item_no = data.Key, stock_qty = data.Value });
                }
            }

            // The result is flagged true whatever the input, so an empty or null map still reads
            // as success carrying an empty list.
            return ExecuteResult.Excute(true).SetData(list);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        /// <summary>
        /// 门店商品日均销量
        /// </summary>
        /// <param name="branchNo">门店编号</param>
        /// <param name="itemNo">商品编号</param>
        /// <returns>商品日均销量</returns>
        public decimal GetItemDaysum(string branchNo, string itemNo)
        {
            // The daily average is returned as a bare decimal for the branch and item pair.
            return bll.GetItemDaysum(branchNo, itemNo);
        }
        #endregion

        #region 会员相关接口
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        //按卡号精确查询会员信息
        public int CheckVipExistByCardNo(string cardNo, bool isSav)
        {
            // The int result and the `isSav` flag pass straight through. The meaning of the count
            // or code is set by the business layer.
            return bll.CheckVipExistByCardNo(cardNo, isSav);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        //按手机号，电子邮件，地址等模糊查找会员信息
        public int CheckVipExistByOther(string strInput, bool isSav)
        {
            // This is the fuzzy-search sibling of `CheckVipExistByCardNo`. The free-text input is
            // forwarded untrimmed.
            return bll.CheckVipExistByOther(strInput, isSav);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        //获取会员id
        public string GetVipIDByOther(string strInput, bool isSav)
        {
            // This uses the same free-text input and `isSav` flag as `CheckVipExistByOther`, but
            // it returns a member ID string instead of an int.
            return bll.GetVipIDByOther(strInput, isSav);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        //按卡号精确查询会员列表
        public string GetVipListByCardNo(string cardNo)
        {
            // Unlike the other member lookups, this one takes no `isSav` flag.
            DataTable dt = bll.GetVipListByCardNo(cardNo);
            dt.TableName = "GetVipListByCardNo";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        //按手机号，电子邮件，地址等模糊查找会员列表
        public string GetVipListByOther(string strInput, bool isSav)
        {
            // The table is named after the action before encoding, like the card-number variant
            // above.
            DataTable dt = bll.GetVipListByOther(strInput, isSav);
            dt.TableName = "GetVipListByOther";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        //根据会员类型 查询会员 类型 信息
        public string GetVipTypeInfo(string strType)
        {
            // The type string is forwarded as is, and the matching type rows are encoded as a
            // named table.
            DataTable dt = bll.GetVipTypeInfo(strType);
            dt.TableName = "GetVipTypeInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 会员卡扣费
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="cardNo">会员卡号</param>
        /// <param name="cardType">会员卡类别</param>
        /// <param name="remainAcc">扣费前 消费账户余额</param>
        /// <param name="decNum">消费金额</param>
        /// <param name="branchNo">门店编码</param>
        /// <param name="operId">操作员</param>
        /// <param name="memo">备注 为 销售单号</param>
        /// <param name="flowNo">销售备注与记录消费 总单号</param>
        public bool UpdateVipInfo(string cardId, string cardNo, string cardType, decimal remainAcc,
            decimal decNum, string branchNo, string operId, string memo, string flowNo)
        {
            // The pre-deduction balance and the amount to deduct both come from the caller, and
            // all nine values are forwarded in order. This controller does not recompute the
            // balance.
            return bll.UpdateVipInfo(cardId, cardNo, cardType, remainAcc, decNum, branchNo, operId, memo, flowNo);
        }
        #endregion  

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        //获取点款金额
        public decimal GetBillSaleAmt(string branchNo, string flowNo)
        {
            // The branch and flow number identify the bill, and the decimal amount is returned
            // unchanged.
            return bll.GetBillSaleAmt(branchNo, flowNo);
        }

        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        //查看历史销售小票id
        public string GetHistoryFlowNo(bool bMaxOrMin, string branchNo, string posId, string flowNo)
        {
            // Passing null for the mobile makes this the plain form of the lookup that
            // `GetHistoryFlowNoOrMobile` runs with a mobile number.
            return bll.GetHistoryFlowNo(bMaxOrMin, branchNo, posId, flowNo, null);
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        /// <summary>
        /// 根据手机查看历史销售小票id
        /// </summary>
        /// <param name="bMaxOrMin"></param>
        /// <param name="branchNo"></param>
        /// <param name="posId"></param>
        public string GetHistoryFlowNoOrMobile(bool bMaxOrMin, string branchNo, string posId, string flowNo, string mobile)
        {
            // This runs the same `bll.GetHistoryFlowNo` call as `GetHistoryFlowNo`, with the
            // mobile filled in as the fifth argument.
            return bll.GetHistoryFlowNo(bMaxOrMin, branchNo, posId, flowNo, mobile);
        }

        #region 储值卡相关接口
        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        /// <summary>
        /// 会员卡储值
        /// </summary>
        public ResponseDto<decimal> SavCardPlusAmt(string branchNo, bool isManageByArea, string cardId, string cardNo, string password, decimal payAmt, bool bPayNeedPass,
            string flowNO, string cashierNo, bool bIsStudy, string PayCardNum)
        {
            var response = new ResponseDto<decimal>();

            // The tender details for the top-up are read from the request body as a `DataTable`.
            // Every other value comes from the query parameters.
            var dtTend = this.GetPostData<DataTable>();

            if (dtTend == null)
            {
                // A missing tender table returns a result of 0 with a message naming the missing
                // table, before the business layer is ever called.
                return new ResponseDto<decimal>() { Result = 0, message = "dtTendVipInfo:null" };
            }

            // `cacheMsg` is filled by the business layer through `ref` and copied into the
            // response message after the call.
            string cacheMsg = string.Empty;

            // The decimal returned by `bll.SavCardPlusAmt` becomes `Result`, and the message is
            // attached afterwards, whatever that value is.
            response.Result = bll.SavCardPlusAmt(branchNo, isManageByArea, cardId, cardNo, password, payAmt, bPayNeedPass, flowNO,
                cashierNo, bIsStudy, dtTend, PayCardNum, ref cacheMsg);
            response.message = cacheMsg;

            return response;
        }

        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        /// <summary>
        /// 会员卡储值
        /// </summary>
        public Result<decimal> SavCardPlusAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo, string password, decimal payAmt, bool bPayNeedPass,
           string flowNO, string cashierNo, bool bIsStudy, string PayCardNum)
        {
            // Unlike `SavCardPlusAmt`, this variant reads a `DataSet` and passes it on without a
            // null check. It returns the bll `Result` as is.
            DataSet dsTendInfo = GetPostData<DataSet>();

            return bll.SavCardPlusAmt2(branchNo, isManageByArea, cardId, cardNo, password, payAmt, bPayNeedPass, flowNO,
                cashierNo, bIsStudy, dsTendInfo, PayCardNum);
        }

        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        public string LastFlowNoWithVipPLUSSale(string cardId)
        {
            // Only the card ID is forwarded, and the flow number string from the business layer is
            // returned.
            return bll.LastFlowNoWithVipPLUSSale(cardId);
        }

        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        public ResponseDto<decimal> SavCardAddAmt(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt,
            string flowNO, string cashierN0, int oriPayNum, bool bIsStudy, string payCardNum)
        {
            var response = new ResponseDto<decimal>();

            // The tender details come from the body as a `DataTable`. A missing table returns 0
            // with a message before any bll call, as in `SavCardPlusAmt`.
            var dtTend = this.GetPostData<DataTable>();

            if (dtTend == null)
            {
                return new ResponseDto<decimal>() { Result = 0, message = "dtTendVipInfo:null" };
            }

            string cacheMsg = string.Empty;

            // `oriPayNum` is forwarded as an int alongside the amount. The bll decimal becomes
            // `Result`, and the `ref` message is attached after the call.
            response.Result = bll.SavCardAddAmt(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, oriPayNum, bIsStudy, payCardNum, dtTend, ref cacheMsg);
            response.message = cacheMsg;

            return response;
        }

        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        public Result<decimal> SavCardAddAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt,
           string flowNO, string cashierN0, int oriPayNum, bool bIsStudy, string payCardNum)
        {
            // This variant takes a `DataSet` body and returns the bll `Result` directly, with no
            // null check at this layer.
            var dsTendInfo = GetPostData<DataSet>();

            return bll.SavCardAddAmt2(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, oriPayNum, bIsStudy, payCardNum, dsTendInfo);
        }

        /// <summary>
        /// 是否已存储值付款
        /// </summary>
        /// <param name="flowNO"></param>
        /// <param name="payAmt"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public bool CheckSavPay(string flowNO, decimal payAmt)
        {
            // The body holds a raw string that is forwarded between the flow number and the
            // amount. Its content is not parsed here.
            string yMAmtStr = GetPostData<string>();
            return bll.CheckSavPay(flowNO, yMAmtStr, payAmt);
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public Result<decimal> SavCardRerutnAddAmt(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt,
           string flowNO, string cashierN0, bool bIsStudy, string payCardNum)
        {
            // `cacheMsg` exists only to satisfy the `ref` parameter. Its content is not copied
            // into the result, which comes straight from the business layer.
            string cacheMsg = string.Empty;

            var response = new Result<decimal>();

            var dtTend = this.GetPostData<DataTable>();

            if (dtTend == null)
            {
                // A missing tender table produces an error `Result` with a fixed message, and the
                // business layer is not called.
                return response.SetError("参数值异常!");
            }

            return bll.SavCardRerutnAddAmt(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0,
                                                    bIsStudy, dtTend, payCardNum, ref cacheMsg);
        }

        [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
        [HttpPost]
        public Result<decimal> SavCardRerutnAddAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt,
           string flowNO, string cashierN0, bool bIsStudy, string payCardNum)
        {
            var response = new Result<decimal>();

            DataSet dsTendInfo = GetPostData<DataSet>();

            // `errMsg` only satisfies the `ref` parameter of `bll.SavCardRerutnAddAmt2` and is not
            // returned.
            string errMsg = string.Empty;

            if (dsTendInfo == null)
            {
                // This is the same null guard as `SavCardRerutnAddAmt`, applied to the `DataSet`
                // body.
                return response.SetError("参数值异常!");
            }

            return bll.SavCardRerutnAddAmt2(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0,
                                                    bIsStudy, dsTendInfo, payCardNum, ref errMsg);
        }

        /// <summary>
        /// 获取储值消费总金额
        /// </summary>
        /// <param name="isStore"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetVipCurConsumeAcc(bool isStore)
        {
            // The body must be a `DataSet` with at least two tables. The first and second are
            // passed to the business layer in that order.
            var data = GetPostData<DataSet>();

            if (data == null)
            {
                // A missing body returns 0, which the caller cannot tell apart from a real total
                // of zero.
                return 0;
            }

            string errMsg = string.Empty;

            // Any message the business layer reports comes back through `errMsg`, not through an
            // exception.
            decimal returnValue = bll.GetVipCurConsumeAcc(data.Tables[0], data.Tables[1], isStore, ref errMsg);

            // A reported message is only logged. The computed value is still returned to the
            // caller.
            if (!string.IsNullOrEmpty(errMsg))
            {
                SaveErrorLog(errMsg);
            }

            return returnValue;
        }

        [Trace(TraceLevel =TraceLevel.VIP)]
        [HttpPost]
        /// <summary>
        /// 获取上次会员售价
        /// </summary>
        public decimal GetLastVipPrice(string item_no, string vip_no)
        {
            decimal price = 0;
            // Both codes are trimmed before the lookup, so " A01 " and "A01" find the same price.
            // A null `item_no` or `vip_no` throws here, before the business layer is reached.
            price = bll.getLastVipPrice(item_no.ToString().Trim(),
                vip_no.ToString().Trim());
            return price;

        }

        [Trace(TraceLevel =TraceLevel.VIP)]
        [HttpPost]
        public bool IsTendSheetNO(string sheetNO)
        {
            // This answers from the sheet number alone. `IsTendVipSheetNO` adds the card ID to the
            // check.
            return bll.IsTendSheetNO(sheetNO);
        }

        [Trace(TraceLevel =TraceLevel.VIP)]
        [HttpPost]
        public bool IsTendVipSheetNO(string sheetNO, string cardID)
        {
            return bll.IsTendVipSheetNO(sheetNO, cardID);
        }

        [Trace(TraceLevel =TraceLevel.VIP)]
        [HttpPost]
        public bool ReturnTend(string branchNo, string flowNo, string cashierNo, string saleMan, string cardId, string cardNo)
        {
            // The tender rows to return come from the body. A missing table returns false without
            // calling the business layer, so the caller cannot tell it from a failed return.
            var data = GetPostData<DataTable>();

            if (data == null)
            {
                return false;
            }

            return bll.ReturnTend(branchNo, flowNo, cashierNo, saleMan, cardId, cardNo, data);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetSaleTendItem(string card_id)
        {
            // Tender items are looked up by card ID, and the table is named before encoding.
            var dt = bll.GetSaleTendItem(card_id);
            dt.TableName = "GetSaleTendItem";
            return DataTableConvertor.ToBinaryString(dt);
        }

        #endregion

        #region 线下获取流水号

        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public String GetFlowNo(String rdm_no, bool bf)
        {
            // Both inputs are forwarded unchanged, and the flow number string is returned as the
            // business layer builds it.
            return bll.GetFlowNo(rdm_no, bf);
        }
        //老单据退
        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        /// <summary>
        /// 汇付根据凭证号查流水表F01SaveNo
        /// </summary>
        public string GetFlowNoByVoucherNo(string voucherNo)
        {
            // The voucher number alone selects the flow number, which is returned as a string.
            return bll.GetFlowNoByVoucherNo(voucherNo);
        }
        #endregion

        #region 汇付预约单存储
        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        /// <summary>
        /// 汇付预约单存储
        /// </summary>
        /// <returns></returns>
        public bool SaveFJYBill()
        {
            // The bill rows come from the request body. A missing table returns false, and nothing
            // is saved.
            DataTable datatable = GetPostData<DataTable>();

            if (datatable == null)
            {
                return false;
            }

            return bll.SaveFJYBill(datatable);
        }
        #endregion

        #region  寄存条码（如寄礼品袋）
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string SavePosLuggage(bool isJC, string returnflow, string reasonNo)
        {
            // The `DataSet` is forwarded with no null check, and the bll result is encoded without
            // a table name being set here.
            var data = GetPostData<DataSet>();

            return DataTableConvertor.ToBinaryString(bll.SavePosLuggage(data, isJC, returnflow, reasonNo));
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetPosLuggageJTHByFlowNo(string flow_no)
        {
            // The table is named "GetPosLuggageByFlowNo", not after this action, so clients see
            // the shorter name.
            DataTable dt = bll.GetPosLuggageJTHByFlowNo(flow_no);
            dt.TableName = "GetPosLuggageByFlowNo";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 柜台提货每天送积分

        [Trace(TraceLevel =TraceLevel.VIP)]
        [HttpPost]
        //保存会员openid
        public bool AddVipOpenid(string cardId, string openid)
        {
            // The card ID and openid are forwarded, and the bool from the business layer is the
            // only result.
            bool flag = bll.AddVipOpenid(cardId, openid);
            return flag;
        }
        #endregion
    }
}
