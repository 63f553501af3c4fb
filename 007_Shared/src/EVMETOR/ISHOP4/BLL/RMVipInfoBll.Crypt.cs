/*
 * Wraps AmtDeEncrypt to decrypt and encrypt member amounts such as the stored balance. Encrypt
 * parses its text as a decimal first, so non-numeric input throws.
 */
using System;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RMVipInfoBll
    {
        /// <summary>解密会员金额（储值余额residual_amt），空值为0</summary>
        public decimal Decrypt(string cipherText)
        {
            return AmtDeEncrypt.Decrypt(cipherText);
        }

        /// <summary>加密会员金额（见AmtDeEncrypt）</summary>
        public string Encrypt(string plainText)
        {
            return AmtDeEncrypt.Encrypt(Convert.ToDecimal(plainText));
        }
    }
}
