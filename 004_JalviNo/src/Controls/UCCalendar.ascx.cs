using System;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// 日期输入：日期框txtDate（Text），区间时第二个日期框txtDate2（Text2）
/// </summary>
public class Controls_UCCalendar : UserControl
{
    /// <summary>
    /// 日期输入框
    /// </summary>
    public readonly TextBox txtDate = new TextBox { ID = "txtDate" };

    /// <summary>
    /// 第二个日期输入框（区间的结束日期）
    /// </summary>
    public readonly TextBox txtDate2 = new TextBox { ID = "txtDate2" };

    /// <summary>日期（yyyy-MM-dd）</summary>
    public string Text
    {
        get { return txtDate.Text; }
        set { txtDate.Text = value; }
    }

    /// <summary>第二个日期（yyyy-MM-dd）</summary>
    public string Text2
    {
        get { return txtDate2.Text; }
        set { txtDate2.Text = value; }
    }

    protected override void OnInit(EventArgs e)
    {
        txtDate.Attributes["type"] = "date";
        txtDate2.Attributes["type"] = "date";
        Controls.Add(txtDate);
        Controls.Add(txtDate2);
        base.OnInit(e);
    }

    protected override void OnPreRender(EventArgs e)
    {
        // Only a range (a page that set Text2) shows the second box.
        txtDate2.Visible = !string.IsNullOrEmpty(txtDate2.Text);
        base.OnPreRender(e);
    }
}
