/*
 * Decrypt turns a stored Base64 balance back into plain text. It decodes the Base64, builds the
 * key from configuration through GetKeyBytes on every call, and runs a DES decryptor through a
 * memory stream. Malformed input gives an empty string instead of an exception, so callers must
 * treat an empty result as no readable balance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WxMessageSend.Comm
{
    /// <summary>
    /// 会员储值余额（t_rm_vip_info.residual_amt）的解密
    /// <para>余额以 DES（CBC，PKCS7 填充）加密后的 Base64 文本保存，明文是以 1/10000 元为单位的整数，
    /// 例如 125000 表示 12.5 元。密钥取 App.cfg 中 Setting/AmountKey 的前 8 个字节（UTF-8，不足补 0），向量与密钥相同。</para>
    /// </summary>
    public static class EncryptAndDecrypt
    {
        /// <summary>
        /// App.cfg 中未配置密钥时使用的密钥
        /// </summary>
        private const string DefaultKey = "JvCtAmt8";

        /// <summary>
        /// 解密；文本为空、不是 Base64 或解密失败时返回空字符串
        /// </summary>
        /// <param name="cipherText">加密后的 Base64 文本</param>
        /// <returns>明文</returns>
        public static string Decrypt(string cipherText)
        {
            // Null, empty or whitespace-only input returns at once, before any configuration read
            // or crypto work.
            if (string.IsNullOrWhiteSpace(cipherText))
            {
                return string.Empty;
            }
            try
            {
                byte[] key = GetKeyBytes();
                byte[] data = Convert.FromBase64String(cipherText.Trim());
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                {
                    des.Mode = CipherMode.CBC;
                    des.Padding = PaddingMode.PKCS7;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, key), CryptoStreamMode.Write))
                        {
                            cs.Write(data, 0, data.Length);
                            // FlushFinalBlock handles the last block and removes the PKCS7
                            // padding. A wrong key or damaged data surfaces here as a
                            // CryptographicException, which the catch below turns into an empty
                            // string.
                            cs.FlushFinalBlock();
                        }
                        return Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取 8 字节密钥
        /// </summary>
        private static byte[] GetKeyBytes()
        {
            string keyText = SIXmlEditor.App.GetKey("Setting", "AmountKey", DefaultKey);
            // An empty configured value falls back to DefaultKey, the same as a missing one.
            if (string.IsNullOrEmpty(keyText))
            {
                keyText = DefaultKey;
            }
            // The key is always exactly 8 bytes. Longer UTF-8 text is cut off at 8 bytes, and
            // shorter text leaves trailing zero bytes; for example "abc" gives 61 62 63 followed
            // by five zeros. A multi-byte character counts as several bytes.
            byte[] key = new byte[8];
            byte[] src = Encoding.UTF8.GetBytes(keyText);
            Array.Copy(src, key, Math.Min(src.Length, key.Length));
            return key;
        }
    }
}
