/*
 * Answers a POS terminal's start-up queries straight from the database through DBHelper: its
 * release status for a branch and terminal, the database server's clock, and the system parameter
 * table as id/value pairs. Each method runs a single statement and maps a missing, NULL or blank
 * result to a default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.eShop.PosModel.PosInit;

namespace JalviNo.CalteNo.WebApi.Models.Services.Rtm.Pos
{
    /// <summary>
    /// POS启动时取用的服务：灰度发布状态、服务器时间、初始系统参数
    /// </summary>
    public class POSService
    {
        /// <summary>
        /// POS机的发布状态：1正常，2要升级灰度，9维护模式（未设置的为1）
        /// </summary>
        public string GetPosGray(string branchNo, string posId)
        {
            object o = DBHelper.ExecuteScalar("SELECT gray_status FROM t_sys_pos_status WHERE branch_no = @branch_no AND pos_id = @pos_id",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@pos_id", posId));
            // A missing row, NULL or blank status falls back to "1"; other values come back
            // trimmed, so " 2 " gives "2".
            return o == null || o == DBNull.Value || o.ToString().Trim() == string.Empty ? "1" : o.ToString().Trim();
        }

        /// <summary>
        /// 数据库服务器的当前时间（单据时间以它为准）
        /// </summary>
        public DateTime? GetDicSerTime()
        {
            // GETDATE() reads the database server's clock, so terminals take their time from the
            // server rather than from their own clocks.
            object o = DBHelper.ExecuteScalar("SELECT GETDATE()");
            return o == null || o == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(o);
        }

        /// <summary>
        /// POS初始化用的系统参数（t_sys_system）
        /// </summary>
        public List<SysValueDO> GetInitSysService()
        {
            var list = new List<SysValueDO>();
            foreach (DataRow row in DBHelper.GetData("SELECT sys_var_id, sys_var_value FROM t_sys_system").Rows)
            {
                // The query has no filter, so every parameter row is returned; a NULL value
                // becomes null rather than an empty string.
                list.Add(new SysValueDO { sys_var_id = row["sys_var_id"].ToString(), sys_var_value = row["sys_var_value"] == DBNull.Value ? null : row["sys_var_value"].ToString() });
            }
            return list;
        }
    }
}
