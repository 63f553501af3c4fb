/*
 * Helpers for pages: show an alert through BasePage, get a new document number from CommonBLL, and
 * read an item's retail price for a branch.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Common
{
    public partial class PubClass
    {
        /// <summary>
        /// 页面弹出提示
        /// </summary>
        public static void Alert(string message, System.Web.UI.Page page)
        {
            PublicComponent.BasePage.Alert(message, page);
        }

        /// <summary>
        /// 取新单号（不分门店）：单据类型+yyMMdd+4位序号
        /// </summary>
        public static string GetSheetNo(string transNo)
        {
            // An empty second argument asks CommonBLL for a number that does not depend on the
            // branch.
            return EVMETOR.ISHOP4.BLL.CommonBLL.GetSheetNo(transNo, string.Empty);
        }

        /// <summary>
        /// 商品在机构的零售价：有机构价（t_pc_branch_price）取机构价，否则取商品档案的零售价
        /// </summary>
        public static decimal GetSalePrice(string itemNo, string branchNo)
        {
            // ISNULL picks the first branch price for the item and branch, and falls back to the
            // item record's sale_price when there is none.
            object price = DBHelper.ExecuteScalar("SELECT ISNULL((SELECT TOP 1 p.sale_price FROM t_pc_branch_price p WHERE p.item_no = i.item_no AND p.branch_no = @branch_no), i.sale_price) "
                + "FROM t_bd_item_info i WHERE i.item_no = @item_no", DBHelper.Param("@item_no", itemNo), DBHelper.Param("@branch_no", branchNo));
            // An unknown item gives no row (null), and a NULL price on both sides gives DBNull;
            // each of these returns 0.
            return price == null || price == DBNull.Value ? 0 : Convert.ToDecimal(price);
        }
    }
}
