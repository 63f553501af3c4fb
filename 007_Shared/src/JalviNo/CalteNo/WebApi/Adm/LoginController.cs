/*
 * Returns the privacy-policy and user-agreement links from appSettings as a JSON object; a missing
 * key gives an empty string, so the client gets both properties.
 */
using System.Configuration;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.WebApi.Adm
{
    /// <summary>
    /// 登录页：用户协议与隐私政策的链接
    /// </summary>
    public class LoginController
    {
        /// <summary>
        /// 隐私政策（PrivacyUrl）与用户协议（BusinessUrl）的链接，取自设置；未设置时为空串
        /// </summary>
        public JObject GetLink()
        {
            return new JObject
            {
                ["PrivacyUrl"] = ConfigurationManager.AppSettings["PrivacyUrl"] ?? string.Empty,
                ["BusinessUrl"] = ConfigurationManager.AppSettings["BusinessUrl"] ?? string.Empty
            };
        }
    }
}
