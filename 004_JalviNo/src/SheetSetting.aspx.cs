/*
 * Edits document (sheet) options and the layout of scale barcodes, all kept as string system
 * values. On the first request Show maps each stored value to a radio pair or text box, falling
 * back to defaults and raising negatives to zero. btnSave_Click validates the barcode fields and
 * only then calls Save, which writes every value back and logs most of them. The barcode-format
 * option is stored as one string 'flag/length', e.g. '1/6', which Show splits and Save rebuilds.
 * SetDefault rewrites a fixed set of keys and then calls Show so the controls reflect the result.
 */
using System;
using System.Web; 
using System.Web.Security; 
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.Common;

public partial class ProCode_Adm_SheetSetting : BasePage
{
    protected UpdatePanel UpdatePanel2;
    protected RadioButton rdoSheetAutoSaveY;
    protected RadioButton rdoSheetAutoSaveN;
    protected RadioButton rdoSheetApproveY;
    protected RadioButton rdoSheetApproveN;
    protected RadioButton rdoShowNonInventoryY;
    protected RadioButton rdoShowNonInventoryN;
    protected RadioButton rdoSheetTitleY;
    protected RadioButton rdoSheetTitleN;
    protected RadioButton rodSheetViewControlY;
    protected RadioButton rodSheetViewControlN;
    protected RadioButton rdoQtyAmtY;
    protected RadioButton rdoQtyAmtN;
    protected TextBox txtFreshNo;
    protected TextBox txtFreshAmt;
    protected TextBox txtFreshWgt;
    protected TextBox txtFreshQty;
    protected RadioButton rdoCodeFmtY;
    protected RadioButton rdoCodeFmtN;
    protected TextBox txtWgtLen;
    protected TextBox txtWgtxsw;
    protected Button btnSave;
    protected Button btnDefault;
    protected Button Button2;
    protected TextBox hidDescription;
    protected TextBox hidModifyValue;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Show runs only on the first request, so a postback keeps the user's edits. The resize
        // script is registered every time.
        if (!IsPostBack)
        {
            Show();
        }

        RegisterJs("SetDivHegith(0, '', 'divQuery',50);", this.Page);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        string _strFreshNo = "";
        int _intval = 0;

        // The barcode prefix must be exactly two characters after trimming, e.g. '22'. Nothing
        // checks that they are digits.
        _strFreshNo = txtFreshNo.Text.Trim();
        if (_strFreshNo.Length != 2)
        {
            Alert("电子秤条码标识长度必须为2位!", this.Page);
            txtFreshNo.Focus();
            return;
        }

        // Weight length is validated only when the 'flag+PLU+weight' format is on, and must then
        // be 1 to 9. With the format off, any text is accepted and still saved into the format
        // string.
        if (rdoCodeFmtY.Checked)
        {
            if (!int.TryParse(txtWgtLen.Text, out _intval) )
            {
                Alert("'重量长度值不正确!", this.Page);
                txtWgtLen.Focus();
                return;
            }
            else if(_intval<=0 || _intval>9)
            {
                Alert("重量长度值必须为1至9之间的数值!", this.Page);
                txtWgtLen.Focus();
                return;
            }
        }
        // Each remaining field is parsed and range-checked in turn. The first failure alerts,
        // focuses that box and stops, so nothing is saved. int.TryParse tolerates surrounding
        // spaces, e.g. ' 2 ' passes as 2.
        _intval = 0;
        if (!int.TryParse(txtFreshAmt.Text, out _intval))
        {
            Alert("金额精度值不正确!", this.Page);
            txtFreshAmt.Focus();
            return;
        }
        else if (_intval < 0 || _intval > 3)
        {
            Alert("金额精度值必须为0至3之间的数值!", this.Page);
            txtFreshAmt.Focus();
            return;
        }

        _intval = 0;
        // Weight and count precision allow 0 to 4 places, while amount precision and weighed-item
        // subtotal decimals allow 0 to 3.
        if (!int.TryParse(txtFreshWgt.Text, out _intval))
        {
            Alert("重量精度值不正确!", this.Page);
            txtFreshWgt.Focus();
            return;
        }
        else if (_intval < 0 || _intval > 4)
        {
            Alert("重量精度值必须为0至4之间的数值!", this.Page);
            txtFreshWgt.Focus();
            return;
        }
         
        _intval = 0;
        if (!int.TryParse(txtFreshQty.Text, out _intval))
        {
            Alert("计数精度值不正确!", this.Page);
            txtFreshQty.Focus();
            return;
        }
        else if (_intval < 0 || _intval > 4)
        {
            Alert("计数精度值必须为0至4之间的数值!", this.Page);
            txtFreshQty.Focus();
            return;
        }

