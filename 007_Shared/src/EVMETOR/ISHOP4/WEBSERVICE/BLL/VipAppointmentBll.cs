/*
 * Manages member service appointments with technicians in t_rm_vip_appointment, and also looks up
 * technicians and open course sheets. An appointment starts as Unconfirmed when added. Confirm
 * moves Unconfirmed to Confirmed, Cancel moves Unconfirmed or Confirmed to Canceled, Active moves
 * Canceled back to Unconfirmed, and edits are allowed only while Unconfirmed. Each status-guarded
 * action first reloads the stored row through CheckStatus, so the rule is tested against the
 * database value and not the caller's DTO. Adds, edits and reactivations also call IsTaken, which
 * counts other non-canceled rows for the same technician, date and begin time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Application.Bas;
using JalviNo.CalteNo.Application.Vip;

namespace EVMETOR.ISHOP4.WEBSERVICE.BLL
{
    /// <summary>
    /// 会员服务预约（理疗师预约）
    /// </summary>
    public class VipAppointmentBll
    {
        /// <summary>
        /// The SELECT and INSERT share this list, the INSERT lists its VALUES in this order, and
        /// Params supplies one named parameter per column, so a column added here needs a matching
        /// VALUES entry and parameter.
        /// </summary>
        private const string Columns = "v_guid, card_id, vip_name, mobile, branch_no, technician_no, project_id, appointment_date, begin_time, end_time, status, oper_id, memo";

        /// <summary>取得预约列表：日期、会员、项目为空时不限，状态为All时不限</summary>
        public List<VipAppointmentDto> GetAppointmentList(DateTime? appointmentDate, string cardId, string projectId, ApponintmentStatusEnum status, string branchNo)
        {
            // Each optional filter uses a flag-or-match test. A null date sets @all_dates to 1,
            // null or empty strings become '' and switch their test off, and a status whose
            // integer value is 0 switches off the status test. @date always gets a value, today
            // when no date is given, because the SQL text references it either way.
            DataTable dt = DBHelper.GetData("SELECT " + Columns + " FROM t_rm_vip_appointment WHERE (@all_dates = 1 OR appointment_date = @date) " +
                "AND (@card = '' OR card_id = @card) AND (@project = '' OR project_id = @project) AND (@status = 0 OR status = @status) " +
                "AND (@branch = '' OR branch_no = @branch) ORDER BY appointment_date, begin_time",
                DBHelper.Param("@all_dates", appointmentDate.HasValue ? 0 : 1), DBHelper.Param("@date", (appointmentDate ?? DateTime.Today).Date), DBHelper.Param("@card", cardId ?? string.Empty),
                DBHelper.Param("@project", projectId ?? string.Empty), DBHelper.Param("@status", (int)status), DBHelper.Param("@branch", branchNo ?? string.Empty));
            var list = new List<VipAppointmentDto>();
            foreach (DataRow row in dt.Rows) list.Add(ToDto(row));
            return list;
        }

        /// <summary>取得预约信息，不存在时为null</summary>
        public VipAppointmentDto GetAppointment(string vGuid)
        {
            DataTable dt = DBHelper.GetData("SELECT " + Columns + " FROM t_rm_vip_appointment WHERE v_guid = @guid", DBHelper.Param("@guid", vGuid));
            // If several rows share a guid only the first is used; no row gives null, which
            // CheckStatus reports as a missing appointment.
            return dt.Rows.Count == 0 ? null : ToDto(dt.Rows[0]);
        }

        /// <summary>新增预约：理疗师此时段已有未取消的预约时不能新增</summary>
        public VipAppointmentDto AddAppointment(VipAppointmentDto dto, out string message)
        {
            message = string.Empty;
            // Card and technician are the only fields required here; the other fields go into the
            // insert as supplied.
            if (string.IsNullOrEmpty(dto.card_id) || string.IsNullOrEmpty(dto.technician_no))
            {
                message = "会员和理疗师不能为空！";
                return null;
            }
            // This check runs before a guid is assigned; a null v_guid is sent as '', so it
            // excludes no row and every non-canceled booking in the same slot counts.
            if (IsTaken(dto))
            {
                message = "理疗师此时段已有预约！";
                return null;
            }
            // The method sets the guid and status, overriding anything the caller supplied, and
            // returns the same dto object, so the caller sees the new guid on its own instance.
            dto.v_guid = Guid.NewGuid().ToString();
            dto.status = ApponintmentStatusEnum.Unconfirmed;
            DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_appointment (" + Columns + ", oper_date) VALUES (@guid, @card, @name, @mobile, @branch, @tech, @project, @date, @begin, @end, @status, @oper, @memo, GETDATE())",
                Params(dto));
            return dto;
        }

        /// <summary>删除预约信息</summary>
        public bool DeleteAppointments(List<string> guids, out string message)
        {
            message = string.Empty;
            int rows = 0;
            foreach (string guid in guids ?? new List<string>())
            {
                // Each guid is deleted with its own statement, and the affected counts are summed.
                rows += DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_appointment WHERE v_guid = @guid", DBHelper.Param("@guid", guid));
            }
            // One deleted row is enough for success, so guids that matched nothing go unreported
            // when others matched; a null or empty list ends here with the not-found message.
            if (rows == 0) message = "预约不存在！";
            return rows > 0;
        }

        /// <summary>修改预约信息：只有待确认的预约可以修改</summary>
        public bool UpdateAppointment(VipAppointmentDto dto, out string message)
        {
            // The status test uses the stored row, so a missing appointment or one that is no
            // longer Unconfirmed stops here with the message CheckStatus set.
            if (!CheckStatus(dto.v_guid, out message, ApponintmentStatusEnum.Unconfirmed)) return false;
            // IsTaken excludes this appointment's own guid, so keeping the same slot during an
            // edit does not count as a clash.
            if (IsTaken(dto))
            {
                message = "理疗师此时段已有预约！";
                return false;
            }
            // Status is forced back to Unconfirmed whatever the dto carried, and oper_date is not
            // in the SET list, so it keeps its insert time.
            dto.status = ApponintmentStatusEnum.Unconfirmed;
            DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_appointment SET card_id = @card, vip_name = @name, mobile = @mobile, branch_no = @branch, technician_no = @tech, project_id = @project, " +
                "appointment_date = @date, begin_time = @begin, end_time = @end, status = @status, oper_id = @oper, memo = @memo WHERE v_guid = @guid", Params(dto));
            return true;
        }

        /// <summary>确认预约：待确认→已确认</summary>
        public bool ConfirmAppointment(VipAppointmentDto dto, out string message)
        {
            return ChangeStatus(dto, ApponintmentStatusEnum.Confirmed, out message, ApponintmentStatusEnum.Unconfirmed);
        }

        /// <summary>取消预约：待确认或已确认→已取消</summary>
        public bool CancelAppointment(VipAppointmentDto dto, out string message)
        {
            // Both Unconfirmed and Confirmed are accepted as starting states; an appointment that
            // is already canceled is rejected by CheckStatus.
            return ChangeStatus(dto, ApponintmentStatusEnum.Canceled, out message, ApponintmentStatusEnum.Unconfirmed, ApponintmentStatusEnum.Confirmed);
        }

        /// <summary>激活预约：已取消→待确认（理疗师此时段须仍空闲）</summary>
        public bool ActiveAppointment(VipAppointmentDto dto, out string message)
        {
            // The slot check uses the stored row, not the dto, because reactivation changes only
            // the status; when no row exists the check is skipped and ChangeStatus returns the
            // not-found message.
            VipAppointmentDto saved = GetAppointment(dto.v_guid);
            if (saved != null && IsTaken(saved))
            {
                message = "理疗师此时段已有预约！";
                return false;
            }
            return ChangeStatus(dto, ApponintmentStatusEnum.Unconfirmed, out message, ApponintmentStatusEnum.Canceled);
        }

        /// <summary>取得理疗师：编号、名称（模糊）、门店为空时不限</summary>
        public List<TechnicianInfoDTO> GetTechnicianInfos(string technicianNo, string technicianName, string branchNo)
        {
            // The name filter always applies as LIKE with wildcards on both sides: "Li" becomes
            // "%Li%", and a null name becomes "%%", which matches every non-null name.
            DataTable dt = DBHelper.GetData("SELECT technician_no, technician_name, branch_no, mobile FROM t_rm_technician WHERE (@no = '' OR technician_no = @no) " +
                "AND technician_name LIKE @name AND (@branch = '' OR branch_no = @branch) ORDER BY technician_no",
                DBHelper.Param("@no", technicianNo ?? string.Empty), DBHelper.Param("@name", "%" + (technicianName ?? string.Empty) + "%"), DBHelper.Param("@branch", branchNo ?? string.Empty));
            var list = new List<TechnicianInfoDTO>();
            foreach (DataRow row in dt.Rows)
            {
                list.Add(new TechnicianInfoDTO
                {
                    technician_no = row["technician_no"].ToString(),
                    technician_name = row["technician_name"].ToString(),
                    branch_no = row["branch_no"].ToString(),
                    mobile = row["mobile"] == DBNull.Value ? null : row["mobile"].ToString()
                });
            }
            return list;
        }

        /// <summary>预约时查询会员未完成（已审核、尚有次数）的疗程</summary>
        public DataTable GetJcPlanList(string serverNo, string serverName, string branchNo)
        {
            // Returns only sheets with approve_flag '1' and a remaining count above zero, with a
            // null count treated as 0. The LEFT JOIN keeps sheets whose server_no has no plan row,
            // giving a null server_name. Null arguments become '' and switch their filters off.
            return DBHelper.GetData("SELECT s.sheet_no, s.card_id, s.server_no, i.server_name, s.remain_count, s.valid_date FROM t_rm_vip_stored s " +
                "LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = s.server_no WHERE s.approve_flag = '1' AND ISNULL(s.remain_count, 0) > 0 " +
                "AND (@server = '' OR s.server_no = @server) AND (@card = '' OR s.card_id = @card) AND (@branch = '' OR s.branch_no = @branch) ORDER BY s.sheet_no",
                DBHelper.Param("@server", serverNo ?? string.Empty), DBHelper.Param("@card", serverName ?? string.Empty), DBHelper.Param("@branch", branchNo ?? string.Empty));
        }

        /// <summary>
        /// from lists the stored statuses that allow the move; the UPDATE writes only the status
        /// column, and the dto is changed only after the write. Example: Cancel on a Confirmed row
        /// passes the check, writes the Canceled value and sets dto.status to match.
        /// </summary>
        private bool ChangeStatus(VipAppointmentDto dto, ApponintmentStatusEnum to, out string message, params ApponintmentStatusEnum[] from)
        {
            if (!CheckStatus(dto.v_guid, out message, from)) return false;
            DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_appointment SET status = @status WHERE v_guid = @guid", DBHelper.Param("@status", (int)to), DBHelper.Param("@guid", dto.v_guid));
            dto.status = to;
            return true;
        }

        /// <summary>
        /// message is set to empty first so the out parameter is assigned on every path; a missing
        /// row and a disallowed status give different messages.
        /// </summary>
        private bool CheckStatus(string guid, out string message, params ApponintmentStatusEnum[] allowed)
        {
            message = string.Empty;
            VipAppointmentDto saved = GetAppointment(guid);
            if (saved == null)
            {
                message = "预约不存在！";
                return false;
            }
            if (Array.IndexOf(allowed, saved.status) < 0)
            {
                message = "预约状态不允许此操作！";
                return false;
            }
            return true;
        }

        private static bool IsTaken(VipAppointmentDto dto)
        {
            // A clash means the same technician, the same calendar date, an identical begin_time
            // string, a status other than Canceled and a different guid; end_time plays no part. A
            // null begin_time becomes '', as in Params. A null guid becomes '' so the v_guid test
            // is true for every row, where comparing to NULL would match none.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_appointment WHERE technician_no = @tech AND appointment_date = @date AND begin_time = @begin " +
                "AND status <> @canceled AND v_guid <> @guid", DBHelper.Param("@tech", dto.technician_no), DBHelper.Param("@date", dto.appointment_date.Date),
                DBHelper.Param("@begin", dto.begin_time ?? string.Empty), DBHelper.Param("@canceled", (int)ApponintmentStatusEnum.Canceled), DBHelper.Param("@guid", dto.v_guid ?? string.Empty))) > 0;
        }

        /// <summary>
        /// appointment_date is cut to its date part and a null begin_time is stored as '', the same
        /// forms IsTaken queries with, so a stored row and a new request compare equal.
        /// </summary>
        private static System.Data.SqlClient.SqlParameter[] Params(VipAppointmentDto dto)
        {
            return new[]
            {
                DBHelper.Param("@guid", dto.v_guid), DBHelper.Param("@card", dto.card_id), DBHelper.Param("@name", dto.vip_name), DBHelper.Param("@mobile", dto.mobile),
                DBHelper.Param("@branch", dto.branch_no), DBHelper.Param("@tech", dto.technician_no), DBHelper.Param("@project", dto.project_id),
                DBHelper.Param("@date", dto.appointment_date.Date), DBHelper.Param("@begin", dto.begin_time ?? string.Empty), DBHelper.Param("@end", dto.end_time),
                DBHelper.Param("@status", (int)dto.status), DBHelper.Param("@oper", dto.oper_id), DBHelper.Param("@memo", dto.memo)
            };
        }

        private static VipAppointmentDto ToDto(DataRow row)
        {
            // String columns are trimmed and DBNull becomes null; appointment_date and status are
            // converted with no null check, so a row with either column null throws.
            Func<string, string> s = c => row[c] == DBNull.Value ? null : row[c].ToString().Trim();
            return new VipAppointmentDto
            {
                v_guid = s("v_guid"), card_id = s("card_id"), vip_name = s("vip_name"), mobile = s("mobile"), branch_no = s("branch_no"),
                technician_no = s("technician_no"), project_id = s("project_id"), appointment_date = Convert.ToDateTime(row["appointment_date"]),
                begin_time = s("begin_time"), end_time = s("end_time"), status = (ApponintmentStatusEnum)Convert.ToInt32(row["status"]), oper_id = s("oper_id"), memo = s("memo")
            };
        }
    }
}
