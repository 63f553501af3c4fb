/*
 * Converts member balances to and from the stored encrypted form, which holds the amount times
 * 10000 as a whole-number string passed through SIConverter.
 */
using System;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 会员金额加解密（库中保存的是加密后的 金额*10000）
    /// </summary>
    public static class AmtDeEncrypt
    {
        public static decimal Decrypt(string residualAmt)
        {
            if (string.IsNullOrEmpty(residualAmt))
            {
                return 0;
            }
            return Convert.ToDecimal(SIConverter.Decrypt(residualAmt)) / 10000;
        }

        public static string Encrypt(decimal amount)
        {
            // The "0" format rounds to a whole number, so 12.34567 becomes "123457" before
            // encryption and anything past four decimals is lost.
            return SIConverter.Encrypt((amount * 10000).ToString("0"));
        }
    }
}
