/*
 * Registers POS terminals in t_sys_pos_status and ties each one to a single MAC address, hands out
 * per-terminal flow numbers, and stores per-terminal settings blobs plus public and branch
 * function and PLU keys. CheckPosInfo is the entry gate: it checks the branch through
 * BranchExists, refuses a MAC held by another terminal through GetOtherPosMac, then inserts or
 * verifies the terminal row. UpdatePosMac and GetFlowNoByMax later change only rows that already
 * match both branch and terminal, and the flow counter lives in that same row, starting at 0 on
 * registration. Key tables mark public keys by a NULL or empty branch_no, which the parameterless
 * Get and Del overloads and the In methods rely on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Core;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS终端：注册与MAC绑定、终端与门店列表、流水号、服务器时间、POS设置与按键
    /// </summary>
    public partial class PosServiceBll
    {
        #region 终端注册与MAC绑定

        /// <summary>
        /// 检查POS终端：门店须存在；终端未登记时按此MAC登记；已登记时MAC须一致，且此MAC未被其它终端占用。
        /// 返回本门店已登记的终端数（失败为0，原因在retMsg）
        /// </summary>
        public Result<long> CheckPosInfo(string branchNo, string posId, string macAddr, string hostName, ref string retMsg)
        {
            // Success starts false and Data 0, so every early return below reports failure with
            // only Message and retMsg set.
            var result = new Result<long> { Success = false, Data = 0 };
            // Only these three are required; hostName is not checked.
            if (string.IsNullOrWhiteSpace(branchNo) || string.IsNullOrWhiteSpace(posId) || string.IsNullOrWhiteSpace(macAddr))
            {
                retMsg = "门店、POS机号与MAC地址不能为空！";
                result.Message = retMsg;
                return result;
            }
            if (!BranchExists(branchNo))
            {
                retMsg = "门店[" + branchNo + "]不存在！";
                result.Message = retMsg;
                return result;
            }
            // The MAC check runs before the terminal lookup, so a new terminal is never inserted
            // with a MAC another terminal holds, and a registered terminal with an empty MAC
            // cannot take it over either.
            string otherPos = GetOtherPosMac(posId, macAddr);
            if (!string.IsNullOrEmpty(otherPos))
            {
                retMsg = "MAC地址[" + macAddr + "]已被POS机[" + otherPos + "]使用！";
                result.Message = retMsg;
                return result;
            }
            // Looks the terminal up by pos_id alone, so one terminal id can belong to one branch
            // only; the branch is compared afterwards.
            DataTable pos = Query("SELECT branch_no, pos_id, pos_mac FROM t_sys_pos_status WHERE pos_id = @pos", P("@pos", posId));
            if (pos.Rows.Count == 0)
            {
                // First contact registers the terminal with flow_no 0, so the first GetFlowNoByMax
                // for it returns 1.
                Exec("INSERT INTO t_sys_pos_status (branch_no, pos_id, pos_mac, host_name, flow_no, oper_date) VALUES (@branch, @pos, @mac, @host, 0, GETDATE())",
                    P("@branch", branchNo), P("@pos", posId), P("@mac", macAddr), P("@host", hostName));
            }
            else
            {
                string regBranch = Str(pos.Rows[0]["branch_no"]);
                string regMac = Str(pos.Rows[0]["pos_mac"]);
                // Trimmed, case-insensitive comparison: a request for "0001 " matches a stored
                // "0001".
                if (!regBranch.Equals(branchNo.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    retMsg = "POS机[" + posId + "]已登记在门店[" + regBranch + "]！";
                    result.Message = retMsg;
                    return result;
                }
                // A registered row with no MAC yet is bound to the caller's MAC here; a different
                // non-empty MAC is refused below, so the terminal keeps its first MAC until
                // UpdatePosMac changes it.
                if (regMac.Length == 0)
                {
                    Exec("UPDATE t_sys_pos_status SET pos_mac = @mac, oper_date = GETDATE() WHERE pos_id = @pos", P("@mac", macAddr), P("@pos", posId));
                }
                else if (!regMac.Equals(macAddr.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    retMsg = "POS机[" + posId + "]已绑定其它MAC地址，请检查！";
                    result.Message = retMsg;
                    return result;
                }
            }
            // On success Data is the branch's terminal count including this one; e.g. two
            // terminals already registered plus this new one gives 3.
            result.Data = Convert.ToInt64(Scalar("SELECT COUNT(*) FROM t_sys_pos_status WHERE branch_no = @branch", P("@branch", branchNo)));
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 查询终端的登记（门店、机号，macAddr不为空时再按MAC）
        /// </summary>
        public DataTable GetMacAddr(string branchNo, string posId, string macAddr)
        {
            // Branch and terminal must both match; the MAC filter is added only when macAddr is
            // non-empty, so an empty MAC returns the registration whatever MAC it holds.
            string sql = "SELECT branch_no, pos_id, pos_mac, host_ip, host_name, oper_date FROM t_sys_pos_status WHERE branch_no = @branch AND pos_id = @pos";
            var ps = new List<SqlParameter> { P("@branch", branchNo), P("@pos", posId) };
            if (!string.IsNullOrEmpty(macAddr))
            {
                sql += " AND pos_mac = @mac";
                ps.Add(P("@mac", macAddr));
            }
            return Query(sql, ps.ToArray());
        }

        /// <summary>
        /// 返回使用此MAC的其它终端机号，没有时为空串
        /// </summary>
        public string GetOtherPosMac(string posId, string posMac)
        {
            // Excludes the asking terminal so its own row is never reported as a conflict; ORDER
            // BY makes the lowest id win when several share the MAC.
            return Str(Scalar("SELECT TOP 1 pos_id FROM t_sys_pos_status WHERE pos_mac = @mac AND pos_id <> @pos ORDER BY pos_id",
                P("@mac", posMac), P("@pos", posId)));
        }

        /// <summary>
        /// 绑定终端的MAC（及主机IP、主机名、硬盘序列号）；终端未登记或门店不符时失败
        /// </summary>
        public Result<bool> UpdatePosMac(string branchNo, string posId, string posMac, string posHostIp, string posHostName, string hddSn)
        {
            // pos_mac is always overwritten, while ip, host name and disk serial keep their stored
            // values through ISNULL when their parameter reaches SQL as NULL.
            string sql = "UPDATE t_sys_pos_status SET pos_mac = @mac, host_ip = ISNULL(@ip, host_ip), host_name = ISNULL(@host, host_name), hdd_sn = ISNULL(@hdd, hdd_sn), oper_date = GETDATE() " +
                         "WHERE branch_no = @branch AND pos_id = @pos";
            int rows = Exec(sql, P("@mac", posMac), P("@ip", posHostIp), P("@host", posHostName), P("@hdd", hddSn), P("@branch", branchNo), P("@pos", posId));
            // Zero affected rows means no row matched both branch and terminal; Success and Data
            // then both read false.
            var result = new Result<bool> { Success = rows > 0, Data = rows > 0 };
            if (rows == 0)
            {
                result.Message = "POS机[" + posId + "]未在门店[" + branchNo + "]登记！";
            }
            return result;
        }

        /// <summary>
        /// POS终端列表
        /// </summary>
        public DataTable GetPosList()
        {
            return Query("SELECT branch_no, pos_id, pos_mac, host_ip, host_name, oper_date FROM t_sys_pos_status ORDER BY branch_no, pos_id");
        }

        /// <summary>
        /// POS终端信息；strWhere为门店编号（POSController传入branchNo），有值时只取该门店的终端
        /// </summary>
        public DataTable GetPosInfoList(string posId, string strWhere)
        {
            // WHERE 1 = 1 lets each optional filter be appended with AND; with both arguments
            // empty every terminal is returned.
            string sql = "SELECT branch_no, pos_id, pos_mac, host_ip, host_name, flow_no, oper_date FROM t_sys_pos_status WHERE 1 = 1";
            var ps = new List<SqlParameter>();
            if (!string.IsNullOrEmpty(posId))
            {
                sql += " AND pos_id = @pos";
                ps.Add(P("@pos", posId));
            }
            // The branch value is trimmed before binding, unlike posId, which is bound as passed.
            if (!string.IsNullOrWhiteSpace(strWhere))
            {
                sql += " AND branch_no = @branch";
                ps.Add(P("@branch", strWhere.Trim()));
            }
            return Query(sql + " ORDER BY branch_no, pos_id", ps.ToArray());
        }

        /// <summary>
        /// 门店列表；branchList为“'0001','0002'”形式的门店编号列表，为空时返回全部门店
        /// </summary>
        public DataTable GetBranchList(string branchList)
        {
            var ps = new List<SqlParameter>();
            string sql = "SELECT branch_no, branch_name FROM t_bd_branch_info";
            // The names InList returns go inside the IN list and the parameters it adds to ps are
            // sent with the query; when it returns an empty string no WHERE is added and all
            // branches come back.
            string names = InList(branchList, "b", ps);
            if (names.Length > 0)
            {
                sql += " WHERE branch_no IN (" + names + ")";
            }
            return Query(sql + " ORDER BY branch_no", ps.ToArray());
        }

        /// <summary>
        /// 门店是否启用POS自动升级
        /// </summary>
        public bool GetPosUpgradeSet(string branch_no)
        {
            // Only a stored value that reads exactly "1" counts as enabled.
            return Str(Scalar("SELECT pos_upgrade FROM t_bd_branch_info WHERE branch_no = @branch", P("@branch", branch_no))) == "1";
        }

        private static bool BranchExists(string branchNo)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_branch_info WHERE branch_no = @branch", P("@branch", branchNo))) > 0;
        }

        #endregion

        #region 流水号与服务器时间

        /// <summary>
        /// 取终端的下一个流水号：终端登记中的流水号加1并返回；终端未登记时失败（Data为0）
        /// </summary>
        public Result<int> GetFlowNoByMax(string branch_no, string pos_id)
        {
            var result = new Result<int>();
            // Increments in place before reading, so the stored counter holds the last number
            // handed out; a NULL counter is treated as 0 and becomes 1. Zero rows means the
            // terminal is not registered in that branch.
            int rows = Exec("UPDATE t_sys_pos_status SET flow_no = ISNULL(flow_no, 0) + 1 WHERE branch_no = @branch AND pos_id = @pos",
                P("@branch", branch_no), P("@pos", pos_id));
            if (rows == 0)
            {
                result.Message = "POS机[" + pos_id + "]未在门店[" + branch_no + "]登记！";
                return result;
            }
            // Reads back the value just written; e.g. stored 41 becomes 42 and 42 is returned.
            result.Data = Convert.ToInt32(Scalar("SELECT flow_no FROM t_sys_pos_status WHERE branch_no = @branch AND pos_id = @pos",
                P("@branch", branch_no), P("@pos", pos_id)));
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 终端已上传的最大销售流水号，没有时为空串
        /// </summary>
        public Result<string> GetMaxSaleflow(string branchNO, string PosID)
        {
            // Reads uploaded sales in t_rm_saleflow, not the t_sys_pos_status counter, so it can
            // differ from what GetFlowNoByMax hands out.
            string max = Str(Scalar("SELECT MAX(flow_no) FROM t_rm_saleflow WHERE branch_no = @branch AND pos_id = @pos",
                P("@branch", branchNO), P("@pos", PosID)));
            // Success is set even when the terminal has no sales yet.
            return new Result<string> { Success = true, Data = max };
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public DataTable GetDicSerTime()
        {
            // The time comes from the database server, as one row with column ser_time.
            return Query("SELECT GETDATE() AS ser_time");
        }

        /// <summary>
        /// 门店库存的市价按商品档案的售价更新
        /// </summary>
        public void UpdateBranchPrice()
        {
            // The EXISTS filter limits the update to stock rows whose item is in t_bd_item_info;
            // without it, rows for unknown items would get a NULL price from the subquery.
            Exec("UPDATE t_im_branch_stock SET sale_price = (SELECT i.sale_price FROM t_bd_item_info i WHERE i.item_no = t_im_branch_stock.item_no) " +
                 "WHERE EXISTS (SELECT 1 FROM t_bd_item_info i WHERE i.item_no = t_im_branch_stock.item_no)");
        }

        #endregion

        #region POS设置与按键

        /// <summary>
        /// 保存终端的POS设置（ini文件内容）
        /// </summary>
        public void UploadPosSettings(string branchNo, string posId, byte[] bytes)
        {
            // Unlike CheckPosInfo, this throws on bad input instead of returning a message.
            if (string.IsNullOrWhiteSpace(branchNo) || string.IsNullOrWhiteSpace(posId))
            {
                throw new ArgumentException("门店与POS机号不能为空！");
            }
            // Update-then-insert keeps one row per branch and terminal; a null byte array is
            // stored as an empty one.
            int rows = Exec("UPDATE t_sys_pos_setting SET settings = @settings, oper_date = GETDATE() WHERE branch_no = @branch AND pos_id = @pos",
                P("@settings", bytes ?? new byte[0]), P("@branch", branchNo), P("@pos", posId));
            if (rows == 0)
            {
                // Reached only when no settings row exists yet for this branch and terminal.
                Exec("INSERT INTO t_sys_pos_setting (branch_no, pos_id, settings, oper_date) VALUES (@branch, @pos, @settings, GETDATE())",
                    P("@branch", branchNo), P("@pos", posId), P("@settings", bytes ?? new byte[0]));
            }
        }

        /// <summary>
        /// 终端的POS设置（第3列为设置内容）
        /// </summary>
        public DataTable GetPosSettings(string branchNo, string posId)
        {
            return Query("SELECT branch_no, pos_id, settings, oper_date FROM t_sys_pos_setting WHERE branch_no = @branch AND pos_id = @pos",
                P("@branch", branchNo), P("@pos", posId));
        }

        /// <summary>删除公共功能键</summary>
        public void DelFuncKeys()
        {
            // Public keys are rows whose branch_no is NULL or empty; branch keys are left alone.
            Exec("DELETE FROM t_rm_function WHERE ISNULL(branch_no, '') = ''");
        }

        /// <summary>删除门店的功能键</summary>
        public void DelFuncKeys(string branchNo)
        {
            // Removes only that branch's keys; public keys stay.
            Exec("DELETE FROM t_rm_function WHERE branch_no = @branch", P("@branch", branchNo));
        }

        /// <summary>增加公共功能键</summary>
        public void InFuncKeys(t_rm_function funcKey)
        {
            // Blanking branch_no is what makes the key public, so GetFuncKeys() and DelFuncKeys()
            // find it; the caller's object is changed.
            funcKey.branch_no = string.Empty;
            IntoFuncKeys(funcKey);
        }

        /// <summary>增加门店的功能键</summary>
        public void IntoFuncKeys(t_rm_function funcKey)
        {
            // A null branch_no is stored as empty, so such a key also becomes public.
            Exec("INSERT INTO t_rm_function (func_id, func_name, func_udname, pos_key, flag, type, memo, branch_no, is_show) " +
                 "VALUES (@id, @name, @udname, @key, @flag, @type, @memo, @branch, @show)",
                P("@id", funcKey.func_id), P("@name", funcKey.func_name), P("@udname", funcKey.func_udname), P("@key", funcKey.pos_key),
                P("@flag", funcKey.flag), P("@type", funcKey.type), P("@memo", funcKey.memo), P("@branch", funcKey.branch_no ?? string.Empty),
                P("@show", funcKey.is_show));
        }

        /// <summary>公共功能键</summary>
        public DataTable GetFuncKeys()
        {
            // Same NULL-or-empty rule as DelFuncKeys(); the branch overload also returns
            // branch_no.
            return Query("SELECT func_id, func_name, func_udname, pos_key, flag, type, memo, is_show FROM t_rm_function WHERE ISNULL(branch_no, '') = '' ORDER BY func_id");
        }

        /// <summary>门店的功能键</summary>
        public DataTable GetFuncKeys(string branchNo)
        {
            return Query("SELECT func_id, func_name, func_udname, pos_key, flag, type, memo, branch_no, is_show FROM t_rm_function WHERE branch_no = @branch ORDER BY func_id",
                P("@branch", branchNo));
        }

        /// <summary>删除公共PLU键</summary>
        public void DelPluKey()
        {
            // Same public-key rule as for function keys: NULL or empty branch_no.
            Exec("DELETE FROM t_sys_plukey WHERE ISNULL(branch_no, '') = ''");
        }

        /// <summary>删除门店的PLU键</summary>
        public void DelPluKey(string branchNo)
        {
            Exec("DELETE FROM t_sys_plukey WHERE branch_no = @branch", P("@branch", branchNo));
        }

        /// <summary>增加公共PLU键</summary>
        public void InPluKey(t_sys_plukey pluKey)
        {
            // Blanking branch_no marks the key public and changes the caller's object.
            pluKey.branch_no = string.Empty;
            IntoPluKey(pluKey);
        }

        /// <summary>增加门店的PLU键</summary>
        public void IntoPluKey(t_sys_plukey pluKey)
        {
            // A null branch_no is stored as empty and so reads back as a public key.
            Exec("INSERT INTO t_sys_plukey (item_no, item_name, plu_key, memo, branch_no) VALUES (@item, @name, @key, @memo, @branch)",
                P("@item", pluKey.item_no), P("@name", pluKey.item_name), P("@key", pluKey.plu_key), P("@memo", pluKey.memo),
                P("@branch", pluKey.branch_no ?? string.Empty));
        }

        /// <summary>公共PLU键</summary>
        public DataTable GetPluKey()
        {
            return Query("SELECT item_no, item_name, plu_key, memo FROM t_sys_plukey WHERE ISNULL(branch_no, '') = '' ORDER BY plu_key");
        }

        /// <summary>门店的PLU键</summary>
        public DataTable GetPluKey(string branchNo)
        {
            // Rows with an empty branch_no do not match, so a branch's list holds none of the
            // public keys.
            return Query("SELECT item_no, item_name, plu_key, memo, branch_no FROM t_sys_plukey WHERE branch_no = @branch ORDER BY plu_key", P("@branch", branchNo));
        }

        #endregion
    }
}
