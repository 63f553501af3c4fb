/*
 * Validates adjustment sheets, built from plusmaster headers and plusdetail lines, before save,
 * update, approve and delete. Each path runs the header check first, then a duplicate-item check
 * on the details. Update and approval then also run the base validator's checks, and only when the
 * local checks pass. Deletion looks up the sheet by number and blocks deletion when it is missing
 * or approved.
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
    /// 盘亏调整单的业务逻辑验证器
    /// </summary>
    public class PLValidator : BaseBusinessValidator<t_rm_vip_plusmaster,t_rm_vip_plusdetail>,IPLValidator
    {
        private ISysSettingService _sysSetSrv;
        /// <summary>
        /// The settings service is created on first access and reused afterwards by the same
        /// validator instance.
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

        #region IBusinessValidator<t_rm_vip_plusmaster,t_rm_vip_plusdetail> 成员

        /// <summary>
        /// New saves run only the local header and detail checks. The base validator's new-save
        /// logic is not invoked.
        /// </summary>
        public override bool ValidateBeforeNewSave(t_rm_vip_plusmaster master, IList<t_rm_vip_plusdetail> details, ref string err, FocusHelper focus)
        {
            if (!ValidateMaster(master, ref err))
            {
                return false;
            }
            if (!ValidateDetails(details, ref err))
            {
                return false;
            }
            return true;
        }

        public override bool ValidateBeforeUpdateSave(t_rm_vip_plusmaster master, IList<t_rm_vip_plusdetail> details, IList<t_rm_vip_plusdetail> addedDetails, IList<t_rm_vip_plusdetail> updatedDetails, IList<t_rm_vip_plusdetail> deletedDetails, ref string err, FocusHelper focus)
        {
            //验证单据头
            if (!ValidateMaster(master, ref err))
            {
                return false;
            }
            if (!ValidateDetails(details, ref err))
            {
                return false;
            }
            
            // The base checks run last, so a local failure returns before them. On success the
            // base result decides the outcome.
            var r = base.ValidateBeforeUpdateSave(master, details, addedDetails, updatedDetails, deletedDetails, ref err,focus);
            return r;
        }

        public override bool ValidateBeforeApprove(t_rm_vip_plusmaster master, IList<t_rm_vip_plusdetail> details, ref string err, FocusHelper focus)
        {
            //验证单据头
            if (!ValidateMaster(master, ref err))
            {
                return false;
            }
            if (!ValidateDetails(details, ref err))
            {
                return false;
            }
            // Approval uses the same order as update: header, then details, then the base approval
            // checks.
            var r = base.ValidateBeforeApprove(master, details, ref err, focus);
            return r;
        }

        /// <summary> 
        /// 验证单据头
        /// </summary>
        /// <param name="master"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool ValidateMaster(t_rm_vip_plusmaster master,ref string msg)
        {
            //验证已通过返回True,没通过返回False
            StringBuilder sb = new StringBuilder();
            // Nothing is appended to the builder, so this always returns true and leaves msg
            // unchanged.
            if (sb.Length > 0)
            {
                msg = sb.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证单据明细
        /// </summary>
        /// <param name="details"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ValidateDetails(IList<t_rm_vip_plusdetail> details,ref string msg)
        {
            // An empty or null detail list is accepted, so a sheet with no lines passes this
            // check.
            if (details == null || details.Count == 0)
            {
                return true;
            }
            foreach (var item in details)
            {
                // Each line counts how many lines share its item_no, which costs quadratic time in
                // the number of lines. For lines A, B, A the first A counts 2, and msg becomes the
                // duplicate message for A. msg is overwritten, and only the first duplicate found
                // is reported.
                if (details.Count(x => x.item_no == item.item_no) > 1)
                {
                    msg = string.Format("明细商品[{0}]重复",item.item_no);
                    return false;
                }
            }
            return true;
        }

        public override bool ValidateBeforeDelete(string sheetNo, ref string err)
        {
            //---取得单据数据---
            t_rm_vip_plusmaster master = _rep.t_rm_vip_plusmaster.Where(t => t.sheet_no == sheetNo).FirstOrDefault();
            if (master == null)
            {
                err = "该单据已删除！";
                return false;
            }
            // Only approve_flag "1" blocks deletion. Any other flag value, including "2", lets the
            // sheet be deleted.
            if (master.approve_flag == "1")
            {
                err = "该单据已审核，不可删除！";
                return false;
            }
            return true;
        }

        #endregion
    }
}
