/*
 * Packs a list of files into one zip archive, and deletes a list of files while skipping those
 * already gone.
 */
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace JalviNo.CalteNo.Common
{
    public static partial class FileOper
    {
        /// <summary>
        /// 把文件压缩为一个zip（文件放在zip的根目录）
        /// </summary>
        public static void Compress(List<string> files, string zipPath)
        {
            // Entry names are encoded as UTF-8 so that non-ASCII file names survive.
            using (var zip = new ZipFile(System.Text.Encoding.UTF8))
            {
                foreach (string file in files)
                {
                    // The empty directory argument drops each file's folder path, so every entry
                    // sits at the archive root.
                    zip.AddFile(file, string.Empty);
                }
                zip.Save(zipPath);
            }
        }

        /// <summary>
        /// 删除文件（不存在的略过）
        /// </summary>
        public static void DeleteFiles(List<string> files)
        {
            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
    }
}
