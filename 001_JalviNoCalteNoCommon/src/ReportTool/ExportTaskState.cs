namespace JalviNo.CalteNo.Common.ReportTool
{
    /// <summary>
    /// 导出任务状态（按数值比较：Finish 及以上表示文件已生成）
    /// </summary>
    public enum ExportTaskState
    {
        /// <summary>
        /// 生成中
        /// </summary>
        Executing = 0,

        /// <summary>
        /// 生成失败
        /// </summary>
        Faild = 1,

        /// <summary>
        /// 已生成
        /// </summary>
        Finish = 2,

        /// <summary>
        /// 已通知客户端下载
        /// </summary>
        Export = 3
    }
}
