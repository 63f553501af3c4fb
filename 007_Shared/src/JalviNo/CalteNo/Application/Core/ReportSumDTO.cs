using System;

namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 报表汇总快照：合计行、记录数和生成时间（分页查询只取生成时间以前的数据，使各页与合计一致）
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public class ReportSumDTO<T>
    {
        /// <summary>
        /// 合计行
        /// </summary>
        public T row { get; set; }

        /// <summary>
        /// 报表记录数
        /// </summary>
        public int? total { get; set; }

        /// <summary>
        /// 汇总生成时间
        /// </summary>
        public DateTime? time { get; set; }
    }
}
