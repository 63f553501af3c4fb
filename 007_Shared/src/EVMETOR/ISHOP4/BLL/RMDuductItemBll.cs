/*
 * Maintains per-branch item commission rates in t_bd_deduct_item_set. GetItemSet reads one rate
 * and AddSet overwrites one by delete-then-insert. ItemSetCopy copies a branch's rates to another
 * branch in two statements sharing one source filter. Items can be narrowed by category prefix or
 * by brand through t_bd_item_info.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 门店按商品的提成设置（t_bd_deduct_item_set）
    /// </summary>
    public class RMDuductItemBll
    {
        /// <summary>
        /// Returns null when the item has no rate. Codes and dpfm_type are trimmed. A NULL
        /// item_rate makes Convert.ToDecimal throw.
        /// </summary>
        public t_bd_deduct_item_set GetItemSet(string branchNo, string itemNo)
        {
            DataTable dt = DBHelper.GetData("SELECT branch_no, item_no, dpfm_type, item_rate, memo FROM t_bd_deduct_item_set WHERE branch_no = @branch_no AND item_no = @item_no",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@item_no", itemNo));
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow dr = dt.Rows[0];
            return new t_bd_deduct_item_set
            {
                branch_no = dr["branch_no"].ToString().Trim(), item_no = dr["item_no"].ToString().Trim(), dpfm_type = Convert.ToString(dr["dpfm_type"]).Trim(),
                item_rate = Convert.ToDecimal(dr["item_rate"]), memo = Convert.ToString(dr["memo"])
            };
        }

        /// <summary>
        /// 保存门店一个商品的提成：已有则修改
        /// </summary>
        public int AddSet(t_bd_deduct_item_set model)
        {
            // Removes any existing rate first so the following insert acts as an overwrite.
            DBHelper.ExecuteNonQuery("DELETE FROM t_bd_deduct_item_set WHERE branch_no = @branch_no AND item_no = @item_no",
                DBHelper.Param("@branch_no", model.branch_no), DBHelper.Param("@item_no", model.item_no));
            // The return is the insert's count only; a null memo is stored as an empty string.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_deduct_item_set (branch_no, item_no, dpfm_type, item_rate, memo) VALUES (@branch_no, @item_no, @dpfm_type, @item_rate, @memo)",
                DBHelper.Param("@branch_no", model.branch_no), DBHelper.Param("@item_no", model.item_no), DBHelper.Param("@dpfm_type", model.dpfm_type),
                DBHelper.Param("@item_rate", model.item_rate), DBHelper.Param("@memo", model.memo ?? string.Empty));
        }

        /// <summary>
        /// 把model门店的商品提成复制到toBranch（itemCls非空时只取该类别及下级的商品，itemBrand非空时只取该品牌的），
        /// 覆盖其同商品的设置；返回复制的条数
        /// </summary>
        public int ItemSetCopy(t_bd_deduct_item_set model, string toBranch, string itemCls, string itemBrand)
        {
            // A new parameter array is made for each statement rather than sharing one between
            // them.
            Func<System.Data.SqlClient.SqlParameter[]> ps = () => new[] { DBHelper.Param("@from", model.branch_no), DBHelper.Param("@to", toBranch),
                DBHelper.Param("@cls", itemCls ?? string.Empty), DBHelper.Param("@brand", itemBrand ?? string.Empty) };
            // The inner JOIN means only rates whose item exists in t_bd_item_info are copied, even
            // with both filters empty. Category "01" takes items in "01", "0101" and so on.
            const string source = "FROM t_bd_deduct_item_set f JOIN t_bd_item_info i ON i.item_no = f.item_no WHERE f.branch_no = @from "
                + "AND (@cls = '' OR i.item_clsno LIKE @cls + '%') AND (@brand = '' OR i.item_brand = @brand)";
            // Clears the target's rates for the same items first so each item ends with one copied
            // rate.
            DBHelper.ExecuteNonQuery("DELETE FROM t_bd_deduct_item_set WHERE branch_no = @to AND item_no IN (SELECT f.item_no " + source + ")", ps());
            // Returns the number of rates inserted at the target.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_deduct_item_set (branch_no, item_no, dpfm_type, item_rate, memo) SELECT @to, f.item_no, f.dpfm_type, f.item_rate, f.memo " + source, ps());
        }
    }
}
