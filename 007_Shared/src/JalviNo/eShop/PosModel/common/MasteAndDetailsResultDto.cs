/*
 * Pairs one master record with the list of its detail records in a single serializable, generic
 * object from the POS.
 */
using System;
using System.Collections.Generic;

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS提交的主表与明细
    /// </summary>
    [Serializable]
    public class MasteAndDetailsResultDto<TMaster, TDetail>
    {
        public TMaster master { get; set; }
        public List<TDetail> details { get; set; }
    }
}