        _intval = 0;
        if (!int.TryParse(txtWgtxsw.Text, out _intval))
        {
            Alert("称重商品小计金额小数位不正确!", this.Page);
            txtWgtxsw.Focus();
            return;
        }
        else if (_intval < 0 || _intval > 3)
        {
            Alert("称重商品小计金额小数位必须为0至3之间的数值!", this.Page);
            txtWgtxsw.Focus();
            return;
        }

        // Save assumes all the checks above have passed and is reached only after every one of
        // them.
        Save();
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }

    /// <summary>
    /// Fills the controls from stored system values. For sheet_auto_save "0" selects 'no'; any
    /// other value selects 'yes'.
    /// </summary>
    public void Show()
    {
        try
        {
            if(PubClass.GetSystemValue("sheet_auto_save").Equals("0"))
            {
                rdoSheetAutoSaveY.Checked = false;
                rdoSheetAutoSaveN.Checked = true;
            }
            else
            {
                rdoSheetAutoSaveY.Checked = true;
                rdoSheetAutoSaveN.Checked = false;
            }

            // As with sheet_auto_save, only '0' selects 'no' for the approve prompt, so a missing
            // value selects 'yes'.
            if (PubClass.GetSystemValue("Prompt_approve").Equals("0"))
            {
                rdoSheetApproveN.Checked = true;
                rdoSheetApproveY.Checked = false;
            }
            else
            {
                rdoSheetApproveY.Checked = true;
                rdoSheetApproveN.Checked = false;
            }

            // From here the rule flips. Only '1' selects 'yes', so a missing or unexpected value
            // selects 'no'.
            if (PubClass.GetSystemValue("print_so_title").Equals("1"))
            {
                rdoSheetTitleY.Checked = true;
                rdoSheetTitleN.Checked = false;
            }
            else 
            {
                rdoSheetTitleN.Checked = true;
                rdoSheetTitleY.Checked = false;
            }

            if (PubClass.GetSystemValue("sheet_view_right").Equals("1"))
            {
                rodSheetViewControlY.Checked = true;
                rodSheetViewControlN.Checked = false;
            }
            else
            {
                rodSheetViewControlN.Checked = true;
                rodSheetViewControlY.Checked = false;
            }

            if (PubClass.GetSystemValue("sheet_qty_amt").Equals("1"))
            {
                rdoQtyAmtY.Checked = true;
                rdoQtyAmtN.Checked = false;
            }
            else
            {
                rdoQtyAmtN.Checked = true;
                rdoQtyAmtY.Checked = false;
            }


            string _strVal = "";
            // The non-inventory option defaults to '1' when unset, and the two radios are always
            // set opposite each other.
            rdoShowNonInventoryY.Checked=PubClass.GetSystemValue("show_noninventory","1").Equals("1");
            rdoShowNonInventoryN.Checked = !rdoShowNonInventoryY.Checked;

            //读出电子秤条码数据格式配置参数
            _strVal = "";
            // A stored prefix that isn't exactly two characters is shown as '22', matching the
            // length check on save.
            _strVal = PubClass.GetSystemValue("pos_plu_freshno", "22");
            if (_strVal.Length != 2)
            {
                _strVal = "22";
            }
            txtFreshNo.Text = _strVal;

            _strVal = "";
            int _intval = 0;
            _strVal = PubClass.GetSystemValue("pos_plu_freshamt", "2");
            // A value that doesn't parse leaves 0, and negatives are raised to 0. There is no
            // upper clamp, so a stored '7' shows as 7 and would then fail the save check.
            int.TryParse(_strVal, out _intval);
            if(_intval<0)
            {
                _intval = 0;
            }
            txtFreshAmt.Text = _intval.ToString();

            _strVal = "";
            _intval = 0;
            // Weight precision is stored under pos_plu_freshqty and count precision under
            // pos_plu_freshqty_js. Save writes them back under the same keys.
            _strVal = PubClass.GetSystemValue("pos_plu_freshqty", "2");
            int.TryParse(_strVal, out _intval);
            if (_intval < 0)
            {
                _intval = 0;
            }
            txtFreshWgt.Text = _intval.ToString();

            _strVal = "";
            _intval = 0;
            _strVal = PubClass.GetSystemValue("pos_plu_freshqty_js", "0");
            int.TryParse(_strVal, out _intval);
            if (_intval < 0)
            {
                _intval = 0;
            }
            txtFreshQty.Text = _intval.ToString();

            //称重商品小计金额小数点后位数
            _strVal = "";
            _intval = 0;
            _strVal = PubClass.GetSystemValue("pos_wgtxsw_format", "2");
            int.TryParse(_strVal, out _intval);
            if (_intval < 0)
            {
                _intval = 0;
            }
            txtWgtxsw.Text = _intval.ToString();
            _strVal = "";
            _intval = 0;
            // Format string 'flag/length': a first character of '1' turns the format on and
            // enables the length box, and the text from index 2 on is the length. E.g. '1/6' gives
            // on and 6, '0/5' gives off and 5, and a string of one character or less gives off and
            // 0.
            _strVal = PubClass.GetSystemValue("pos_plu_id_format", "0/5");

            if (_strVal.Length > 1)
            {
                if (_strVal.Substring(0, 1).Equals("1"))
                {
                    rdoCodeFmtY.Checked = true;
                    rdoCodeFmtN.Checked = false;
                    txtWgtLen.Enabled = true;
                }
                else
                {
                    rdoCodeFmtY.Checked = false;
                    rdoCodeFmtN.Checked = true;
                    txtWgtLen.Enabled = false;
                }

                // An unparsable or empty length part, e.g. in '1/', leaves 0.
                int.TryParse(_strVal.Substring(2), out _intval);
            }
            else
            {
                rdoCodeFmtY.Checked = false;
                rdoCodeFmtN.Checked = true;
                txtWgtLen.Enabled = false;
            }
            
            txtWgtLen.Text = _intval.ToString();

        }
        catch
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    /// <summary>
    /// Each option is written and then logged with a readable description. sheet_auto_save and
    /// sheet_qty_amt are written without a log entry.
    /// </summary>
    public void Save()
    {
        try
        {
            string _module = "系统设置";
            string _desc = "";
            string _oper = "U";
            string _newVal = "";
            string _tableName = "t_sys_system";

            // sheet_auto_save gets '1' whenever 'no' is not checked. The other radio pairs are
            // written only when one of their buttons is checked, so with neither checked the
            // stored value is left alone.
            if (rdoSheetAutoSaveN.Checked)
            {
                PubClass.SetSystemValue("sheet_auto_save", "0");
            }
            else
            {
                PubClass.SetSystemValue("sheet_auto_save", "1");
            }

            if (rdoQtyAmtN.Checked)
            {
                PubClass.SetSystemValue("sheet_qty_amt", "0");
            }
            else if (rdoQtyAmtY.Checked)
            {
                PubClass.SetSystemValue("sheet_qty_amt", "1");
            }

            if (rdoSheetApproveN.Checked)
            {
                PubClass.SetSystemValue("Prompt_approve", "0");
            }
            else if (rdoSheetApproveY.Checked)
            {
                PubClass.SetSystemValue("Prompt_approve", "1");
            }

            // The log text and value are derived from the 'no' button, so 'enabled' is logged
            // whenever 'no' is not checked.
            _desc = "单据保存后提示审核:" + (rdoSheetApproveN.Checked?"不启用":"启用");
            _newVal = (rdoSheetApproveN.Checked ? "不启用" : "启用");
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            PubClass.SetSystemValue("show_noninventory", rdoShowNonInventoryY.Checked ? "1" : "0");
            _desc = "单据中显示不管理库存商品:" + (rdoShowNonInventoryN.Checked ? "不启用" : "启用");
            _newVal = (rdoShowNonInventoryN.Checked ? "不启用" : "启用");
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");


            if (rdoSheetTitleN.Checked)
            {
                PubClass.SetSystemValue("print_so_title", "0");
            }
            else if (rdoSheetTitleY.Checked)
            {
                PubClass.SetSystemValue("print_so_title", "1");
            }

            _desc = "单据模板(除模板1外)打印门店(仓库)名称：" + (rdoSheetTitleN.Checked ? "不启用" : "启用");
            _newVal = (rdoSheetTitleN.Checked ? "不启用" : "启用");
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");


            if (rodSheetViewControlN.Checked)
            {
                PubClass.SetSystemValue("sheet_view_right", "0");
            }
            else if (rodSheetViewControlY.Checked)
            {
                PubClass.SetSystemValue("sheet_view_right", "1");
            }

            _desc = "单据查看增加用户价格及数据权限控制：" + (rodSheetViewControlN.Checked ? "不启用" : "启用");
            _newVal = (rodSheetViewControlN.Checked ? "不启用" : "启用");
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");


            //保存电子秤条码数据格式配置参数
            PubClass.SetSystemValue("pos_plu_freshno", txtFreshNo.Text.Trim());
            // Values are stored trimmed, but the descriptions use the raw box text.
            _desc = "电子秤条码标识：" + txtFreshNo.Text;
            _newVal = txtFreshNo.Text;
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            PubClass.SetSystemValue("pos_plu_freshamt", txtFreshAmt.Text.Trim());
            _desc = "条码金额精度：" + txtFreshAmt.Text;
            _newVal = txtFreshAmt.Text;
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            PubClass.SetSystemValue("pos_plu_freshqty", txtFreshWgt.Text.Trim());
            _desc = "条码重量精度：" + txtFreshWgt.Text;
            _newVal = txtFreshWgt.Text;
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            PubClass.SetSystemValue("pos_plu_freshqty_js", txtFreshQty.Text.Trim());
            _desc = "条码计数精度：" + txtFreshQty.Text;
            _newVal = txtFreshQty.Text;
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            PubClass.SetSystemValue("pos_wgtxsw_format", txtWgtxsw.Text.Trim());
            _desc = "称重商品小计金额小数位后" + txtWgtxsw.Text;
            _newVal = txtWgtxsw.Text;
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            // Rebuilds the format string from the radio and the trimmed length, e.g. on with '6'
            // gives '1/6'. With the format off, the current length text is still kept, e.g. '0/5'.
            string _fmt = "";
            if (rdoCodeFmtY.Checked)
            {
                _fmt = "1/";
            }
            else
            {
                _fmt = "0/";
            }
            _fmt += txtWgtLen.Text.Trim();
            PubClass.SetSystemValue("pos_plu_id_format", _fmt);
            _desc = "条码格式为“标识+PLU码+重量”：" + (rdoCodeFmtY.Checked? "启用" : "不启用");
            _newVal = rdoCodeFmtY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

            Alert("保存成功！", this.Page);

        }
        catch
        {
            // Any exception shows a generic failure. This method does not undo values written
            // before it.
            Alert("保存失败！", this.Page);
        }
    }

    /// <summary>
    /// Handles either radio of the pair. When the 'yes' button fires, the length box is enabled
    /// only if it is checked; when the other fires, the box is enabled only if that one is
    /// unchecked, so both paths give the same state.
    /// </summary>
    public void rdoCodeFmt_CheckedChanged(object sender, EventArgs e)
    {
        RadioButton _radio = sender as RadioButton;
        if (_radio != null)
        {
            if(_radio.Equals(rdoCodeFmtY))
            {
                if (_radio.Checked)
                {
                    txtWgtLen.Enabled = true;
                }
                else
                {
                    txtWgtLen.Enabled = false;
                }

            }
            else
            {
                if (_radio.Checked)
                {
                    txtWgtLen.Enabled = false;
                }
                else
                {
                    txtWgtLen.Enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Writes defaults for these keys, including several not shown on this page. show_noninventory,
    /// sheet_view_right, sheet_qty_amt, pos_plu_freshqty_js and pos_wgtxsw_format are not touched
    /// and keep their values.
    /// </summary>
    public void SetDefault()
    {
        try
        {
            
            this.PubClass.SetSystemValue("sheet_auto_save", "1");
            
            this.PubClass.SetSystemValue("PrtAfterApprove", "0");
            
            this.PubClass.SetSystemValue("Prompt_approve", "1");

            this.PubClass.SetSystemValue("prompt_zero", "1");

            this.PubClass.SetSystemValue("prompt_zero_OnlyHQ", "0");

            this.PubClass.SetSystemValue("print_so_title", "0");
       
            this.PubClass.SetSystemValue("sheet_font_size", "13");
            
            this.PubClass.SetSystemValue("trans_appr_hq", "1");
            
            this.PubClass.SetSystemValue("trans_appr_area", "1");
            
            this.PubClass.SetSystemValue("trans_sheet_app", "0");
            
            this.PubClass.SetSystemValue("trans_in_by_send", "1");
            
            this.PubClass.SetSystemValue("dcm_in_out", "0");
            
            this.PubClass.SetSystemValue("dcm_fast_in", "0");

            this.PubClass.SetSystemValue("branch_scheme_price", "1");

            this.PubClass.SetSystemValue("no_price_warming", "1");

            this.PubClass.SetSystemValue("pos_plu_freshno", "22");

            this.PubClass.SetSystemValue("pos_plu_freshamt", "2");
            
            this.PubClass.SetSystemValue("pos_plu_freshqty", "2");

            this.PubClass.SetSystemValue("pos_plu_id_format", "0/5");

            // Show re-reads the stored values so the controls display the defaults, which is why
            // it must run after the writes above.
            Show();

            // Queues a keyed client call to SheetSettingLog ahead of the success alert.
            RegisterJs2("sheetLog", "SheetSettingLog()", this.Page);
            Alert("还原默认成功！", this.Page);
        }
        catch(Exception ex)
        {
            // Unlike Save, this appends the exception message to the failure alert.
            Alert("还原默认失败！\n" + ex.Message, this.Page);
        }
        
    }

}
