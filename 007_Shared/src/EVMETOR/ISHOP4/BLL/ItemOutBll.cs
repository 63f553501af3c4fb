using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品淘汰、停售、停购与恢复
    /// </summary>
    public partial class ItemOutBll
    {
        /// <summary>
        /// 商品状态改为非正常时，与之关联的自动转货组合商品在门店branchNo（为空时全部门店）停止销售（sale_flag 2）。
        /// itemNos为逗号分隔的货号；type "1"时它们是头商品（改其成分），否则是成分（改其头商品）
        /// </summary>
        public int UpdateCombineItemSaleFlag(string branchNo, string itemNos, string saleFlag, string type)
        {
            string related = type == "1"
                ? "SELECT item_no FROM t_bd_item_combsplit WHERE comb_item_no IN (SELECT col FROM dbo.split(@items, ','))"
                : "SELECT comb_item_no FROM t_bd_item_combsplit WHERE item_no IN (SELECT col FROM dbo.split(@items, ','))";
            return DBHelper.ExecuteNonQuery("UPDATE t_pc_branch_price SET sale_flag = '2' WHERE item_no IN (" + related + ") AND (@branch_no = '' OR branch_no = @branch_no)",
                DBHelper.Param("@items", itemNos ?? string.Empty), DBHelper.Param("@branch_no", branchNo ?? string.Empty));
        }
    }
}
