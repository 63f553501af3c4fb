/*
 * Edits one customer record in a dialog or frame, using the form fields below. On the first
 * request, GetData fills the form when the query string carries temp_cust_no and locks cbxAdd.
 * btnInsert_Click checks that the name, contact and branch are filled in, saves through Update,
 * and then clicks a hidBtn in the opener or parent page so that page refreshes. btnClose_Click
 * closes the parent window and refreshes it through a button whose id is held in the static
 * Refreshid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
public partial class ProCode_Rtm_GZCustomerDetail : BasePage
{
    /// <summary>
    /// Business object used to read a customer by number and to save the form.
    /// </summary>
    t_rm_gzcustomer_bll _bif = new t_rm_gzcustomer_bll();
    private static string strTitle;
    /// <summary>
    /// Being static, this value is shared by every request in the application. btnClose uses it as
    /// the id of the parent button to click.
    /// </summary>
    public static string Refreshid = "noRefreshid";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Pressing Enter on the focused Save button clicks it.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + btnSave.ClientID + "').click();}");
            GetData();
        }

        // Set on every request, postbacks included.
        Page.Title = "客户档案编辑";
    }
    public void GetData()
    {
        // Without temp_cust_no the form starts empty and cbxAdd keeps its markup state.
        if (Request.QueryString["temp_cust_no"] != null)
        {
            cbxAdd.Checked = false;
            cbxAdd.Enabled = false;
            string no = Request.QueryString["temp_cust_no"];
            hidBranchNo.Text = no;
            // When no row is found the fields stay blank, but hidBranchNo still holds the
            // requested number.
            DataTable dt=_bif.GZCustomerByID(no);
            if(dt.Rows.Count>0)
            {
                this.txtCust_No.Text = dt.Rows[0]["temp_cust_no"].ToString();
                this.txtCust_Name.Text = dt.Rows[0]["cust_name"].ToString();
                this.txtBranchNo.objNo.Text = dt.Rows[0]["branch_no"].ToString();
                // The branch name is looked up from the branch number, not read from the customer
                // row.
                this.txtBranchNo.objName.Text = PubClass.GetBaseName(txtBranchNo.objNo.Text, BaseType.Branch);
                this.txtCust_Tel.Text = dt.Rows[0]["cust_tel"].ToString();
                this.txtCust_Man.Text = dt.Rows[0]["cust_man"].ToString();
                this.txtCust_Addr.Text = dt.Rows[0]["cust_addr"].ToString();
                this.txtCust_Memo1.Text = dt.Rows[0]["cust_other1"].ToString();
                this.txtCust_Memo2.Text = dt.Rows[0]["cust_other2"].ToString();
            }           
        }
    }
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // The model is built before validation; any failed check below returns before anything is
        // saved.
        t_rm_gzcustomer_model rmodel = new t_rm_gzcustomer_model();
        rmodel.temp_cust_no = txtCust_No.Text.Trim();
        rmodel.cust_name = txtCust_Name.Text.Trim();
        rmodel.branch_no = txtBranchNo.objNo.Text.Trim();
        rmodel.cust_man = txtCust_Man.Text.Trim();
        rmodel.cust_tel = txtCust_Tel.Text.Trim();
        rmodel.cust_addr = txtCust_Addr.Text.Trim();
        rmodel.cust_other1 = txtCust_Memo1.Text.Trim();
        rmodel.cust_other2 = txtCust_Memo2.Text.Trim();
        if(txtCust_Name.Text.Trim()=="")
        {
            Alert("请输入客户名称！", this.Page);
            this.txtCust_Name.Focus();
            return;
        }
        if (txtCust_Man.Text.Trim() == "")
        {
            Alert("请输入联系人！", this.Page);
            this.txtCust_Man.Focus();
            return;
        }
          // Checks run in the order name, contact, branch, and focus goes to the first empty
          // field.
          if (txtBranchNo.objNo.Text.Trim() == "")
        {
            Alert("请输入分店编号！", this.Page);
            this.txtBranchNo.objNo.Focus();
            return;
        }
        // The same Update call is used whether the form was loaded or started empty. On success
        // hidIsChanged is reset to "0".
        if(_bif.Update(rmodel))
        {
            Alert("保存成功！", this.Page);
            hidIsChanged.Text = "0";
        }
        else 
        {
            Alert("保存失败！", this.Page);
        }
        // The refresh script runs after a failed save as well as after a successful one. When
        // cbxAdd is checked it goes through window.dialogArguments, otherwise through the parent
        // document; the try/catch drops any script error.
        if (cbxAdd.Checked)
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> try{window.dialogArguments.aspnetForm.ctl00_MPContent_hidBtn.click();}catch(e){ }</script>",false);
        }
        else
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> try{parent.document.getElementById('ctl00_MPContent_hidBtn').click();}catch(e){}</script>",false);
        }
    }
    protected void btnClose_Click(object sender, EventArgs e)
    {
        // If clicking the parent's Refreshid button throws, the parent reloads its own URL with a
        // random filter value appended, which forces a new request.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script>parent.close();try{parent.document.getElementById('" + Refreshid + "').click();}catch(e){parent.location.href = parent.location.href  + '?filter='+Math.random();}</script>",false);
        
    }
}
