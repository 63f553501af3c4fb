/*
 * Maintains each item's tax classification code in t_bd_item_tax, keyed by item number. It offers
 * single-row reads and writes, a bulk lookup and insert for many items, and a paged search that
 * joins in item names.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品税收分类编码（t_bd_item_tax）
    /// </summary>
    public partial class BDItemTaxBll
    {
        public bool Exists(string itemNo)
        {
            return Select(itemNo).Rows.Count > 0;
        }

        public DataTable Select(string itemNo)
        {
            return DBHelper.GetData("SELECT item_no, tax_no, oper_date FROM t_bd_item_tax WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
        }

        public int Insert(t_bd_item_tax entity)
        {
            return ModelSql.Insert("t_bd_item_tax", entity);
        }

        public int Update(t_bd_item_tax entity)
        {
            // ModelSql.Update is given item_no as the key column.
            return ModelSql.Update("t_bd_item_tax", entity, "item_no");
        }

        public int Delete(string itemNo)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_item_tax WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
        }

        /// <summary>
        /// 已有税收编码的商品（在itemNos中的）
        /// </summary>
        public DataTable SelectByItems(string[] itemNos)
        {
            // Numbers are joined with commas for dbo.split; a null array makes string.Join throw
            // ArgumentNullException.
            return DBHelper.GetData("SELECT item_no, tax_no FROM t_bd_item_tax WHERE item_no IN (SELECT col FROM dbo.split(@items, ','))",
                DBHelper.Param("@items", string.Join(",", itemNos)));
        }

        public int InsertAll(List<t_bd_item_tax> entities)
        {
            // Inserts one entity at a time and sums the affected-row counts; an empty list returns
            // 0.
            return entities.Sum(e => Insert(e));
        }

        /// <summary>
        /// 税收编码列表（带商品名称），queryKey按货号、名称模糊查询
        /// </summary>
        public PagingBase GetList(string queryKey, PagingBase pageModel)
        {
            // The LEFT JOIN keeps tax rows whose item is gone; a null or empty key gives %% and so
            // lists every tax row.
            return PagingQuery.Fill(pageModel, "t.item_no, i.item_name, t.tax_no, t.oper_date",
                "FROM t_bd_item_tax t LEFT JOIN t_bd_item_info i ON i.item_no = t.item_no WHERE (t.item_no LIKE @key OR i.item_name LIKE @key)",
                "t.item_no", new[] { "item_no", "item_name", "tax_no", "oper_date" }, DBHelper.Param("@key", "%" + queryKey + "%"));
        }
    }
}
