using System;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// 基础编码输入（如操作员编号）：编码框objNo
/// </summary>
public class Controls_UCBaseCode : UserControl
{
    /// <summary>
    /// 编码输入框
    /// </summary>
    public readonly TextBox objNo = new TextBox { ID = "objNo" };

    protected override void OnInit(EventArgs e)
    {
        Controls.Add(objNo);
        base.OnInit(e);
    }
}
