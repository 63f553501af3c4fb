/*
 * Checks whether a table has any row matching a caller-built condition, and reports errors through
 * the message parameter instead of throwing.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Common
{
    public partial class PubClass
    {
        /// <summary>
        /// 表tableName中是否有符合条件strWhere（以" and "开头的条件串）的idCol记录；出错时message为原因，返回false（key未用，调用方传null）
        /// </summary>
        public static bool GetListCode(object key, string tableName, string strWhere, string idCol, ref string message)
        {
            try
            {
                // strWhere is appended after "WHERE 1 = 1", so it must be empty (matching every
                // row) or start with " and ". The table, column and condition text go into the SQL
                // unchanged.
                DataTable dt = DBHelper.GetData("SELECT " + idCol + " FROM " + tableName + " WHERE 1 = 1 " + strWhere);
                return dt.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                // message is only set on failure; on success it keeps whatever the caller passed
                // in.
                message = ex.Message;
                return false;
            }
        }
    }
}
