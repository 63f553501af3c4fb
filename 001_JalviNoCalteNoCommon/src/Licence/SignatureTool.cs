/*
 * Encrypts and decrypts licence-service messages with AES and verifies their RSA signatures.
 * AESEncrypt and AESDecrypt share CreateAes, which takes the key and IV bytes in the same charset
 * as the content. RSACheckContent reads a PEM public key, either as text or from a file. It loads
 * that key through RsaPemExtensions, which parses the DER SubjectPublicKeyInfo by hand into the
 * modulus and exponent.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 许可服务报文的加解密与验签
    /// </summary>
    public static class SignatureTool
    {
        /// <summary>
        /// AES(CBC, PKCS7)加密，返回Base64；密钥与向量按charset取字节
        /// </summary>
        public static string AESEncrypt(string content, string charset, string key, string iv)
        {
            // An unknown charset name makes GetEncoding throw before any crypto work starts.
            Encoding enc = Encoding.GetEncoding(charset);
            using (var aes = CreateAes(enc, key, iv))
            using (var encryptor = aes.CreateEncryptor())
            {
                // Null content is encrypted as empty text, so the result is a single padding
                // block.
                byte[] data = enc.GetBytes(content ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// AES(CBC, PKCS7)解密Base64内容
        /// </summary>
        public static string AESDecrypt(string content, string charset, string key, string iv)
        {
            Encoding enc = Encoding.GetEncoding(charset);
            using (var aes = CreateAes(enc, key, iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                // Content must be valid Base64, otherwise Convert throws a FormatException.
                byte[] data = Convert.FromBase64String(content ?? string.Empty);
                return enc.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateAes(Encoding enc, string key, string iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // 密钥长度不是16/24/32字节、向量不是16字节时由Aes抛出异常
            aes.Key = enc.GetBytes(key ?? string.Empty);
            aes.IV = enc.GetBytes(iv ?? string.Empty);
            return aes;
        }

        /// <summary>
        /// RSA验签
        /// </summary>
        /// <param name="content">被签名的内容</param>
        /// <param name="sign">Base64签名</param>
        /// <param name="publicKey">公钥：PEM全文、Base64密钥体，或keyFromFile为true时的PEM文件路径</param>
        /// <param name="charset">内容的编码</param>
        /// <param name="signType">摘要算法：SHA1或SHA256</param>
        /// <param name="keyFromFile">publicKey是否为文件路径</param>
        public static bool RSACheckContent(string content, string sign, string publicKey, string charset, string signType, bool keyFromFile)
        {
            // Every failure, such as a missing key file, bad PEM, bad Base64, an unknown charset
            // or a format error from ReadTag, returns false instead of throwing.
            try
            {
                // A missing signature fails fast, before the key file is read.
                if (string.IsNullOrEmpty(sign))
                {
                    return false;
                }
                string pem = keyFromFile ? File.ReadAllText(publicKey) : publicKey;
                // PersistKeyInCsp = false keeps the imported public key out of the machine's key
                // container.
                using (var rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false })
                {
                    rsa.LoadPublicKeyPEM(pem);
                    byte[] data = Encoding.GetEncoding(charset).GetBytes(content ?? string.Empty);
                    // Only "SHA256" (in any case) selects SHA-256. Any other value, including
                    // null, falls back to SHA-1.
                    HashAlgorithm hash = "SHA256".Equals(signType, StringComparison.OrdinalIgnoreCase)
                        ? (HashAlgorithm)new SHA256CryptoServiceProvider()
                        : new SHA1CryptoServiceProvider();
                    using (hash)
                    {
                        // The content bytes must be encoded exactly as they were when signed. A
                        // different charset gives different bytes and the check returns false.
                        return rsa.VerifyData(data, hash, Convert.FromBase64String(sign));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 从PEM（SubjectPublicKeyInfo）载入RSA公钥
    /// </summary>
    public static class RsaPemExtensions
    {
        /// <summary>
        /// 载入公钥：可带或不带 BEGIN/END PUBLIC KEY 行
        /// </summary>
        public static void LoadPublicKeyPEM(this RSACryptoServiceProvider rsa, string pem)
        {
            // Lines are split on '\n' and trimmed, so CRLF text works. Blank lines and any line
            // starting with "-----" are dropped, leaving only the Base64 body.
            var body = new StringBuilder();
            foreach (string line in (pem ?? string.Empty).Split('\n'))
            {
                string l = line.Trim();
                if (l.Length == 0 || l.StartsWith("-----"))
                {
                    continue;
                }
                body.Append(l);
            }
            byte[] der = Convert.FromBase64String(body.ToString());
            // Only Modulus and Exponent are set, so the provider holds a public-only key.
            rsa.ImportParameters(ParseSubjectPublicKeyInfo(der));
        }

        private static RSAParameters ParseSubjectPublicKeyInfo(byte[] der)
        {
            int pos = 0;
            // SubjectPublicKeyInfo ::= SEQUENCE { algorithm AlgorithmIdentifier, subjectPublicKey BIT STRING }
            ReadTag(der, ref pos, 0x30);
            // The algorithm identifier is skipped by its length and its contents are not read.
            int algLen = ReadTag(der, ref pos, 0x30);
            pos += algLen;
            ReadTag(der, ref pos, 0x03);
            // A BIT STRING's first content byte is the unused-bit count, which is stepped over
            // before the inner RSAPublicKey sequence.
            pos++; // 未用位数
            // RSAPublicKey ::= SEQUENCE { modulus INTEGER, publicExponent INTEGER }
            ReadTag(der, ref pos, 0x30);
            byte[] modulus = ReadInteger(der, ref pos);
            byte[] exponent = ReadInteger(der, ref pos);
            return new RSAParameters { Modulus = modulus, Exponent = exponent };
        }

        /// <summary>
        /// pos moves past the whole INTEGER before leading zeros are trimmed, so the next read
        /// starts correctly. For example, a 257-byte modulus that starts with a 00 sign byte comes
        /// back as 256 bytes. At least one byte is always kept.
        /// </summary>
        private static byte[] ReadInteger(byte[] der, ref int pos)
        {
            int len = ReadTag(der, ref pos, 0x02);
            int start = pos;
            pos += len;
            while (len > 1 && der[start] == 0)
            {
                start++;
                len--;
            }
            byte[] value = new byte[len];
            Array.Copy(der, start, value, 0, len);
            return value;
        }

        /// <summary>
        /// Returns the content length and leaves pos at the first content byte. With the long form,
        /// 0x82 0x01 0x0A gives a count of 2 and a length of 0x010A, which is 266.
        /// </summary>
        private static int ReadTag(byte[] der, ref int pos, byte tag)
        {
            if (der[pos] != tag)
            {
                // A tag that does not match throws here, and RSACheckContent turns that into
                // false.
                throw new CryptographicException("公钥格式错误");
            }
            pos++;
            int len = der[pos++];
            if ((len & 0x80) != 0)
            {
                int count = len & 0x7F;
                len = 0;
                for (int i = 0; i < count; i++)
                {
                    len = (len << 8) | der[pos++];
                }
            }
            return len;
        }
    }
}
