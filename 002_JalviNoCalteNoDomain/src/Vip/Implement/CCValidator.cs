/*
 * Validates t_rm_tend_vip_conver_master sheets before a new save, an update save and approval.
 * Each of the three hooks first runs ValidateMaster, and a failure there stops the hook at once.
 * ValidateMaster runs the card check and the salesperson check and gathers every failure message
 * into one text, which it hands back through the ref string. Update and approve then pass to
 * BaseSheetValidator for its own checks, while a new save returns true as soon as the master
 * passes.
 */
using Newtonsoft.Json;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Common.BaseCodeDict;
using JalviNo.CalteNo.Core;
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
	public class CCValidator : BaseSheetValidator<t_rm_tend_vip_conver_master, t_rm_tend_vip_conver_detail>, ICFValidator
	{
		private ISysSettingService _sysSetSrv;
		/// <summary>
		/// The service is created on the first read and then reused for the life of this validator
		/// instance.
		/// </summary>
		protected ISysSettingService SysSettingSrv
		{
			get
			{
				if (_sysSetSrv == null)
				{
					_sysSetSrv = new SysSettingService();
				}
				return _sysSetSrv;
			}
		}
		private EvmetorRepository _rep = new EvmetorRepository();

		public override bool ValidateBeforeNewSave(t_rm_tend_vip_conver_master master,
			IList<t_rm_tend_vip_conver_detail> details, ref string err, FocusHelper focus)
		{
			// Only the master checks run on a new save; the base validator is not called here,
			// unlike in the update and approve hooks.
			if (!ValidateMaster(master, ref err)) return false;

			return true;
		}

		public override bool ValidateBeforeUpdateSave(t_rm_tend_vip_conver_master master, IList<t_rm_tend_vip_conver_detail> details,
			IList<t_rm_tend_vip_conver_detail> addedDetails, IList<t_rm_tend_vip_conver_detail> updatedDetails,
			IList<t_rm_tend_vip_conver_detail> deletedDetails, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref err)) return false;
			var r = base.ValidateBeforeUpdateSave(master, details, addedDetails, updatedDetails, deletedDetails, ref err, focus);
			return r;
		}

		public override bool ValidateBeforeApprove(t_rm_tend_vip_conver_master master,
			IList<t_rm_tend_vip_conver_detail> details, ref string err, FocusHelper focus)
		{
			if (!ValidateMaster(master, ref err)) return false;
			var r = base.ValidateBeforeApprove(master, details, ref err, focus);
			return r;
		}

		public override bool ValidateMaster(t_rm_tend_vip_conver_master master, ref string msg)
		{
			// Failures are collected rather than returned early, so a bad card and a bad
			// salesperson are both reported in one message, each on its own line.
			StringBuilder errSb = new StringBuilder();
			#region //基本验证
			// The same err variable is shared by both checks; only a failed check writes to it,
			// and it is appended right after that check.
			string err = "";

			//VIP卡号
			if (!checkVipCard(master.card_id, master.oper_id, master.branch_no, ref err))
				errSb.AppendLine(err);

			if (!checkSaleman(master.sale_man_id, ref err))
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
		/// A salesperson passes only if the id is non-blank, the record exists and sale_status is
		/// not "1", which the message reports as disabled.
		/// </summary>
		private bool checkSaleman(string sale_id, ref string err)
		{
			if (string.IsNullOrWhiteSpace(sale_id))
			{
				err = "营业员为空!";
				return false;
			}
			SaleManService saleSrv = new SaleManService();
			t_rm_saleman saleMan = saleSrv.QuerySaleManById(sale_id);
			if (saleMan == null)
			{
				// The id is trimmed only for display; the lookup above uses it as passed in.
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

		private bool checkVipBalance(string card_id, string card_no, decimal? sheet_amt, ref string err)
		{
			var infos = (from v in _rep.t_rm_vip_info join t in _rep.t_rm_vip_type on v.card_type equals t.type_id
						where v.card_id == card_id && v.card_no == card_no
						select new {t.saving_flag,v.residual_amt}).ToList();

			if (infos == null || infos.Count != 1)
			{
				err = string.Format("会员卡[{0}]不存在!", card_no);
				return false;
			}
			if (string.IsNullOrEmpty(infos[0].saving_flag) || !infos[0].saving_flag.Trim().Equals("1"))
			{
				err = string.Format("此会员卡[{0}]不储值，请检查会员的会员等级是否启用储值功能!", card_no);
				return false;
			}
			decimal residual_amt = AmtDeEncrypt.Decrypt(infos[0].residual_amt);

			if (residual_amt < sheet_amt)
			{
				err = string.Format("会员卡[{0}]余额[{1}]小于充值金额[{2}],余额不足!", card_no, residual_amt.ToString(), sheet_amt);
				return false;
			}
			return true;
		}
	}
}
