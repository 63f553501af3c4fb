using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// 实体类user_agreement.Entity 
    /// </summary>
    public class UserAgreementDTO
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserAgreementDTO()
        {
        }

        /// <summary>
        ///客户号(密钥获取时返回信息)
        /// </summary>
        public string merchant_id { get; set; }
        /// <summary>
        ///用户/员工编码
        /// </summary>
        public string user_no { get; set; }
        /// <summary>
        ///用户/员工名称
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        ///硬件锁号
        /// </summary>
        public string dog_no { get; set; }
        /// <summary>
        ///产品版本号
        /// </summary>
        public string product_no { get; set; }
        /// <summary>
        ///产品名称
        /// </summary>
        public string product_name { get; set; }
        /// <summary>
        ///用户IPV4/IPV6地址
        /// </summary>
        public string ip_url { get; set; }
        /// <summary>
        ///文档类型(1用户协议 2隐私权)
        /// </summary>
        public string protocol_type { get; set; }
        /// <summary>
        ///用户操作信息(1(enter_type)进入程序 1(over_type)退出程序)
        /// </summary>
        public string operation_info { get; set; }
        /// <summary>
        ///用户手机号
        /// </summary>
        public string tel_no { get; set; }
        /// <summary>
        ///版本号
        /// </summary>
        public string version_no { get; set; }
    }
    /// <summary>
    /// 返回实体类
    /// </summary>
    public class UserAgreementResponse 
    {
        /// <summary>
        /// 是否
        /// </summary>
        public bool Status { get; set; }
        /// <summary>
        /// 是否阅读
        /// </summary>
        public bool IsRead { get; set; }
        /// <summary>
        /// 链接
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        public string Info { get; set; }
         
    }
    /// <summary>
    /// 链接
    /// </summary>
    public class GetLinkDTO 
    {
        /// <summary>
        /// url
        /// </summary>
        public string PrivacyUrl { get; set; }
        /// <summary>
        /// url
        /// </summary>
        public string BusinessUrl { get; set; }

    }
}
