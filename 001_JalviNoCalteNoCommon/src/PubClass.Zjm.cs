/*
 * Builds a mnemonic code from text. ASCII letters and digits are upper-cased and kept. Every other
 * character is encoded in GB2312 and mapped to a letter by finding the highest ZjmAreaStarts entry
 * that its two-byte code reaches.
 */
using System.Text;

namespace JalviNo.CalteNo.Common
{
    public partial class PubClass
    {
        // GB2312一级汉字（按拼音排序）各声母的起始区位码，与Letters一一对应
        private static readonly int[] ZjmAreaStarts = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52218, 52218, 52698, 52980, 53689, 54481 };
        private const string ZjmLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// 助记码：汉字取拼音首字母（GB2312一级汉字），字母数字取大写本身，其余字符略去
        /// </summary>
        public static string getZJMCode(string text)
        {
            StringBuilder sb = new StringBuilder();
            Encoding gb = Encoding.GetEncoding("GB2312");
            foreach (char c in text ?? string.Empty)
            {
                // ASCII punctuation and spaces are dropped; only letters and digits pass.
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        sb.Append(char.ToUpperInvariant(c));
                    }
                    continue;
                }
                byte[] bytes = gb.GetBytes(c.ToString());
                // Characters that do not encode to two GB2312 bytes are skipped.
                if (bytes.Length != 2)
                {
                    continue;
                }
                // The lead byte is the high part: bytes B0 A1 give 0xB0A1, which is 45217.
                int code = bytes[0] * 256 + bytes[1];
                // The scan runs from the last entry downward, so the first start that is at or
                // below code wins. Codes below the first start, or above 55289, add no letter.
                for (int i = ZjmAreaStarts.Length - 1; i >= 0; i--)
                {
                    if (code >= ZjmAreaStarts[i] && code <= 55289)
                    {
                        sb.Append(ZjmLetters[i]);
                        break;
                    }
                }
            }
            return sb.ToString();
        }
    }
}
