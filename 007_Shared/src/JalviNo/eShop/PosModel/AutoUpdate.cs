/*
 * Describes a POS update as a version number and its list of files.
 */
using System.Collections.Generic;

namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// POS自动升级的配置：版本与文件清单
    /// </summary>
    public class AutoUpdate
    {
        public int Version { get; set; }

        public List<UpdateFile> FileLists { get; set; }
    }

    /// <summary>
    /// 升级文件：名称、服务器上的路径、大小与版本（MD5）；名称、大小、版本相同即为同一文件
    /// </summary>
    [System.Serializable]
    public class UpdateFile
    {
        public string Name { get; set; }

        public string ServerName { get; set; }

        public int Size { get; set; }

        public string LastVer { get; set; }

        /// <summary>
        /// Two files are equal when Name, Size and LastVer all match; ServerName is ignored, so the
        /// same file served from another path counts as unchanged.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as UpdateFile;
            return other != null && other.Name == Name && other.Size == Size && other.LastVer == LastVer;
        }

        public override int GetHashCode()
        {
            // Uses Name and Size only, which agrees with Equals since equal files share both; a
            // null Name is hashed as empty.
            return (Name ?? string.Empty).GetHashCode() ^ Size;
        }
    }
}
