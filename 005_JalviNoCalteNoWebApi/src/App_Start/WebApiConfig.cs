using System.Net.Http.Formatting;
using System.Web.Http;
using Newtonsoft.Json;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// Web API 配置：路由 api/{controller}/{action}，只用 JSON（Newtonsoft）。站点的 Global.asax 在启动时调用 Register。
    /// </summary>
    public static class WebApiConfig
    {
        /// <summary>
        /// 注册路由与格式化器
        /// </summary>
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}");

            // 只回答 JSON：去掉 XML，表单格式化器保留给 application/x-www-form-urlencoded 的提交
            config.Formatters.Remove(config.Formatters.XmlFormatter);
            JsonMediaTypeFormatter json = config.Formatters.JsonFormatter;
            json.SerializerSettings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            json.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            // [Serializable] DTOs (the POS binary format) answer by their properties, as the others do
            json.SerializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();
        }
    }
}
