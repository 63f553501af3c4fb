/*
 * Handles new-item applications from entry to approval. InsertItem and UpdateApp write the
 * application, and SelectOrderMessage reads it back with display names. ApproveFlag copies it into
 * t_bd_item_info, and UpdateInPriceByGoods pushes its prices to one branch.
 */
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 新品申请（t_bd_appitem_info）：门店申请新商品，审核后转入商品资料
    /// </summary>
    public partial class BDAppitemInfoBll
    {
        /// <summary>
        /// 新增新品申请（未审核）
        /// </summary>
        public int InsertItem(t_bd_appitem_info model, string itemNo)
        {
            // An item_no already on the model takes precedence over the argument. The passed model
            // itself is modified and is always saved as unapproved.
            model.item_no = string.IsNullOrEmpty(model.item_no) ? itemNo : model.item_no;
            model.approve_flag = "0";
            return ModelSql.Insert("t_bd_appitem_info", model);
        }

        /// <summary>
        /// 修改新品申请
        /// </summary>
        public int UpdateApp(t_bd_appitem_info model, string itemNo)
        {
            // The argument always replaces the model's item_no, which is then passed as the key
            // column for the update.
            model.item_no = itemNo;
            return ModelSql.Update("t_bd_appitem_info", model, "item_no");
        }

        /// <summary>
        /// 新品申请（带类别名称item_clsname、品牌名称brand_name、主供应商名称supcust_name）
        /// </summary>
        public DataTable SelectOrderMessage(string itemNo)
        {
            // The left joins keep the application row even when its class, brand or supplier is
            // missing; those names are then null.
            return DBHelper.GetData("SELECT a.*, c.item_clsname, b.item_brandname AS brand_name, s.sup_name AS supcust_name FROM t_bd_appitem_info a"
                + " LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno LEFT JOIN t_bd_item_brand b ON b.item_brand = a.item_brand"
                + " LEFT JOIN t_bd_supcust_info s ON s.supcust_no = a.main_supcust WHERE a.item_no = @item_no", DBHelper.Param("@item_no", itemNo));
        }

        /// <summary>
        /// 审核新品申请：未审核、货号还不在商品资料中时转入商品资料并置为已审核。返回转入的商品数（0为审核失败）
        /// </summary>
        public int ApproveFlag(string itemNo)
        {
            // The columns are the property names both model types share, in t_bd_item_info's
            // property order; for example, shared item_no and item_name give "item_no, item_name".
            string columns = string.Join(", ", typeof(t_bd_item_info).GetProperties().Select(p => p.Name)
                .Intersect(typeof(t_bd_appitem_info).GetProperties().Select(p => p.Name)));
            // Copies the row only if the application is not yet approved (null counts as '0') and
            // the item is not already in t_bd_item_info. A second approval therefore inserts
            // nothing and returns 0, as does a missing application.
            int count = DBHelper.ExecuteNonQuery("INSERT INTO t_bd_item_info (" + columns + ") SELECT " + columns + " FROM t_bd_appitem_info"
                + " WHERE item_no = @item_no AND ISNULL(approve_flag, '0') <> '1' AND NOT EXISTS (SELECT 1 FROM t_bd_item_info WHERE item_no = @item_no)",
                DBHelper.Param("@item_no", itemNo));
            if (count > 0)
            {
                // The flag is set only after a row was copied, so a failed approval leaves the
                // application unapproved.
                DBHelper.ExecuteNonQuery("UPDATE t_bd_appitem_info SET approve_flag = '1' WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
            }
            return count;
        }

        /// <summary>
        /// 按商品定进价：申请门店branchNo的该商品门店进价改为申请的进价（没有门店价格时新增，售价、会员价取申请的）
        /// </summary>
        public int UpdateInPriceByGoods(string itemNo, string branchNo)
        {
            int count = DBHelper.ExecuteNonQuery("UPDATE t_pc_branch_price SET price = (SELECT price FROM t_bd_appitem_info WHERE item_no = @item_no)"
                + " WHERE branch_no = @branch_no AND item_no = @item_no", DBHelper.Param("@item_no", itemNo), DBHelper.Param("@branch_no", branchNo));
            // When no branch price row exists, one is inserted from the application with its
            // price, sale_price and vip_price. The result is 0 if the application is missing as
            // well.
            if (count == 0)
            {
                count = DBHelper.ExecuteNonQuery("INSERT INTO t_pc_branch_price (branch_no, item_no, price, sale_price, vip_price)"
                    + " SELECT @branch_no, item_no, price, sale_price, vip_price FROM t_bd_appitem_info WHERE item_no = @item_no",
                    DBHelper.Param("@item_no", itemNo), DBHelper.Param("@branch_no", branchNo));
            }
            return count;
        }
    }
}
