/*
 * Bundles a list of objects the POS submits with one accompanying DataTable, such as payments, in
 * one serializable object.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS提交的对象列表与一张表（如付款）
    /// </summary>
    [Serializable]
    public class ListAndDTDto<T>
    {
        public List<T> modelList { get; set; }
        public DataTable dataTable { get; set; }
    }
}
