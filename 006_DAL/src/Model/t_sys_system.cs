using System;

namespace Model
{
    /// <summary>
    /// t_sys_system:实体类(系统参数表，一个参数一行)
    /// </summary>
    [Serializable]
    public class t_sys_system
    {
        /// <summary>
        /// 参数ID
        /// </summary>
        public string sys_var_id { get; set; }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string sys_var_name { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public string sys_var_value { get; set; }

        /// <summary>
        /// 是否可修改
        /// </summary>
        public string is_changed { get; set; }

        /// <summary>
        /// 参数说明
        /// </summary>
        public string sys_var_desc { get; set; }

        /// <summary>
        /// 版本标记
        /// </summary>
        public string sys_ver_flag { get; set; }

        /// <summary>
        /// 是否已初始化
        /// </summary>
        public string sys_inited { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
    }
}
