/*
 * Packs a list of files into one zip archive with SharpZipLib at compression level 6,
 * password-protected when a password is given. Failure is reported through the bool result and the
 * log instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 压缩文件：把若干文件压进一个zip（password不为空时加密）
    /// </summary>
    public static class ZipClass
    {
        /// <summary>
        /// 把文件压成zipFile（文件只取名称，不带目录）；有文件不存在或写入失败时返回false
        /// </summary>
        public static bool ZipFiles(List<string> files, string zipFile, string password)
        {
            try
            {
                using (var zip = new ZipOutputStream(File.Create(zipFile)))
                {
                    zip.SetLevel(6);
                    if (!string.IsNullOrEmpty(password))
                    {
                        zip.Password = password;
                    }
                    foreach (string file in files)
                    {
                        // Only the file name is kept, so files from different folders that share a
                        // name each become an entry with that same name. The entry time is the
                        // file's last write time.
                        var entry = new ZipEntry(Path.GetFileName(file)) { DateTime = File.GetLastWriteTime(file) };
                        zip.PutNextEntry(entry);
                        using (FileStream fs = File.OpenRead(file))
                        {
                            fs.CopyTo(zip);
                        }
                        zip.CloseEntry();
                    }
                    zip.Finish();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing input file, ends the whole operation here and
                // returns false.
                Logger.Error("压缩文件失败：" + ex.Message);
                return false;
            }
        }
    }
}
