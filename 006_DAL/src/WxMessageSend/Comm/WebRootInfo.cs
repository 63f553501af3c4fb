/*
 * Finds local deployment details. GetWebRoot turns the binding of a matching IIS site into an http
 * root URL. GetPathAseShop reads a database name from the Windows uninstall registry entries whose
 * names contain a configured product id. GetWebRoot relies on infoiisr, which walks the IIS
 * metabase through the ADSI provider. GetPathAseShop relies on SIRegHelper for registry reads and
 * on the RegPath and ProductID app settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;

namespace WxMessageSend.Comm
{
    public class WebRootInfo
    {

        public string GetWebRoot()
        {
            string url = infoiisr();
            if (!string.IsNullOrEmpty(url))
            {
                var webRoot = "http://" + url + "/";
                return webRoot;
            }
            return "";

        }

        void logger(string content)
        {
            FileStream fs = new FileStream(@"c://test.txt", FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);

            sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + content);
            sw.Flush();

            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// 读取数据库名称
        /// </summary>
        /// <returns></returns>
        public static string GetPathAseShop()
        {
            //获取注册表Key
            var strKeyPath = ConfigurationManager.AppSettings["RegPath"];
            // ProductID is matched as a substring of uninstall subkey names, so one id can select
            // several installed entries.
            var guid = ConfigurationManager.AppSettings["ProductID"];

            //根据注册表Key 获得所有存储的guid
            var strKeys = SIRegHelper.GetRegistrySubKeyNames(strKeyPath);

            //根据guid到注册表中取出DB连接地址
            //判断当前系统是否是64位
            var filePath = Environment.Is64BitOperatingSystem ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            // On a 64-bit OS, uninstall entries written by 32-bit installers are redirected under
            // Wow6432Node, so that branch is searched instead of the native one.
            var installKeys = SIRegHelper.GetRegistrySubKeyNames(filePath);

            string connection = "";
            var needKeys = new List<string>();
            if (installKeys.Any())
            {
                // Keeps only subkey names that contain the product id. With no match, needKeys
                // stays empty and the method returns an empty string.
                needKeys.AddRange(installKeys.Where(e => e.IndexOf(guid) != -1)
                    .ToList());
            }

            if (needKeys.Any())
            {
                strKeys = needKeys;

                //读注册表中的连接字符串
                foreach (var item in strKeys)
                {
                    strKeyPath = string.Format("{0}\\{1}", filePath, item);

                    //连接字符串
                    connection = SIRegHelper.GetRegistryKey(strKeyPath, "DBName", "");

                    // The first matching subkey with a non-empty DBName wins, and later matches
                    // are not read.
                    if (!string.IsNullOrEmpty(connection))
                    {
                        break;
                    }
                }
            }
            return connection;
        }

        #region 辅助方法

        private static int GetIISVersion()
        {
            Microsoft.Win32.RegistryKey rk =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\W3SVC\Parameters");

            int majiorVersion = (int)rk.GetValue("MajorVersion");
            return majiorVersion;
        }

        /// <summary>
        /// Looks for IIS sites whose ServerComment is "evmetor", ignoring case.
        /// </summary>
        private string infoiisr()
        {
            // Each child of W3SVC is a site or another metabase object; only IIsWebServer entries
            // are examined further.
            DirectoryEntry w3sveEntry = new DirectoryEntry("IIS://localhost/W3SVC");
            System.Collections.IEnumerator ie = w3sveEntry.Children.GetEnumerator();

            var url = "";
            while (ie.MoveNext())
            {
                DirectoryEntry element = (DirectoryEntry)ie.Current;

                PropertyCollection pc = element.Properties;
                System.Collections.IDictionaryEnumerator ide = pc.GetEnumerator();

                if (element.SchemaClassName == "IIsWebServer")
                {
                    //服务器名              
                    PropertyValueCollection serverBindings = pc["ServerBindings"];
                    if (pc["ServerComment"][0].ToString().ToLower() == "evmetor")
                    {
                        //绑定证书后，访问端口443，建议优化程序把服务器证书导入到本机。
                        //经测试，赋值顺序为 ""+port（其实port是空的）+":ip"
                        foreach (object item in serverBindings)
                        {
                            // Once a binding has produced a url, the loop breaks. Because url
                            // persists across sites, later matching sites also stop at once, so
                            // the first usable binding of the first matching site is returned.
                            if (!string.IsNullOrEmpty(url))
                            {
                                break;
                            }
                            // A ServerBindings entry is split on colons into ip, port and host.
                            // Host is preferred over ip, and the port is always appended. Example:
                            // ":8080:site" gives "site:8080". An entry with only an ip part gives
                            // ip plus port. "::" leaves url empty, so the next binding is tried.
                            var values = item.ToString().Split(':');
                            if (!string.IsNullOrEmpty(values[2].ToString()))
                            {
                                url = values[2].ToString() + ":" + values[1].ToString();
                            }
                            else if (!string.IsNullOrEmpty(values[0].ToString()))
                            {
                                url = values[0].ToString() + ":" + values[1].ToString();
                            }
                            else
                            {
                                url = "";
                            }
                        }
                    }
                }
            }


            // Returns an empty string when there is no matching site or none of its bindings has a
            // host or ip.
            return url;
        }

        /// <summary>
        /// 获取本地外网IP
        /// </summary>
        /// <returns>本地外网IP</returns>
        private string GetClientInternetIP()
        {
            string result;
            using (WebClient webClient = new WebClient())
            {
                var resultStr = webClient.DownloadString(@"https://2020.ipchaxun.com/");
                var data = resultStr.Split(',');
                if (data.Length > 2)
                {
                    var ip = data[1];
                    var resultgg = ip.Split(':')[1].ToString();
                    result = resultgg.Trim('"');
                }
                else
                {
                    result = "";
                }
            }

            return result;
        }
        #endregion
    }
}
