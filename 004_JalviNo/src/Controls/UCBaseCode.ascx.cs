/*
 * Builds its four child controls in code and adds them in OnInit; pages read and set values
 * directly through the public readonly fields.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/// <summary>
/// 基础编码输入（如操作员编号）：编码框objNo、名称objName、显示框objTextShow、选择按钮objImage
/// </summary>
public class Controls_UCBaseCode : UserControl
{
    /// <summary>
    /// 编码输入框
    /// </summary>
    public readonly TextBox objNo = new TextBox { ID = "objNo" };

    /// <summary>
    /// 名称
    /// </summary>
    public readonly TextBox objName = new TextBox { ID = "objName" };

    /// <summary>
    /// 显示的“[编码]名称”
    /// </summary>
    public readonly TextBox objTextShow = new TextBox { ID = "objTextShow" };

    /// <summary>
    /// 选择按钮
    /// </summary>
    public readonly HtmlImage objImage = new HtmlImage { ID = "objImage", Alt = "选择" };

    /// <summary>
    /// 是否可输入（编码框与选择）
    /// </summary>
    public bool ctlEnabled
    {
        // Only objNo is toggled; objName, objTextShow and objImage keep their own state.
        get { return objNo.Enabled; }
        set { objNo.Enabled = value; }
    }

    protected override void OnInit(EventArgs e)
    {
        // Adding children during Init means they exist before view state and posted values are
        // loaded on a postback.
        Controls.Add(objNo);
        Controls.Add(objName);
        Controls.Add(objTextShow);
        Controls.Add(objImage);
        base.OnInit(e);
    }
}
