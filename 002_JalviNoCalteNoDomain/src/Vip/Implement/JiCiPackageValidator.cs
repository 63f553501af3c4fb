/*
 * Validates package sheets (t_rm_vip_packageinfo with its details) through ISheet2Validator. A new
 * save needs a package_no not yet in the repository and server numbers that every listed branch
 * can use. An update save repeats the server check but not the duplicate check, and approval runs
 * only ValidateMaster. Delete is refused for a package that is missing or approved, and stop
 * always passes.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Common.BaseCodeDict;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Core;
using JalviNo.CalteNo.Domain.Vip.Contract;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.Repositories;
using JalviNo.CalteNo.ISHOP4.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JalviNo.CalteNo.Domain.Vip.Implement
{
	public class JiCiPackageValidator : ISheet2Validator<t_rm_vip_packageinfo, t_rm_vip_packageinfo_detail>, ICFValidator
	{
		private EvmetorRepository _rep = new EvmetorRepository();

		public bool ValidateBeforeNewSave(t_rm_vip_packageinfo master,
			IList<t_rm_vip_packageinfo_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref err)) return false;

			// The duplicate test reads the database directly, so it sees packages saved by others
			// but not the one being built.
			if (_rep.t_rm_vip_packageinfo.Any(u => u.package_no == master.package_no))
			{
				err = "此套餐编码已存在，请重新输入！";
				return false;
			}

			if (!ValidateServerNo(master, details, ref err))
			{
				return false;
			}
			return true;
		}

		public bool ValidateBeforeUpdateSave(t_rm_vip_packageinfo master, IList<t_rm_vip_packageinfo_detail> details,
			IList<t_rm_vip_packageinfo_detail> addedDetails, IList<t_rm_vip_packageinfo_detail> updatedDetails,
			IList<t_rm_vip_packageinfo_detail> deletedDetails, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref err)) return false;
            if (!ValidateServerNo(master, details, ref err))
            {
                return false;
            }
            return true;
		}

		public bool ValidateBeforeApprove(t_rm_vip_packageinfo master,
			IList<t_rm_vip_packageinfo_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref err)) return false;
			return true;
		}

		public bool ValidateBeforeDelete(string sheetNo, ref string err)
		{
			// sheetNo is matched against package_no, so for this sheet type the package code acts
			// as the sheet number.
			var master = _rep.t_rm_vip_packageinfo.Where(x => x.package_no == sheetNo).FirstOrDefault();
			if (master == null || master.approve_flag == "1") {
				err = "单据已删除或已审核，删除失败！";
				return false;
			}
			return true;
		}

		public bool ValidateBeforeStop(t_rm_vip_packageinfo master, IList<t_rm_vip_packageinfo_detail> details, ref string err)
		{
			return true;
		}

		public bool ValidateMaster(t_rm_vip_packageinfo master, ref string msg)
		{
			StringBuilder errSb = new StringBuilder();
			if (errSb.Length > 0)
			{
				msg = errSb.ToString();
				return false;
			}
			return true;
		}

        /// <summary>
        /// Every server_no in the details must be available in every branch in master.branch_no,
        /// and a blank branch_no fails at once.
        /// </summary>
        public bool ValidateServerNo(t_rm_vip_packageinfo master, IList<t_rm_vip_packageinfo_detail> details, ref string err)
        {
            if (string.IsNullOrEmpty(master.branch_no))
            {
                err = "门店不可为空！";
                return false;
            }
            // branch_no holds branch codes separated by semicolons, and the entry "ALL" (in any
            // case) is skipped, so it adds no branch-specific check.
            var branchs = master.branch_no.Split(';');
            // The detail server numbers are joined with a comma after each one; for example S1 and
            // S2 become "S1,S2,", which dbo.split breaks up on the server.
            var servers = string.Concat(details.Select(d => d.server_no + ","));
            List<string> serverNos;
            foreach (var item in branchs) {
				if ("ALL".Equals(item, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				StringBuilder sb = new StringBuilder();
				// The left join keeps a stored-info row only if the server is unrestricted
				// (limit_sendbranch '0') or restricted with a flag '0' entry for this branch. Any
				// split value left without a match is a server number this branch cannot use.
				sb.AppendLine("SELECT b.col AS server_no FROM dbo.split(@server_nos,',') b ");
				sb.AppendLine("LEFT JOIN dbo.t_rm_vip_storedinfo s ON s.server_no=b.col ");				
                sb.AppendLine("     AND (s.limit_sendbranch='0' OR s.limit_sendbranch='1' AND EXISTS (SELECT 1 FROM t_rm_vip_storedinfo_branch WHERE server_no=s.server_no and branch_no=@branch_no and flag='0'))");
                sb.AppendLine("WHERE s.server_no IS NULL ");
                // For example, with branch_no "ALL;001", "ALL" is skipped and only branch 001 is
                // queried; if S2 is not usable there, the result is ["S2"].
                serverNos = _rep.Database.SqlQuery<string>(sb.ToString(), new System.Data.SqlClient.SqlParameter("@server_nos", servers), new System.Data.SqlClient.SqlParameter("@branch_no", item)).ToList();
                if (serverNos != null && serverNos.Count>0)
                {
                    // Messages add to err instead of replacing it, so problems in several branches
                    // are all listed, one line per branch.
                    err += string.Format("门店{0}下不存在计次方案{1}！{2}", item, string.Join(",", serverNos), Environment.NewLine);
                }
			}
            // The result rests on err rather than on a local flag, because a message appended in
            // any branch iteration must fail the whole check.
            if(!string.IsNullOrEmpty(err))
            {
                return false;
            }

            return true;
        }

    }
}
