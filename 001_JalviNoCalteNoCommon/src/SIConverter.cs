/*
 * Converts loosely typed values, such as database fields, to string, int, decimal or double, and
 * falls back to a default when parsing fails. It also encrypts or decrypts member amounts with
 * DES. The numeric converters all go through TryStr, so null and DBNull act like an empty string
 * and yield the default. Encrypt and Decrypt use AmtKey as both key and IV and are inverses of
 * each other: UTF-8 text becomes Base64 ciphertext and back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 类型转换（转换失败时返回默认值）
    /// </summary>
    public static class SIConverter
    {
        /// <summary>
        /// 会员金额加密的密钥
        /// </summary>
        private static readonly byte[] AmtKey = Encoding.ASCII.GetBytes("JvCtAmt8");

        public static string TryStr(object value)
        {
            // null and DBNull.Value both map to string.Empty; any other value uses its own
            // ToString.
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        public static int TryInt(object value, int defaultValue = 0)
        {
            int result;
            // The text is trimmed first, so " 12 " gives 12, while "12.5" fails int parsing and
            // returns defaultValue.
            return int.TryParse(TryStr(value).Trim(), out result) ? result : defaultValue;
        }

        public static decimal TryDec(object value, decimal defaultValue = 0)
        {
            decimal result;
            return decimal.TryParse(TryStr(value).Trim(), out result) ? result : defaultValue;
        }

        public static double TryDou(object value, double defaultValue = 0)
        {
            double result;
            return double.TryParse(TryStr(value).Trim(), out result) ? result : defaultValue;
        }

        /// <summary>
        /// 解密会员金额（DES，Base64密文）
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            using (var des = new DESCryptoServiceProvider { Key = AmtKey, IV = AmtKey })
            using (var ms = new MemoryStream())
            {
                // The CryptoStream must be disposed before ms is read, so that its final padded
                // block is flushed into ms.
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Convert.FromBase64String(cipherText);
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// 加密会员金额（DES，Base64密文）
        /// </summary>
        public static string Encrypt(string plainText)
        {
            using (var des = new DESCryptoServiceProvider { Key = AmtKey, IV = AmtKey })
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
