/*
 * Writes an item's prices to the branch price table and reads price rows back for one branch.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class PCBranchPriceBll
    {
        /// <summary>
        /// 把商品的各价格写到它在全部门店的价格记录
        /// </summary>
        public int UpdateAllPrice(t_pc_branch_price model)
        {
            // item_no is the only key, so every non-null property of the model is written to that
            // item's row in every branch.
            return ModelSql.Update("t_pc_branch_price", model, "item_no");
        }

        /// <summary>
        /// 门店的商品价格记录（itemNo可为逗号分隔的多个货号）
        /// </summary>
        public DataTable SelectPCBranchPriceInfo(string branchNo, string itemNo)
        {
            return DBHelper.GetData("SELECT * FROM t_pc_branch_price WHERE branch_no = @branch_no AND item_no IN (SELECT col FROM dbo.split(@item_no, ','))",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@item_no", itemNo));
        }
    }
}
