/*
 * Turns any object into a Base64 string of its BinaryFormatter bytes and back; the extension
 * method and DataSetConvertor reuse the same two methods. In a round trip, null becomes an empty
 * string, which reads back as default(T).
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS与服务器之间传递数据的格式：对象（DataTable、DataSet、字符串、列表、DTO）二进制序列化后的Base64字符串。
    /// 服务器应答用ToBinaryString写，读取POS提交的数据用FromBinaryString。
    /// </summary>
    public class DataTableConvertor
    {
        /// <summary>
        /// 对象转为二进制的Base64字符串（null为空字符串）
        /// </summary>
        public static string ToBinaryString(object data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            using (var ms = new MemoryStream())
            {
                // Every object in the graph must be marked Serializable, or Serialize throws
                // SerializationException.
                new BinaryFormatter().Serialize(ms, data);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// ToBinaryString写出的字符串读回对象（空字符串为类型的默认值）
        /// </summary>
        public static T FromBinaryString<T>(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                // Null or empty input returns default(T): for example, null for a DataTable and 0
                // for an int.
                return default(T);
            }
            using (var ms = new MemoryStream(Convert.FromBase64String(data)))
            {
                // Invalid Base64 throws FormatException first, and the cast throws
                // InvalidCastException when the stored object is not a T.
                return (T)new BinaryFormatter().Deserialize(ms);
            }
        }
    }

    /// <summary>
    /// DataSet的传递格式（与DataTableConvertor相同）
    /// </summary>
    public class DataSetConvertor : DataTableConvertor
    {
    }

    /// <summary>
    /// data.ToBinaryString()：与DataTableConvertor.ToBinaryString相同
    /// </summary>
    public static class BinaryStringExtension
    {
        public static string ToBinaryString(this object data)
        {
            return DataTableConvertor.ToBinaryString(data);
        }
    }
}
