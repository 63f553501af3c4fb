using System;

namespace JalviNo.CalteNo.Common.ReportTool
{
    /// <summary>
    /// 导出任务信息
    /// </summary>
    public class ExportResultInfo
    {
        /// <summary>
        /// 模块名
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 任务状态（ExportTaskState）
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 请求时间（Ticks）
        /// </summary>
        public long RequestTime { get; set; } = DateTime.Now.Ticks;

        /// <summary>
        /// 文件生成时间（Ticks）
        /// </summary>
        public long FileCreatedTime { get; set; }

        /// <summary>
        /// 文件在服务器上的路径
        /// </summary>
        public string FileServerPath { get; set; }

        /// <summary>
        /// 返回给客户端下载的文件名
        /// </summary>
        public string FileOutPutPath { get { return FileName; } }
    }
}
