/*
 * Lets any object call ToJson as an extension; the result is exactly what CommonBLL.ToJson
 * returns.
 */
namespace EVMETOR.Common
{
    /// <summary>
    /// obj.ToJson()：对象转JSON（日志用），同CommonBLL.ToJson
    /// </summary>
    public static class ObjectJson
    {
        public static string ToJson(this object obj)
        {
            return EVMETOR.ISHOP4.BLL.CommonBLL.ToJson(obj);
        }
    }
}
