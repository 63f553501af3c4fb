/*
 * Hides JSON serialization behind an interface, with one implementation that calls
 * JsonConvert.SerializeObject using default settings.
 */
using Newtonsoft.Json;

namespace JalviNo.eShop.FrameWorkLib.Serializing
{
    /// <summary>
    /// JSON序列化
    /// </summary>
    public interface IJsonSerializer
    {
        string Serialize(object obj);
    }

    /// <summary>
    /// 用Newtonsoft.Json的JSON序列化
    /// </summary>
    public class NewtonsoftJsonSerializer : IJsonSerializer
    {
        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
