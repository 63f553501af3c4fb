/*
 * Serves three needs of the Web API download: the system-parameter package, the breakpoint
 * recording how far each kind of data has been downloaded to each POS, and the branch groups of a
 * branch. The package is built with the shared Pack, ZipName and Rows members of DownloadBll.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 下载（仅Web API的DownLoad用到的）：系统参数包、收款机断点时间戳、门店分组
    /// </summary>
    public partial class DownloadBll
    {
        /// <summary>
        /// 下载系统参数压缩包（系统参数表无时间戳，每次整表下载）
        /// </summary>
        public string GetPosSysSettingValue(string branchNo, string posId, string oldTS, string targetTS, string fileFold, string deleteZipFileName)
        {
            // A null date is passed to Rows, so t_sys_system is packed without a time bound.
            // targetTS only names the zip, and deleteZipFileName is handed on to Pack.
            return Pack(fileFold, ZipName(branchNo, posId, "syssetting_" + targetTS), deleteZipFileName,
                Rows("t_sys_system", null, branchNo, null));
        }

        /// <summary>
        /// 记下收款机某项资料已下载到的时间戳（断点）
        /// </summary>
        public void SetPosBreakPointTS(string branchNo, string posId, string sys_var_id, string targetTS)
        {
            var ps = new[] { DBHelper.Param("@branch", branchNo), DBHelper.Param("@pos", posId), DBHelper.Param("@var", sys_var_id), DBHelper.Param("@ts", targetTS) };
            // Updates first and inserts if no row matched, keyed on branch, POS and variable id.
            // The insert gets new parameter objects, and oper_date comes from the database clock.
            if (DBHelper.ExecuteNonQuery("UPDATE t_sys_pos_breakpoint SET ts = @ts, oper_date = GETDATE() WHERE branch_no = @branch AND pos_id = @pos AND sys_var_id = @var", ps) == 0)
            {
                DBHelper.ExecuteNonQuery("INSERT INTO t_sys_pos_breakpoint (branch_no, pos_id, sys_var_id, ts, oper_date) VALUES (@branch, @pos, @var, @ts, GETDATE())",
                    DBHelper.Param("@branch", branchNo), DBHelper.Param("@pos", posId), DBHelper.Param("@var", sys_var_id), DBHelper.Param("@ts", targetTS));
            }
        }

        /// <summary>
        /// 门店所在的门店分组
        /// </summary>
        public List<t_bd_branch_group_info> GetBranchGroupInfo(string branchNo)
        {
            var list = new List<t_bd_branch_group_info>();
            DataTable dt = DBHelper.GetData("SELECT group_no, group_name, branch_no FROM t_bd_branch_group_info WHERE branch_no = @branch ORDER BY group_no", DBHelper.Param("@branch", branchNo));
            foreach (DataRow dr in dt.Rows)
            {
                // ToString turns NULL columns into empty strings.
                list.Add(new t_bd_branch_group_info { group_no = dr["group_no"].ToString(), group_name = dr["group_name"].ToString(), branch_no = dr["branch_no"].ToString() });
            }
            return list;
        }
    }
}
