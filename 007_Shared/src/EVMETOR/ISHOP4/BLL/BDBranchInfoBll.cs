/*
 * Manages branches and warehouses in t_bd_branch_info, where a warehouse has a number longer than
 * four characters whose first four are its branch's number. The lists come straight from DBHelper,
 * GetBranchByID pages through PagingQuery.Fill, and the warehouse helpers build on that
 * four-character prefix. CheckBusiness and BranchExistStock are queries only, and Delete removes a
 * row without calling them. updateBranchZno writes back letter codes from a table with the columns
 * GetBranchZnoList returns.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 机构（分店、仓库）资料：分店编号4位，其仓库为分店编号加后缀；分店的上级分店为branch_header，区域为branch_clsno
    /// </summary>
    public partial class BDBranchInfoBll
    {
        /// <summary>
        /// 区域下的机构（area为空时全部）：编号、名称、上级分店（以自己为店头的分店没有上级）
        /// </summary>
        public DataTable SelectBranchByArea(string area)
        {
            // An area matches its branches directly and their warehouses through the prefix. For
            // example, branch "0001" in area "A1" also brings in "000101". A branch_header equal
            // to the branch's own number is shown as ''.
            return DBHelper.GetData("SELECT branch_no, branch_name, CASE WHEN branch_header = branch_no THEN '' ELSE ISNULL(branch_header, '') END AS branch_header FROM t_bd_branch_info " +
                "WHERE @area = '' OR branch_clsno = @area OR (LEN(branch_no) > 4 AND LEFT(branch_no, 4) IN (SELECT branch_no FROM t_bd_branch_info WHERE branch_clsno = @area)) ORDER BY branch_no",
                DBHelper.Param("@area", area ?? string.Empty));
        }

        /// <summary>
        /// 全部机构（编号、名称、类型、上级分店）
        /// </summary>
        public DataTable SelectBranch()
        {
            return DBHelper.GetData("SELECT branch_no, branch_name, trade_type, branch_header FROM t_bd_branch_info ORDER BY branch_no");
        }

        /// <summary>
        /// 机构列表：branchNo为所选机构（空为全部，选分店时为其本身、其仓库和下级分店），search为编号、名称关键字，area为区域；分页
        /// </summary>
        public PagingBase GetBranchByID(string branchNo, string search, PagingBase pageModel, string area)
        {
            // A prefix match on @branch returns the branch and its warehouses, such as "0001" and
            // "000101", and branch_header = @branch adds its sub-branches. net_flag is shown as
            // text rather than a code.
            return PagingQuery.Fill(pageModel,
                "b.branch_no, b.branch_name, b.branch_clsno, a.branch_clsname, b.trade_type, b.branch_header, b.address, b.branch_tel, b.memo, " +
                "CASE WHEN b.net_flag = '1' THEN '已上架' ELSE '未上架' END AS net_flag",
                "FROM t_bd_branch_info b LEFT JOIN t_bd_branch_area a ON a.branch_clsno = b.branch_clsno " +
                "WHERE (@branch = '' OR b.branch_no LIKE @branch + '%' OR b.branch_header = @branch) " +
                "AND (@kw = '' OR b.branch_no LIKE '%' + @kw + '%' OR b.branch_name LIKE '%' + @kw + '%') " +
                "AND (@area = '' OR b.branch_clsno = @area)",
                "b.branch_no", new[] { "branch_no", "branch_name", "branch_clsno", "trade_type" },
                DBHelper.Param("@branch", branchNo ?? string.Empty), DBHelper.Param("@kw", search ?? string.Empty), DBHelper.Param("@area", area ?? string.Empty));
        }

        /// <summary>
        /// 一个机构的资料（含网店状态net_flag：1上架；加盟店的自动加盟auto_join、自动自采auto_selft：1启用）
        /// </summary>
        public DataTable GetBranchInfoByID(string branchNo)
        {
            return DBHelper.GetData("SELECT branch_no, branch_name, branch_clsno, trade_type, branch_header, address, branch_tel, memo, net_flag, auto_join, auto_selft FROM t_bd_branch_info WHERE branch_no = @branch",
                DBHelper.Param("@branch", branchNo));
        }

        /// <summary>
        /// 机构是否已发生业务（销售流水、库存流水）
        /// </summary>
        public bool CheckBusiness(string branchNo)
        {
            // Adds the sales-flow and stock-flow counts, so one row in either table is enough to
            // give true.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT (SELECT COUNT(*) FROM t_rm_saleflow WHERE branch_no = @branch) + (SELECT COUNT(*) FROM t_im_flow WHERE branch_no = @branch)",
                DBHelper.Param("@branch", branchNo))) > 0;
        }

        /// <summary>
        /// 分店的仓库
        /// </summary>
        public DataTable ExistsBranch(string branchNo)
        {
            // The length test leaves out the branch itself, so only rows with the branch's
            // four-character prefix plus a suffix come back.
            return DBHelper.GetData("SELECT branch_no, branch_name FROM t_bd_branch_info WHERE LEN(branch_no) > 4 AND LEFT(branch_no, 4) = @branch ORDER BY branch_no",
                DBHelper.Param("@branch", branchNo));
        }

        /// <summary>
        /// 分店的（第一个）仓库编号，没有时为空串
        /// </summary>
        public string GetBranchStock(string branchNo)
        {
            DataTable dt = ExistsBranch(branchNo);
            // Takes the first warehouse in branch_no order, or '' when there is none.
            return dt.Rows.Count > 0 ? dt.Rows[0]["branch_no"].ToString().Trim() : string.Empty;
        }

        /// <summary>
        /// 分店除此仓库外是否还有仓库（仓库可删时为true）
        /// </summary>
        public bool BranchExistStock(string branchNo, string stockNo)
        {
            // Gives true when any warehouse other than stockNo shares the branch's prefix.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_info WHERE LEN(branch_no) > 4 AND LEFT(branch_no, 4) = @branch AND branch_no <> @stock",
                DBHelper.Param("@branch", branchNo), DBHelper.Param("@stock", stockNo))) > 0;
        }

        public int Delete(string branchNo)
        {
            // This delete does not check business, warehouses or sub-branches.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_branch_info WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo));
        }

        /// <summary>
        /// 分店的字母编码（branch_zno）列表
        /// </summary>
        public DataTable GetBranchZnoList()
        {
            // The four-character length keeps branches and leaves out warehouses. A NULL letter
            // code is shown as ''.
            return DBHelper.GetData("SELECT branch_no, branch_name, ISNULL(branch_zno, '') AS branch_zno FROM t_bd_branch_info WHERE LEN(branch_no) = 4 ORDER BY branch_no");
        }

        /// <summary>
        /// 保存表格中各分店的字母编码
        /// </summary>
        public bool updateBranchZno(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                // Fields of a Deleted row cannot be read, so those rows are skipped first. Rows
                // with a blank number are also skipped.
                if (row.RowState == DataRowState.Deleted || row["branch_no"] == DBNull.Value || row["branch_no"].ToString().Trim().Length == 0)
                {
                    continue;
                }
                // Each row is written with its own UPDATE. A DBNull letter code becomes '' through
                // ToString.
                DBHelper.ExecuteNonQuery("UPDATE t_bd_branch_info SET branch_zno = @zno WHERE branch_no = @branch",
                    DBHelper.Param("@zno", row["branch_zno"].ToString().Trim()), DBHelper.Param("@branch", row["branch_no"].ToString().Trim()));
            }
            // Returns true whatever the update counts were.
            return true;
        }
    }
}
