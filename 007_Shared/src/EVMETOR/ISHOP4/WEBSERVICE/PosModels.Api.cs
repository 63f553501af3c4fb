/*
 * Two models: a branch-defined till function key record made of plain strings, and a serializable
 * batch sheet that extends t_rm_vip_stored with a DataTable of item rows.
 */
using System;
using System.Data;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 门店自定义的POS功能键
    /// </summary>
    public class t_rm_function_diy
    {
        public string flow_id { get; set; }
        public string func_id { get; set; }
        public string func_name { get; set; }
        public string pos_key { get; set; }
        public string flag { get; set; }
        public string memo { get; set; }
        public string type { get; set; }
        public string branch_no { get; set; }
    }

    /// <summary>
    /// 批量保存的计次办卡单：办卡单及其项目明细
    /// </summary>
    [Serializable]
    public class t_rm_vip_stored_ext : t_rm_vip_stored
    {
        /// <summary>
        /// Null until set; this class does not fix the DataTable's columns.
        /// </summary>
        public DataTable dtItems { get; set; }
    }
}
