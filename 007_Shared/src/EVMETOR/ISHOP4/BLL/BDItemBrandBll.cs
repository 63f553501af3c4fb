/*
 * Answers questions about brand code layout that decide whether brands can switch between
 * multi-level codes and the single-level six-digit scheme. Each check is one COUNT query run
 * through the Count helper. The hierarchy is read from code prefixes, not from a parent column.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品品牌（t_bd_item_brand）。多级品牌的下级编码以上级编码开头，一级品牌为2位编码；
    /// 启用“品牌编码采用一级六位”后品牌只有一级，编码6位。
    /// </summary>
    public partial class BDItemBrandBll
    {
        /// <summary>
        /// 是否有品牌带下级品牌（有编码以另一品牌编码开头的品牌）
        /// </summary>
        public bool IsHaveSubBrandForTopBrand()
        {
            // The self-join pairs each brand with every other brand whose code starts with it,
            // such as 01 with 0102; any such pair means a sub-brand exists.
            return Count("SELECT COUNT(*) FROM t_bd_item_brand a JOIN t_bd_item_brand b ON b.item_brand <> a.item_brand AND b.item_brand LIKE a.item_brand + '%'") > 0;
        }

        /// <summary>
        /// 是否有6位编码的品牌
        /// </summary>
        public bool IsHave6bitBrandNo()
        {
            return Count("SELECT COUNT(*) FROM t_bd_item_brand WHERE LEN(item_brand) = 6") > 0;
        }

        /// <summary>
        /// 一级品牌（编码不以其它品牌编码开头）是否不全是2位编码：是则不能恢复多级品牌
        /// </summary>
        public bool IsOnlyHave2bitBrandNo()
        {
            // A top brand is one whose code starts with no other brand's code; the query counts
            // top brands whose length is not 2, so true means multi-level codes cannot be
            // restored.
            return Count("SELECT COUNT(*) FROM t_bd_item_brand a WHERE LEN(a.item_brand) <> 2 AND NOT EXISTS " +
                "(SELECT 1 FROM t_bd_item_brand b WHERE b.item_brand <> a.item_brand AND a.item_brand LIKE b.item_brand + '%')") > 0;
        }

        /// <summary>
        /// Runs a parameterless scalar query and converts its single value to int.
        /// </summary>
        private static int Count(string sql)
        {
            return Convert.ToInt32(DBHelper.ExecuteScalar(sql));
        }
    }
}
