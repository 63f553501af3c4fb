/*
 * Serves as the add-or-edit dialog for one member points-discount row, keyed by member type and
 * points value (acc_num). On first load it copies the mode, type and points from the query string
 * into ViewState, fills the member-type list, and loads the matching row with setDate.
 * ControlState then applies the mode. The discount is shown as a percentage and stored as a
 * fraction. After each successful save the page switches to update mode on the saved key, and
 * Close calls ExecFun and close on the parent window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;
using System.Data;
using EVMETOR.ISHOP4.MODEL;
public partial class ProCode_Vip_ScoreDiscountInput : BasePage
{
    private RMVipDiscountBll _rmVipDiscBll = new RMVipDiscountBll();
    RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();
    #region 初始化页面
    /// <summary>
    /// 操作类型
    /// </summary>
    public int OperType
    {
        get
        {
            if (ViewState["OperType"] == null)
            {
                return 0;
            }
            else
            {
                // The query value is a SheetState number written by the list page; Convert.ToInt16
                // throws on non-numeric text.
                return Convert.ToInt16(ViewState["OperType"].ToString());
            }
        }
    }
    /// <summary>
    /// 会员类别编号
    /// </summary>
    public string TypeID
    {
        get
        {
            if (ViewState["TypeID"] == null)
            {
                return "";
            }
            else
            {
                return ViewState["TypeID"].ToString();
            }
        }
    }
    /// <summary>
    /// 积分参数
    /// </summary>
    public decimal AccNum
    {
        get
        {
            if (ViewState["AccNum"] == null)
            {
                return 0;
            }
            else
            {
                // An empty acc_num, as the list page sends for a new row, reads as 0.
                if (string.IsNullOrEmpty(ViewState["AccNum"].ToString()))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToDecimal(ViewState["AccNum"].ToString());
                }
            }
        }
    }
    /// <summary>
    /// 界面初始化
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Request.QueryString["type"] != null)
            {
                this.ViewState["OperType"] = Request.QueryString["type"];
            }
            if (Request.QueryString["type_id"] != null)
            {
                this.ViewState["TypeID"] = Request.QueryString["type_id"];
            }
            if (Request.QueryString["acc_num"] != null)
            {
                this.ViewState["AccNum"] = Request.QueryString["acc_num"];
            }
            //绑定优惠方式
            DataTable dt = _rmVipTypeBll.GetVipTypeAcc();// 绑定返还的优惠方式
            // GetVipTypeAcc supplies the list, using the upper-case columns TYPE_NAME and TYPE_ID.
            this.ddlVipType.DataSource = dt;
            this.ddlVipType.DataTextField = "TYPE_NAME";
            this.ddlVipType.DataValueField = "TYPE_ID";
            this.ddlVipType.DataBind();
            if (this.ddlVipType != null && this.ddlVipType.Items.Count > 0)
            {
                this.ddlVipType.SelectedIndex = 0;
            }
            // setDate runs before ControlState, so in insert mode the defaults of 100 and 0
            // overwrite anything setDate filled in.
            this.setDate(TypeID,AccNum);
            //操作类型
            this.ControlState(this.OperType);
        }
    }
    /// <summary>
    /// 控制按钮状态
    /// </summary>
    private void ControlState(int OperType)
    {
        // Modes other than insert and update, including the 0 returned when no type was passed,
        // leave the controls as they are.
        switch (OperType)
        {
            case (int)SheetState.insert:
                // 100 here means 100 percent, which btnSave_Click stores as 1.
                this.txtAccDisc.Text = "100" ;
                this.txtAccNum.Text ="0";
                this.txtMemo.Text = "";
                this.ddlVipType.Enabled = true;
                break;
            case (int)SheetState.update:
                //设置保存状态
                this.ddlVipType.Enabled = false;
                break;
        }
    }
    #endregion
    #region 设置数据
    /// <summary>
    /// 赋值
    /// </summary>
    /// <param name="typeId"></param>
    /// <param name="acc_num"></param>
    private void setDate(string typeId,decimal acc_num)
    {
        DataTable dt = _rmVipDiscBll.GetSingleRow(typeId, acc_num);
        if (dt != null && dt.Rows.Count > 0)
        {
            // If the row's type is not in the list, the first entry is selected instead.
            ListItem item = ddlVipType.Items.FindByValue(typeId.Trim());
            if (item!=null)
            {
                this.ddlVipType.SelectedValue = typeId.Trim();
            }
            else
            {
                this.ddlVipType.SelectedIndex = 0;
            }
            string accDisc =dt.Rows[0]["acc_disc"].ToString();
            // The stored fraction is shown as a percentage, so 0.85 becomes 85.00.
            this.txtAccDisc.Text = (Convert.ToDecimal(accDisc)*100).ToString();
            this.txtAccNum.Text = dt.Rows[0]["acc_num"].ToString();
            this.txtMemo.Text = dt.Rows[0]["memo"].ToString();
        }
    }
    #endregion
    #region 按钮动作
    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // This resets the page to insert mode with no key, and ControlState then writes the
        // defaults.
        this.ViewState["TypeID"] = "";
        this.ViewState["OperType"] = Convert.ToInt16(SheetState.insert);
        this.ViewState["AccNum"] = 0;
        this.ControlState(this.OperType);
    }
    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (this.ddlVipType.SelectedValue == "")
        {
            Alert("请选择会员类别！", this.Page);
            return;
        }
        if (string.IsNullOrEmpty(this.txtAccNum.Text.Trim()))
        {
            Alert("积分不能为空！", this.Page);
            this.txtAccNum.Focus();
            return;
        }
        if (string.IsNullOrEmpty(this.txtAccDisc.Text.Trim()))
        {
            Alert("折扣不能为空！", this.Page);
            this.txtAccDisc.Focus();
            return;
        }
        decimal accNumValue;
        // Checks run in order (type selected, both boxes filled, both boxes parse), and the first
        // failure alerts and stops.
        if (!decimal.TryParse(this.txtAccNum.Text.Trim(), out accNumValue))
        {
            Alert("积分格式不正确！", this.Page);
            this.txtAccNum.Focus();
            return;
        }
        decimal accDiscValue;
        if (!decimal.TryParse(this.txtAccDisc.Text.Trim(), out accDiscValue))
        {
            Alert("折扣格式不正确！", this.Page);
            this.txtAccDisc.Focus();
            return;
        }
        t_rm_vip_discount  model = new t_rm_vip_discount();
        model.vip_type = this.ddlVipType.SelectedValue;
        model.acc_num = accNumValue;
        model.memo = this.txtMemo.Text;
        // Entered percentage becomes a fraction, for example 85 is stored as 0.85.
        model.acc_disc = accDiscValue/100;

        try
        {
            if (this.OperType == (int)SheetState.insert)
            {
                if (_rmVipDiscBll.Exists(model.vip_type, model.acc_num))
                {
                    Alert("已存在此会员积分折扣信息,请重新输入！", this.Page);
                    return;
                }
                //插入
                _rmVipDiscBll.Insert(model);
            }
            else
            {
                // The duplicate check runs only when the type or points differ from the row being
                // edited, since an unchanged key is that row itself. UpdateDiscount also receives
                // the previous AccNum, read here before the ViewState values below are
                // overwritten.
                if (model.vip_type != TypeID || model.acc_num != AccNum)
                {
                    if (_rmVipDiscBll.Exists(model.vip_type, model.acc_num))
                    {
                        Alert("已存在相同的会员积分折扣信息,修改无效！", this.Page);
                        return;
                    }
                }
                //修改
                _rmVipDiscBll.UpdateDiscount(model, AccNum);
            }
            // The saved key becomes the current one and the mode switches to update. After
            // inserting type X with 500 points, a second Save takes the update path with TypeID X
            // and AccNum 500.
            this.ViewState["TypeID"] = this.ddlVipType.SelectedValue;
            this.ViewState["AccNum"] = Convert.ToDecimal(this.txtAccNum.Text.Trim());
            this.ViewState["OperType"] = Convert.ToInt16(SheetState.update);
            this.ControlState(this.OperType);
            Alert("保存成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert(string.Format("保存失败：{0}！", ex.Message.ToString()), this.Page);
        }
    }
    /// <summary>
    /// 退出
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnClose_Click(object sender, EventArgs e)
    {
        // parent.ExecFun() runs before parent.close() closes the dialog.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> parent.ExecFun();parent.close();</script>", false);
    }
    #endregion
}
