/*
 * Reads and saves the default values for new items, kept in t_bd_item_setup under the item number
 * default.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 新商品默认值（t_bd_item_setup，item_no为default）
    /// </summary>
    public partial class BDItemSetupBll
    {
        public bool Exists(string itemNo)
        {
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_setup WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 默认值行
        /// </summary>
        public DataTable Select()
        {
            // Returns an empty table when no default row has been saved yet.
            return DBHelper.GetData("SELECT * FROM t_bd_item_setup WHERE item_no = 'default'");
        }

        public int Insert(t_bd_item_setup entity)
        {
            return ModelSql.Insert("t_bd_item_setup", entity);
        }

        public int Update(t_bd_item_setup entity)
        {
            // ModelSql.Update is given item_no as the key column, so the entity's item_no picks
            // the row.
            return ModelSql.Update("t_bd_item_setup", entity, "item_no");
        }
    }
}
