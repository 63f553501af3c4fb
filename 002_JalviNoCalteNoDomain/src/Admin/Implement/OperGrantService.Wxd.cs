/*
 * Reads the operator grant service's online-shop binding details. The read-only flag, shop id and
 * token come from system parameters through PubClass.GetSystemValue; the domain addresses come
 * from app settings.
 */
using System.Configuration;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Domain.Admin.Implement
{
    /// <summary>
    /// 网店（微小店）：绑定的网店编号、令牌在系统参数中（wxd_shop_id、wxd_token，只读店wx3为1），网店的地址为站点设置WxdApiDomain、WxdMenuDomain
    /// </summary>
    public partial class OperGrantService
    {
        public bool IsWx3()
        {
            return PubClass.GetSystemValue("wx3").Trim() == "1";
        }

        public string GetWxdShopId()
        {
            return PubClass.GetSystemValue("wxd_shop_id").Trim();
        }

        public bool IsWxdEnabled
        {
            // The shop counts as bound only when wxd_shop_id is non-blank; a value of only
            // whitespace is treated as unbound because of the Trim.
            get { return GetWxdShopId().Length > 0; }
        }

        public string GetWxdApiDomain()
        {
            // A missing setting yields an empty string, and trailing slashes are removed, so a
            // value ending in "/" loses that slash.
            return (ConfigurationManager.AppSettings["WxdApiDomain"] ?? string.Empty).TrimEnd('/');
        }

        public string GetWxdMenuDomain()
        {
            return (ConfigurationManager.AppSettings["WxdMenuDomain"] ?? string.Empty).TrimEnd('/');
        }

        /// <summary>
        /// 系统参数中的网店令牌（refresh、operId不改变所取的令牌）
        /// </summary>
        public string GetWxdToken(bool refresh, string operId = null)
        {
            return PubClass.GetSystemValue("wxd_token").Trim();
        }
    }
}
