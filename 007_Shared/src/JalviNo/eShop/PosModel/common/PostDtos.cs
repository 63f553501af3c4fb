/*
 * Serializable, generic containers that let one POS request or answer carry several parts at once:
 * an object with a check string, a master with a DataTable or with a detail list, two objects with
 * or without a table, or a master, details and a table together. BaseResult takes the shared
 * BaseResult type into this namespace without adding members.
 */
using System;
using System.Data;

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS提交的对象与其校验串
    /// </summary>
    [Serializable]
    public class CheckdataAndModDto<T>
    {
        public T mod { get; set; }
        public string checkdata { get; set; }
    }

    /// <summary>
    /// POS提交的对象（主表）与明细表
    /// </summary>
    [Serializable]
    public class ModelAndDTDto<T>
    {
        public T mod { get; set; }
        public DataTable dataTable { get; set; }
    }

    /// <summary>
    /// 疗程校验提交的套餐编号与明细
    /// </summary>
    [Serializable]
    public class CertbagFlowValidatorDto
    {
        public System.Collections.Generic.List<string> certbags_ids { get; set; }
        public DataTable certDetail { get; set; }
    }

    /// <summary>
    /// POS提交的两个对象与一张表
    /// </summary>
    [Serializable]
    public class TwoModelAndDataTableDto<T1, T2>
    {
        /// <summary>
        /// T1 and T2 are independent, so the two objects may be of different types.
        /// </summary>
        public T1 modOne { get; set; }
        public T2 modTwo { get; set; }
        public DataTable dataTable { get; set; }
    }
}

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS提交的主表、明细与一张表（如付款）
    /// </summary>
    [Serializable]
    public class MasterDetailsDatatableResultDto<TMaster, TDetail>
    {
        /// <summary>
        /// Like MasteAndDetailsResultDto but with a table as well, whose property is named dt
        /// rather than dataTable.
        /// </summary>
        public TMaster master { get; set; }
        public System.Collections.Generic.List<TDetail> details { get; set; }
        public DataTable dt { get; set; }
    }
}

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS提交的两个对象
    /// </summary>
    [Serializable]
    public class TwoModelDto<T1, T2>
    {
        public T1 modOne { get; set; }
        public T2 modTwo { get; set; }
    }

    /// <summary>
    /// 返回给POS的单据表头与明细表
    /// </summary>
    [Serializable]
    public class MasterAndDTResultDto<T>
    {
        public T master { get; set; }
        public DataTable dataTable { get; set; }
    }

    /// <summary>
    /// POS提交的单据表头与明细列表
    /// </summary>
    [Serializable]
    public class MasterAndDetailsDto<TMaster, TDetail>
    {
        public TMaster master { get; set; }
        /// <summary>
        /// The list is named detailList here but details in MasteAndDetailsResultDto and
        /// MasterDetailsDatatableResultDto, so a client must use the name of the class it targets.
        /// </summary>
        public System.Collections.Generic.List<TDetail> detailList { get; set; }
    }

    /// <summary>
    /// 接口应答（同JalviNo.CalteNo.Common.Smg.BaseResult）
    /// </summary>
    public class BaseResult : JalviNo.CalteNo.Common.Smg.BaseResult
    {
    }
}
