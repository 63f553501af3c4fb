/*
 * Lists the files in ~/POS/TempPos in a grid and deletes one chosen on the client. LoadFileInfo
 * builds a DataTable of each file's name, last write time, size, extension and full path, then
 * binds it through FillGridViewEmptyRow. FillGridViewEmptyRow resets the grid to its empty state
 * when it gets no table or when binding fails. The refresh handler, the delete handler and the
 * grid's bind callback all reload the list through LoadFileInfo.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EVMETOR.WebControl;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Adm;
using AjaxPro;
using System.IO;

public partial class ProCode_Adm_ChangeFiles : BasePage
{
    private SYSCustomerBll _objCusBll = new SYSCustomerBll();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // AjaxPro registration and the first load happen only on the initial request.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_ChangeFiles), this.Page);
            Show();
        } 
        RegisterJs("SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
    }
    public void Show()
    {
        LoadFileInfo();
    }

    /// <summary>
    /// 加载文件时间
    /// </summary>
    public void LoadFileInfo()
    {
        try
        {
            string folderPath = Server.MapPath("~/POS/TempPos");//~在aspx获取的是虚拟路径！

            // When the folder does not exist nothing is bound, so the grid keeps whatever it
            // showed before.
            if (Directory.Exists(folderPath))
            {
                DirectoryInfo d = new DirectoryInfo(folderPath);
                DataTable dt = new DataTable();
                dt.Columns.Add("file_name");
                dt.Columns.Add("oper_date");
                dt.Columns.Add("file_length");
                dt.Columns.Add("file_ext");
                dt.Columns.Add("file_fullname");
                foreach (var file in d.GetFiles())
                {
                     // Files whose extension is exactly ".zip" are left out. The comparison is
                     // case-sensitive, so ".ZIP" files are still listed.
                     if(file.Extension != ".zip")
                    {
                        DataRow drNew;
                        drNew = dt.NewRow();
                        drNew["file_name"] = file.Name;
                        // The date is stored as text in yyyy-MM-dd HH:mm:ss form, and the size as
                        // the byte count in string form.
                        drNew["oper_date"] = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        drNew["file_length"] = file.Length.ToString();
                        drNew["file_ext"] = file.Extension;
                        drNew["file_fullname"] = file.FullName;
                        dt.Rows.Add(drNew);
                    }

                }
                FillGridViewEmptyRow(this.gvFileList, dt);
            }
        }
        catch (Exception ex)
        {
            // Any error while reading the folder clears the grid to its empty state instead of
            // failing the request.
            FillGridViewEmptyRow(this.gvFileList);
        }
    }

    public void FillGridViewEmptyRow(GridViewEx gv, DataTable dt = null)
    {
        try
        {
            if (dt != null)
            {
                // Blank rows from NewRow are appended while i stays below gv.RowCount minus the
                // table's current row count; then the table is bound.
                for (int i = 0; i < gv.RowCount - dt.Rows.Count; i++)
                {
                    dt.Rows.Add(dt.NewRow());
                }
                gv.DataSource = dt;
                gv.DataBind();
            }
            else
            {
                gv.ResetEmptyData();
            }
        }
        catch (Exception ex)
        {
            gv.ResetEmptyData();
        }
    }


    protected void btnRefresh_ServerClick(object sender, EventArgs e)
    {
        try
        {
            // Registers the TabChange call for ctl00_btnChangeFiles under the key "tabchang"
            // before reloading the list.
            RegisterJs2("tabchang", "TabChange('ctl00_btnChangeFiles');", this.Page);
            LoadFileInfo();
        }
        catch (Exception ex)
        {
            FillGridViewEmptyRow(this.gvFileList);
            Alert(ex.Message, this.Page);
        }
    }

    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_ServerClick(object sender, EventArgs e)
    {
        try
        {
            RegisterJs2("tabchang", "TabChange('ctl00_btnChangeFiles');", this.Page);
            if (!string.IsNullOrEmpty(hidPath.Text.Trim()))
            {
                // Path.GetFileName keeps only the last name segment of hidPath, so the file is
                // always looked up directly inside ~/POS/TempPos. For example, "a/b/x.txt"
                // resolves to TempPos/x.txt.
                var filePath = Server.MapPath("~/POS/TempPos/" + Path.GetFileName(hidPath.Text.Trim()));
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                    Alert("删除成功!", this.Page);
                    // The list is reloaded only after a successful delete; a missing file or an
                    // empty selection only produces an alert.
                    LoadFileInfo();
                }
                else
                {
                    Alert("文件不存在!", this.Page);
                }
            }
            else
            {
                Alert("请选择要删除的文件!", this.Page);
            }
        }
        catch (Exception ex)
        {
            // Any exception from the delete is shown as an alert with its message, and the list is
            // not reloaded.
            Alert(ex.Message, this.Page);
        }
    }

    #region GirdView方法

    /// <summary>
    /// The grid's bind callback rebuilds the list from disk each time it runs.
    /// </summary>
    protected void gvFileList_Bind()
    {
        LoadFileInfo();
    }

    #endregion
}
