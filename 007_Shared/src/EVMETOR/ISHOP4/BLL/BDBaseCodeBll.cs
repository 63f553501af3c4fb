/*
 * Handles the core reads and writes of base codes, each keyed by type_no plus code_id, and of the
 * list of code types. Lookups return DBHelper.GetData tables directly. The existence checks count
 * rows with ExecuteScalar, so duplicate ids or names can be found before Insert or Update. Delete
 * guards codes of types "S1" to "S9" and refuses while an item's matching pro_code column holds
 * the code's name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 基础代码（t_bd_base_code，类别t_bd_base_code_type）
    /// </summary>
    public partial class BDBaseCodeBll
    {
        /// <summary>
        /// 全部代码类别：第0列类别名称，第1列类别编号
        /// </summary>
        public DataTable SelectAllCode()
        {
            return DBHelper.GetData("SELECT type_name, type_no FROM t_bd_base_code_type ORDER BY type_no");
        }

        /// <summary>
        /// 某类别的全部代码
        /// </summary>
        public DataTable Select(string typeNo)
        {
            return DBHelper.GetData("SELECT type_no, code_id, code_name, memo FROM t_bd_base_code WHERE type_no = @type_no ORDER BY code_id", DBHelper.Param("@type_no", typeNo));
        }

        /// <summary>
        /// 某类别的代码（参数type_no类别、code_name关键字：编码或名称包含），分页
        /// </summary>
        public PagingBase GetAllCode(Dictionary<string, object> pPrams, PagingBase pageModel)
        {
            object type, name;
            // A missing key leaves the object null, and Convert.ToString turns null into ''. So an
            // absent type_no matches only an empty type_no, and an absent code_name turns off the
            // keyword filter. For example, a keyword of "3" matches id "13" or any name that
            // contains "3".
            pPrams.TryGetValue("type_no", out type);
            pPrams.TryGetValue("code_name", out name);
            return PagingQuery.Fill(pageModel, "type_no, code_id, code_name, memo",
                "FROM t_bd_base_code WHERE type_no = @type_no AND (@kw = '' OR code_id LIKE '%' + @kw + '%' OR code_name LIKE '%' + @kw + '%')",
                "code_id", new[] { "code_id", "code_name", "memo" },
                DBHelper.Param("@type_no", Convert.ToString(type)), DBHelper.Param("@kw", Convert.ToString(name)));
        }

        /// <summary>
        /// 类别下是否已有此编码
        /// </summary>
        public bool Exists(string typeNo, string codeId)
        {
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_base_code WHERE type_no = @type_no AND code_id = @code_id",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_id", codeId))) > 0;
        }

        /// <summary>
        /// 类别下是否已有此名称：增加时查全部编码，修改时不含本编码
        /// </summary>
        public bool ExistName(string typeNo, string codeId, string codeName, bool isInsert)
        {
            // On insert, every code with the name counts. On update, the code's own row is
            // excluded, so saving an unchanged name is not a duplicate. @code_id is passed even
            // when the SQL does not use it.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_base_code WHERE type_no = @type_no AND code_name = @code_name" +
                (isInsert ? string.Empty : " AND code_id <> @code_id"),
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_name", codeName), DBHelper.Param("@code_id", codeId))) > 0;
        }

        /// <summary>
        /// Writes all four columns as given. It does no duplicate check itself; Exists and
        /// ExistName provide those checks.
        /// </summary>
        public int Insert(t_bd_base_code model)
        {
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_base_code (type_no, code_id, code_name, memo) VALUES (@type_no, @code_id, @code_name, @memo)",
                DBHelper.Param("@type_no", model.type_no), DBHelper.Param("@code_id", model.code_id), DBHelper.Param("@code_name", model.code_name), DBHelper.Param("@memo", model.memo));
        }

        /// <summary>
        /// 修改名称、备注
        /// </summary>
        public int Update(t_bd_base_code model)
        {
            // type_no and code_id only pick the row and are never changed. It returns 0 when no
            // row matches.
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_base_code SET code_name = @code_name, memo = @memo WHERE type_no = @type_no AND code_id = @code_id",
                DBHelper.Param("@type_no", model.type_no), DBHelper.Param("@code_id", model.code_id), DBHelper.Param("@code_name", model.code_name), DBHelper.Param("@memo", model.memo));
        }

        /// <summary>
        /// 一个代码的资料
        /// </summary>
        public DataTable SelectInfo(string typeNo, string codeId)
        {
            return DBHelper.GetData("SELECT type_no, code_id, code_name, memo FROM t_bd_base_code WHERE type_no = @type_no AND code_id = @code_id",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_id", codeId));
        }

        /// <summary>
        /// 删除代码；商品属性类别（S1~S9）的代码仍有商品使用（t_bd_item_info.pro_code1~9为其名称）时不删，返回0
        /// </summary>
        public int Delete(string typeNo, string codeId)
        {
            int pro;
            // typeNo must be exactly "S" plus one digit from 1 to 9. For example, "S3" gives pro 3
            // and the column pro_code3, while "S0" fails pro >= 1 and "SA" fails TryParse.
            if (typeNo != null && typeNo.Length == 2 && typeNo[0] == 'S' && int.TryParse(typeNo.Substring(1), out pro) && pro >= 1)
            {
                // Items join on the code's name, not its id, so any item whose pro_codeN equals
                // this name blocks the delete. Only a single digit is concatenated into the SQL.
                if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_item_info i JOIN t_bd_base_code c ON i.pro_code" + pro + " = c.code_name " +
                    "WHERE c.type_no = @type_no AND c.code_id = @code_id", DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_id", codeId))) > 0)
                {
                    return 0;
                }
            }
            // Codes of other types are deleted without a usage check. The result is the number of
            // rows affected, which is 0 when nothing matched.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_base_code WHERE type_no = @type_no AND code_id = @code_id",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_id", codeId));
        }
    }
}
