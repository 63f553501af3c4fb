/*
 * Defines the checks run before a sheet is created, updated, approved, deleted or stopped. Each
 * check returns false and fills a ref message on failure.
 */
using System.Collections.Generic;

namespace JalviNo.CalteNo.Domain.Core
{
    /// <summary>
    /// 单据（单据头+明细）的业务验证接口
    /// </summary>
    public interface ISheet2Validator<TMaster, TDetail>
    {
        bool ValidateBeforeNewSave(TMaster master, IList<TDetail> details, ref string err, FocusHelper focus);

        /// <summary>
        /// Receives the full detail list plus the added, updated and deleted subsets.
        /// </summary>
        bool ValidateBeforeUpdateSave(TMaster master, IList<TDetail> details, IList<TDetail> addedDetails,
            IList<TDetail> updatedDetails, IList<TDetail> deletedDetails, ref string err, FocusHelper focus);

        bool ValidateBeforeApprove(TMaster master, IList<TDetail> details, ref string err, FocusHelper focus);

        bool ValidateBeforeDelete(string sheetNo, ref string err);

        bool ValidateBeforeStop(TMaster master, IList<TDetail> details, ref string err);

        bool ValidateMaster(TMaster master, ref string msg);
    }
}
