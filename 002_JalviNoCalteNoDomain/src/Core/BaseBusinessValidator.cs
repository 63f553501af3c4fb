/*
 * Base class for validating a sheet that has a header and detail lines. Subclasses supply the
 * header check, while the save, update and approve checks here only require at least one detail
 * line. Stop delegates to ValidateMaster, and delete only needs a sheet number. On failure, each
 * check returns false and puts a message in the ref error string.
 */
using System.Collections.Generic;
using JalviNo.CalteNo.Infrastructure.Repositories;

namespace JalviNo.CalteNo.Domain.Core
{
    /// <summary>
    /// 单据业务验证基类：单据头由子类验证，保存和审核时明细不可为空
    /// </summary>
    public abstract class BaseBusinessValidator<TMaster, TDetail> : ISheet2Validator<TMaster, TDetail>
    {
        /// <summary>
        /// Shared with subclasses for database lookups, such as the member-card check.
        /// </summary>
        protected EvmetorRepository _rep = new EvmetorRepository();

        public abstract bool ValidateMaster(TMaster master, ref string msg);

        public virtual bool ValidateBeforeNewSave(TMaster master, IList<TDetail> details, ref string err, FocusHelper focus)
        {
            return ValidateDetailsNotEmpty(details, ref err);
        }

        public virtual bool ValidateBeforeUpdateSave(TMaster master, IList<TDetail> details, IList<TDetail> addedDetails,
            IList<TDetail> updatedDetails, IList<TDetail> deletedDetails, ref string err, FocusHelper focus)
        {
            return ValidateDetailsNotEmpty(details, ref err);
        }

        public virtual bool ValidateBeforeApprove(TMaster master, IList<TDetail> details, ref string err, FocusHelper focus)
        {
            return ValidateDetailsNotEmpty(details, ref err);
        }

        public virtual bool ValidateBeforeDelete(string sheetNo, ref string err)
        {
            // A sheet number of only whitespace is rejected the same way as null or empty.
            if (string.IsNullOrWhiteSpace(sheetNo))
            {
                err = "单据号为空！";
                return false;
            }
            return true;
        }

        public virtual bool ValidateBeforeStop(TMaster master, IList<TDetail> details, ref string err)
        {
            return ValidateMaster(master, ref err);
        }

        private bool ValidateDetailsNotEmpty(IList<TDetail> details, ref string err)
        {
            // A null list is rejected the same way as an empty one.
            if (details == null || details.Count == 0)
            {
                err = "单据明细不能为空！";
                return false;
            }
            return true;
        }
    }
}
