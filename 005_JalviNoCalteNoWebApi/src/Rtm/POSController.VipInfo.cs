/*
 * Serves point-of-sale HTTP POST endpoints for member (VIP) cards, customer orders, stored-value
 * payment, cashier account records and mother-and-baby member records, and most of them pass their
 * arguments straight to the bll business object. Input comes either as action arguments or as a
 * posted body read through GetPostData<T>, and date arguments arrive as strings that ParseDateTime
 * or ParseNullableDateTime turn into DateTime values. Most tabular results get a fixed TableName
 * and are then encoded with DataTableConvertor.ToBinaryString or DataSetConvertor.ToBinaryString,
 * so the client identifies a table by that name. The member create and update endpoints instead
 * take a DES-encrypted JSON record, decrypt it with PubClass.DESDecrypt, check it and report the
 * outcome as an integer code.
 */
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using Newtonsoft.Json;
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
        /// Links the given userid to a member card and returns bll's success flag unchanged.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool AddVipUserid(string cardId, string userid)
        {
            return bll.AddVipUserid(cardId, userid);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipCardIdByOpenId(string openid)
        {
            return bll.GetVipCardIdByOpenId(openid);
        }


        /// <summary>
        /// 根据card_id查找对应Openid为null的vip_info信息
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetOpenidOfNull(string card_id)
        {
            return bll.GetOpenidOfNull(card_id);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetZfbIdOfNull(string card_id)
        {
            return bll.GetZfbIdOfNull(card_id);
        }

        /// <summary>
        /// The whole order arrives as a posted DataSet rather than as arguments, and bll's boolean
        /// is returned as is.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool SavePosCusOrder()
        {
            var data = GetPostData<DataSet>();
            return bll.SavePosCusOrder(data);
        }

        /// <summary>
        /// Payment amounts arrive as a posted DataSet, in the same way as SavePosCusOrder.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public bool SavePosCusAmt()
        {
            var data = GetPostData<DataSet>();
            return bll.SavePosCusAmt(data);
        }

        /// <summary>
        /// The table is encoded without setting TableName, so it keeps whatever name bll gave it.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetPosCusOrder(string flow_no, string branchNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetPosCusOrder(flow_no, branchNo));
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public bool IsMorePayToOrder(string flow_no)
        {
            return bll.IsMorePayToOrder(flow_no);
        }

        /// <summary>
        /// The order identity and amount come as arguments, while the extra return data travels as
        /// the posted string body.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public bool ReturnPosCusOrder(string newFlowNo, string oldFlowNo, string branchNo, string operId, string counterNo, string saleMan, decimal orderAmt)
        {
            var data = GetPostData<string>();
            return bll.ReturnPosCusOrder(newFlowNo, oldFlowNo, branchNo, operId, counterNo, saleMan, orderAmt, data);
        }

        /// <summary>
        /// payWay is passed to bll by ref, and whatever value bll leaves in it is sent back in
        /// message next to the boolean result.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public ResponseDto<bool> ReturnPosCusOrderWithPayWay(
            string newFlowNo, string oldFlowNo, string branchNo, string operId, string counterNo, string saleMan,
            decimal orderAmt, string payWay, string payCard)
        {
            var data = GetPostData<string>();
            bool result=bll.ReturnPosCusOrderWithPayWay( newFlowNo,  oldFlowNo,  branchNo,  operId,  counterNo,  saleMan,
            orderAmt, ref payWay,  payCard,  data);
            ResponseDto<bool> dot=new ResponseDto<bool>();
            dot.Result = result;
            dot.message = payWay;
            return dot;
            
        }

        /// <summary>
        /// outDateStr is parsed before bll sees it, so bll receives a DateTime rather than the raw
        /// text.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool UpdateCusOrder(string newFlowNo, string oldFlowNo, string outDateStr)
        {
            var outDate = ParseDateTime(outDateStr);
            return bll.UpdateCusOrder(newFlowNo, oldFlowNo, outDate);
        }
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public Result<bool> IsExistItemSn(string itemNo, string itemSn)
        {
            return bll.IsExistItemSn(itemNo, itemSn);
        }
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public Result<bool> IsExistItemSnForReturn(string itemNo, string itemSn ,string returnSrcFlowNo)
        {
            return bll.IsExistItemSnForReturn(itemNo, itemSn, returnSrcFlowNo);
        }

        /// <summary>
        /// A null table from bll becomes a null response here instead of an encoded empty table. A
        /// non-null table is renamed t_rm_tend_vip_info for the client.
        /// </summary>
        [Trace(TraceLevel=TraceLevel.VIP)]
        [HttpPost]
        public string GetTendVipInfo(string cardId)
        {
            var tab = bll.GetTendVipInfo(cardId);
            if (tab == null)
                return null;
            tab.TableName = "t_rm_tend_vip_info";
            return DataTableConvertor.ToBinaryString(tab);
        }

        /// <summary>
        /// Follows the same null handling and table name as GetTendVipInfo, with an extra search
        /// condition passed through.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetTendVipInfoOfSearch(string cardId,string condition)
        {
            var tab = bll.GetTendVipInfoOfSearch(cardId, condition);
            if (tab == null)
                return null;
            tab.TableName = "t_rm_tend_vip_info";
            return DataTableConvertor.ToBinaryString(tab);
        }

        /// <summary>
        /// The rename runs with no null check, so this endpoint relies on bll returning a table.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetAllTendVipInfo(string cardId)
        {
            var tab = bll.GetAllTendVipInfo(cardId);
            tab.TableName = "t_rm_tend_vip_info";
            return DataTableConvertor.ToBinaryString(tab);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetAllTendItemInfo(string flowNo)
        {
            DataTable tab = bll.GetAllTendItemInfo(flowNo);
            tab.TableName = "GetAllTendItemInfo";
            return DataTableConvertor.ToBinaryString(tab);
        }

        /// <summary>
        /// A null result is replaced by an empty DataTable, so the client always receives a
        /// decodable table named GetListVipHealthInfo.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetListVipHealthInfo(string cardId)
        {
            var tab = bll.GetListVipHealthInfo(cardId);
            if (tab == null)
                tab = new DataTable();
            tab.TableName = "GetListVipHealthInfo";
            return DataTableConvertor.ToBinaryString(tab);
        }

        /// <summary>
        /// Every filter is forwarded unchanged, and isAll is false when the client leaves it out.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetListVipCard(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange,bool isAll=false)
        {
            var tab = bll.GetListVipCard(cardNo, isManageByArea, vipFlag, vipAccDctType, branchNo, IsLike, likeRange, isAll);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetListVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }

        /// <summary>
        /// 获取电子支付登陆账号列表
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetListVipCardAlone(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll = false)
        {
            // Works the same way as GetListVipCard but calls the Alone query and names the table
            // GetListVipCardAlone.
            var tab = bll.GetListVipCardAlone(cardNo, isManageByArea, vipFlag, vipAccDctType, branchNo, IsLike, likeRange, isAll);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetListVipCardAlone";
            return DataTableConvertor.ToBinaryString(tab);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetSingleVipCard(string cardId, bool isManageByArea, int vipFlag,string vipAccDctType,string branchNo)
        {
            // A null result becomes an empty table named GetSingleVipCard.
            var tab = bll.GetSingleVipCard(cardId, isManageByArea, vipFlag,vipAccDctType,branchNo);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetSingleVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipTypeClsDiscount(string vipType)
        {
            var tab = bll.GetVipTypeClsDiscount(vipType);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetVipTypeClsDiscount";
            return DataTableConvertor.ToBinaryString(tab);
        }

        /// <summary>
        /// Unlike its neighbours, this endpoint turns both a null table and any exception into a
        /// null response. The exception is written through Logger.Error first.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetSingleAllVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no)
        {
            try
            {
                var tab = bll.GetSingleAllVipCard(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no);
                if (tab == null) return null;
                tab.TableName = "GetSingleAllVipCard";
                return DataTableConvertor.ToBinaryString(tab);
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetSingleAllVipCardJC(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no)
        {
            // Reuses the table name GetSingleAllVipCard, so the client can decode it like that
            // endpoint's result, but here a null becomes an empty table rather than a null
            // response.
            var tab = bll.GetSingleAllVipCardJC(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetSingleAllVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool IsOtherAreaVip(string cardId, bool isManageByArea,string branchNo,bool isExact,bool isVague)
        {
            return bll.IsOtherAreaVip(cardId, isManageByArea, branchNo, isExact, isVague);
        }
        /// <summary>
        /// The posted DataTable carries the stored-value payment flow rows, and bll's
        /// Result&lt;bool&gt; is returned without change.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public Result<bool> SVPPay(string branchNo, string flowNo, string cashierNo, string saleMan, string cardId, string cardNo)
        {
            var tabVipPayFlow = GetPostData<DataTable>();
            return bll.SVPPay(branchNo, flowNo, cashierNo, saleMan, cardId, cardNo, tabVipPayFlow);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool InTendVipPayFlow(string branchNo, string cashierNO, string shiftNumber, string flowNO, string cardId, string cardNo, string payWay, decimal payAmt)
        {
            // saleMan is read from the posted body, not from the argument list.
            var saleMan = GetPostData<string>();
            return bll.InTendVipPayFlow(branchNo, cashierNO, shiftNumber, flowNO, cardId, cardNo, payWay, payAmt, saleMan);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetListVipCardNotStatus(string cardNo, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange)
        {
            // Calls the six-argument GetListVipCard overload, which takes no isManageByArea or
            // isAll. The table is named GetListVipCard so it decodes like that endpoint's result.
            var tab = bll.GetListVipCard(cardNo,  vipFlag, vipAccDctType, branchNo, IsLike, likeRange);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetListVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetSingleAllVipCardOther(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no,bool cardNo)
        {
            // The boolean cardNo argument is passed through as is, and the table is named
            // GetSingleAllVipCard.
            var tab = bll.GetSingleAllVipCardOther(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no, cardNo);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetSingleAllVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetSingleVipCardOther(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
        {
            // This endpoint and GetSingleVipCardOtherAlone both name their table GetSingleVipCard,
            // which matches GetSingleVipCard.
            var tab = bll.GetSingleVipCardOther(cardId, isManageByArea, vipAccDctType, branchNo, cardNo);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetSingleVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }
        [HttpPost]
        public string GetSingleVipCardOtherAlone(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
        {
            var tab = bll.GetSingleVipCardOtherAlone(cardId, isManageByArea, vipAccDctType, branchNo, cardNo);
            if (tab == null) tab = new DataTable();
            tab.TableName = "GetSingleVipCard";
            return DataTableConvertor.ToBinaryString(tab);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public Result<string> QueryVipInfo()
        {
            // Message always carries bll's message, while Data is filled only when a table with at
            // least one row came back. An empty or missing table therefore leaves Data at its
            // default.
            var result = new Result<string>();
            try
            {
                var queryCondition = GetPostData<VipQueryRequest>();
                var r = bll.QueryVipInfo(queryCondition);
                result.Message = r.Message;
                if (r.Data != null && r.Data.Rows.Count > 0)
                {
                    result.Data=DataTableConvertor.ToBinaryString(r.Data);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and replaced by a fixed system error through
                // SetSysError, so the exception text never reaches the caller.
                Logger.Error(ex);
                result.SetSysError("操作失败，请稍后再尝试！");
            }
            return result;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public string GetPayCash(string branchNo,string cashierId, string dtFromStr, string dtToStr)
        {
            // Both bounds are parsed before the query, and the whole DataSet is encoded with
            // DataSetConvertor rather than a single table.
            DateTime dtFrom = ParseDateTime(dtFromStr);
            DateTime dtTo = ParseDateTime(dtToStr);
            var ds= bll.GetPayCash(branchNo,cashierId, dtFrom, dtTo);
            return DataSetConvertor.ToBinaryString(ds);
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public DataTable GetAccountHistoryList(string branchNo, string cashierId,string posId)
        {
            // The DataTable is returned directly, so the Web API formatter serializes it instead
            // of the binary string encoding used elsewhere.
            return bll.GetAccountHistoryList(branchNo, cashierId, posId);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public DataSet GetAccountHistoryDetail(string branchNo, string cashierId, string startDateStr, string endDateStr)
        {
            // Both bounds are nullable and reach bll exactly as ParseNullableDateTime returns
            // them.
            DateTime? startDate = ParseNullableDateTime(startDateStr);
            DateTime? endDate = ParseNullableDateTime(endDateStr);
            return bll.GetAccountHistoryDetail(branchNo, cashierId, startDate, endDate);
        }

         [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public DateTime GetBossAsissAccountLastTime(string branchNo, string cashierId, string posId)
        {
            return bll.GetBossAsissAccountLastTime(branchNo, cashierId, posId);
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public ResponseDto InsertAccountRecord(string branchNo, string cashierId, string posId, string beginDateStr, string endDateStr, decimal sumAmt)
        {
            // msg starts empty and bll fills it through ref. Any exception thrown inside the try,
            // including one from ParseDateTime, sets success to false and puts the full exception
            // text in message.
            ResponseDto result=new ResponseDto();
            try
            {
                DateTime beginDate = ParseDateTime(beginDateStr);
                DateTime endDate = ParseDateTime(endDateStr);
                string msg=string.Empty;

                result.success = bll.InsertAccountRecord(branchNo, cashierId, posId, beginDate, endDate, sumAmt,ref msg);
                result.message = msg;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.ToString();
            }
            return result;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetVipPVpoint(string strFlowNo, string strStoreNo, string strCardNo)
        {
            return bll.GetVipPVpoint(strFlowNo, strStoreNo, strCardNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string VipBranch()
        {
            // Only card_id of the posted member record is used.
            var vipinfo = GetPostData<t_rm_vip_info>();
            return bll.VipBranch(vipinfo.card_id);
        }

        /// <summary>
        /// 发送卡会员信息
        /// </summary>
        /// <returns>0：成功，1：已存在，2：已经存在手机号一样的会员了，3：父卡号不存在；4：出错</returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public int SendVipInfo()
        {
            // The posted string is decrypted and deserialized into a member record, then the
            // checks run in a fixed order and the first one that fails picks the code. An existing
            // card gives 1, a duplicate mobile when can_vip_tel_same is "1" gives 2, a named
            // father card that does not exist gives 3, and a duplicate social id when
            // can_vip_social_same is "1" gives 4. Example: a new card with an empty father_card
            // and an unused mobile reaches the insert, and a row count of 1 triggers the score
            // gift and returns 0.
            string infoMail = GetPostData<string>();
                
            try
            {
                var vipInfo = JsonConvert.DeserializeObject<t_rm_vip_info>(PubClass.DESDecrypt(infoMail,"DES_KEY_PLACEHOLDER"));
                // This local PosServiceBll hides the controller's bll for the rest of the method,
                // so every check and the insert go through the new instance.
                PosServiceBll bll = new PosServiceBll();
                if (bll.CheckVipCardId(vipInfo.card_id))
                {
                    return 1;
                }
                // Because && short-circuits, ExistsMobileSame is queried only when a mobile was
                // given and the setting reads "1".
                if (!string.IsNullOrEmpty(vipInfo.mobile) && GetSystemValue("can_vip_tel_same", "0",true).Equals("1") && bll.ExistsMobileSame(vipInfo.card_id, vipInfo.mobile))
                {
                    return 2;
                }
                if (!string.IsNullOrEmpty(vipInfo.father_card) && !bll.CheckVipCardId(vipInfo.father_card))
                {
                    return 3;
                }
                if (!string.IsNullOrEmpty(vipInfo.social_id) && GetSystemValue("can_vip_social_same", "0").Equals("1") && bll.ExistsSocialSame(vipInfo.card_id, vipInfo.social_id))
                {
                    return 4;
                }
                // The new-member score gift runs only after the insert reports more than zero
                // rows.
                if (bll.SendVipInfo(vipInfo) > 0)
                {
                    //赠送会员积分
                    bll.ExeNewVipGiveScore(vipInfo.card_id);

                    return 0;
                }
                else
                {
                    return 4;
                }
            }

            catch
            {
                // Any exception, including a decryption or JSON failure, yields 4. This is the
                // same code as a failed insert or a duplicate social id.
                return 4;
            }
        }

        /// <summary>
        /// 修改卡会员信息
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public int UpdateSendVipInfo()
        {
            // Decrypts the record the same way as SendVipInfo and runs the duplicate-mobile,
            // father-card and duplicate-social checks with the same codes 2, 3 and 4. It does not
            // check whether the card already exists.
            string infoMail = GetPostData<string>();

            try
            {
                var vipInfo = JsonConvert.DeserializeObject<t_rm_vip_info>(PubClass.DESDecrypt(infoMail,"DES_KEY_PLACEHOLDER"));
                PosServiceBll bll = new PosServiceBll();
                if (!string.IsNullOrEmpty(vipInfo.mobile) && GetSystemValue("can_vip_tel_same", "0").Equals("1") && bll.ExistsMobileSame(vipInfo.card_id, vipInfo.mobile))
                {
                    return 2;
                }
                if (!string.IsNullOrEmpty(vipInfo.father_card) && !bll.CheckVipCardId(vipInfo.father_card))
                {
                    return 3;
                }
                if (!string.IsNullOrEmpty(vipInfo.social_id) && GetSystemValue("can_vip_social_same", "0").Equals("1") && bll.ExistsSocialSame(vipInfo.card_id, vipInfo.social_id))
                {
                    return 4;
                }

                // The stored record is looked up by card_no so that changes to mobile and vip_name
                // can be recorded before the update overwrites them.
                var dt = bll.GetVipInfoByCardNo(vipInfo.card_no);
                Dictionary<string, string> chgRecord = new Dictionary<string, string>();
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    // The stored value is trimmed before it is compared. For example, stored "A "
                    // against incoming "A" adds nothing, while stored "A" against incoming "B"
                    // adds key "姓名：B" with value "B". A database NULL reads as "" through
                    // ToString, so any non-empty incoming value counts as a change.
                    if (dt.Rows[0]["mobile"] != null && dt.Rows[0]["mobile"].ToString().Trim() != vipInfo.mobile)
                    {
                        chgRecord.Add("手机号：" + vipInfo.mobile, vipInfo.mobile);
                    }
                    if (dt.Rows[0]["vip_name"] != null && dt.Rows[0]["vip_name"].ToString().Trim() != vipInfo.vip_name)
                    {
                        chgRecord.Add("姓名：" + vipInfo.vip_name, vipInfo.vip_name);
                    }
                }

                // Change-log rows are written only after UpdateSendVipInfo2 reports changed rows.
                // Each recorded change becomes one t_sys_operator_log row, with the key as
                // description and the value as modify_values.
                if (bll.UpdateSendVipInfo2(vipInfo) > 0)
                {
                    EVMETOR.ISHOP4.BLL.SYSOperatorLogBll operLogBll = new EVMETOR.ISHOP4.BLL.SYSOperatorLogBll();
                    // A failure while writing the log rows is swallowed, so the method still
                    // returns 0 once the update itself has succeeded.
                    try
                    {
                        if (chgRecord != null && chgRecord.Count > 0)
                        {
                            foreach (var item in chgRecord)
                            {
                                EVMETOR.ISHOP4.MODEL.t_sys_operator_log log = new EVMETOR.ISHOP4.MODEL.t_sys_operator_log();
                                log.oper_date = DateTime.Now;
                                log.oper_id = vipInfo.oper_id;
                                // computer_name is the upper-cased machine name of the process
                                // serving this request, not of the POS terminal.
                                log.computer_name = Environment.MachineName.ToUpper();
                                log.trans_no = "会员档案";
                                log.description = item.Key;
                                log.branch_no = vipInfo.branch_no;
                                log.modify_type = "U";
                                log.modify_values = item.Value;
                                log.table_name = "t_rm_vip_info";
                                log.memo = "后台数据库日志";
                                operLogBll.Insert(log);
                            }
                        }
                    }
                    catch (Exception )
                    {
                        
                    }

                    return 0;
                }
                else
                {
                    return 4;
                }
            }

            catch
            {
                return 4;
            }
        }




        /// <summary>
        /// 新增高端妈咪宝贝会员特殊信息
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<bool> InsertMombabySpecInfo(string err)
        {
            // err arrives as an action argument and is passed by ref, and whatever bll leaves in
            // it is returned as message.
            var result = new ResponseDto<bool>();
            var specInfo = GetPostData<t_rm_vip_info_spec_mombaby>();

            result.Result = bll.InsertMombabySpecInfo(specInfo, ref err);
            result.message = err;
            return result;
        }
        /// <summary>
        /// 修改高端妈咪宝贝会员特殊信息
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public ResponseDto<bool> UpdateMombabySpecInfo(string err)
        {
            var result = new ResponseDto<bool>();
            var specInfo = GetPostData<t_rm_vip_info_spec_mombaby>();

            // Inserts or updates depending on whether a record exists for CardId. Both branches
            // report through the same ResponseDto shape.
            if (bll.ExistsMombabySpecInfo(specInfo.CardId))
            {
                result.Result = bll.UpdateMombabySpecInfo(specInfo, ref err);
                result.message = err;
                return result;
            }
            else
            {
                result.Result = bll.InsertMombabySpecInfo(specInfo, ref err);
                result.message = err;
                return result;
            }
        }
        /// <summary>
        /// 保存VIP卡号下所有子妈咪宝贝会员
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<bool> SaveMombabyListSpecInfo()
        {
            var result = new ResponseDto<bool>();
            // The posted object pairs an encrypted master with a list of detail records.
            var rawData = GetPostData<MasteAndDetailsResultDto<string, t_rm_vip_info_spec_mombaby>>();

            var errMsg = string.Empty;

            // master is decrypted and deserialized as a JSON string to get the parent card id. The
            // details list is passed to bll as is, and errMsg starts empty.
            var cardId = JsonConvert.DeserializeObject<string>(PubClass.DESDecrypt(rawData.master, "DES_KEY_PLACEHOLDER"));
            result.Result = bll.SaveMombabyListSpecInfo(cardId, rawData.details, ref errMsg);
            result.message = errMsg;
            return result;
        }

        /// <summary>
        /// 获取高端会员信息
        /// </summary>
        /// <param name="vipCardId"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetMombabySpecInfo(string vipCardId)
        {
            // Returns the string that serizer.Serialize produces from bll's result, rather than a
            // binary-encoded table.
            var sss = bll.GetMombabySpecInfo(vipCardId);
            var json = serizer.Serialize(sss);
            return json;
        }
    }
}
