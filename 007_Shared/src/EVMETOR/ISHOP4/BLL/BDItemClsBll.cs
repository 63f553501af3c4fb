/*
 * Reads and maintains item categories, whose hierarchy lives in code prefixes: a child's code
 * begins with its parent's. Lookups, tree browsing and paged search build SQL on DBHelper, and can
 * be narrowed by an operator's comma-separated category grant. Paged search goes through
 * PagingQuery.Fill, and Select1 reuses it with GeAllData set and reads ResultDt. InsertCls and
 * Delete run guard queries before writing and report the outcome through AlterMessage, which the
 * caller reads after the call.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品类别（t_bd_item_cls，下级类别编码以上级编码开头）
    /// </summary>
    public partial class BDItemClsBll
    {
        /// <summary>
        /// 类别编码是否存在；flag为"1"时只认末级类别（没有下级的）
        /// </summary>
        public bool Exists(string clsNo, string flag)
        {
            // With flag "1" a leaf test is appended: the code counts only if no other category
            // code starts with it, so 01 fails when 0101 exists.
            return DBHelper.GetData("SELECT item_clsno FROM t_bd_item_cls a WHERE item_clsno = @item_clsno"
                + (flag == "1" ? " AND NOT EXISTS (SELECT 1 FROM t_bd_item_cls b WHERE b.item_clsno <> a.item_clsno AND b.item_clsno LIKE a.item_clsno + '%')" : string.Empty),
                DBHelper.Param("@item_clsno", clsNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 下级类别（parentNo为空时为一级类别）；grant不是ALL或空时只取其中（逗号分隔）列出的类别及其下级
        /// </summary>
        public DataTable SelectByParentNo(string parentNo, string grant)
        {
            // A null or blank grant becomes empty, and like ALL in any letter case it means no
            // restriction.
            string g = (grant ?? string.Empty).Trim();
            // Top-level categories have a NULL or empty cls_parent and are matched by an empty
            // @parent. The grant test runs both ways: a row is kept if it lies under a granted
            // code or is an ancestor of one, so granting 0102 still shows 01 at the top and lets
            // the tree be walked down to it.
            return DBHelper.GetData("SELECT item_clsno, item_clsname, cls_parent FROM t_bd_item_cls WHERE ISNULL(cls_parent, '') = @parent"
                + (g == string.Empty || g.ToUpper() == "ALL" ? string.Empty
                    : " AND EXISTS (SELECT 1 FROM dbo.split(@grant, ',') s WHERE item_clsno LIKE s.col + '%' OR s.col LIKE item_clsno + '%')")
                + " ORDER BY item_clsno", DBHelper.Param("@parent", (parentNo ?? string.Empty).Trim()), DBHelper.Param("@grant", g));
        }

        /// <summary>
        /// 打印设置：类别及其下级类别的商品
        /// </summary>
        public DataTable GetItemPrintInfoByCls(string clsNo)
        {
            // The trailing % makes this a prefix match, so items in every descendant category are
            // included; an empty clsNo matches all items.
            return DBHelper.GetData(BDItemInfoBll.PrintInfoSql + "WHERE i.item_clsno LIKE @cls ORDER BY i.item_no", DBHelper.Param("@cls", clsNo + "%"));
        }

        /// <summary>
        /// 操作员有数据权限的类别（t_sys_oper_data_grant，data_type 0）
        /// </summary>
        public DataTable SelectClsByOperDataGrant(string operId)
        {
            // Only this operator's grant rows with data_type '0' and data_grant '1' yield
            // categories; the inner join drops grant entries whose code has no category.
            return DBHelper.GetData("SELECT c.item_clsno, c.item_clsname, c.cls_parent FROM t_bd_item_cls c JOIN t_sys_oper_data_grant g ON g.data_no = c.item_clsno"
                + " AND g.data_type = '0' AND g.data_grant = '1' WHERE g.oper_id = @oper_id ORDER BY c.item_clsno", DBHelper.Param("@oper_id", operId));
        }

        /// <summary>
        /// 删除、保存的结果提示
        /// </summary>
        public string AlterMessage { get; private set; }

        /// <summary>
        /// One column list for single-row reads and paged results, so both return the same shape.
        /// </summary>
        private const string ClsColumns = "item_clsno, item_clsname, cls_parent, display_flag, comp_rate, net_flag";

        /// <summary>
        /// 一个类别
        /// </summary>
        public DataTable Select(string clsNo)
        {
            return DBHelper.GetData("SELECT " + ClsColumns + " FROM t_bd_item_cls WHERE item_clsno = @item_clsno", DBHelper.Param("@item_clsno", clsNo));
        }

        /// <summary>
        /// 全部类别，分页
        /// </summary>
        public PagingBase Select(PagingBase pageModel)
        {
            // An empty node and an empty key become the patterns % and %%, which match every
            // category.
            return Select(string.Empty, string.Empty, pageModel, "ALL");
        }

        /// <summary>
        /// 类别nodeType及其下级中编码或名称含关键字的类别，分页；grant不是ALL时只取其中（逗号分隔）列出的类别及其下级
        /// </summary>
        public PagingBase Select(string nodeType, string key, PagingBase pageModel, string grant)
        {
            string g = (grant ?? string.Empty).Trim();
            // Unlike SelectByParentNo, the grant here keeps only granted codes and their
            // descendants, not their ancestors. Null node or key are treated as empty, so both
            // empty means no filter.
            return PagingQuery.Fill(pageModel, ClsColumns, "FROM t_bd_item_cls WHERE item_clsno LIKE @node AND (item_clsno LIKE @key OR item_clsname LIKE @key)"
                + (g == string.Empty || g.ToUpper() == "ALL" ? string.Empty : " AND EXISTS (SELECT 1 FROM dbo.split(@grant, ',') s WHERE item_clsno LIKE s.col + '%')"),
                "item_clsno", new[] { "item_clsno", "item_clsname", "cls_parent", "comp_rate" },
                DBHelper.Param("@node", (nodeType ?? string.Empty) + "%"), DBHelper.Param("@key", "%" + (key ?? string.Empty) + "%"), DBHelper.Param("@grant", g));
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
            // A fresh PagingBase with GeAllData set is passed and its ResultDt is returned; the
            // grant is fixed to ALL, so no restriction applies.
            PagingBase page = Select(nodeType, key, new PagingBase { GeAllData = true }, "ALL");
            return page.ResultDt;
        }

        /// <summary>
        /// 同一上级下是否已有此名称的其他类别
        /// </summary>
        public bool ExistsClsName(string parentNo, string clsName, string clsNo)
        {
            // Excluding clsNo itself lets an edited category keep its own name; a null parent is
            // compared as empty, which matches top-level rows whose cls_parent is NULL.
            return DBHelper.GetData("SELECT item_clsno FROM t_bd_item_cls WHERE ISNULL(cls_parent, '') = @parent AND item_clsname = @name AND item_clsno <> @item_clsno",
                DBHelper.Param("@parent", parentNo ?? string.Empty), DBHelper.Param("@name", clsName), DBHelper.Param("@item_clsno", clsNo ?? string.Empty)).Rows.Count > 0;
        }

        /// <summary>
        /// Returns 0 and sets AlterMessage when the code already exists; otherwise it returns the
        /// result of ModelSql.Insert and leaves AlterMessage unchanged.
        /// </summary>
        public int InsertCls(t_bd_item_cls model)
        {
            if (Select(model.item_clsno).Rows.Count > 0)
            {
                AlterMessage = "类别编码已经存在！";
                return 0;
            }
            return ModelSql.Insert("t_bd_item_cls", model);
        }

        /// <summary>
        /// Updates the row keyed by item_clsno; no name or parent check is made here, since
        /// ExistsClsName is the separate test for names.
        /// </summary>
        public int UpdateCls(t_bd_item_cls model)
        {
            return ModelSql.Update("t_bd_item_cls", model, "item_clsno");
        }

        /// <summary>
        /// 删除类别：有下级类别或有商品使用时不删，AlterMessage说明结果
        /// </summary>
        public int Delete(string clsNo)
        {
            // A child is found either through cls_parent or through a code prefix, so a
            // sub-category linked in only one of these ways still blocks deletion; deleting 01
            // stops when 0101 exists.
            if (DBHelper.GetData("SELECT item_clsno FROM t_bd_item_cls WHERE item_clsno <> @item_clsno AND (cls_parent = @item_clsno OR item_clsno LIKE @prefix)",
                DBHelper.Param("@item_clsno", clsNo), DBHelper.Param("@prefix", clsNo + "%")).Rows.Count > 0)
            {
                AlterMessage = "该类别下有子类别，不允许删除！";
                return 0;
            }
            // Only items placed directly in this category are checked, because the first check has
            // already refused any category that has children.
            if (DBHelper.GetData("SELECT item_no FROM t_bd_item_info WHERE item_clsno = @item_clsno", DBHelper.Param("@item_clsno", clsNo)).Rows.Count > 0)
            {
                AlterMessage = "该类别下有商品，不允许删除！";
                return 0;
            }
            int n = DBHelper.ExecuteNonQuery("DELETE FROM t_bd_item_cls WHERE item_clsno = @item_clsno", DBHelper.Param("@item_clsno", clsNo));
            // Zero affected rows means the code was not there, which gets a different message from
            // a blocked delete; both cases return 0.
            AlterMessage = n > 0 ? "删除成功！" : "删除失败，类别不存在！";
            return n;
        }
    }
}
