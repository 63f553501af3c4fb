/*
 * Validates count-based package plans before they are saved, approved, deleted or stopped. New
 * saves check the master, reject a plan number already in the repository, then run the
 * service-number check. Updates run the same checks except the plan-number check. The
 * service-number check runs one SQL query per store in the master's semicolon-separated branch
 * list. It collects the service numbers that store cannot use and reports every failing store
 * together.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Core;
using JalviNo.CalteNo.Domain.Vip.Contract;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Entity.DTO.Output;
using JalviNo.CalteNo.Entity.Enumeration;
using JalviNo.CalteNo.Infrastructure.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JalviNo.CalteNo.Domain.Vip.Implement
{
    /// <summary>
    /// 计次套餐方案的业务逻辑验证器
    /// </summary>
    public class JiCiPackagePlanValidator : ISheet2Validator<t_rm_vip_packageplan_master, t_rm_vip_packageplan_detail>, IJiCiPackagePlanValidator
    {
        #region IBusinessValidator<t_rm_vip_packageplan_master,t_rm_vip_packageplan_detail> 成员

        /// <summary>
        /// The checks run in order, and the first failure returns false with its message in err.
        /// The service-number check runs only after the cheaper master and duplicate-number checks
        /// pass.
        /// </summary>
        public bool ValidateBeforeNewSave(t_rm_vip_packageplan_master master, IList<t_rm_vip_packageplan_detail> details, ref string err, FocusHelper focus)
        {
            if (!ValidateMaster(master, ref err))
            {
                return false;
            }

            //检查方案编号是否存在
            if (_rep.t_rm_vip_packageplan_master.Any(u => u.package_planno == master.package_planno))
            {
                // Any existing master with the same package_planno blocks a new save. Update saves
                // skip this check because the record is expected to exist.
                err = "此套餐编码已存在，请重新输入！";
                return false;
            }

            if (!ValidateServerNo(master, details, ref err))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This repeats the new-save checks without the uniqueness lookup. Only the full detail
        /// list is checked, so the added, updated and deleted subsets have no effect here.
        /// </summary>
        public bool ValidateBeforeUpdateSave(t_rm_vip_packageplan_master master, IList<t_rm_vip_packageplan_detail> details, IList<t_rm_vip_packageplan_detail> addedDetails, IList<t_rm_vip_packageplan_detail> updatedDetails, IList<t_rm_vip_packageplan_detail> deletedDetails, ref string err, FocusHelper focus)
        {
            if (!ValidateMaster(master,ref err))
            {
                return false;
            }

            if (!ValidateServerNo(master, details, ref err))
            {
                return false;
            }
            return true;
        }

        private static Func<t_rm_vip_packageplan_detail, string> func = d => { return d.server_no + ","; };

        /// <summary>
        /// Returns false when branch_no is null or empty, or when any listed store lacks at least
        /// one of the detail service numbers. Messages for all failing stores are written to err.
        /// </summary>
        public bool ValidateServerNo(t_rm_vip_packageplan_master master, IList<t_rm_vip_packageplan_detail> details, ref string err)
        {
            if (string.IsNullOrEmpty(master.branch_no))
            {
                err = "门店不可为空！";
                return false;
            }
            // The token "ALL", in any letter case, skips the per-store query. For example
            // "001;ALL;002" queries only 001 and 002.
            string[] branchs = master.branch_no.Split(';');
            string server = string.Concat(details.Select(func));
            foreach (string branch_no in branchs)
            {
                if (!"ALL".Equals(branch_no, StringComparison.OrdinalIgnoreCase))
                {
                    var sql = new StringBuilder();
                    // The query returns the service numbers from the list that have no matching
                    // stored-info row. AND binds tighter than OR, so a row matches when
                    // limit_sendbranch is '0', or when it is '1' and a t_rm_vip_storedinfo_branch
                    // row for this store has flag '0'.
                    sql.AppendLine("SELECT b.col AS server_no FROM dbo.split(@server_nos,',') b ");
                    sql.AppendLine("LEFT JOIN dbo.t_rm_vip_storedinfo s ON s.server_no=b.col ");
                    sql.AppendLine("     AND (s.limit_sendbranch='0' OR s.limit_sendbranch='1' AND EXISTS (SELECT 1 FROM t_rm_vip_storedinfo_branch WHERE server_no=s.server_no and branch_no=@branch_no and flag='0'))");
                    sql.AppendLine("WHERE s.server_no IS NULL ");

                    List<string> pkg = _rep.Database.SqlQuery<string>(sql.ToString(),
                        new System.Data.SqlClient.SqlParameter("@server_nos", server),
                        new System.Data.SqlClient.SqlParameter("@branch_no", branch_no)
                    ).ToList();
                    if (pkg != null && pkg.Count > 0)
                    {
                        // err is appended to rather than replaced, so each failing store adds its
                        // own line. For example, S2 missing at 001 and 002 gives two lines.
                        err += $"门店{branch_no}下不存在计次方案{string.Join(",", pkg)}！{Environment.NewLine}";
                    }
                }
            }
            // Success is decided by err being empty. A caller must therefore pass err in empty, or
            // any earlier text fails the check.
            if (!string.IsNullOrEmpty(err))
            {
                return false;
            }

            return true;
        }

        public bool ValidateBeforeApprove(t_rm_vip_packageplan_master master, IList<t_rm_vip_packageplan_detail> details, ref string err, FocusHelper focus)
        {
            if (!ValidateMaster(master,ref err))
            {
                return false;
            }

            return true;
        }

        public bool ValidateBeforeDelete(string sheetNo, ref string err)
        {
            t_rm_vip_packageplan_master master = _rep.t_rm_vip_packageplan_master.Where(x => x.package_planno == sheetNo).FirstOrDefault();
            // A plan can be deleted only if it exists and its approve_flag is neither "1" nor "2".
            if (master == null || master.approve_flag == "1" || master.approve_flag == "2")
            {
                err = "单据已删除、已审核或已终止，删除失败！";
                return false;
            }
            return true;
        }

        public bool ValidateBeforeStop(t_rm_vip_packageplan_master master, IList<t_rm_vip_packageplan_detail> details, ref string err)
        {
            // Stopping a plan has no checks and always passes.
            return true;
        }

        #region 私有

        /// <summary>
        /// Each validator instance creates its own repository. The uniqueness check, the SQL query
        /// and the delete lookup all share it.
        /// </summary>
        private EvmetorRepository _rep = new EvmetorRepository();

        #endregion
        /// <summary>
        /// Messages collected in the builder would fail validation. Nothing is appended to it as
        /// written, so this returns true.
        /// </summary>
        public bool ValidateMaster(t_rm_vip_packageplan_master master, ref string msg)
        {
            StringBuilder sb = new StringBuilder();

            if (sb.Length > 0)
            {
                msg = sb.ToString();
                return false;
            }

            return true;
        }
        #endregion
    }
}
