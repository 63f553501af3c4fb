namespace JalviNo.CalteNo.Common.Cache
{
    /// <summary>
    /// tmp目录下生成的导出文件信息
    /// </summary>
    public class ExportFileInfo
    {
    }
}
