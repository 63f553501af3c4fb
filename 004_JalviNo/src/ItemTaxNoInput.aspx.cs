/*
 * Edit form shown in the modal dialog that ItemTaxNo.aspx opens. It loads the item number and tax
 * code for the item_no query value, then saves the pair. On first load SetForm(string) fills the
 * boxes from the item's tax row when one exists. btnSave_Click validates the input and then
 * updates or inserts that row.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;

public partial class ProCode_Bas_ItemTaxNoInput : BasePage
{
    BDItemInfoBll itemInfoBLL = new BDItemInfoBll();
    BDItemTaxBll _objBDItemTaxBll = new BDItemTaxBll();

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A missing item_no makes ToString throw. The exception is swallowed and the form
            // opens empty, just as for an empty value.
            if (!IsPostBack)
            {
                var itemNo = Request.QueryString["item_no"].ToString();
                this.SetForm(itemNo);
            }
        }
        catch (Exception ex)
        {
        }
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            var itemNo = txtitem_no.Text.Trim();
            var taxNo = txttax_no.Text.Trim();
            if (string.IsNullOrWhiteSpace(itemNo))
            {
                Alert("请选择货号!", this.Page);
                return;
            }
            if (string.IsNullOrWhiteSpace(taxNo))
            {
                Alert("请填写税收分类编号!", this.Page);
                return;
            }
            // The checks run in order: item number present, tax code present, then the item exists
            // in item info. Only known items can get a tax code.
            if (!itemInfoBLL.Exists(itemNo))
            {
                Alert("货号不存在或者无效!", this.Page);
                return;
            }
            t_bd_item_tax entity = new t_bd_item_tax() { item_no = itemNo, tax_no = taxNo, oper_date = DateTime.Now };
            // The item's existing tax row decides between Update and Insert, whichever button
            // opened the dialog. Either call must report exactly one affected row.
            if (_objBDItemTaxBll.Exists(itemNo))
            {
                if (_objBDItemTaxBll.Update(entity) != 1)
                {
                    Alert("保存失败!", this.Page);
                    return;
                }
            }
            else
            {
                if (_objBDItemTaxBll.Insert(entity) != 1)
                {
                    Alert("保存失败!", this.Page);
                    return;
                }
            }
            ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
        }

        catch (Exception ex)
        {
            Alert("保存失败!", this.Page);
        }
    }

    #region 设置表单
    private void SetForm(t_bd_item_tax entity)
    {
        try
        {
            if (entity != null)
            {
                txtitem_no.Text = entity.item_no;
                txttax_no.Text = entity.tax_no;

            }
        }
        catch (Exception ex)
        {
        }
    }
    private void SetForm(string itemNo)
    {
        try
        {
            if (!string.IsNullOrEmpty(itemNo))
            {
                System.Data.DataTable dt = _objBDItemTaxBll.Select(itemNo);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    // A database null arrives as DBNull, not null. It passes this test and becomes
                    // an empty string.
                    if (dt.Rows[0]["item_no"] != null)
                    {
                        txtitem_no.Text = dt.Rows[0]["item_no"].ToString();
                    }
                    if (dt.Rows[0]["tax_no"] != null)
                    {
                        txttax_no.Text = dt.Rows[0]["tax_no"].ToString();
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }
    }
    #endregion
}
