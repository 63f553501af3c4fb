/*
 * Reads registry data from a single full-path string. OpenKey splits the path into a root hive and
 * a subkey path and opens it read-only. The two public methods then turn a missing key into an
 * empty list or into the caller's default instead of an error. Each opened key is disposed by a
 * using block after one read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace WxMessageSend.Comm
{
    /// <summary>
    /// 注册表读取（路径以根键名开头，如 HKEY_LOCAL_MACHINE\SOFTWARE\...）
    /// </summary>
    public static class SIRegHelper
    {
        /// <summary>
        /// 取指定键下的全部子键名；键不存在时返回空列表
        /// </summary>
        public static List<string> GetRegistrySubKeyNames(string keyPath)
        {
            List<string> names = new List<string>();
            // A null key, from an absent path or empty input, skips enumeration, so the list stays
            // empty; using accepts null.
            using (RegistryKey key = OpenKey(keyPath))
            {
                if (key != null)
                {
                    names.AddRange(key.GetSubKeyNames());
                }
            }
            return names;
        }

        /// <summary>
        /// 取指定键的值；键或值不存在时返回默认值
        /// </summary>
        public static string GetRegistryKey(string keyPath, string valueName, string defaultValue)
        {
            using (RegistryKey key = OpenKey(keyPath))
            {
                if (key == null)
                {
                    return defaultValue;
                }
                object value = key.GetValue(valueName);
                // The value comes back through ToString, so non-string registry types return their
                // text form. A missing value name gives the default.
                return value == null ? defaultValue : value.ToString();
            }
        }

        /// <summary>
        /// 按完整路径只读打开注册表键
        /// </summary>
        private static RegistryKey OpenKey(string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath))
            {
                return null;
            }
            // Trailing backslashes are dropped so the split below works. For example,
            // "HKLM\SOFTWARE\Demo\" becomes root "HKLM" and subPath "SOFTWARE\Demo".
            string path = keyPath.Trim().TrimEnd('\\');
            int pos = path.IndexOf('\\');
            string rootName = pos < 0 ? path : path.Substring(0, pos);
            string subPath = pos < 0 ? string.Empty : path.Substring(pos + 1);

            RegistryKey root;
            // Root names match case-insensitively. Each hive accepts its full name and, except
            // HKEY_CURRENT_CONFIG, a short alias.
            switch (rootName.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    root = Registry.LocalMachine;
                    break;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    root = Registry.CurrentUser;
                    break;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    root = Registry.ClassesRoot;
                    break;
                case "HKEY_USERS":
                case "HKU":
                    root = Registry.Users;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    root = Registry.CurrentConfig;
                    break;
                default:
                    // 没有根键名时按 HKEY_LOCAL_MACHINE 下的相对路径处理
                    root = Registry.LocalMachine;
                    // The whole path, first segment included, becomes the subkey; for example
                    // "SOFTWARE\Demo" opens HKEY_LOCAL_MACHINE\SOFTWARE\Demo.
                    subPath = path;
                    break;
            }
            // false opens the key read-only. OpenSubKey yields null when the subkey does not
            // exist, and both callers rely on that null.
            return root.OpenSubKey(subPath, false);
        }
    }
}
