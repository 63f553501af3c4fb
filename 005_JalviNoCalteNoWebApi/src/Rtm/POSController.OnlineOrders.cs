/*
 * A partial POS Web API controller that exposes HTTP POST actions for online and gift orders,
 * price and promotion change checks, scan-shopping refunds, GZ customer accounts, VIP gift lookups
 * and VIP card replacement. Nearly every action reads its inputs from the query string or from the
 * request body via GetPostData<T> and forwards them to the shared bll object. Table results are
 * usually given a fixed name and turned into a string with ToBinaryString before they are
 * returned. GetVipGiftInfo bundles several lookups into one DataSet, and ChangeCard wraps
 * DoChangeCard, which validates both cards and moves points through RMVipInfoBll.
 */
using EVMETOR.ISHOP4.BLL.Posprint.Object.Entity;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount;
using EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder;
using JalviNo.CalteNo.Application.Business.Impl;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.eShop.PosModel.common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using Evmetor.Payments.Bandit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Http;
using EVMETOR.ISHOP4.MODEL.Common;
using JalviNo.CalteNo.Application.Business;
using System.Text;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    using t_rm_vip_info = EVMETOR.ISHOP4.MODEL.t_rm_vip_info;
    public partial class POSController : POSControllerBase
    {
        /// <summary>
        /// 处理礼品订单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool DealGiftOrder(string orderNo, string order_status)
        {
            // Forwards the order number and the requested status to the business layer and returns
            // its success flag unchanged.
            return bll.DealGiftOrder(orderNo, order_status);
        }



        /// <summary>
        /// 检查是否有新的礼品订单
        /// 返回：新礼品订单数量
        /// </summary>
        /// <param name="branchNo">门店编号</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public int CheckNewGiftOrder(string branchNo)
        {
            return bll.CheckNewGiftOrder(branchNo);
        }




        /// <summary>
        /// 获取线上礼品订单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetWOrderByWhere(string branchNo)
        {
            // The filter text comes from the request body rather than the query string and is
            // passed to the business layer as it arrives.
            string sqlWhere = this.GetPostData<string>();
            // The table returned by the business layer is turned into a string by ToBinaryString
            // so the POS client receives it in one text payload.
            return bll.GetWOrderByWhere(branchNo, sqlWhere).ToBinaryString();
        }


        /// <summary>
        /// 处理线上订单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool DealWOrder(string sheet_no)
        {
            return bll.DealWOrder(sheet_no);
        }


        /// <summary>
        /// 检查是否有新单子
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public int CheckNewWOrder(string branchNo)
        {
            // Returns the business layer's count of new online orders for the branch.
            return bll.CheckNewWOrder(branchNo);
        }

        /// <summary> 
        /// 检查商品的价格是否改变
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PX)]
        public bool CheckPrice(string tableName, string minStr, string branchNo)
        {
            // minStr is converted by ParseDateTime before the comparison, so the client sends the
            // cut-off time as text.
            DateTime min = ParseDateTime(minStr);
            return bll.CheckPrice(tableName, min, branchNo);
        }
        /// <summary> 
        /// 检查特价商品和促销商品是否有更新
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Prc)]
        public bool CheckPromotionProject(string tableName, string minStr, string branchNo)
        {
            // Same conversion as CheckPrice; the parsed time is the point after which promotion
            // changes count as updates.
            DateTime s = ParseDateTime(minStr);
            return bll.CheckPromotionProject(tableName, s, branchNo);
        }
        /// <summary> 
        /// 检查商品数据中间表是是否有更新
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool CheckItemInfo(string oldTS)
        {
            // Unlike CheckPrice, the timestamp is passed through as a string without parsing.
            return bll.CheckItemInfo(oldTS);
        }

        /// <summary>
        /// 更新订单状态
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool UpdateWorderState(string sheet_no, string source_id, bool isWRD)
        {
            // isWRD is forwarded untouched and lets the business layer choose how the state update
            // is applied.
            return bll.UpdateWorderState(sheet_no, source_id, isWRD);
        }



        /// <summary>
        /// 检查订单是否状态是否发生变化
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string checkWOrderNewState(string sheet_no)
        {
            return bll.checkWOrderNewState(sheet_no);
        }

        /// <summary>
        /// 查询订单对应导购
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetSaleManByCardIds(string branchNo)
        {
            // The card ids arrive in the request body; the branch number comes from the query
            // string.
            string cardIds = this.GetPostData<string>();
            System.Data.DataTable dt = bll.GetSaleManByCardIds(cardIds, branchNo);
            // Renames the returned table to match the action before it is serialized.
            dt.TableName = "GetSaleManByCardIds";
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 检查申请订单对应的状态
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string checkCHOrderNewState(string sheet_no)
        {
            return bll.checkCHOrderNewState(sheet_no);
        }

        /// <summary>
        /// 订单退货判断初始状态
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public Result<string> checkOrderRetStatus(string sheet_no)
        {

            // The Result<string> built by the business layer, including any error it sets, is
            // returned as is.
            return bll.checkOrderRetStatus(sheet_no);
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string getFlowNo(string orderno)
        {
            return bll.getFlowNo(orderno);
        }

        /// <summary>
        ///查询订单
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetWOrderNewByWhere(string currentBranchNo, string branchNo)
        {
            string sqlWhere = this.GetPostData<string>();
            // The body holds Base64 text; non-Base64 input makes FromBase64String throw a
            // FormatException.
            byte[] outputb = Convert.FromBase64String(sqlWhere);
            // The decoded bytes are read with Encoding.Default, the server's default code page, so
            // the client must encode the filter with the same code page.
            sqlWhere = System.Text.Encoding.Default.GetString(outputb);
            return bll.GetWOrderNewByWhere(currentBranchNo, branchNo, sqlWhere).ToBinaryString();
        }

        /// <summary>
        /// 设置相应配送屏的打印状态
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool SetWOrderPrint(string orderno)
        {
            bool result = true;
            // The initial true is always replaced by the business layer's result.
            result = bll.SetWOrderPrint(orderno);
            return result;
        }

        /// <summary>
        /// 设置相应配送屏的打印状态
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool SetCHOrderPrint(string orderno)
        {
            bool result = true;
            // Same pattern as SetWOrderPrint, but for the application (CH) order print flag.
            result = bll.SetCHOrderPrint(orderno);
            return result;
        }



        /// <summary>
        /// 获取线上礼品订单支付明细
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetWOrderPayList(string orderno)
        {
            DataTable dt = new DataTable();
            // The empty table created above is replaced by the one from the business layer.
            dt = bll.GetWOrderPayList(orderno);
            dt.TableName = "GetWOrderPayList";
            return dt.ToBinaryString();
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string CheckNewWOrderNew(string branchNo)
        {
            // Returns the business layer's string directly, without table serialization.
            return bll.CheckNewWOrderNew(branchNo);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string GetWOrderNewDetail(string sheet_no)
        {
            // The detail table for the sheet is serialized with ToBinaryString; its name is left
            // as the business layer set it.
            return bll.GetWOrderNewDetail(sheet_no).ToBinaryString();
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool UpdateWOrderNewState(string strType, string sheet_no, string curFlowID, string modify_oper)
        {
            // strType, curFlowID and modify_oper are forwarded together with the sheet number.
            return bll.UpdateWOrderNewState(strType, sheet_no, curFlowID, modify_oper);
        }
        /// <summary>
        /// 更新1号仓配送单物流信息
        /// </summary>
        [Trace(TraceLevel = TraceLevel.WOrder)]
        [HttpPost]
        public bool UpdateOrderDeliver()
        {
            // The delivery DTO is taken from the request body.
            UpdateOrderDeliverDTO dto = this.GetPostData<UpdateOrderDeliverDTO>();
            return bll.UpdateOrderDeliver(dto);
        }
        /// <summary>
        /// 配送单发送到OTC
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool DadaOrderSend()
        {
            // The send DTO is taken from the request body and handed to the business layer
            // unchanged.
            DadaOrderSendDTO dto = this.GetPostData<DadaOrderSendDTO>();
            return bll.DadaOrderSend(dto);
        }
        /// <summary>
        /// 判断单子是否可以整单退货
        /// 返回1:不可以退,返回"":可以退货
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string ScanShopingNeedRefundFull(string orderNo)
        {
            return bll.ScanShopingNeedRefundFull(orderNo);
        }
        /// <summary>
        /// 判断退货商品是否可以退货
        /// 返回1:不可以退,返回"":可以退货
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string ScanShopingNeedRefundPart(string orderNo)
        {
            // Item numbers come from the body while the order number comes from the query string.
            string strItemNo = this.GetPostData<string>();
            return bll.ScanShopingNeedRefundPart(orderNo, strItemNo);
        }
        /// <summary>
        /// 门店扫码退货前获取可以退货的商品数量
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public Result<string> ScanShopingBeforeRefundPart(string dtoStr)
        {
           // Unlike its neighbours, this action takes its DTO text as a query parameter rather
           // than from the body.
           return bll.ScanShopingBeforeRefundPart(dtoStr);
        }
        /// <summary>
        /// 查询要退货的小票单
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string ScanShopingRefundOrder(string branchNo)
        {
            string orderNo = this.GetPostData<string>();
            // The receipt number is read from the body; the matching table is returned serialized.
            return bll.ScanShopingRefundOrder(branchNo, orderNo).ToBinaryString();
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public int InsertGZFlow()
        {
            // The customer entity is read from the body; the business layer returns the integer
            // result.
            t_rm_gzcustomer entity = this.GetPostData<t_rm_gzcustomer>();
            return bll.InsertGZFlow(entity);
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public int UpdateGZFlow(string pay_no, string oper_id)
        {
            // The body carries both a model list and a DataTable; both are forwarded together with
            // pay_no and oper_id.
            ListAndDTDto<ReceiveAccountFlow> listAndDTDto = this.GetPostData<ListAndDTDto<ReceiveAccountFlow>>();
            List<ReceiveAccountFlow> list = listAndDTDto.modelList;
            return bll.UpdateGZFlow(pay_no, listAndDTDto.dataTable, oper_id, list);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public Result<bool> InsertGZCustomer()
        {
            Result<bool> rsResult = new Result<bool>();
            t_rm_gzcustomer_temp entity = this.GetPostData<t_rm_gzcustomer_temp>();
            // A body that GetPostData cannot turn into the entity yields null, which is reported
            // as an error result ("parameter conversion exception") instead of reaching the
            // business layer.
            if (entity == null)
            {
                return rsResult.SetError("参数转换异常!");
            }
            // The business layer builds the returned result itself on the normal path.
            return bll.InsertGZCustomerForPos(entity);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetGZCustomer()
        {
            string where = this.GetPostData<string>();
            // The where text from the body is passed unchanged; the result table is serialized.
            return bll.GetGZCustomer(where).ToBinaryString();
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetGZCustomerNo()
        {
            string where = this.GetPostData<string>();
            // Unlike GetGZCustomer, this returns the business layer's string directly.
            return bll.GetGZCustomerNo(where);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetGZCustomerFlow()
        {
            string where = this.GetPostData<string>();
            return bll.GetGZCustomerFlow(where).ToBinaryString();
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetGZVipInfo(string cardId)
        {
            // Returns the DataTable itself, so Web API's formatter serializes it rather than
            // ToBinaryString.
            DataTable dt = bll.GetGZVipInfo(cardId);
            return dt;
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetGZHCustomer()
        {
            string where = this.GetPostData<string>();
            return bll.GetGZHCustomer(where).ToBinaryString();
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public decimal GetGZVipAllAmt(string cardID)
        {
            // Returns the customer's credit amount total; GetVipGiftInfo also calls this action
            // directly.
            decimal vipCreditAmt = bll.GetGZVipAllAmt(cardID);
            return vipCreditAmt;
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
         public string GetGZCustomerCardId()
        {
            string cardNo = this.GetPostData<string>();
            // The card number comes from the body, and the business layer returns the ID card
            // string.
            string IDCard = bll.GetGZCustomerCardId(cardNo);
            return IDCard;
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public void InsertGzSendMessage(string type)
        {
            // Reads the customer entity from the body and passes it on with type; nothing is
            // returned to the client.
            t_rm_gzcustomer model = this.GetPostData<t_rm_gzcustomer>();
            bll.InsertGzSendMessage(type, model);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public void UpdateGzSendMessage(string type, string branch_no, string oper_id)
        {
            // Same body shape as UpdateGZFlow, but only the model list is forwarded and the
            // DataTable is ignored.
            ListAndDTDto<ReceiveAccountFlow> listAndDTDto = this.GetPostData<ListAndDTDto<ReceiveAccountFlow>>();
            List<ReceiveAccountFlow> list = listAndDTDto.modelList;
            bll.UpdateGzSendMessage(type, branch_no, oper_id, list);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public bool IsCloseStore(string storeNo)
        {
            // Returns the business layer's flag for whether the store is closed.
            return bll.IsCloseStore(storeNo);
        }

        #region 聚福礼相关接口
        /// <summary>
        /// 获取会员的所有赠送商品信息（已赠不在赠品信息表里的记录）
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipGiftGoodsInfo(string cardID, string branchNo)
        {
            // Result table is renamed to match the action before serialization; GetVipGiftInfo
            // uses the same name.
            DataTable dt = bll.GetVipGiftGoodsInfo(cardID, branchNo);
            dt.TableName = "GetVipGiftGoodsInfo";
            return dt.ToBinaryString();
        }
        /// <summary>
        /// 更新已赠品信息
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public Result<int> UpdateVipGiftGoodsStatus()
        {
            // The gift list is read from the body and the business layer's Result<int> is returned
            // as is.
            List<t_rm_giftgoodsvip> giftGoodsList = this.GetPostData<List<t_rm_giftgoodsvip>>();
            return bll.UpdateVipGiftGoodsStatus(giftGoodsList);
        }
        /// <summary>
        /// 判断是否有已赠品信息
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool hasGiftGoods(string flowNo)
        {
            DataTable dt = new DataTable();
            //获取已赠品信息
            bool rlt = bll.hasGiftGoods(flowNo);
            return rlt;
        }
        /// <summary>
        /// 获取会员可领取的满赠活动字典
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipCumalativeFullGiftGoodsDic(string cardID, string cardType, string branchNo)
        {
            string rlt = "";
            DataTable dtSheet = bll.GetVipCumalativeFullGiftSheet(branchNo, cardType);
            // With no qualifying sheets the loop is skipped and an empty string is returned.
            if (dtSheet.Rows.Count > 0)
            {
                foreach (DataRow dr in dtSheet.Rows)
                {
                    // Only sheet_no is used below; the sheet number is trimmed before it is used
                    // as a key.
                    string sheet_no = dr["sheet_no"].ToString().Trim();
                    string begin_date = dr["begin_date"].ToString();
                    string end_date = dr["end_date"].ToString();

                    decimal kou_amt = new decimal(0);
                    kou_amt = bll.GetVipCumalativeGiftedGoodsQtySum(cardID, sheet_no);
                    // Only sheets with a positive gifted total are included. For example, sheets
                    // A1 = 3, A2 = 0 and A3 = 2.5 give "A1|3&A3|2.5".
                    if (kou_amt > 0)
                    {
                        // Entries are joined with "&", and each entry separates sheet number and
                        // amount with "|"; no leading "&" is added to the first entry.
                        rlt += (rlt == "" ? "" : "&") + sheet_no + "|" + kou_amt.ToString();
                    }
                }

            }
            return rlt;
        }
        /// <summary>
        /// 获取满赠活动赠送商品信息(满赠赠送商品信息DataTable)
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipCumalativeFullGiftGoodsInfo()
        {
            string giftSheetNo = this.GetPostData<string>();
            // The gift sheet number arrives in the body; the goods table is renamed before
            // serialization.
            DataTable dt = bll.GetVipCumalativeGiftedGoodsInfo(giftSheetNo);
            dt.TableName = "GetVipCumalativeGiftedGoodsInfo";
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 更新满赠已赠品信息
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public void SaveVipCumalativeFullGiftGoods(string strInfo, string operID, string branchNo, string saleMan)
        {
            // Forwards the packed gift info string together with the operator, branch and
            // salesperson; nothing is returned.
            bll.SaveVipCumalativeFullGiftGoods(strInfo, operID, branchNo, saleMan);

        }
        /// <summary>
        /// 获取会员多账户明细
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipMultiAccAmtInfo(string strTypeID, string strAccVal, string strAmtVal, bool isGetAll)
        {
            // The detail table is renamed to match the action before serialization.
            DataTable dt = bll.GetVipMultiAccAmtInfo(strTypeID, strAccVal, strAmtVal, isGetAll);
            dt.TableName = "GetVipMultiAccAmtInfo";
            return dt.ToBinaryString();
        }
        /// <summary>
        /// 获取会员多账户
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipMultiAcc(string strTypeID, string strAmtVal)
        {
            // Same pattern as GetVipMultiAccAmtInfo, without the account value and the get-all
            // flag.
            DataTable dt = bll.GetVipMultiAcc(strTypeID, strAmtVal);
            dt.TableName = "GetVipMultiAcc";
            return dt.ToBinaryString();
        }
        /// <summary>
        /// 返回所有的赠送信息
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipGiftInfo(string cardId, string cardType, decimal vipCreditAmt, bool isNoticeGiftInfo, string branchNo)
        {

            // The four tables are created with their final names up front, so a section whose
            // condition is false still appears in the DataSet as an empty table under its name.
            DataSet ds = new DataSet();
            DataTable dt1 = new DataTable("GetVipGiftGoodsInfo");
            DataTable dt3 = new DataTable("GetVipCumalativeFullGiftGoodsDic");
            DataTable dt4 = new DataTable("GetVipGiftCertInfo");
            DataTable dt5 = new DataTable("GetGZVipAllAmt");
            try
            {
                //-- 积点赠送商品信息
                dt1 = bll.GetVipGiftGoodsInfo(cardId, branchNo);
                // The null check guards only the rename; the table is still added to the DataSet
                // below.
                if (dt1 != null)
                {
                    dt1.TableName = "GetVipGiftGoodsInfo";
                }

                //-- 会员满赠活动关联的赠品清单
                string strDic = GetVipCumalativeFullGiftGoodsDic(cardId, cardType, branchNo);
                dt3.Columns.Add("GetVipCumalativeFullGiftGoodsDic", Type.GetType("System.String"));
                DataRow dr3 = dt3.NewRow();
                dr3["GetVipCumalativeFullGiftGoodsDic"] = strDic;
                dt3.Rows.Add(dr3);

                //-- 当前会员等级礼品卷绑定数据
                if (isNoticeGiftInfo)
                {
                    DataTable dt = bll.GetVipGiftCertInfo(cardId, branchNo);
                    dt.TableName = "GetVipGiftCertInfo";
                    dt4 = dt;
                }
                // vipCreditAmt only decides whether the total is looked up; its value is not
                // otherwise used.
                if (vipCreditAmt > 0)
                {
                    // Calls the GetGZVipAllAmt action directly and stores its decimal in a
                    // one-cell table.
                    decimal vipall = GetGZVipAllAmt(cardId);
                    dt5.Columns.Add("GetGZVipAllAmt", Type.GetType("System.Decimal"));
                    DataRow dr5 = dt5.NewRow();
                    dr5["GetGZVipAllAmt"] = vipall;
                    dt5.Rows.Add(dr5);
                }
                // Tables are added in a fixed order: goods, full-gift dictionary, gift
                // certificates, GZ total.
                ds.Tables.Add(dt1);
                ds.Tables.Add(dt3);
                ds.Tables.Add(dt4);
                ds.Tables.Add(dt5);

                return ds.ToBinaryString();
            }
            catch (Exception ex)
            {

                // Any failure is logged, and the client receives null instead of a partial
                // DataSet.
                Logger.Error(ex);
                return null;
            }

        }
        #endregion

        #region 会员换卡
        /// <summary>
        /// 会员换卡操作
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public Result<int> ChangeCard(string oldCard, string newCard, string operID, string branchNo)
        {
            var rsResult = new Result<int>();
            try
            {
                // DoChangeCard returns a numeric outcome code: 0 means success and 1 to 8 identify
                // the failing check.
                rsResult.Data = DoChangeCard(oldCard, newCard, operID, branchNo);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // When an exception occurs, Data is not assigned and the failure is reported
                // through SetSysError with a generic "operation failed, try again later" message.
                rsResult.SetSysError("操作失败，请稍后再尝试！");
            }
            return rsResult;
        }

        /// <summary>
        /// Returns 1 if the old card is missing, 2 or 3 if its status is rejected, 4 if the new
        /// card is missing and not created, 5 if the new card's status is wrong, 6 if it has
        /// expired, 7 if the card types differ and 8 if saving fails.
        /// </summary>
        private int DoChangeCard(string oldCard, string newCard, string operID, string branchNo)
        {
            RMVipInfoBll vipBll = new RMVipInfoBll();
            //检查启用表身份证维护模块
            String IsVipOnly = "0";
            // If the branch is not found, IsVipOnly stays "0" and the other two values stay empty;
            // all three are passed to every getCardInfo call.
            String branch_clsno = "";
            string trade_versions = "";
            DataTable dtBranch = new BDBranchInfoBll().SelectBranchByBranchNo(branchNo);
            if (dtBranch != null && dtBranch.Rows.Count > 0)
            {
                IsVipOnly = dtBranch.Rows[0]["IsVipOnly"].ToString();
                branch_clsno = dtBranch.Rows[0]["branch_clsno"].ToString();
                // The branch's trade_type column is stored in trade_versions.
                trade_versions = dtBranch.Rows[0]["trade_type"].ToString();
            }

            //检查原卡是否存在
            t_rm_vip_info oldCardInfo = getCardInfo(oldCard, branchNo, vipBll, IsVipOnly, branch_clsno, operID, trade_versions);
            if (oldCardInfo == null) return 1;//原卡不存在
                                              //检查原卡状态是否符合2（已挂失）或3（已退会）
            if ("1".Equals(CommonBLL.GetSystemValue("can_vip_card_change", "0")))
            {
                // With can_vip_card_change set to "1", only the three listed statuses are
                // rejected. Any other status is accepted.
                if ((int)Convert.ToDecimal(oldCardInfo.card_status) == (int)CardStatus.充值待激活
                    || (int)Convert.ToDecimal(oldCardInfo.card_status) == (int)CardStatus.正常未挂失
                    || (int)Convert.ToDecimal(oldCardInfo.card_status) == (int)CardStatus.挂失待激活) return 2;
            }
            else
            {
                // With the setting off, the old card must have the 正常未挂失 status or the method
                // returns 3. Status text goes through Convert.ToDecimal, so a non-numeric status
                // throws, and ChangeCard catches it.
                if ((int)Convert.ToDecimal(oldCardInfo.card_status) != (int)CardStatus.正常未挂失) return 3;
            }
            //检查新卡是否存在.不存在则自动创建
            t_rm_vip_info newCardInfo = getCardInfo(newCard, branchNo, vipBll, IsVipOnly, branch_clsno, operID, trade_versions);
            if (newCardInfo == null)
            {
                // Auto-creation needs both pos_vip_newadd = "1" and a trimmed TradeVersions value
                // of "M". Otherwise the method returns 4.
                if (CommonBLL.GetSystemValue("pos_vip_newadd", "0").Trim().Equals("1")
                    && GetSystemValue("TradeVersions").Trim() == "M")
                {
                    // The new card takes its type and password from the old card, so the later
                    // type check at the end passes.
                    t_rm_vip_info newcarinfo = new t_rm_vip_info();
                    newcarinfo.card_id = newCard;
                    newcarinfo.card_no = newCard;
                    newcarinfo.card_type = oldCardInfo.card_type;
                    newcarinfo.pass = oldCardInfo.pass;
                    newcarinfo.vip_start_date = DateTime.Now;
                    // Example: a card created now gets membership and saving periods ending two
                    // years later, so the expiry check below passes.
                    newcarinfo.vip_end_date = DateTime.Now.AddYears(2);
                    newcarinfo.sav_start_date = DateTime.Now;
                    newcarinfo.sav_end_date = DateTime.Now.AddYears(2);
                    newcarinfo.oper_id = operID;
                    newcarinfo.oper_date = DateTime.Now;
                    newcarinfo.branch_no = branchNo;
                    newcarinfo.card_status = "0";
                    newcarinfo.use_num = 99999;
                    vipBll.Insert(newcarinfo);
                    // The inserted card is read back through getCardInfo, so the checks below run
                    // on the stored record rather than on the object just built.
                    newCardInfo = getCardInfo(newCard, branchNo, vipBll, IsVipOnly, branch_clsno, operID, trade_versions);
                    if (newCardInfo == null) return 4;//保存客户信息过程中，操作异常

                }
                else
                { return 4; }
            }
            if (newCardInfo == null) return 4;//保存客户信息过程中，操作异常
            if ((int)Convert.ToDecimal(newCardInfo.card_status) != (int)CardStatus.正常未挂失) return 5;//新卡状态不可用
            // A new card whose vip_end_date is already in the past is rejected with 6.
            if (newCardInfo.vip_end_date < DateTime.Now) return 6;//新卡已过期
            // Card types are compared after trimming, so only padding differences are ignored.
            if (oldCardInfo.card_type.Trim() != newCardInfo.card_type.Trim()) return 7;//新旧卡类型不同
            //业务操作,转移积分且更新原卡信息

            //获取原卡会员消费积分
            decimal Score_amt = Convert.ToDecimal(vipBll.Decrypt(oldCardInfo.residual_amt));
            //获取新卡会员消费积分
            decimal oriSocre = Convert.ToDecimal(vipBll.Decrypt(newCardInfo.residual_amt));
            //新卡积分=原卡积分+新卡积分
            oriSocre = Score_amt + oriSocre;
            // Points are stored encrypted: both balances are decrypted, added and encrypted again.
            // Example: old 120.5 plus new 30 gives 150.5 on the new card.
            newCardInfo.residual_amt = vipBll.Encrypt(oriSocre.ToString());
            // The old card's memo is set to an encrypted zero before both records are saved.
            oldCardInfo.memo = vipBll.Encrypt((0).ToString());
            oldCardInfo.oper_id = operID;
            oldCardInfo.branch_no = branchNo;
            string strMsg = "";

            // GetNewCard receives both records in a single call; if it returns false the method
            // returns 8, and strMsg is not used.
            if (!vipBll.GetNewCard(oldCardInfo, newCardInfo, ref strMsg))
                return 8;//数据库操作异常，请联系导购确认信息再补办

            //积分设置为0，并更新原卡状态
            oldCardInfo.residual_amt = vipBll.Encrypt((0).ToString());
            oldCardInfo.now_acc_num = 0;
            oldCardInfo.card_status = Convert.ToInt16(CardStatus.解除捆绑).ToString();
            return 0;
        }

        #endregion
    }


}
