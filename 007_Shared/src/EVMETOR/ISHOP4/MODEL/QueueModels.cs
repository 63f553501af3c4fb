/*
 * Three serializable record types for the queue-calling feature: a queue number with its state and
 * times, a service desk of a store, and a per-store setting kept as an id and value pair. state is
 * a string, so its codes 0 to 3 are compared as text. oper_date and call_date are nullable, so
 * either can be empty, and flow_id is a long.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 排队叫号：一个排队号（state 0等候 1叫号 2完成 3过号）
    /// </summary>
    [Serializable]
    public class t_qu_queue
    {
        public long flow_id { get; set; }
        public string queue_no { get; set; }
        public string sheet_no { get; set; }
        public string branch_no { get; set; }
        public string server_no { get; set; }
        public string state { get; set; }
        public DateTime? oper_date { get; set; }
        public DateTime? call_date { get; set; }
    }

    /// <summary>
    /// 排队叫号：门店的服务台（服务号、名称、号码前缀）
    /// </summary>
    [Serializable]
    public class t_qu_info
    {
        public string branch_no { get; set; }
        public string server_no { get; set; }
        public string server_name { get; set; }
        public string queue_prefix { get; set; }
    }

    /// <summary>
    /// 排队叫号：门店的叫号参数
    /// </summary>
    [Serializable]
    public class t_sys_branch_queue
    {
        public string branch_no { get; set; }
        public string sys_var_id { get; set; }
        public string sys_var_value { get; set; }
    }
}
