using System;
using System.IO;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static partial class FileOper
    {
        /// <summary>
        /// 文件内容的Base64串；文件不存在时为空串
        /// </summary>
        public static string GetFileBase64String(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }
    }
}
