/*
 * Gives the site's virtual root path and builds logo image paths from a page name and the
 * TradeVersions setting, which LogoImgPath reads through PubClass and, when empty, fills from a
 * registry value it stores back.
 */
using System;
using System.Web;

/// <summary>
/// 整理于 2013-01-07
/// </summary>
public class Settings
{
    /// <summary>
    /// 站点路径(不包括域名等信息)
    /// <para>如：站点部署在虚拟目录 /test 下，则路径是 /test</para>
    /// </summary>
    /// <returns></returns>
    public static string Path
    {
        // AppDomainAppVirtualPath is "/" for a root site, so trimming gives "" and Path +
        // "/Login.aspx" stays "/Login.aspx"; under /test it gives "/test".
        get
        {
            string path = HttpRuntime.AppDomainAppVirtualPath;
            path = path.TrimEnd('/');
            return path;
        }
    }

    /// <summary>
    /// An unknown page name leaves the image name empty, so only the folder is returned with its
    /// trailing slash trimmed, e.g. "Images/MYYP" for version "2".
    /// </summary>
    public static string LogoImgPath(string pageName)
    {
        string defaultImgName = "";
        string rootPath = "";
        switch (pageName)
        {
            case "Login_left":
                defaultImgName = "Lgn_Picture1.jpg";
                break;
            case "Login_right":
                defaultImgName = "Lgn_Logo.png";
                break;
            case "MainIndex":
                rootPath = "../";
                defaultImgName = "main_title_logo.png";
                break;
            default:
                break;
        }
        string imgPath = rootPath + "Images/";

        string tradeVersions = PubClass.GetSystemValue("TradeVersions").Trim();
        if (string.IsNullOrEmpty(tradeVersions))
        {
            // A registry error is swallowed and "1" is kept; the value is only used if writing it
            // back succeeds, otherwise the default folder applies.
            string tempVer = "1";
            try
            {
                Microsoft.Win32.RegistryKey mk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\ControlSet001\Control\Session Manager\Environment");
                tempVer = mk.GetValue("SisseShop4TradeVersions", "1").ToString();
                mk.Close();
            }
            catch (System.Exception)
            {
            }
            bool writeSuccess = PubClass.SetSystemValue("TradeVersions", tempVer);
            if (writeSuccess) tradeVersions = tempVer;
        }

        if (!string.IsNullOrEmpty(tradeVersions))
        {
            // Example: "MainIndex" with version "3" gives "../Images/HZYP/main_title_logo.png";
            // "1" or any unlisted value gives "../Images/main_title_logo.png".
            switch (tradeVersions.Trim())
            {
                case "2":
                    imgPath += "MYYP/" + defaultImgName;
                    break;
                case "3":
                    imgPath += "HZYP/" + defaultImgName;
                    break;
                case "4":
                    imgPath += "XXSP/" + defaultImgName;
                    break;
                case "5":
                    imgPath += "SGSS/" + defaultImgName;
                    break;
                default:
                    imgPath += defaultImgName;
                    break;
            }
        }
        else
        {
            imgPath += defaultImgName;
        }

        return imgPath.TrimEnd('/');
    }
}
