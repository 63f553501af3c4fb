/*
 * Validates t_vip_gt_plan_master sheets on the CommunicationValidator base. New save, update save
 * and approve each run ValidateMaster first and return false with its message if it fails;
 * otherwise they return whatever the base check returns, which also writes into err.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Core;
using JalviNo.CalteNo.Domain.Vip.Contract;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.Repositories;
using JalviNo.CalteNo.ISHOP4.DAL;
using System.Collections.Generic;
using System.Text;

namespace JalviNo.CalteNo.Domain.Vip.Implement
{
	public class  ComPlanValidator : CommunicationValidator<t_vip_gt_plan_master, t_vip_gt_plan_detail>, IComRegValidator
	{
		public override bool ValidateBeforeNewSave(t_vip_gt_plan_master master, IList<t_vip_gt_plan_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref  err)) return false;

			// On new saves the base result is returned, as it is on update and
			// approve.
			return base.ValidateBeforeNewSave(master, details, ref  err, focus);
		}

		public override bool ValidateBeforeUpdateSave(t_vip_gt_plan_master master, IList<t_vip_gt_plan_detail> details, IList<t_vip_gt_plan_detail> addedDetails, IList<t_vip_gt_plan_detail> updatedDetails, IList<t_vip_gt_plan_detail> deletedDetails, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref  err)) return false;
			var r = base.ValidateBeforeUpdateSave(master, details, addedDetails, updatedDetails, deletedDetails, ref err, focus);
			return r;
		}

		public override bool ValidateBeforeApprove(t_vip_gt_plan_master master, IList<t_vip_gt_plan_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref  err)) return false;
			var r = base.ValidateBeforeApprove(master, details, ref  err, focus);
			return r;
		}

		/// <summary>
		/// Keeps the same collect-then-report pattern as the other validators: messages go into
		/// errSb, and a non-empty builder becomes msg with a false result.
		/// </summary>
		public override bool ValidateMaster(t_vip_gt_plan_master master, ref string msg)
		{
			var errSb = new StringBuilder();

			if (errSb.Length > 0)
			{
				msg = errSb.ToString();
				return false;
			}
			return true;
		}
		
	}
}
