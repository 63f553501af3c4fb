/*
 * Edits a list of items held in memory as gvBF's DataTable. The list is renumbered through its
 * rownumber column and written to storage only when Save is clicked. Rows come from the stored
 * list on first load, or from an automatic pick by day count and top count, which replaces the
 * table. They can also come from the item picker, which appends rows and skips items already
 * listed or outside the operator's data grant, or from the hidden add button. Save rejects memos
 * with quotes, then saves the whole table or deletes the stored list when it is empty. It also
 * stores the goodsale_manage switch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.Common;
using EVMETOR.WebControl;

public partial class ProCode_Rtm_GoodSaleSetting : BasePage
{
    SYSPosStatusBll _bll = new SYSPosStatusBll();
    BDItemInfoBll _itemBll = new BDItemInfoBll();
    SheetManageBLL _SMBll = new SheetManageBLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Registers this page type with AjaxPro so client script can call its Ajax methods.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_GoodSaleSetting), Page);
            Init();
            // An empty table is replaced with the grid's empty-data display, both on first load
            // and on every postback.
            if (gvBF.DtSource.Rows.Count <= 0)
            {
                gvBF.ResetEmptyData();
            }
            rdoGoodSaleSetY.Attributes.Add("onclick", "chkRadio(this)");
            // The Y button is checked only when goodsale_manage is exactly "1"; N is always its
            // opposite.
            rdoGoodSaleSetY.Checked = (PubClass.GetSystemValue("goodsale_manage", "0") == "1");
            rdoGoodSaleSetN.Checked = !rdoGoodSaleSetY.Checked;
        }
        if (gvBF.DtSource.Rows.Count <= 0)
        {
            gvBF.ResetEmptyData();
        }
        RegisterJs("SetDivHegith(0, '', 'divQuery');", Page);
    }

    /// <summary>
    /// Loads the stored list and numbers the rows 1, 2, 3 … before binding.
    /// </summary>
    protected void Init()
    {
        DataTable dt = _bll.GetGoodSaleItems();
        if (dt.Rows.Count > 0)
        {
            int rownumber = 1;
            foreach (DataRow dr in dt.Rows)
            {
                dr["rownumber"] = rownumber.ToString();
                rownumber++;
            }
        }
        gvBF.DtSource = dt;
        gvBF.DataTableBing();
    }

    #region  分类
    protected void hidBFAdd_Click(object sender, EventArgs e)
    {
        DataTable dt = gvBF.DtSource;
        DataRow dr = dt.NewRow();
        // The new row is numbered one past the current count, so a table with 3 rows gets "4".
        dr["rownumber"] = (dt.Rows.Count + 1).ToString();
        // hidBFFileName is expected to hold "content$branches". Without a "$", the row is added
        // with only its number set.
        string[] arrTemp = hidBFFileName.Text.Trim().Split('$');

        if (arrTemp.Length > 1)
        {
            dr["adver_content"] = arrTemp[0];
            dr["branch_list"] = arrTemp[1];
        }
        dt.Rows.Add(dr);
        gvBF.DtSource = dt;
        gvBF.DataTableBing();

    }
    protected void btnDelBF_ServerClick(object sender, EventArgs e)
    {
        // hidBFNO holds the 1-based rownumber of the selected row, so "2" removes the row at index
        // 1.
        string no = hidBFNO.Text.Trim();
        if (no == "")
        {
            Alert("请选择需要删除的商品有效行！", this.Page);
            return;
        }
        DataTable dt = gvBF.DtSource;
        dt.Rows.RemoveAt(SIString.TryInt(no) - 1);
        // After the removal the rows are renumbered so they stay consecutive, and the selection
        // fields are cleared.
        hidBFExistNames.Text = "";//刷新下拉
        int rownumber = 1;
        foreach (DataRow dr in dt.Rows)
        {
            dr["rownumber"] = rownumber.ToString();
            rownumber++;
        }
        hidBFNO.Text = "";
        hidGGNO.Text = "";
        if (dt.Rows.Count == 0)
        {
            // When the last row is gone, the grid shows its empty-data display and is not rebound.
            gvBF.ResetEmptyData();
            return;
        }
        gvBF.DtSource = dt;
        gvBF.DataTableBing();
    }

    #endregion
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            if (gvBF.DtSource.Rows.Count > 0)
            {
                // Every memo is checked before anything is saved, so one quote in any row stops
                // the whole save.
                foreach (DataRow dr in gvBF.DtSource.Rows)
                {
                    string memo = SIString.TryStr(dr["memo"], "");
                    if (memo.Contains("'") || memo.Contains("\""))
                    {
                        Alert(string.Format("保存失败，失败原因：备注不允许输入单引号或双引号"), this.Page);
                        return;
                    }
                }
                // Saves the whole table at once; an empty table deletes the stored list instead.
                _bll.SaveCXItem(gvBF.DtSource);
            }
            else
            {
                _bll.DeleteCXItem();
            }

            // The switch is stored only after the list step succeeds; an exception there skips it
            // and shows the error message.
            PubClass.SetSystemValue("goodsale_manage", rdoGoodSaleSetY.Checked ? "1" : "0");
        }
        catch (Exception ex)
        {
            Alert(string.Format("保存失败，失败原因：{0}", ex.Message), this.Page);
            return;
        }
        Alert("保存成功!", this.Page);
    }
    protected void btnAuto_Click(object sender, EventArgs e)
    {
        // Unparsable day or top counts are converted by TryInt. The rows returned replace the
        // whole current table.
        int day = SIString.TryInt(txtDays.Text.Trim());
        int top = SIString.TryInt(txtTop.Text.Trim());
        DataTable dt = _bll.GetCXItem(day, top);
        if (dt == null || dt.Rows.Count <= 0)
        {
            Alert("没有任何数据!", this.Page);
            return;
        }
        if (dt.Rows.Count > 0)
        {
            int rownumber = 1;
            foreach (DataRow dr in dt.Rows)
            {
                dr["rownumber"] = rownumber.ToString();
                rownumber++;
            }
        }
        gvBF.DtSource = dt;
        gvBF.DataTableBing();
    }

    protected void btnItemSelect_Click(object sender, EventArgs e)
    {
        StringBuilder msg = new StringBuilder();
        // HSelectItems holds the picked item numbers separated by commas.
        string[] itemnos = HSelectItems.Value.Split(',');
        // Numbering continues after the rows already in the table.
        int rownumber = gvBF.DtSource.Rows.Count + 1;
        foreach (string strItems in itemnos)
        {
            // Skips items already in the table; single quotes are doubled so the filter expression
            // stays valid.
            if (gvBF.DtSource.Select(string.Format(" item_no = '{0}'", strItems.Replace("'", "''"))).Length <= 0)
            {
                DataRow dr = gvBF.DtSource.NewRow();
                DataRow drItem = null;
                DataTable dtItem = _itemBll.GetItemInfoByItem(strItems);
                if (dtItem != null && dtItem.Rows.Count > 0)
                {
                    drItem = dtItem.Rows[0];
                }
                // Items with no item-info row are skipped without a message.
                if (drItem != null)
                {
                    // Items outside the operator's category, brand or branch data grant are
                    // skipped, and the reason is collected for the alert below.
                    if (!_SMBll.GetItemDataGrantBranch(strItems, GVar.ItemClsDataGrant, GVar.ItemBrandDataGrant, GVar.DataGrantType, GVar.LoginBranchNo, "GD"))
                    {
                       msg.AppendLine(_SMBll.AlterMessage);
                       continue;
                    }
                    dr["item_no"] = strItems;
                    dr["item_name"] = drItem["item_name"].ToString();
                    dr["memo"] = string.Empty;
                    dr["rownumber"] = rownumber.ToString();
                    rownumber++;
                    // Each added item removes the first row whose item_no is blank or null.
                    DataRow[] NewItemNo = gvBF.DtSource.Select("item_no='' or item_no is null ");
                    if (NewItemNo.Length > 0)
                    {
                        gvBF.DtSource.Rows.Remove(NewItemNo[0]);
                    }

                    gvBF.DtSource.Rows.Add(dr);
                }
            }
        }
         Alert(msg.ToString(), this.Page);
        gvBF.DataTableBing();
    }
    /// <summary>
    /// Memo edits are passed through SIString.GetString with a limit argument of 50.
    /// </summary>
    protected void gvBF_CellEdit(object sender, GridViewCellEventArgs e)
    {
        DataRow dr = e.CurrentRow;
        switch (e.ColumnName.ToLower())
        {
            case "memo":
                dr["memo"] = SIString.GetString(dr["memo"].ToString(), 50);
                break;
        }
    }
}
