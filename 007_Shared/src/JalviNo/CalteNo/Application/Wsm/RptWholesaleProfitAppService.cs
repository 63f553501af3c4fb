/*
 * Declares the wholesale gross-profit report services, one class per pairing of a column set with
 * a grouping dimension. Eight classes pair WsmColumns.Profit with branch, branch area, big class,
 * class, brand, item, sheet or customer. Four pair WsmColumns.Analyze with branch, customer, item
 * or sheet. Each class has only a constructor that hands its pair to RptWholesaleAppService, so
 * any query or grouping behaviour comes from that base. The generic argument names the row type,
 * and the row type supplies the dimension columns ahead of the inherited amount columns.
 */
namespace JalviNo.CalteNo.Application.Wsm
{
    // 批发毛利：批发销售（SO）减批发退货（RI），成本为明细的成本价；“汇总分析”另分列批发与退货金额。

    /// <summary>
    /// 批发毛利-分店汇总
    /// </summary>
    public class RptWholesaleProfitBranchSummaryAppService : RptWholesaleAppService<RptWholesaleProfitBranchSummaryDTO>
    {
        /// <summary>
        /// Groups by branch, filling branch_no and branch_name ahead of the WsmProfitRow amounts.
        /// </summary>
        public RptWholesaleProfitBranchSummaryAppService() : base(WsmColumns.Profit, WsmDim.Branch)
        {
        }
    }

    /// <summary>
    /// 批发毛利-分店区域汇总
    /// </summary>
    public class RptWholesaleProfitBranchAreaSummaryAppService : RptWholesaleAppService<RptWholesaleProfitBranchAreaSummaryDTO>
    {
        /// <summary>
        /// Same columns as the branch report, grouped one level up by branch area.
        /// </summary>
        public RptWholesaleProfitBranchAreaSummaryAppService() : base(WsmColumns.Profit, WsmDim.BranchArea)
        {
        }
    }

    /// <summary>
    /// 批发毛利-大类汇总
    /// </summary>
    public class RptWholesaleProfitBigClsSummaryAppService : RptWholesaleAppService<RptWholesaleProfitClsSummaryDTO>
    {
        /// <summary>
        /// Shares its row type with the class report, so both come back with identical column
        /// names.
        /// </summary>
        public RptWholesaleProfitBigClsSummaryAppService() : base(WsmColumns.Profit, WsmDim.BigCls)
        {
        }
    }

    /// <summary>
    /// 批发毛利-类别汇总
    /// </summary>
    public class RptWholesaleProfitClsSummaryAppService : RptWholesaleAppService<RptWholesaleProfitClsSummaryDTO>
    {
        /// <summary>
        /// Differs from the big-class service only in the dimension passed to the base.
        /// </summary>
        public RptWholesaleProfitClsSummaryAppService() : base(WsmColumns.Profit, WsmDim.Cls)
        {
        }
    }

    /// <summary>
    /// 批发毛利-品牌汇总
    /// </summary>
    public class RptWholesaleProfitBrandSummaryAppService : RptWholesaleAppService<RptWholesaleProfitBrandSummaryDTO>
    {
        public RptWholesaleProfitBrandSummaryAppService() : base(WsmColumns.Profit, WsmDim.Brand)
        {
        }
    }

    /// <summary>
    /// 批发毛利-商品汇总
    /// </summary>
    public class RptWholesaleProfitItemSummaryAppService : RptWholesaleAppService<RptWholesaleProfitItemSummaryDTO>
    {
        public RptWholesaleProfitItemSummaryAppService() : base(WsmColumns.Profit, WsmDim.Item)
        {
        }
    }

    /// <summary>
    /// 批发毛利-单据汇总
    /// </summary>
    public class RptWholesaleProfitSheetSummaryAppService : RptWholesaleAppService<RptWholesaleProfitSheetSummaryDTO>
    {
        /// <summary>
        /// The sheet row also carries trans_no, so returns can be told apart from sales.
        /// </summary>
        public RptWholesaleProfitSheetSummaryAppService() : base(WsmColumns.Profit, WsmDim.Sheet)
        {
        }
    }

    /// <summary>
    /// 批发毛利-客户汇总
    /// </summary>
    public class RptWholesaleProfitSupcustSummaryAppService : RptWholesaleAppService<RptWholesaleProfitSupcustSummaryDTO>
    {
        /// <summary>
        /// Passes WsmDim.Cust, matching the supcust_no and sup_name columns of its row type.
        /// </summary>
        public RptWholesaleProfitSupcustSummaryAppService() : base(WsmColumns.Profit, WsmDim.Cust)
        {
        }
    }

    /// <summary>
    /// 批发毛利汇总分析-分店
    /// </summary>
    public class RptWholesaleProfitSummarybranchAnalyzeAppService : RptWholesaleAppService<RptWholesaleProfitSummarybranchAnalyzeDTO>
    {
        /// <summary>
        /// Uses the Analyze column set, so wholesale and return amounts show in separate columns
        /// instead of a single netted sale amount.
        /// </summary>
        public RptWholesaleProfitSummarybranchAnalyzeAppService() : base(WsmColumns.Analyze, WsmDim.Branch)
        {
        }
    }

    /// <summary>
    /// 批发毛利汇总分析-客户
    /// </summary>
    public class RptWholesaleProfitSummarycustAnalyzeAppService : RptWholesaleAppService<RptWholesaleProfitSummarycustAnalyzeDTO>
    {
        public RptWholesaleProfitSummarycustAnalyzeAppService() : base(WsmColumns.Analyze, WsmDim.Cust)
        {
        }
    }

    /// <summary>
    /// 批发毛利汇总分析-商品
    /// </summary>
    public class RptWholesaleProfitSummaryitemAnalyzeAppService : RptWholesaleAppService<RptWholesaleProfitSummaryitemAnalyzeDTO>
    {
        public RptWholesaleProfitSummaryitemAnalyzeAppService() : base(WsmColumns.Analyze, WsmDim.Item)
        {
        }
    }

    /// <summary>
    /// 批发毛利汇总分析-单据
    /// </summary>
    public class RptWholesaleProfitSummarysheetAnalyzeAppService : RptWholesaleAppService<RptWholesaleProfitSummarysheetAnalyzeDTO>
    {
        /// <summary>
        /// Analyze columns per sheet, with the same identifying columns as the profit sheet report.
        /// </summary>
        public RptWholesaleProfitSummarysheetAnalyzeAppService() : base(WsmColumns.Analyze, WsmDim.Sheet)
        {
        }
    }
}
