/*
 * Supplies the data checks of the file-optimization feature. It lists suppliers or customers by
 * flag with an optional code list, finds codes that are duplicated within one flag ignoring case,
 * and finds names used by another record. It also checks that branches and member cards exist,
 * lists the components of combination items, and writes back edited supplier and customer fields.
 * The three list methods share SelectByFlag, which returns every column of t_bd_supcust_info
 * ordered by code.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 资料检查与优化（FileOptimization）用到的供应商、客户、组合商品查询与修改
    /// </summary>
    public partial class BDSupcustInfoBll
    {
        private static DataTable SelectByFlag(string flag, string quotedNos)
        {
            // The quoted list is passed through BDItemInfoBll.UnquoteList and split on commas in
            // SQL by dbo.split. When the resulting @nos is empty the IN filter is skipped and
            // every row of the flag comes back.
            return DBHelper.GetData("SELECT * FROM t_bd_supcust_info WHERE supcust_flag = @flag AND (@nos = '' OR supcust_no IN (SELECT col FROM dbo.split(@nos, ','))) ORDER BY supcust_no",
                DBHelper.Param("@flag", flag), DBHelper.Param("@nos", BDItemInfoBll.UnquoteList(quotedNos)));
        }

        /// <summary>
        /// 全部供应商
        /// </summary>
        public DataTable SelectSup()
        {
            // Unlike SelectSup(string), which returns three columns, this overload returns every
            // column of every supplier.
            return SelectByFlag("S", "");
        }

        /// <summary>
        /// 供应商（nos为引号括起、逗号分隔的编码，为空时取全部）
        /// </summary>
        public DataTable SelectAllSup(string nos)
        {
            return SelectByFlag("S", nos);
        }

        /// <summary>
        /// 客户（nos为引号括起、逗号分隔的编码，为空时取全部）
        /// </summary>
        public DataTable SelectAllCust(string nos)
        {
            return SelectByFlag("C", nos);
        }

        /// <summary>
        /// 编码（不分大小写）是否被同类（S供应商，C客户）的多条资料使用
        /// </summary>
        public bool IsRepeat(string supcustNo, string flag)
        {
            // The record itself is counted once, so only a count above one is a clash. E.g. rows
            // "s01" and "S01" both flagged S give a count of 2 and true, while the same two codes
            // under different flags do not.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_supcust_info WHERE UPPER(supcust_no) = UPPER(@no) AND supcust_flag = @flag",
                DBHelper.Param("@no", supcustNo), DBHelper.Param("@flag", flag))) > 1;
        }

        /// <summary>
        /// 名称是否已被同类的其他供应商/客户使用
        /// </summary>
        public bool SelectSupName(string supName, string supcustNo, string flag)
        {
            // Leaving out the record's own code lets a record keep its current name without being
            // reported as a clash.
            return DBHelper.GetData("SELECT supcust_no FROM t_bd_supcust_info WHERE sup_name = @name AND supcust_no <> @no AND supcust_flag = @flag",
                DBHelper.Param("@name", supName), DBHelper.Param("@no", supcustNo), DBHelper.Param("@flag", flag)).Rows.Count > 0;
        }

        /// <summary>
        /// 机构是否存在
        /// </summary>
        public bool ExistBranch(string branchNo)
        {
            return DBHelper.GetData("SELECT branch_no FROM t_bd_branch_info WHERE branch_no = @no", DBHelper.Param("@no", branchNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 会员卡是否存在
        /// </summary>
        public bool ExistVip(string cardId)
        {
            return DBHelper.GetData("SELECT card_id FROM t_rm_vip_info WHERE card_id = @id", DBHelper.Param("@id", cardId)).Rows.Count > 0;
        }

        /// <summary>
        /// 组合商品的成分及组合商品档案的库存方式、组合类型
        /// </summary>
        public DataTable SelectCombina()
        {
            // The LEFT JOINs keep component rows whose combination item or component item is
            // missing from t_bd_item_info; item_name, stock_type and combine_sta are then NULL.
            return DBHelper.GetData("SELECT s.comb_item_no, s.item_no, i.item_name, c.stock_type, c.combine_sta FROM t_bd_item_combsplit s"
                + " LEFT JOIN t_bd_item_info c ON c.item_no = s.comb_item_no LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no ORDER BY s.comb_item_no, s.item_no");
        }

        /// <summary>
        /// 修改供应商/客户资料
        /// </summary>
        public void Update(t_bd_supcust_info model)
        {
            // Only name, region, mobile and telephone are written. Rows are matched by supcust_no
            // alone, so every row with that code receives these values.
            DBHelper.ExecuteNonQuery("UPDATE t_bd_supcust_info SET sup_name = @name, supcust_clsno = @cls, mobile = @mobile, sup_tel = @tel WHERE supcust_no = @no",
                DBHelper.Param("@name", model.sup_name), DBHelper.Param("@cls", model.supcust_clsno), DBHelper.Param("@mobile", model.mobile),
                DBHelper.Param("@tel", model.sup_tel), DBHelper.Param("@no", model.supcust_no));
        }
    }
}
