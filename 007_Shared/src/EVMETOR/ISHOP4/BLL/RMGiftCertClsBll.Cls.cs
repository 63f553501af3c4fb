/*
 * Looks up, pages, checks and edits gift certificate categories in t_rm_gift_cert_cls. A child's
 * code starts with its parent's code, so subcategory searches use prefix LIKE. InsertCls,
 * UpdateCls and Delete each leave a result text in AlterMessage on the instance. Delete refuses a
 * category that has children or is used by a certificate setting.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 礼券类别的维护（下级类别编码以上级编码开头）
    /// </summary>
    public partial class RMGiftCertClsBll
    {
        /// <summary>
        /// 删除、保存的结果提示
        /// </summary>
        public string AlterMessage { get; private set; }

        /// <summary>
        /// ISNULL makes a top-level category's parent an empty string, matching how the filters
        /// below compare parents.
        /// </summary>
        private const string ClsColumns = "cert_clsno, cert_clsname, ISNULL(cert_parent, '') AS cert_parent, display_flag, comp_rate";

        /// <summary>
        /// 一个类别
        /// </summary>
        public DataTable Select(string clsNo)
        {
            // Returns zero or more rows for the exact code.
            return DBHelper.GetData("SELECT " + ClsColumns + " FROM t_rm_gift_cert_cls WHERE cert_clsno = @cert_clsno", DBHelper.Param("@cert_clsno", clsNo));
        }

        /// <summary>
        /// 全部类别，分页
        /// </summary>
        public PagingBase Select(PagingBase pageModel)
        {
            // Empty node and key become the patterns "%" and "%%", which match every category.
            return Select(string.Empty, string.Empty, pageModel, "ALL");
        }

        /// <summary>
        /// 类别nodeType及其下级中编码或名称含关键字的类别，分页
        /// </summary>
        public PagingBase Select(string nodeType, string key, PagingBase pageModel, string grant)
        {
            // Example: nodeType "01" and key "a" become "01%" and "%a%", so the result is
            // categories under "01" whose code or name contains "a".
            return PagingQuery.Fill(pageModel, ClsColumns, "FROM t_rm_gift_cert_cls WHERE cert_clsno LIKE @node AND (cert_clsno LIKE @key OR cert_clsname LIKE @key)",
                "cert_clsno", new[] { "cert_clsno", "cert_clsname", "cert_parent", "comp_rate" },
                DBHelper.Param("@node", (nodeType ?? string.Empty) + "%"), DBHelper.Param("@key", "%" + (key ?? string.Empty) + "%"));
        }

        /// <summary>
        /// 全部类别（打印、导出）
        /// </summary>
        public DataTable Select1()
        {
            return Select1(string.Empty, string.Empty);
        }

        /// <summary>
        /// 类别nodeType及其下级中编码或名称含关键字的类别（打印、导出）
        /// </summary>
        public DataTable Select1(string nodeType, string key)
        {
            // Passes a PagingBase with GeAllData set and returns its ResultDt.
            return Select(nodeType, key, new PagingBase { GeAllData = true }, "ALL").ResultDt;
        }

        /// <summary>
        /// 同一上级下是否已有此名称的其他类别
        /// </summary>
        public bool ExistsClsName(string parentNo, string clsName, string clsNo)
        {
            // A null parent stands for top level. The category's own code is excluded so saving it
            // unchanged is not a clash; a null clsNo excludes nothing.
            return DBHelper.GetData("SELECT cert_clsno FROM t_rm_gift_cert_cls WHERE ISNULL(cert_parent, '') = @parent AND cert_clsname = @name AND cert_clsno <> @cert_clsno",
                DBHelper.Param("@parent", parentNo ?? string.Empty), DBHelper.Param("@name", clsName), DBHelper.Param("@cert_clsno", clsNo ?? string.Empty)).Rows.Count > 0;
        }

        /// <summary>
        /// The existence check is done here so a duplicate code gets a message instead of reaching
        /// ModelSql.Insert.
        /// </summary>
        public int InsertCls(t_rm_cert_cls model)
        {
            if (Select(model.cert_clsno).Rows.Count > 0)
            {
                AlterMessage = "类别编码已经存在！";
                return 0;
            }
            int n = ModelSql.Insert("t_rm_gift_cert_cls", model);
            AlterMessage = n > 0 ? "保存成功！" : "保存失败！";
            return n;
        }

        public int UpdateCls(t_rm_cert_cls model)
        {
            // Matches on cert_clsno; 0 rows means the code isn't stored, reported as a failed
            // save.
            int n = ModelSql.Update("t_rm_gift_cert_cls", model, "cert_clsno");
            AlterMessage = n > 0 ? "保存成功！" : "保存失败，类别不存在！";
            return n;
        }

        /// <summary>
        /// 删除类别：有下级类别或有礼券设置使用时不删，AlterMessage说明结果
        /// </summary>
        public int Delete(string clsNo)
        {
            // A child counts if it names clsNo as parent or its code starts with clsNo. Example:
            // deleting "01" is refused while "0101" exists.
            if (DBHelper.GetData("SELECT cert_clsno FROM t_rm_gift_cert_cls WHERE cert_clsno <> @cert_clsno AND (cert_parent = @cert_clsno OR cert_clsno LIKE @prefix)",
                DBHelper.Param("@cert_clsno", clsNo), DBHelper.Param("@prefix", clsNo + "%")).Rows.Count > 0)
            {
                AlterMessage = "该类别下有子类别，不允许删除！";
                return 0;
            }
            // A category used by any certificate setting in t_rm_gift_cert_set can't be deleted.
            if (DBHelper.GetData("SELECT cert_code FROM t_rm_gift_cert_set WHERE cert_clsno = @cert_clsno", DBHelper.Param("@cert_clsno", clsNo)).Rows.Count > 0)
            {
                AlterMessage = "该类别下有礼券，不允许删除！";
                return 0;
            }
            // Reached only after both checks pass. A count of 0 means the code wasn't there.
            int n = DBHelper.ExecuteNonQuery("DELETE FROM t_rm_gift_cert_cls WHERE cert_clsno = @cert_clsno", DBHelper.Param("@cert_clsno", clsNo));
            AlterMessage = n > 0 ? "删除成功！" : "删除失败，类别不存在！";
            return n;
        }
    }
}
