/*
 * Validates t_vip_ta_flow_master sheets on the CommunicationValidator base. New save, update save
 * and approve each run ValidateMaster before the base check, so an invalid master means the base
 * is never called. ValidateMaster has a single rule, the salesperson check on sale_id, and its
 * message comes back through the ref string.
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
using System.Text;

namespace JalviNo.CalteNo.Domain.Vip.Implement
{
	public class  ComRegValidator : CommunicationValidator<t_vip_ta_flow_master, t_vip_ta_flow_detail>, IComRegValidator
	{
		public override bool ValidateBeforeNewSave(t_vip_ta_flow_master master, IList<t_vip_ta_flow_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref  err)) return false;

			// Once the master is valid, the base result decides whether a new save
			// returns true.
			return base.ValidateBeforeNewSave(master, details, ref  err, focus);
		}

		public override bool ValidateBeforeUpdateSave(t_vip_ta_flow_master master, IList<t_vip_ta_flow_detail> details, IList<t_vip_ta_flow_detail> addedDetails, IList<t_vip_ta_flow_detail> updatedDetails, IList<t_vip_ta_flow_detail> deletedDetails, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref  err)) return false;
			var r = base.ValidateBeforeUpdateSave(master, details, addedDetails, updatedDetails, deletedDetails, ref err, focus);
			return r;
		}

		public override bool ValidateBeforeApprove(t_vip_ta_flow_master master, IList<t_vip_ta_flow_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref  err)) return false;
			var r = base.ValidateBeforeApprove(master, details, ref  err, focus);
			return r;
		}

		public override bool ValidateMaster(t_vip_ta_flow_master master, ref string msg)
		{
			// Messages are gathered in a builder so that more checks can append here and still be
			// reported together.
			var errSb = new StringBuilder();

			#region //基本验证

			var err = "";

			if (!checkSaleman(master.sale_id, ref err))
				errSb.AppendLine(err);

			#endregion

			if (errSb.Length > 0)
			{
				msg = errSb.ToString();
				return false;
			}
			return true;
		}
		/// <summary>
		/// This applies the same rule as the salesperson check in CCValidator: a blank id, an
		/// unknown id or a record with sale_status "1" fails. The error text is set only on
		/// failure.
		/// </summary>
		private bool checkSaleman(string sale_id, ref string err)
		{
			if (string.IsNullOrWhiteSpace(sale_id))
			{
				err = "营业员为空!";
				return false;
			}
			SaleManService saleSrv = new SaleManService();
			// A record that QuerySaleManById does not find is treated as a missing salesperson.
			t_rm_saleman saleMan = saleSrv.QuerySaleManById(sale_id);
			if (saleMan == null)
			{
				err = string.Format("营业员[{0}]不存在!", sale_id.Trim());
				return false;
			}
			if (saleMan.sale_status == "1")
			{
				err = string.Format("营业员【{0}】已禁用，禁止发生任何业务！", saleMan.sale_id);
				return false;
			}


			return true;
		}


	}
}
