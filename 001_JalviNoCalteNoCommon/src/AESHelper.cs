/*
 * Encrypts and decrypts interface parameters with AES in CBC mode with PKCS7 padding, turning
 * UTF-8 text into Base64 ciphertext and back. Both directions build their cipher through Create,
 * which reads AesKey from appSettings on every call, so both ends must share the same setting.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 接口参数的AES加解密（密钥取设置AesKey，16/24/32字节；向量为密钥前16字节），内容为UTF-8，密文为Base64
    /// </summary>
    public static class AESHelper
    {
        public static string Encrypt(string text)
        {
            using (Aes aes = Create())
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                // A null input is treated as empty, so Encrypt(null) still yields one padded
                // 16-byte block, which is 24 Base64 characters.
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (Aes aes = Create())
            using (ICryptoTransform t = aes.CreateDecryptor())
            {
                // Decrypt(null) hands zero bytes to the decryptor, and text that is not valid
                // Base64 throws FormatException here.
                byte[] data = Convert.FromBase64String(text ?? string.Empty);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes Create()
        {
            string key = ConfigurationManager.AppSettings["AesKey"];
            if (string.IsNullOrEmpty(key))
            {
                throw new ConfigurationErrorsException("未设置AesKey");
            }
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // The UTF-8 byte length of AesKey must be 16, 24 or 32, otherwise assigning Key
            // throws.
            aes.Key = Encoding.UTF8.GetBytes(key);
            byte[] iv = new byte[16];
            // The IV is copied from the first 16 key bytes, so the other side must derive its IV
            // the same way.
            Array.Copy(aes.Key, iv, 16);
            aes.IV = iv;
            return aes;
        }
    }
}
