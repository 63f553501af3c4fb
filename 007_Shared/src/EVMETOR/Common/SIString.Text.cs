/*
 * Truncates text to maxLength characters, treating null as empty: "abcdef" with 3 gives "abc", and
 * shorter text is returned unchanged.
 */
namespace EVMETOR.Common
{
    public static partial class SIString
    {
        /// <summary>
        /// 字符串取前maxLength个字符（null为空串）
        /// </summary>
        public static string GetString(string value, int maxLength)
        {
            value = value ?? string.Empty;
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }
    }
}
