/*
 * Serializes any object to a JSON string with Json.NET's default settings, for writing into logs.
 */
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.BLL
{
    public static partial class CommonBLL
    {
        /// <summary>
        /// 对象转JSON字符串（日志用）
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
