/*
 * Exposes POST endpoints for stored-value and plus-card payments, VIP card lookups and top-ups,
 * technician appointment slots, queue-ticket machines, per-branch system parameters and payment
 * reconciliation checks. Nearly every action forwards its arguments to the inherited `bll` or
 * `queueCallBll` object, and actions that take structured input read it from the request body
 * through GetPostData instead of from parameters. Actions that return tables set a fixed TableName
 * before converting the DataTable with ToBinaryString, so clients can pick out each table by name.
 * The few actions that catch exceptions log them and fall back to a preset return value instead of
 * letting the error propagate.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.CalteNo.WebApi.DR;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.eShop.PosModel.vip;
using EVMETOR.Common;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Xml.Serialization;
using System.Xml.Xsl;
using zlib;
using Newtonsoft.Json;
using EVMETOR.ISHOP4.BLL.Model;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Domain.Core.Queries;
using System.Data.SqlClient;
using JalviNo.CalteNo.Domain.Core.Bus;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// WebApi 入口类
    /// </summary>
    public partial class POSController : POSControllerBase
    {

        /// <summary>
        /// 保存支付单及明细接口
        /// </summary>
        /// <returns>true 成功，false 失败</returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.PAY)]
        public bool SaveDepositCollect()
        {
            // The posted body carries both the payment model (mod) and its detail rows
            // (dataTable), and one business call saves them together; its boolean is returned
            // unchanged.
            var dto = GetPostData<ModelAndDTDto<t_rm_salespe_info>>();

            var model = dto.mod;
            var dt = dto.dataTable;
            return bll.SaveDepositCollect(model, dt);
        }

        /// <summary>
        /// 获取plus会员缴费流水表数据
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipPlusFlow(string cardId)
        {
            // The result is converted straight away; unlike most table actions here, no TableName
            // is assigned first.
            return bll.GetVipPlusFlow(cardId).ToBinaryString();
        }
        /// <summary>
        /// 获取保存或者plus会员卡支付对账数据列表
        /// </summary>
        /// <param name="branch_no"></param>
        /// <param name="flow_no"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.PAY)]
        public string GetDepositQuery(string branch_no, string flow_no, string state)
        {
            var dt = bll.GetDepositQuery(branch_no, flow_no, state);
            dt.TableName = "DepositQuery";
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 更新保存或者plus会员卡支付状态
        /// </summary>
        /// <param name="sheetno">单号</param>
        /// <param name="payno">支付方式no</param>
        /// <param name="payamount">支付金额</param>
        /// <param name="operid">操作员id</param>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.PAY)]
        public bool UpdateDepositStatus(string sheetno, string payno, decimal payamount, string operid)
        {
            // Sheet number, payment method, amount and operator are passed straight through; the
            // business layer's boolean is the action's only status.
            return bll.UpdateDepositStatus(sheetno, payno, payamount, operid);
        }

        /// <summary>
        /// 查看是否超过限额
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="payAmt"></param>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.Other)]
        public string IsLimit(string cardNo, decimal payAmt)
        {
            // The business layer's string verdict is returned unchanged, with no parsing or
            // defaulting added here.
            return bll.IsLimit(cardNo, payAmt);
        }

        /// <summary>
        /// 获取会员卡特价记录
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP), HttpPost]
        public string GetRechargeSpecData(string branchNo)
        {
            // This local `bll` shadows the controller's field: a fresh RMVipSpecSetBll is created
            // for each request and used only for this lookup by branch.
            var bll = new EVMETOR.ISHOP4.BLL.RMVipSpecSetBll();
            var dt = bll.GetDataByBranchNo(branchNo);
            dt.TableName = "GetRechargeSpecData";
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 根据方案编号得到会员卡特价表
        /// </summary>
        /// <param name="planNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP), HttpPost]
        public string GetVipSaveSetSpec(string planNo)
        {
            // Same pattern as GetRechargeSpecData: a new RMVipSpecSetBll instance shadows the
            // controller's `bll` field, queried here by plan number instead of by branch.
            var bll = new EVMETOR.ISHOP4.BLL.RMVipSpecSetBll();
            var dt = bll.GetVipSaveSetSpec(planNo);
            dt.TableName = "GetVipSaveSetSpec";
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 根据相关条件获取数据
        /// </summary>
        /// <param name="qTxt"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.Other)]
        public string GetServiceInfo(string qTxt, string branchNo)
        {
            DataTable dt = null;
            // The query text and the branch are forwarded as given; the null set on the previous
            // line is overwritten at once.
            dt = bll.GetServiceInfo(qTxt, branchNo);
            dt.TableName = "Services";

            return dt.ToBinaryString();
        }

        /// <summary>
        /// 指定员工时获取计次方案列表
        /// </summary>
        /// <param name="serverNo"></param>
        /// <param name="serviceId"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPlanList3(string serverNo, string serviceId, string branchNo)
        {
            DataTable dt = null;
            dt = bll.GetJiCiPlanList3(serverNo, serviceId, branchNo);
            // The name 'JiCiPlan' is shared with GetJiCiPlanList4, so clients can read the plan
            // table from either response the same way.
            dt.TableName = "JiCiPlan";

            return dt.ToBinaryString();
        }

        /// <summary>
        /// 获取指定技师的预约时间
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Other), HttpPost]
        public string GetTeachnicianAppointments(string technician_no, string branch_no, string dateStr)
        {
            // The date string is parsed outside the try block, so a parse failure here is neither
            // caught nor logged by this method.
            var date = ParseDateTime(dateStr);
            // A DRController is created locally to reuse its work-time query, which takes one
            // encrypted string instead of separate fields.
            var dr = new DRController();
            DataTable dt = null;
            try
            {
                // Doubled braces in the format string produce literal braces, so the result is a
                // JSON object with keys id, id2 and date, the date written as yyyy-MM-dd.
                var jsonDataModel = String.Format(
                    "{{\"id\":\"{0}\",\"id2\":\"{1}\",\"date\":\"{2}\"}}",
                    technician_no, branch_no, date.ToString("yyyy-MM-dd"));

                var queryModel = new SearchModel()
                {
                    id = AESHelper.Encrypt(jsonDataModel)
                };
                var workTime = dr.QueryTechnicianWorkTimes(queryModel);
                var lists = new List<string>();
                // Slots are produced only for a successful response with at least one start time;
                // otherwise the list stays empty and an empty 'showTime' table is returned.
                if (workTime.success && workTime.data.Any())
                {
                    var spanTime = new TimeSpan();
                    // With two or more start times, the slot length is the gap between the two
                    // earliest. For example, entries 10:30 and 09:00 sort to 09:00 and 10:30,
                    // giving a 1 h 30 min span that is then applied to every slot. The sort
                    // compares strings, so times order by clock only when they are zero-padded
                    // HH:mm.
                    if (workTime.data.Count > 1)
                    {
                        var workTimes = workTime.data.OrderBy(e => e).ToList();
                        var startTime = workTimes[0].Split(':');
                        var endTime = workTimes[1].Split(':');
                        spanTime = new DateTime(date.Year, date.Month, date.Day, int.Parse(endTime[0]), int.Parse(endTime[1]), 0) -
                                   new DateTime(date.Year, date.Month, date.Day, int.Parse(startTime[0]), int.Parse(startTime[1]), 0);
                    }
                    else
                    {
                        // With a single start time, the slot length comes from the branch's
                        // appointment interval in minutes; -1 is treated as unset and replaced by
                        // 30.
                        var appInterval = bll.GetAppIntervalByBranchNo(branch_no);
                        if (appInterval == -1)
                        {
                            appInterval = 30;
                        }
                        // One tick is 100 ns, so minutes × 10,000,000 × 60 gives ticks; 30 minutes
                        // becomes 18,000,000,000 ticks. The cast to long applies before the
                        // multiplications, so the product is computed in long and stays out of int
                        // range.
                        spanTime = new TimeSpan((long)appInterval*10000000*60);
                    }
                    // Slots follow the order in which the data arrived, not the sorted order, and
                    // each becomes 'start-end'. For example, 14:00 with a 30-minute span gives
                    // 14:00-14:30, and an end past midnight wraps, so 23:45 plus 30 minutes shows
                    // as 00:15.
                    foreach (var item in workTime.data)
                    {
                        var times = item.Split(':');
                        // Each entry must split on ':' into numeric hour and minute parts;
                        // anything else makes int.Parse or the DateTime constructor throw, which
                        // lands in the catch below.
                        var dateTimeNew = new DateTime(date.Year, date.Month, date.Day, int.Parse(times[0]), int.Parse(times[1]), 0);
                        var newTime = dateTimeNew.AddTicks(spanTime.Ticks);
                        lists.Add(item + "-" + newTime.ToString("HH:mm"));
                    }
                }

                // The table has a single text column 'time', with one row per slot string.
                dt = new DataTable();
                dt.Columns.Add(new DataColumn("time"));
                dt.TableName = "showTime";

                foreach (var item in lists)
                {
                    var row = dt.NewRow();
                    row.SetField("time", item);
                    dt.Rows.Add(row);
                }
                return dt.ToBinaryString();
            }
            catch (Exception e)
            {
                // Only the message is logged. The method then returns whatever dt holds at that
                // point, which is the built table only if the failure came after it was created.
                SaveErrorLog(e.Message);
            }
            return dt.ToBinaryString();
        }

        #region 会员充值 GetVipAppointmentCount  IsVipStoredExists2 GetJiCiPlanList4
        /// <summary>
        /// Card, technician, service and branch are forwarded, and the business layer's existence
        /// check is returned unchanged.
        /// </summary>
        [HttpPost, Trace(TraceLevel = TraceLevel.VIP)]
        public bool IsVipStoredExists2(string card_no, string server_no, string service_id, string branchNo)
        {
            return bll.IsVipStoredExists2(card_no, server_no, service_id, branchNo);
        }

        [Trace(TraceLevel = TraceLevel.VIP), HttpPost]
        public string GetJiCiPlanList4(string cardId, string server_no, string serviceId, string branchNo)
        {
            // Same table name as GetJiCiPlanList3, but this variant also passes the card id to the
            // business layer.
            var dt = bll.GetJiCiPlanList4(cardId, server_no, serviceId, branchNo);
            dt.TableName = "JiCiPlan";
            return dt.ToBinaryString();
        }

        [Trace(TraceLevel = TraceLevel.VIP), HttpPost]
        public Result<int> GetVipAppointmentCount(string branchNo)
        {
            // The business layer's Result<int> object is returned directly instead of a binary
            // string, so the response carries whatever status and value it holds.
            return bll.GetVipAppointmentCount(branchNo);
        }

        #endregion

        #region 微信支付宝会员
        [HttpPost, Trace(TraceLevel = TraceLevel.Other)]
        public bool IsExistJsfID(string wx_id, string ali_id, string card_id)
        {
            return bll.IsExistJsfID(wx_id, ali_id, card_id);
        }
        [Trace(TraceLevel = TraceLevel.Other), HttpPost]
        public string GetCardIdByJsfID(string jsf_id, bool iswx = true)
        {
            // iswx defaults to true, so callers that omit it look the id up as the WeChat kind;
            // passing false selects the other id type.
            return bll.GetCardIdByJsfID(jsf_id, iswx);
        }
        [HttpPost, Trace(TraceLevel = TraceLevel.Other)]
        public bool BindFaceId(string cardId, string faceId, string mobile, bool isBind, bool iswx)
        {
            // All five arguments, including both flags, are forwarded unchanged; the boolean
            // reports the business layer's outcome.
            return bll.BindFaceId(cardId, faceId, mobile, isBind, iswx);
        }
        [Trace(TraceLevel = TraceLevel.Other), HttpPost]
        public string GetNewCardSendCouponInfo(string cardId)
        {
            DataTable dt = null;
            dt = bll.GetNewCardSendCouponInfo(cardId);
            dt.TableName = "GetNewCardSendCouponInfo";

            return dt.ToBinaryString();
        }

        #endregion

        #region  本地数据库连接门店
        [Trace(TraceLevel = TraceLevel.VIP), HttpPost]
        public bool IsBranchSelfSav(string branch_no, string area_no = "")
        {
            // The action name and the business method differ: this returns
            // GetBranchChainModeInfo's result, and area_no is an empty string when omitted.
            return bll.GetBranchChainModeInfo(branch_no, area_no);
        }
        #endregion

        #region  保存上传对比
        [HttpPost, Trace(TraceLevel = TraceLevel.VIP)]
        public bool IsExistsSavList(string flow_no, string branch_no)
        {
            // Both checks in this region take the same flow number and branch, and each returns
            // the business layer's boolean unchanged.
            return bll.IsExistsSavList(flow_no, branch_no);
        }
        [HttpPost, Trace(TraceLevel = TraceLevel.VIP)]
        public bool IsExistsPlusFlow(string flow_no, string branch_no)
        {
            return bll.IsExistsPlusFlow(flow_no, branch_no);
        }
        #endregion

        #region 历史销售额和销售笔数
        [HttpPost, Trace(TraceLevel = TraceLevel.Other)]
        public string GetHistorySaleAmtAndSaleCount(string startDate, string endDate)
        {
            // Start and end dates are forwarded as strings without parsing. A null result is
            // replaced by an empty table, so the client always receives a named table.
            var dt = bll.GetHistorySaleAmtAndSaleCount(startDate, endDate);
            if (dt == null)
            {
                dt = new DataTable();
            }
            dt.TableName = "GetHistorySaleAmtAndSaleCount";
            return dt.ToBinaryString();
        }
        #endregion

        #region 工单接口
        /// <summary>
        /// 保存工单接口
        /// </summary>
        /// <returns></returns>
        [HttpPost, Trace(TraceLevel = TraceLevel.WOrder)]
        public bool SaveGzwWOrder()
        {
            // The whole request body is read as a DataSet and handed over unchanged; this action
            // does no checks on its tables.
            var wOrder = GetPostData<DataSet>();
            return bll.SaveGzwWOrder(wOrder);
        }
 
        #endregion


        #region t+会员充值调用
        /// <summary>
        /// 检查用户名和密码是否正确接口
        /// </summary>
        /// <param name="user">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>"True" or "False"</returns>
        [HttpPost]
        public string GetCheckInfo(string user, string password)
        {
            return bll.GetCheckInfo(user, password);
        }

        /// <summary>
        /// 查询会员卡信息接口
        /// </summary>
        /// <param name="user">操作员</param>
        /// <param name="type_no">会员卡类型</param>
        /// <param name="card_id">会员卡号</param>
        /// <returns></returns>
        [HttpPost]
        public string GetVipInfo(string user, string type_no, string card_id)
        {
            // The name 'ICVip' is also used by GetAllVipTypeInfo, so the client tells the two
            // responses apart by which action it called, not by table name.
            var dt = bll.GetVipInfoReturnDt(user, type_no, card_id);
            dt.TableName = "ICVip";
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 检查会员卡密接口
        /// </summary>
        /// <param name="user">操作员</param>
        /// <param name="card_id">会员卡id</param>
        /// <param name="password">密码</param>
        /// <returns>"True" or "False"</returns>
        [HttpPost]
        public string GetCheckPass(string user, string card_id, string password)
        {
            return bll.GetCheckPass(user, card_id, password);
        }

        /// <summary>
        /// 保存会员信息: (第一步保存--保存卡内余额)
        /// </summary>
        /// <param name="icuser">操作员</param>
        /// <param name="type_no">会员类型</param>
        /// <param name="branch_no">营业部</param>
        /// <param name="flow_no">单号</param>
        /// <param name="card_id">会员卡号</param>
        /// <param name="consume_num">数量</param>
        /// <param name="consume_amt">金额</param>
        /// <returns></returns>

        [HttpPost]
        public string SetVipManage(string icuser, string type_no, string branch_no, string flow_no, string card_id, decimal consume_num,
            decimal consume_amt, string card_pass)
        {
            // All eight arguments are passed positionally, so their order here must match
            // SetVipManageReturnDt's parameters; card_pass is forwarded as well.
            var dt = bll.SetVipManageReturnDt(icuser, type_no, branch_no, flow_no, card_id, consume_num, consume_amt, card_pass);           
            dt.TableName = "ICVipSet";       
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 获取所有会员卡类型接口
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetAllVipTypeInfo()
        {
            // No arguments are taken; the full type list comes back under the same 'ICVip' name as
            // GetVipInfo.
            var dt = bll.GetAllVipTypeInfoReturnDt();

            dt.TableName = "ICVip";

            return dt.ToBinaryString();
        }
        /// <summary>
        /// 获取会员卡的积分情况
        /// </summary>
        /// <param name="card_id"></param>
        /// <returns></returns>
        [HttpPost]
        public String GetAccFlag(string card_id)
        {
            return bll.GetAccFlag(card_id);
        }
        /// <summary>
        /// 获取IC卡管理参数接口
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetM1Pwd()
        {
            return bll.GetM1Pwd();
        }



        #endregion

        #region 取票机
        /// <summary>
        /// 新增接口
        /// </summary>
        /// <param name="sheet_no">顾客单号</param>
        /// <param name="branch_no">门店号</param>
        /// <param name="server_no"></param>
        /// <returns></returns>
        [HttpPost]
        public string InsertQueue(string sheet_no,string branch_no, string server_no)
        {
            // The business layer's string result is returned as is, with no formatting added by
            // the controller.
            return queueCallBll.InsertQueue(sheet_no, branch_no, server_no);
        }

        /// <summary>
        /// 排队信息（公告栏）
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetQueueInfo()
        {
            // The name is set only when a table came back; the same null-guarded renaming repeats
            // in the queue, branch and operator actions below.
            DataTable dt = queueCallBll.GetQueueInfo();
            if (dt != null)
            {
                dt.TableName = "GetQueueInfo";
            }
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 获取取票机配置
        /// </summary>
        /// <param name="branch_no"></param>
        /// <param name="var_id"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetQueueSetting(string branch_no, string var_id)
        {
            return queueCallBll.GetQueueSetting(branch_no, var_id);
        }

        [HttpPost]
        public int SetQueueSetting(string branch_no, string var_id, string var_value)
        {
            // The business layer's integer result is returned unchanged.
            return queueCallBll.SetQueueSetting(branch_no, var_id, var_value);
        }

        /// <summary>
        /// 获取当前营业部全部排队信息
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetQuInfo(string branchNo)
        {
            DataTable dt = queueCallBll.GetQuInfo(branchNo);
            if (dt != null)
            {
                dt.TableName = "QueueInfo";
            }
            return dt.ToBinaryString();
        }

        [HttpPost]
        public string GetVipStoredFlow(string branchNo)
        {
            DataTable dt = queueCallBll.GetVipStoredFlow(branchNo);
            if (dt != null)
            {
                dt.TableName = "GetVipStoredFlow";
            }
            return dt.ToBinaryString();
        }

        [HttpPost]
       public int SaveQuInfo(string branch_no)
       {
           // The body is read as a list of t_qu_info records and passed as one list together with
           // branch_no from the query.
           List<t_qu_info> quInfoList = GetPostData<List<t_qu_info>>();
            return queueCallBll.SaveQuInfo(quInfoList, branch_no);
       }

        /// <summary>
        /// 对外提供接口:根据排队号查询取票信息
        /// </summary>
        /// <param name="queueNo"></param>
        /// <param name="validQuTime"></param>
        /// <param name="validState"></param>
        /// <param name="QueueDuration"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetQueue(string queueNo, bool validQuTime, bool validState, int QueueDuration)
        {
            // This overload of GetQueueByNo takes the validation flags and duration, while
            // GetQueueLists uses the overload that takes a state and a date range.
            DataTable dt = queueCallBll.GetQueueByNo(queueNo, validQuTime, validState, QueueDuration);
            if (dt != null) { dt.TableName = "GetQueue"; }
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 根据排队号，获取流水记录
        /// </summary>
        /// <param name="queueNo"></param>
        /// <param name="state"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [HttpPost]
        public DataTable GetQueueLists(string queueNo, string state, DateTime startDate, DateTime endDate)
        {
            // The DataTable itself is returned rather than a binary string, and it is named
            // 'GetQueueByNo' instead of after this action.
            var dt = queueCallBll.GetQueueByNo(queueNo, state, startDate, endDate);
            if (dt != null) { dt.TableName = "GetQueueByNo"; }
            return dt;
        }

        /// <summary>
        /// 获取当前排队等待人数
        /// </summary>
        /// <param name="branch_no"></param>
        /// <param name="server_no"></param>
        /// <param name="queue_no"></param>
        /// <returns></returns>
        [HttpPost]
        public int GetQueueWaitNum(string branch_no, string server_no, string queue_no)
        {
            return queueCallBll.GetQueueWaitNum(branch_no, server_no, queue_no);
        }

        /// <summary>
        /// 修改排队状态
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [HttpPost]
        public int UpdateQueueState(string flowId, string state)
        {
            // flowId arrives as text and goes through long.Parse, which throws on null,
            // non-numeric or out-of-range input before the business layer is reached.
            long queueFlowID = long.Parse(flowId);
            return queueCallBll.UpdateQueueState(queueFlowID, state);
        }
        /// <summary>
        /// 重新排队
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public int Requeue()
        {
            // The whole queue record to requeue comes from the request body, not from query
            // parameters.
            t_qu_queue queue = GetPostData<t_qu_queue>();
            return queueCallBll.Requeue(queue);
        }

        [HttpPost]
        public object GetQueueState(string flowId)
        {
            // Same parse rule as UpdateQueueState; the result is typed as object, so its shape is
            // whatever GetQueueState produces.
            long queueFlowID = long.Parse(flowId);
            return queueCallBll.GetQueueState(queueFlowID);
        }

        /// <summary>
        /// 获取指定门店的系统参数值 通用 确定返回类型的方法
        /// </summary>
        /// <param name="id"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetSysValue(string id, string branchNo)
        {
            // A null value maps to an empty string, so callers cannot tell a missing parameter
            // from one whose text is empty.
            object val =  queueCallBll.GetSysValue(id, branchNo);
            if (val != null)
            {
                return val.ToString();
            }
            return "";
        }


        [HttpPost]
        public int AddSysParam()
        {
            // The new parameter record is read from the body, and the integer result is passed
            // back unchanged.
            t_sys_branch_queue queue = GetPostData<t_sys_branch_queue>();
            return queueCallBll.AddSysParam(queue);
        }

        [HttpPost]
        public DataTable GetSysValues(string branchNo)
        {
            // The requested keys come from the body as a list and are passed as an array, while
            // the branch comes from the query. The table itself is returned, not a binary string.
            List<string> keys = GetPostData<List<string>>();
            DataTable dt = queueCallBll.GetSysValues(branchNo, keys.ToArray());
            if (dt != null)
            {
                dt.TableName = "GetSysValues";
            }
            return dt;
        }

        [HttpPost]
        public string GetOperatorInfo(string operId)
        {
            DataTable dt = queueCallBll.GetOperatorInfo(operId);
            if (dt != null)
            {
                dt.TableName = "GetOperatorInfo";
            }
            return dt.ToBinaryString();
        }

        [HttpPost]
        public string GetBranchInfo(string branchNo)
        {
            DataTable dt = queueCallBll.GetBranchInfo(branchNo);
            if (dt != null)
            {
                dt.TableName = "GetBranchInfo";
            }
            return dt.ToBinaryString();
        }

        [HttpPost]
        public string GetBranchListForQueueCall()
        {
            // The action name differs from the business method; this returns GetBranchList's table
            // under the name 'GetBranchList'.
            DataTable dt = queueCallBll.GetBranchList();
            if (dt != null)
            {
                dt.TableName = "GetBranchList";
            }
            return dt.ToBinaryString();
        }

        /// <summary>
        /// 验证卡余额是否可以结算
        /// </summary>
       /// <param name="branchNo">门店编码</param>
        /// <param name="flowNo">单号</param>
        /// <param name="cardId">会员卡内码</param>
        /// <param name="cardNo">会员卡条码</param>
        /// <param name="payAmt">金额</param>
        /// <param name="payNum">次数</param>
        /// <returns>-1:可以结算 其它返回次数或金额</returns>
        [HttpPost]
        public decimal CheckSaveCardPayStatus(string branchNo
            , string flowNo, string cardId, string cardNo, decimal payAmt, decimal payNum)
        {
            // -1 is the 'can settle' default. If the business call throws, the error is logged and
            // -1 is still returned.
            var remainAmt = new decimal(-1);//-1:表示默认可以结算,卡内不足等返回相应的内容
            try
            {
                remainAmt = bll.CheckSaveCardPayStatus(branchNo, flowNo, cardId, cardNo, payAmt, payNum);
            }
            catch (Exception ex)
            {
                // The log text records the current time, the throwing method from TargetSite and
                // the message, each part starting on a new line.
                string errMsg = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, ex.TargetSite, ex.Message);
                SaveErrorLog(errMsg);
            }
            return remainAmt;
        }

        /// <summary>
        /// 检测会员卡是否可以继续消费
        /// </summary>
        /// <param name="branchNo">门店编码</param>
        /// <param name="flowNo">单号</param>
        /// <param name="cardId">会员卡内码</param>
        /// <param name="cardNo">会员卡条码</param>
        /// <param name="accNum">消费数量</param>
        /// <param name="remainAcc">消费金额</param>
        /// <returns></returns>
        [HttpPost]
        public bool CheckVipPayStatus(
            string branchNo, string flowNo, string cardId, string cardNo, decimal accNum, decimal remainAcc)
        {
            // false is the default; an exception is logged in the same format as above and leaves
            // the result false.
            var b = false;
            try
            {
               b = bll.CheckVipPayStatus(branchNo, flowNo, cardId, cardNo, accNum, remainAcc);
            }
            catch (Exception ex)
            {
                string errMsg = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, ex.TargetSite, ex.Message);
                SaveErrorLog(errMsg);
            }
            return b;
        }

        #endregion

        #region 开台收银
        /// <summary>
        /// 远程数据库获取商圈编号
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.WOrder), HttpPost]
        public string GetAllShopId()
        {
            // The business result is converted straight away, with no TableName assigned here.
            return bll.GetAllShopId()
                      .ToBinaryString();
        }

        /// <summary>
        /// 数据库获取门店
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.WOrder), HttpPost]
        public string GetSubShopidByCardId(string cardId)
        {
            return bll.GetSubShopidByCardId(cardId)
                      .ToBinaryString();
        }
        #endregion

        [HttpPost, Trace(TraceLevel = TraceLevel.VIP)]
        public string GetWXShopId(string orderno)
        {
            // The business layer's string is returned as is.
            return bll.GetWXShopId(orderno);
        }

        #region b版本商运库数据迁移
        /// <summary>
        /// 升级更新t_costrec_his它是否在本地待上传表存在，如果不存在则更新
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Other), HttpPost]
        public string UpgradeHistoryWaitUpload()
        {
            // The business layer's string result is passed back without interpretation.
            return bll.UpgradeHistoryWaitUpload();
        }
        #endregion

        #region 操作记录
        [Trace(TraceLevel = TraceLevel.Other), HttpPost]
        public void GetOperLog()
        {
            // The posted log model is unpacked into nine separate values. These are passed
            // positionally, so their order here must match the business method's parameters; the
            // action itself returns nothing.
            t_sys_operator_log model = GetPostData<t_sys_operator_log>();
            var transNo = model.trans_no;
            var description = model.description;
            var modifyType = model.modify_type;
            var modifyValues = model.modify_values;
            var tableName = model.table_name;
            var memo = model.memo;
            var operId = model.oper_id;
            var computerName = model.computer_name;
            var branchNo = model.branch_no;

            bll.GetOperLog(transNo, description, modifyType, modifyValues, tableName, memo, operId, computerName, branchNo);
        }
        #endregion
        /// <summary>
        /// 通过关键字获取满减方案
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP), HttpPost]
        public string GetGiftPackagePlan(string keyword)
        {
            try
            {
                // A null table and any exception both yield an empty string, so clients see the
                // same response when no plan exists and when the lookup failed.
                DataTable ret = bll.GetGiftPackagePlan(keyword);
                if (ret == null) { return string.Empty; }

                ret.TableName = "GiftPackageMaster";
                return ret.ToBinaryString();
            }
            catch (Exception ex)
            {
                JalviNo.CalteNo.Common.Logger.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 检查支付流水是否有漏传
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.PAY), HttpPost]
        public SavPayResult CheckSavPayList()
        {
            // result starts as a new SavPayResult, and its flag is assigned only when rows come
            // back.
            var result = new SavPayResult();
            try
            {
                var param = GetPostData<CheckSavPayParam>();
                List<SavPaySubmitResult> outResults;
                string message = string.Empty;
                // The factory fills outResults and may set message; success mirrors its boolean
                // return.
                result.success = WaitQueueSavPayFactory.GetCheckSavPayList(param, out outResults, ref message);
                result.message = message;
                result.Rows = outResults;
                var total = outResults.Count();
                // Rows flagged ALLSUCCESS are counted against the total to derive the overall
                // flag. For example, 2 of 3 gives PARTSUCCESS, 3 of 3 gives ALLSUCCESS and 0 of 3
                // gives FAILURE.
                var count = outResults.Count(r => r.flag == StoredFlag.ALLSUCCESS);
                // With zero rows, the flag is left at SavPayResult's default value.
                if (total > 0)
                {
                    if (total == count)
                    {
                        result.flag = StoredFlag.ALLSUCCESS;
                    }
                    else if (count > 0)
                    {
                        result.flag = StoredFlag.PARTSUCCESS;
                    }
                    else
                    {
                        result.flag = StoredFlag.FAILURE;
                    }
                }
                // Request and response are logged as JSON at debug level, only after the try block
                // completes normally.
                JalviNo.CalteNo.Common.Logger.DebugFormat("CheckSavPayList:{0}=>{1}", param.ToJson(), result.ToJson());
            }
            catch (Exception ex)
            {
                // Any exception, including one raised while reading the body, becomes success =
                // false with the full exception text as the message.
                JalviNo.CalteNo.Common.Logger.Error("CheckSavPayList", ex);
                result.success = false;
                result.message = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// 检查会员卡支付信息
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.PAY), HttpPost]
        public ResponseDto<SavPayCardResult> GetSavPayCardInfo()
        {
            // Mirrors CheckSavPayList: the factory's card result and message are wrapped in a
            // ResponseDto, and failures are reported the same way.
            var result = new ResponseDto<SavPayCardResult>();
            try
            {
                var param = GetPostData<SavPayCardParam>();
                string message = string.Empty;
                // _result is created before the call because a ref argument must already be
                // assigned; the factory may fill it in or replace it.
                SavPayCardResult _result = new SavPayCardResult();
                result.success = WaitQueueSavPayFactory.GetSavPayCard(param, ref _result, ref message);
                result.message = message;
                result.Result = _result;
                JalviNo.CalteNo.Common.Logger.DebugFormat("GetSavPayCardInfo:{0}=>{1}", param.ToJson(), result.ToJson());
            }
            catch (Exception ex)
            {
                JalviNo.CalteNo.Common.Logger.Error("GetSavPayCardInfo", ex);
                result.success = false;
                result.message = ex.ToString();
            }
            return result;
        }
    }
}
