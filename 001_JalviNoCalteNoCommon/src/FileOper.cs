using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileOper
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

        /// <summary>
        /// 文件内容的MD5值（32位小写十六进制）
        /// </summary>
        public static string GetFileMD5(string path)
        {
            using (var md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(path))
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(fs))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
