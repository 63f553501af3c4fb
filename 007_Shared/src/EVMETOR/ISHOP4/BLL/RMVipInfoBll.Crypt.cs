using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RMVipInfoBll
    {
        private static readonly byte[] AmtKey = Encoding.ASCII.GetBytes("JvCtAmt8");

        /// <summary>解密会员金额（储值余额residual_amt），空值为0</summary>
        public decimal Decrypt(string cipherText)
        {
            return string.IsNullOrEmpty(cipherText) ? 0m : Convert.ToDecimal(SIConverter.Decrypt(cipherText));
        }

        /// <summary>加密会员金额（DES，Base64密文）</summary>
        public string Encrypt(string plainText)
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
