/*
 * Runs a rebate deduction pass over one branch's sale flow and provides two AJAX helpers for the
 * page script: one counts flow rows for a date range, the other creates a deduction header and
 * returns its sheet number. RunDeduct loads flow rows with GetDcmFlowBranch and the branch's
 * rebate rules with GetRebateDetail. For each flow row it picks a matching rule by item, then by
 * brand or class in an order set by isBrandFirst, and writes one rebate flow row per match. All
 * three methods catch exceptions and report failure only through their string result.
 */
using System.Web.UI.WebControls;
using System.Data;
using JalviNo.eShop.FrameWorkLib;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using System.Collections.Generic;
using System;
using Microsoft.Reporting.WebForms;
using System.Web.UI;
using EVMETOR.WebControl;
using EVMETOR.Common;

public partial class ProCode_Rtm_RebatePercentage : BasePage
{
    private SYSPosStatusBll _bll = new SYSPosStatusBll();

    /// <summary>
    /// AJAX registration and branch defaulting run on the first request only; the div sizing script
    /// is registered on every request, postbacks included.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_RebatePercentage), this.Page);
            Init();
        }
        RegisterJs("SetDivHegith(0, '', 'divQuery');", this.Page);
    }

    protected void Init()
    {
        // A login branch other than "0000" fixes the warehouse picker to that branch and disables
        // it.
        if (GVar.LoginBranchNo != "0000")
        {
            ucWarehouse.objNo.Text = GVar.LoginBranchNo;
            ucWarehouse.ctlEnabled = false;
        }
    }

    /// <summary>
    /// Doubles single quotes so the value can sit inside a quoted literal of a DataTable.Select
    /// filter; for example O'Neil becomes O''Neil.
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        return value.Replace("'", "''");
    }

    [AjaxPro.AjaxMethod]
    public string RunDeduct(string beginDate, string endDate, string branchNo, string deductNo, string adt_from, string adt_to, bool isBrandFirst)
    {
        try
        {
            Dictionary<string, string> htParam = new Dictionary<string, string>();
            htParam.Add("oper_date_start", adt_from);
            htParam.Add("oper_date_end", adt_to);
            htParam.Add("branch_no", branchNo);
            htParam.Add("tradeType", GVar.TradeType);
            htParam.Add("loginBranchNo", GVar.LoginBranchNo);
            RptQueryBll queryBll = new RptQueryBll();
            DataTable dtBranch = queryBll.GetDcmFlowBranch(htParam);
            // With no flow rows or no rebate rules nothing is inserted, and the method still
            // returns "true".
            if (dtBranch != null && dtBranch.Rows.Count > 0)
            {
                DataTable dtRebate = queryBll.GetRebateDetail(branchNo);
                if (dtRebate != null && dtRebate.Rows.Count > 0)
                {
                    foreach (DataRow row in dtBranch.Rows)
                    {
                        // An item rule (type_no 1) whose item_no equals the item number wins.
                        // Otherwise isBrandFirst decides whether a brand rule (type_no 3) or a
                        // class rule (type_no 2) is tried first, and the other kind is tried
                        // second.
                        DataRow[] subRows = dtRebate.Select("type_no = '1' and item_no = '" + EscapeFilterValue(row["item_no"].ToString().Trim()) + "'");
                        bool isExistRow = false;
                        if (subRows != null && subRows.Length > 0)
                        {
                            isExistRow = true;
                        }
                        else
                        {
                            if (isBrandFirst)
                            {
                                subRows = dtRebate.Select("type_no = '3' and item_no = '" + EscapeFilterValue(row["item_brand"].ToString().Trim()) + "'");
                                if (subRows != null && subRows.Length > 0)
                                {
                                    isExistRow = true;
                                }
                                else
                                {
                                    // The reversed LIKE treats each rule's item_no as a class
                                    // prefix: class 0102 matches a rule with item_no 01 because
                                    // '0102' like '01%'. When several rules match, only the first
                                    // row Select returns is used.
                                    subRows = dtRebate.Select("type_no = '2' and '" + EscapeFilterValue(row["item_clsno"].ToString().Trim()) + "' like item_no + '%'");
                                    if (subRows != null && subRows.Length > 0)
                                    {
                                        isExistRow = true;
                                    }
                                }
                            }
                            else
                            {
                                subRows = dtRebate.Select("type_no = '2' and '" + EscapeFilterValue(row["item_clsno"].ToString().Trim()) + "' like item_no + '%'");
                                if (subRows != null && subRows.Length > 0)
                                {
                                    isExistRow = true;
                                }
                                else
                                {
                                    subRows = dtRebate.Select("type_no = '3' and item_no = '" + EscapeFilterValue(row["item_brand"].ToString().Trim()) + "'");
                                    if (subRows != null && subRows.Length > 0)
                                    {
                                        isExistRow = true;
                                    }
                                }
                            }
                        }

                        if (isExistRow)
                        {
                            // The rebate is sub_amt times the rule's rate divided by 100. For
                            // example, sub_amt 200 at rate 5 gives 200 * 5 * 0.01 = 10. The rate
                            // goes through Convert.ToInt32 both where it is stored and in this
                            // product.
                            queryBll.InsertRebateFlow(branchNo, Convert.ToDecimal(row["flow_id"]), row["sheet_no"].ToString(),
                                row["item_no"].ToString(), Convert.ToDecimal(row["sheet_amt"]), Convert.ToInt32(subRows[0]["rebate_rate"]),
                                Convert.ToDecimal(row["sub_amt"]) * Convert.ToInt32(subRows[0]["rebate_rate"]) * (decimal)0.01,
                                subRows[0]["sheet_no"].ToString(), subRows[0]["type_no"].ToString(), row["oper_date"].ToString());
                        }
                    }
                }
            }

            return "true";
        }
        catch
        {
            // Any exception, including a failed conversion of a flow or rule field, reaches the
            // caller only as "false".
            return "false";
        }
    }

    [AjaxPro.AjaxMethod]
    public string CheckSaleFlow(string beginDate, string endDate, string branchNo)
    {
        string countStr = string.Empty;
        try
        {
            // Builds the same parameter keys as RunDeduct's flow query, but takes the date range
            // from beginDate and endDate.
            Dictionary<string, string> htParam = new Dictionary<string, string>();
            htParam.Add("oper_date_start", beginDate);
            htParam.Add("oper_date_end", endDate);
            htParam.Add("branch_no", branchNo);
            htParam.Add("tradeType", GVar.TradeType);
            htParam.Add("loginBranchNo", GVar.LoginBranchNo);
            RptQueryBll queryBll = new RptQueryBll();
            int count = queryBll.GetDcmFlowCount(htParam);
            countStr = count.ToString();
        }
        catch
        {
            // A failure is reported as "0", the same text as a real count of zero.
            countStr = "0";
        }

        return countStr;
    }

    [AjaxPro.AjaxMethod]
    public string GetDudctSheetNo(string beginDate, string endDate)
    {
        try
        {
            // A new sheet number with prefix DM is generated first. The header stores it with four
            // deduction settings read from system values, each defaulting to "0", plus the
            // requested date range.
            string deduct_no = PubClass.GetSheetNo("DM");
            t_bd_deduct_condrcd model = new t_bd_deduct_condrcd();
            model.deduct_no = deduct_no;
            model.oper_date = System.DateTime.Now;
            model.oper_id = GVar.OperId;
            model.deduct_type = PubClass.GetSystemValue("deduct_type", "0");
            model.deduct_priority = PubClass.GetSystemValue("deduct_priority", "0");
            model.deduct_specitem = PubClass.GetSystemValue("deduct_specitem", "0");
            model.vippriceitem_join = PubClass.GetSystemValue("vippriceitem_join", "0");
            model.begin_date = beginDate;
            model.end_date = endDate;

            RMCondrcdBll condrcdBll = new RMCondrcdBll();
            // The sheet number is returned only when InsertPart reports more than zero rows; an
            // empty string means the insert affected none or an exception occurred.
            int count = condrcdBll.InsertPart(model);
            if (count > 0)
            {
                return deduct_no;
            }
            else
            {
                return "";
            }
        }
        catch
        {
            return "";
        }
    }
}
