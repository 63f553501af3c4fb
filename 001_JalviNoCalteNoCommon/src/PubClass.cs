/*
 * Shared static helpers: reading and writing system parameters in t_sys_system, formatting
 * amounts, writing operator-log rows, and DES encryption keyed from the DesKey setting. The SC and
 * year-season setters write the table and then call UpdateSql. That clears SysSettingService's
 * cache so later reads see the new value. Several members read GlobalContext.Gvar.Current, so they
 * need an established login context.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.PublicComponent;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 公共方法：系统参数（t_sys_system）读写、操作日志、DES加解密。
    /// 成员都是静态的；页面另经BasePage.PubClass（本类的实例）调用，见PubClassInstance。
    /// </summary>
    public partial class PubClass
    {
        /// <summary>
        /// 页面经BasePage.PubClass取到的实例
        /// </summary>
        internal static readonly PubClass Instance = new PubClass();

        /// <summary>
        /// The private constructor means Instance is the only object pages can get.
        /// </summary>
        private PubClass()
        {
        }

        #region 系统参数
        /// <summary>
        /// 取系统参数值（去掉首尾空格），不存在时返回空串
        /// </summary>
        public static string GetSystemValue(string varId)
        {
            return GetSystemValue(varId, string.Empty);
        }

        /// <summary>
        /// 取系统参数值（去掉首尾空格），不存在或为NULL时返回默认值
        /// </summary>
        public static string GetSystemValue(string varId, string defaultValue)
        {
            // The parameter is bound, not concatenated. A row whose value is NULL returns the
            // default just like a missing row.
            object value = DBHelper.ExecuteScalar("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = @id", DBHelper.Param("@id", varId));
            return value == null || value == DBNull.Value ? defaultValue : value.ToString().Trim();
        }

        /// <summary>
        /// 写系统参数：已有则修改，没有则增加。成功返回true
        /// </summary>
        public static bool SetSystemValue(string varId, string value)
        {
            try
            {
                // It tries an update first; zero affected rows means no row exists yet, so one is
                // inserted.
                int rows = DBHelper.ExecuteNonQuery("UPDATE t_sys_system SET sys_var_value = @value WHERE sys_var_id = @id",
                    DBHelper.Param("@id", varId), DBHelper.Param("@value", value));
                if (rows == 0)
                {
                    // sys_var_name is filled with the id because no display name is supplied.
                    DBHelper.ExecuteNonQuery("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES (@id, @id, @value)",
                        DBHelper.Param("@id", varId), DBHelper.Param("@value", value));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any database error is logged and reported as false instead of being thrown.
                Logger.Error("写系统参数" + varId + "失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 系统参数写表之后调用：清除系统参数服务已读取的值，使之后的读取取到新值
        /// </summary>
        public static void UpdateSql()
        {
            // Without this, readers that go through SysSettingService can keep returning the value
            // they cached before the write.
            JalviNo.CalteNo.Domain.Admin.Implement.SysSettingService.ClearCache();
        }

        /// <summary>
        /// 写花色尺码功能的系统参数：写表并清除系统参数服务已读取的值，功能开关即时生效
        /// </summary>
        public static bool SetSCSystemValue(string varId, string value)
        {
            // The cache is cleared even when the write failed; the result still reports the
            // failure.
            bool ok = SetSystemValue(varId, value);
            UpdateSql();
            return ok;
        }

        /// <summary>
        /// 写年份季节功能的系统参数：写表并清除系统参数服务已读取的值，功能开关即时生效
        /// </summary>
        public static bool SetYearSeasonSystemValue(string varId, string value)
        {
            bool ok = SetSystemValue(varId, value);
            UpdateSql();
            return ok;
        }

        /// <summary>
        /// 是否已有商品填了自定义属性8或9（年份季节功能占用这两个属性）
        /// </summary>
        public static bool ExistsItemProCode8Or9()
        {
            // COUNT(*) always returns one row, so the conversion does not meet a null.
            return Convert.ToInt32(DBHelper.ExecuteScalar(
                "SELECT COUNT(*) FROM t_bd_item_info WHERE ISNULL(pro_code8, '') <> '' OR ISNULL(pro_code9, '') <> ''")) > 0;
        }

        /// <summary>
        /// 删除系统参数
        /// </summary>
        public static bool DeleteSystemValue(string varId)
        {
            // The result is true only if a row was actually removed; a missing id gives false.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_sys_system WHERE sys_var_id = @id", DBHelper.Param("@id", varId)) > 0;
        }
        #endregion

        #region 格式
        /// <summary>
        /// 按登录上下文的金额格式（系统参数MoneyMask）格式化金额，非数字按0
        /// </summary>
        public static string FormatAmount(object value)
        {
            // SIConverter.TryDec turns a non-number into 0, so the formatted zero amount is shown.
            return SIConverter.TryDec(value).ToString(PublicComponent.GlobalContext.Gvar.Current.AmountFormat);
        }
        #endregion

        #region 操作日志
        /// <summary>
        /// 写一行操作日志（t_sys_operator_log），操作员与分店取登录上下文
        /// </summary>
        /// <param name="transNo">模块（菜单）名称</param>
        /// <param name="modifyValues">修改的项目/值</param>
        /// <param name="modifyType">操作类型</param>
        /// <param name="description">说明（修改后的值）</param>
        /// <param name="tableName">表名或项目编码</param>
        /// <param name="memo">备注（日志类别）</param>
        public static void GetOperLog(string transNo, string modifyValues, string modifyType, string description, string tableName, string memo)
        {
            // Gvar.Current supplies the operator and the login branch, so it must be set before
            // logging.
            GVar gvar = PublicComponent.GlobalContext.Gvar.Current;
            // oper_date is the local time of the machine running this code, and computer_name is
            // that machine's name in upper case, not the client's.
            DBHelper.ExecuteNonQuery(
                "INSERT INTO t_sys_operator_log (oper_date, oper_id, branch_no, computer_name, trans_no, modify_values, modify_type, description, table_name, memo) " +
                "VALUES (@oper_date, @oper_id, @branch_no, @computer_name, @trans_no, @modify_values, @modify_type, @description, @table_name, @memo)",
                DBHelper.Param("@oper_date", DateTime.Now),
                DBHelper.Param("@oper_id", gvar.OperId),
                DBHelper.Param("@branch_no", gvar.LoginBranchNo),
                DBHelper.Param("@computer_name", Environment.MachineName.ToUpper()),
                DBHelper.Param("@trans_no", transNo),
                DBHelper.Param("@modify_values", modifyValues),
                DBHelper.Param("@modify_type", modifyType),
                DBHelper.Param("@description", description),
                DBHelper.Param("@table_name", tableName),
                DBHelper.Param("@memo", memo));
        }
        #endregion

        #region DES加解密
        /// <summary>
        /// DES加密（密钥取设置DesKey），返回Base64
        /// </summary>
        public static string DESEncrypt(string text)
        {
            // The DesKey setting must be present and encode to at least 8 UTF-8 bytes, or
            // CreateDes throws.
            return DESEncrypt(text, ConfigurationManager.AppSettings["DesKey"]);
        }

        /// <summary>
        /// DES解密（密钥取设置DesKey）
        /// </summary>
        public static string DESDecrypt(string text)
        {
            return DESDecrypt(text, ConfigurationManager.AppSettings["DesKey"]);
        }

        /// <summary>
        /// DES(CBC)加密，密钥与向量均为key的8个字节，返回Base64
        /// </summary>
        public static string DESEncrypt(string text, string key)
        {
            // The CryptoStream is disposed before ms.ToArray(), which flushes the final padded
            // block. Reading the buffer earlier would lose the last block.
            using (var des = CreateDes(key))
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// DES(CBC)解密Base64文本
        /// </summary>
        public static string DESDecrypt(string text, string key)
        {
            // 空文本（未保存过的值）解密为空串
            if (string.IsNullOrEmpty(text))
            {
                // Returning early keeps FromBase64String and the decryptor from running on
                // nothing.
                return string.Empty;
            }
            using (var des = CreateDes(key))
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // Bad Base64 throws FormatException, and a wrong key usually fails at padding
                    // removal when the stream is disposed.
                    byte[] data = Convert.FromBase64String(text ?? string.Empty);
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Only the first 8 UTF-8 bytes of the key count, so keys that share those bytes act the
        /// same. A key shorter than 8 bytes makes Array.Copy throw.
        /// </summary>
        private static DES CreateDes(string key)
        {
            // DES的密钥为8个字节：取key文本的前8个字节
            byte[] keyBytes = new byte[8];
            Array.Copy(Encoding.UTF8.GetBytes(key ?? string.Empty), keyBytes, 8);
            var des = DES.Create();
            des.Key = keyBytes;
            // The IV is the same 8 bytes as the key, so the same text under the same key always
            // encrypts to the same Base64.
            des.IV = keyBytes;
            return des;
        }
        #endregion
    }
}
