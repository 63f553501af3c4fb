using System.Collections.Generic;
using JalviNo.CalteNo.Common.Cache;

namespace JalviNo.CalteNo.Common.ReportTool
{
    /// <summary>
    /// 报表文件处理.
    /// 提供一个接口在命令执行完成之后供SaveAsLinkAction调用，将tmp目录下的文件生成链接。可读取同时删除.
    /// </summary>
    public interface IReportFileRepository
    {
        /// <summary>
        /// 获取tmp文件夹下指定后缀、指定UserID生成的文件信息。
        /// </summary>
        /// <returns></returns>
        IEnumerable<ExportFileInfo> GetExportInfo(string UserID);

        /// <summary>
        /// 读取文件
        /// </summary>
        string GetFile(string fileName);

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName"></param>
        void DeleteFile(string fileName);
    }
}
