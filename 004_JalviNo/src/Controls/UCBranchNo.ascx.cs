/*
 * Branch-entry control whose children are created in code and added in OnInit. Text passes through
 * to objNo, and SetColName looks up the branch name in t_bd_branch_info to fill the read-only name
 * and display boxes. BranchCls is kept in view state so it survives postbacks; this class only
 * stores it.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.DAL;

/// <summary>
/// 机构选择的范围
/// </summary>
public enum BranchCls
{
    /// <summary>全部机构</summary>
    All = 0,
    /// <summary>总部（总店）</summary>
    ClsZD,
    /// <summary>只能是本机构</summary>
    OwnSelf
}

/// <summary>
/// 机构（分店、仓库）输入：编号框objNo，名称objName，显示框objTextShow（[编号]名称），选择按钮objImage
/// </summary>
public class Controls_UCBranchNo : UserControl
{
    /// <summary>机构编号</summary>
    public readonly TextBox objNo = new TextBox { ID = "objNo" };

    /// <summary>机构名称</summary>
    public readonly TextBox objName = new TextBox { ID = "objName", ReadOnly = true };

    /// <summary>显示的“[编号]名称”</summary>
    public readonly TextBox objTextShow = new TextBox { ID = "objTextShow", ReadOnly = true };

    /// <summary>选择按钮</summary>
    public readonly HtmlImage objImage = new HtmlImage { ID = "objImage", Alt = "选择" };

    /// <summary>可选机构的范围</summary>
    public BranchCls BranchCls
    {
        // Unset view state yields null, so the nullable cast falls back to All.
        get { return (BranchCls?)ViewState["BranchCls"] ?? BranchCls.All; }
        set { ViewState["BranchCls"] = value; }
    }

    /// <summary>机构编号</summary>
    public string Text
    {
        get { return objNo.Text; }
        set { objNo.Text = value; }
    }

    /// <summary>能否输入、选择</summary>
    public bool ctlEnabled
    {
        get { return objNo.Enabled; }
        set
        {
            // The display box and the picker image are disabled along with the number box, but
            // objName is left as it is.
            objNo.Enabled = value;
            objTextShow.Enabled = value;
            objImage.Disabled = !value;
        }
    }

    /// <summary>
    /// 置机构编号，并按t_bd_branch_info填名称和显示框
    /// </summary>
    public void SetColName(string branchNo)
    {
        // Null becomes empty, and the old name is cleared first so an unknown branch never keeps a
        // previous name.
        objNo.Text = branchNo ?? string.Empty;
        objName.Text = string.Empty;
        if (objNo.Text.Length > 0)
        {
            DataTable dt = DBHelper.GetData("SELECT branch_name FROM t_bd_branch_info WHERE branch_no = @branch_no", DBHelper.Param("@branch_no", objNo.Text));
            objName.Text = dt.Rows.Count > 0 ? dt.Rows[0]["branch_name"].ToString().Trim() : string.Empty;
        }
        // Example: branch 01 named Store shows [01]Store; an unknown branch shows [01] alone, and
        // an empty number shows nothing.
        objTextShow.Text = objNo.Text.Length == 0 ? string.Empty : "[" + objNo.Text + "]" + objName.Text;
    }

    public override void Focus()
    {
        objNo.Focus();
    }

    protected override void OnInit(EventArgs e)
    {
        Controls.Add(objNo);
        Controls.Add(objName);
        Controls.Add(objTextShow);
        Controls.Add(objImage);
        base.OnInit(e);
    }
}
