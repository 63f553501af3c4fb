/*
 * Maintains a list of pay_rate rows for the member type chosen in ddlVipType, keyed by either
 * class codes or brand codes, plus the on/off system value enable_save_pay. The rows live in a
 * DataTable kept in ViewState as dtPaySet. BindGridView loads that table from RMVipSavePayBll, the
 * add and delete handlers change only this in-memory copy and rebind it through BindPaySet, and
 * btnInsert_Click sends the whole table to Insert. While the table has no real rows it carries one
 * blank placeholder row so the grid still renders. AddEmptyRow and RemoveEmptyRow put that row in
 * and take it out around each edit and before saving.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;
using System.Data;
using EVMETOR.ISHOP4.MODEL;
using System.Data.SqlClient;
using System.Web.Services;
public partial class ProCode_Vip_SavePaySetting : BasePage
{
    public ProCode_Vip_SavePaySetting() { }

    RMVipTypeBll _rmVipType = new RMVipTypeBll();
    RMVipSavePayBll _rmVipSavePay = new RMVipSavePayBll();

    /// <summary>
    /// 数据Table
    /// </summary>
    private DataTable dtPaySet
    {
        get
        {
            // Returns null when ViewState holds nothing under this key, for example when no member
            // type was selected and BindGridView returned early; AddPaySet falls back to a new
            // empty table in that case.
            return ViewState["dtPaySet"] as DataTable;
        }
        set
        {
            ViewState["dtPaySet"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Pressing Enter while the Save button has focus clicks it through jQuery, located by
            // its rendered ClientID.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + btnSave.ClientID + "').click();}");
            // Only the exact string "1" ticks the checkbox; any other stored value, or none,
            // leaves it unticked.
            bool enableSavePay = "1".Equals(PubClass.GetSystemValue("enable_save_pay"));
            this.chkEnableSavePay.Checked = enableSavePay;
            // Member types must be bound first, because BindGridView reads the dropdown's selected
            // value and binds nothing while it is empty.
            BindVipType();
            BindGridView();
        }
    }

    #region 控件功能

    /// <summary>
    /// 绑定会员类别
    /// </summary>
    private void BindVipType()
    {
        DataTable dt = _rmVipType.Select();
        if (dt != null)
        {
            this.ddlVipType.DataValueField = "type_id";
            this.ddlVipType.DataTextField = "type_name";
            this.ddlVipType.DataSource = dt;
            this.ddlVipType.DataBind();
        }
    }

    /// <summary>
    /// 绑定Grid
    /// </summary>
    /// <param name="changeSetType">是否由于换类型而绑定</param>
    private void BindGridView(bool changeSetType = false)
    {
        string vipType = this.ddlVipType.SelectedValue.ToString();
        if (string.IsNullOrEmpty(vipType))
        {
            return;
        }
        DataTable result = null;
        // When the mode radio has just changed, only rows of the chosen set type are read and the
        // radios stay as the user set them; otherwise all rows for the member type are read and
        // the mode is taken from the data.
        if (changeSetType)
        {
            string setType = rdoCls.Checked == true ? "C" : "B";
            result = _rmVipSavePay.Select(vipType, setType);
        }
        else
        {
            result = _rmVipSavePay.Select(vipType);
        }
        if (result == null)
        {
            // A null result becomes an empty three-column table, so the placeholder row can still
            // be added and the grid still binds.
            result = CreateEmptyDataTable();
        }
        else if (result.Rows.Count > 0 && !changeSetType)
        {
            //分类还是品牌
            object obj = result.Rows[0]["set_type"];
            // The mode comes from the first row only: set_type "C" checks rdoCls and any other
            // value checks rdoBrand, so a first row holding "B" shows the brand picker.
            rdoCls.Checked = "C".Equals(obj);
            rdoBrand.Checked = !rdoCls.Checked;
            //显示和控制
            RadioCheckedChange();
        }
        //增加一个空行（便于页面编辑）
        AddEmptyRow(result);
        //绑定数据
        BindPaySet(result);
    }

    /// <summary>
    /// 绑定付款比例
    /// </summary>
    /// <param name="dt"></param>
    private void BindPaySet(DataTable dt)
    {
        // The table is stored in ViewState before binding, so later postbacks edit the same rows
        // the grid shows.
        this.dtPaySet = dt;
        this.gvPaySet.DataSource = dt;
        this.gvPaySet.DataBind();
    }

    private void AddEmptyRow(DataTable dt)
    {
        // The placeholder is added only when the table has no rows at all; its type_no stays null,
        // which is how RemoveEmptyRow recognises it.
        if (dt != null && dt.Rows.Count == 0)
        {
            dt.Rows.Add(dt.NewRow());
        }
    }

    private void RemoveEmptyRow(DataTable dt)
    {
        if (dt != null && dt.Rows.Count > 0)
        {
            // Only the first row with a null or empty type_no is removed, so each call takes out
            // at most one placeholder.
            DataRow row = dt.AsEnumerable().Where(x => string.IsNullOrEmpty(x.Field<string>("type_no"))).FirstOrDefault();
            if (row != null)
            {
                dt.Rows.Remove(row);
            }
        }
    }

    /// <summary>
    /// 会员类别切换事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ddlVipType_SelectChanged(object sender, EventArgs e)
    {
        BindGridView();
    }

    /// <summary>
    /// 添加
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        string typeNo = string.Empty;
        string typeName = string.Empty;
        // Code and name are read from whichever picker matches the current mode.
        if (rdoCls.Checked)
        {
            typeNo = ucItemCls.objNo.Text.Trim();
            typeName = ucItemCls.objName.Text.Trim();
        }
        else
        {
            typeNo = ucItemBrand.objNo.Text.Trim();
            typeName = ucItemBrand.objName.Text.Trim();
        }
        if (string.IsNullOrEmpty(typeNo))
        {
            Alert("编码不能为空，请重新选择！", this.Page);
            return;
        }
        string payRate = this.txtPayRate.Text.Trim();
        decimal decPayRate = 0;
        // A failed parse leaves decPayRate at 0, so text such as "abc" is turned away in the same
        // way as an entered 0.
        decimal.TryParse(payRate, out decPayRate);
        if (decPayRate == 0)
        {
            Alert("付款比例只能输入1-99的数字，请重新输入！", this.Page);
            return;
        }
        AddPaySet(typeNo, typeName, decPayRate);
        ClearPaySet();
    }

    /// <summary>
    /// 添加一条记录
    /// </summary>
    /// <param name="typeNo"></param>
    /// <param name="typeName"></param>
    /// <param name="decPayRate"></param>
    /// <returns></returns>
    private void AddPaySet(string typeNo, string typeName, decimal decPayRate)
    {
        DataTable dt = this.dtPaySet;
        if (dt == null)
        {
            dt = CreateEmptyDataTable();
        }
        DataRow row = dt.NewRow();
        row["type_no"] = typeNo;
        row["type_name"] = typeName;
        row["pay_rate"] = decPayRate;
        dt.Rows.Add(row);
        // The placeholder is dropped after the new row goes in, so a table that held only the
        // blank row ends up holding just the new one.
        RemoveEmptyRow(dt);
        BindPaySet(dt);
    }

    /// <summary>
    /// 创建一个空的Table
    /// </summary>
    /// <returns></returns>
    private System.Data.DataTable CreateEmptyDataTable()
    {
        DataTable dt = new DataTable()
        {
            Columns = { { "type_no", typeof(string) }, { "type_name", typeof(string) }, { "pay_rate", typeof(decimal) } }
        };
        return dt;
    }

    /// <summary>
    /// 清除选择已经付款比例
    /// </summary>
    private void ClearPaySet()
    {
        // Only the picker of the current mode is cleared, together with the rate box.
        if (rdoCls.Checked)
        {
            ucItemCls.objNo.Text = string.Empty;
            ucItemCls.objName.Text = string.Empty;
            ucItemCls.objTextShow.Text = string.Empty;
        }
        else
        {
            ucItemBrand.objNo.Text = string.Empty;
            ucItemBrand.objName.Text = string.Empty;
            ucItemBrand.objTextShow.Text = string.Empty;
        }
        this.txtPayRate.Text = string.Empty;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDel_Click(object sender, EventArgs e)
    {
        // hidDelTypeNo carries the type_no of the row to delete, as set on the page; an empty
        // value stops here.
        string delTypeNo = this.hidDelTypeNo.Text.Trim();
        if (string.IsNullOrEmpty(delTypeNo))
        {
            Alert("请选择要删除的数据行！", this.Page);
            return;
        }
        DataTable dt = this.dtPaySet;
        if (dt != null && dt.Rows.Count > 0)
        {
            // The first row whose type_no equals the value is removed; deleting the last real row
            // brings the placeholder back before the rebind.
            DataRow row = dt.AsEnumerable().Where(x => delTypeNo.Equals(x.Field<string>("type_no"))).FirstOrDefault();
            if (row != null)
            {
                dt.Rows.Remove(row);
                AddEmptyRow(dt);
                BindPaySet(dt);
            }
        }
    }

    /// <summary>
    /// 分类和品牌单选事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoCls_CheckedChanged(object sender, EventArgs e)
    {
        if (sender == null)
        {
            return;
        }
        RadioButton rdo = (sender as RadioButton);
        if (rdo == null)
        {
            return;
        }
        // The radios already hold their new state here, so the picker of the newly chosen mode is
        // cleared and BindGridView(true) loads only rows of that set type.
        ClearPaySet();
        BindGridView(true);
        RadioCheckedChange();
    }

    /// <summary>
    /// 单选方块切换显示
    /// </summary>
    private void RadioCheckedChange()
    {
        if (rdoCls.Checked)
        {
            ucItemCls.Visible = true;
            ucItemBrand.Visible = false;
        }
        else
        {
            ucItemCls.Visible = false;
            ucItemBrand.Visible = true;
        }
    }
    #endregion

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        try
        {
            // The enable flag is written before the member type is checked, so it is saved even
            // when no member type is selected and the rows are not.
            CommonBLL.SetSystemValue("enable_save_pay", this.chkEnableSavePay.Checked ? "1" : "0");
            string vipType = this.ddlVipType.SelectedValue.ToString();
            if (string.IsNullOrEmpty(vipType))
            {
                return;
            }
            DataTable dt = dtPaySet;
            // The placeholder is removed so that only real rows reach Insert, together with the
            // set type of the current mode.
            RemoveEmptyRow(dt);
            string setType = rdoCls.Checked == true ? "C" : "B";
            int rel = _rmVipSavePay.Insert(vipType, setType, dt);
            // Any return value above zero counts as success.
            if (rel > 0)
            {
                Alert("保存成功！", this.Page);
            }
            else
            {
                Alert("保存失败！", this.Page);
            }
        }
        catch (Exception ex)
        {
            Alert("保存失败！\n" + ex.Message, this.Page);
        }
    }
}
