/*
 * Manages one branch's rooms and their reservations: listing, reserving, cancelling, checking in,
 * checking out and extending, plus lookups for active pay rewards and a receipt's pay flows.
 * RoomBusy is the shared availability check. ReserveRoom, CheckRoom, CheckinRoom and DelayRoom
 * each call it first and write only when it returns an empty string. A room row holds the current
 * occupant and end time, while reservation rows carry their own window and status, so availability
 * consults both tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.BLL;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POSController.Appointments：计次房间（t_rm_jici_room，room_status 0空闲 1使用中）与房间预订（t_rm_jici_room_reserve，status 0预订 1已入住 2已取消），
    /// 支付有礼方案（t_rm_pay_reward），退货原小票的付款
    /// </summary>
    public partial class PosServiceBll
    {
        #region 计次房间

        private const string RoomColumns = "branch_no, jici_roomno, room_name, room_status, card_id, dt_bdate, dt_edate, oper_id";

        private const string ReserveColumns = "flow_no, branch_no, jici_roomno, card_id, dt_bdate, dt_edate, status, oper_id, oper_date";

        /// <summary>门店的全部房间及其使用情况</summary>
        public DataTable GetRoomList(string branch_no)
        {
            return Query("SELECT " + RoomColumns + " FROM t_rm_jici_room WHERE branch_no = @branch ORDER BY jici_roomno", P("@branch", branch_no));
        }

        /// <summary>门店未到期、未入住也未取消的预订</summary>
        public DataTable GetReserveRoomList(string branch_no)
        {
            // Lists reservations still in status '0' whose end is at or after now, earliest start
            // first.
            return Query("SELECT " + ReserveColumns + " FROM t_rm_jici_room_reserve WHERE branch_no = @branch AND status = '0' AND dt_edate >= @now ORDER BY dt_bdate, jici_roomno",
                P("@branch", branch_no), P("@now", DateTime.Now));
        }

        /// <summary>房间在[begin, end]内被他人占用或预订的原因，可用时为空</summary>
        private static string RoomBusy(string branch_no, string jici_roomno, string card_id, DateTime begin, DateTime end)
        {
            // A room missing from the branch is itself the returned reason.
            DataTable room = Query("SELECT room_status, card_id, dt_edate FROM t_rm_jici_room WHERE branch_no = @branch AND jici_roomno = @room", P("@branch", branch_no), P("@room", jici_roomno));
            if (room.Rows.Count == 0)
            {
                return "房间[" + jici_roomno + "]不存在！";
            }
            DataRow r = room.Rows[0];
            // The room blocks only when it is in use ("1") by another card and either has no end
            // time or ends at or after begin. Example: if card A holds the room until 15:00, card
            // B asking from 14:00 is refused, while a request from 16:00 passes this check.
            if (Str(r["room_status"]) == "1" && Str(r["card_id"]) != card_id && (r["dt_edate"] == DBNull.Value || Convert.ToDateTime(r["dt_edate"]) >= begin))
            {
                return "房间[" + jici_roomno + "]使用中！";
            }
            // Counts other cards' pending reservations that overlap [begin, end] with inclusive
            // bounds, so one from 10:00 to 12:00 clashes with a request from 12:00 to 13:00. The
            // caller's own reservations are ignored, and a null card_id is compared as empty.
            int reserved = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_jici_room_reserve WHERE branch_no = @branch AND jici_roomno = @room AND status = '0' " +
                "AND card_id <> @card AND dt_bdate <= @end AND dt_edate >= @begin",
                P("@branch", branch_no), P("@room", jici_roomno), P("@card", card_id ?? ""), P("@begin", begin), P("@end", end)));
            return reserved > 0 ? "房间[" + jici_roomno + "]该时段已被预订！" : string.Empty;
        }

        /// <summary>预订房间：时段内房间空闲时记下预订，返回空；否则返回原因</summary>
        public string ReserveRoom(string branch_no, string jici_roomno, string oper_id, string card_id, DateTime dt_bdate, DateTime dt_edate)
        {
            // A start equal to the end is allowed; only an end before the start is refused.
            if (dt_edate < dt_bdate)
            {
                return "结束日期不能早于开始日期！";
            }
            string busy = RoomBusy(branch_no, jici_roomno, card_id, dt_bdate, dt_edate);
            if (busy.Length > 0)
            {
                return busy;
            }
            InTransaction((conn, trans) =>
            {
                // The number comes from NextSheetNo, given a derived table that exposes flow_no as
                // sheet_no and the prefix "RR". It is generated in the same InTransaction call as
                // the insert.
                string flowNo = NextSheetNo(conn, trans, "(SELECT flow_no AS sheet_no FROM t_rm_jici_room_reserve) r", "RR", branch_no);
                Exec(conn, trans, "INSERT INTO t_rm_jici_room_reserve (flow_no, branch_no, jici_roomno, card_id, dt_bdate, dt_edate, status, oper_id, oper_date) " +
                    "VALUES (@flow, @branch, @room, @card, @begin, @end, '0', @oper, GETDATE())",
                    P("@flow", flowNo), P("@branch", branch_no), P("@room", jici_roomno), P("@card", card_id), P("@begin", dt_bdate), P("@end", dt_edate), P("@oper", oper_id));
            });
            return string.Empty;
        }

        /// <summary>取消会员的一条预订（未入住的）</summary>
        public bool CancelRoom(string flow_no, string branch_no, string jici_roomno, string oper_id, string card_id)
        {
            // Only a pending reservation matching flow, branch, room and card all together is set
            // to '2'; false means none matched.
            return Exec("UPDATE t_rm_jici_room_reserve SET status = '2', oper_id = @oper, oper_date = GETDATE() " +
                "WHERE flow_no = @flow AND branch_no = @branch AND jici_roomno = @room AND card_id = @card AND status = '0'",
                P("@oper", oper_id), P("@flow", flow_no), P("@branch", branch_no), P("@room", jici_roomno), P("@card", card_id)) > 0;
        }

        /// <summary>会员能否从现在用房到dt_edate（房间未被他人占用或预订）</summary>
        public bool CheckRoom(string branch_no, string jici_roomno, string oper_id, string card_id, DateTime dt_edate)
        {
            // An end already in the past fails at once; otherwise availability is checked from now
            // to dt_edate for this card.
            return dt_edate >= DateTime.Now && RoomBusy(branch_no, jici_roomno, card_id, DateTime.Now, dt_edate).Length == 0;
        }

        /// <summary>入住：房间可用时标为会员使用到dt_edate，会员对此房间的当前预订记为已入住</summary>
        public bool CheckinRoom(string branch_no, string jici_roomno, string oper_id, string card_id, DateTime dt_edate)
        {
            if (!CheckRoom(branch_no, jici_roomno, oper_id, card_id, dt_edate))
            {
                return false;
            }
            InTransaction((conn, trans) =>
            {
                // The room takes the card, with now as start and dt_edate as end. Then only this
                // card's pending reservation whose window covers now is marked '1'; a card without
                // one still checks in.
                Exec(conn, trans, "UPDATE t_rm_jici_room SET room_status = '1', card_id = @card, dt_bdate = GETDATE(), dt_edate = @end, oper_id = @oper WHERE branch_no = @branch AND jici_roomno = @room",
                    P("@card", card_id), P("@end", dt_edate), P("@oper", oper_id), P("@branch", branch_no), P("@room", jici_roomno));
                Exec(conn, trans, "UPDATE t_rm_jici_room_reserve SET status = '1', oper_id = @oper, oper_date = GETDATE() " +
                    "WHERE branch_no = @branch AND jici_roomno = @room AND card_id = @card AND status = '0' AND dt_bdate <= @now AND dt_edate >= @now",
                    P("@oper", oper_id), P("@branch", branch_no), P("@room", jici_roomno), P("@card", card_id), P("@now", DateTime.Now));
            });
            return true;
        }

        /// <summary>退房：使用中的房间恢复空闲</summary>
        public bool CheckoutRoom(string branch_no, string jici_roomno, string oper_id)
        {
            // Only a room in use is cleared, so a second checkout of the same room returns false.
            return Exec("UPDATE t_rm_jici_room SET room_status = '0', card_id = NULL, dt_bdate = NULL, dt_edate = NULL, oper_id = @oper " +
                "WHERE branch_no = @branch AND jici_roomno = @room AND room_status = '1'", P("@oper", oper_id), P("@branch", branch_no), P("@room", jici_roomno)) > 0;
        }

        /// <summary>续房：使用中的房间延到dt_edate（其间未被他人预订），返回空；否则返回原因</summary>
        public string DelayRoom(string branch_no, string jici_roomno, string oper_id, DateTime dt_edate)
        {
            DataTable room = Query("SELECT card_id, dt_edate FROM t_rm_jici_room WHERE branch_no = @branch AND jici_roomno = @room AND room_status = '1'",
                P("@branch", branch_no), P("@room", jici_roomno));
            if (room.Rows.Count == 0)
            {
                return "房间[" + jici_roomno + "]未在使用中！";
            }
            // A room without an end time is extended from now. The new end must be later than the
            // old one; an old end of 18:00 and a new end of 20:00 check 18:00 to 20:00, ignoring
            // the occupant's own reservations.
            DateTime oldEnd = room.Rows[0]["dt_edate"] == DBNull.Value ? DateTime.Now : Convert.ToDateTime(room.Rows[0]["dt_edate"]);
            if (dt_edate <= oldEnd)
            {
                return "续房时间须晚于原结束时间！";
            }
            string busy = RoomBusy(branch_no, jici_roomno, Str(room.Rows[0]["card_id"]), oldEnd, dt_edate);
            if (busy.Length > 0)
            {
                return busy;
            }
            Exec("UPDATE t_rm_jici_room SET dt_edate = @end, oper_id = @oper WHERE branch_no = @branch AND jici_roomno = @room",
                P("@end", dt_edate), P("@oper", oper_id), P("@branch", branch_no), P("@room", jici_roomno));
            return string.Empty;
        }

        /// <summary>会员在门店使用中的房间</summary>
        public DataTable GetRoomInfo(string branch_no, string card_id)
        {
            return Query("SELECT " + RoomColumns + " FROM t_rm_jici_room WHERE branch_no = @branch AND card_id = @card AND room_status = '1' ORDER BY jici_roomno",
                P("@branch", branch_no), P("@card", card_id));
        }

        /// <summary>按状态筛选房间：0空闲，1使用中，2有未入住的预订</summary>
        public DataTable GetRoomFilter(string branch_no, string filtertype)
        {
            // "2" lists rooms with any pending reservation not yet ended, whatever their
            // room_status. Any other value is compared directly with room_status, with null sent
            // as an empty string.
            if (filtertype == "2")
            {
                return Query("SELECT " + RoomColumns + " FROM t_rm_jici_room m WHERE branch_no = @branch AND EXISTS (SELECT 1 FROM t_rm_jici_room_reserve r " +
                    "WHERE r.branch_no = m.branch_no AND r.jici_roomno = m.jici_roomno AND r.status = '0' AND r.dt_edate >= @now) ORDER BY jici_roomno",
                    P("@branch", branch_no), P("@now", DateTime.Now));
            }
            return Query("SELECT " + RoomColumns + " FROM t_rm_jici_room WHERE branch_no = @branch AND room_status = @status ORDER BY jici_roomno",
                P("@branch", branch_no), P("@status", filtertype ?? ""));
        }

        #endregion

        /// <summary>当前有效的支付有礼方案（PayReward）</summary>
        public DataSet GetPayReward()
        {
            // Only plans whose begin and end dates bracket now are returned, as one table named
            // PayReward in a new DataSet.
            DataTable dt = Query("SELECT plan_no, plan_name, pay_way, pay_amt, reward_amt, begin_date, end_date FROM t_rm_pay_reward " +
                "WHERE begin_date <= @now AND end_date >= @now ORDER BY plan_no", P("@now", DateTime.Now));
            dt.TableName = "PayReward";
            var ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>退货用：原小票的付款流水（同GetListPayFlow）</summary>
        public DataTable GetReturnSrcFlowPayList(string storeNo, string flowNo)
        {
            // Delegates unchanged to GetListPayFlow.
            return GetListPayFlow(storeNo, flowNo);
        }
    }
}
