using System.Data;
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 扩展方法：数据表转JSON（打印、导出时交给客户端的数据）
    /// </summary>
    public static class ExtensonMethod
    {
        /// <summary>
        /// 数据表转为JSON数组（每行一个对象，列名为键）；null为"[]"
        /// </summary>
        public static string ToJson(this DataTable dt)
        {
            return dt == null ? "[]" : JsonConvert.SerializeObject(dt);
        }
    }
}
