/*
 * Date-range control: two boxes rendered as HTML date inputs with a literal separator between
 * them, and Text and Text2 pass straight through to the begin and end boxes.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// 操作日期区间：开始日期txtBegin（Text）、结束日期txtEnd（Text2）
/// </summary>
public class Controls_UCOperDate : UserControl
{
    /// <summary>
    /// 开始日期
    /// </summary>
    public readonly TextBox txtBegin = new TextBox { ID = "txtBegin" };

    /// <summary>
    /// 结束日期
    /// </summary>
    public readonly TextBox txtEnd = new TextBox { ID = "txtEnd" };

    /// <summary>开始日期（yyyy-MM-dd）</summary>
    public string Text
    {
        get { return txtBegin.Text; }
        set { txtBegin.Text = value; }
    }

    /// <summary>结束日期（yyyy-MM-dd）</summary>
    public string Text2
    {
        get { return txtEnd.Text; }
        set { txtEnd.Text = value; }
    }

    protected override void OnInit(EventArgs e)
    {
        // Browsers submit a date input's value as yyyy-MM-dd, which is the format Text and Text2
        // carry.
        txtBegin.Attributes["type"] = "date";
        txtEnd.Attributes["type"] = "date";
        Controls.Add(txtBegin);
        Controls.Add(new LiteralControl(" 至 "));
        Controls.Add(txtEnd);
        base.OnInit(e);
    }
}
