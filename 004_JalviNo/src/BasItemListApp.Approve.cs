/*
 * Both buttons follow the same sequence: alert the text for the returned code, clear hidItemN0 so
 * no item stays selected, then rebind gvOrderList to show the changed list.
 */
using System;

/// <summary>
/// 新品申请列表：审核、删除所选新品（hidItemN0），结果以RefuteApprove、RefuteDelete的代码经ApproveMsg、DeleteMsg提示
/// </summary>
public partial class ProCode_Bas_BasItemListApp
{
    protected void btnApprove_Click(object sender, EventArgs e)
    {
        Alert(ApproveMsg(RefuteApprove(this.hidItemN0.Text.Trim()).ToString()), this.Page);
        this.hidItemN0.Text = string.Empty;
        this.gvOrderList.DataTableBing();
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        Alert(DeleteMsg(RefuteDelete(this.hidItemN0.Text.Trim()).ToString()), this.Page);
        this.hidItemN0.Text = string.Empty;
        this.gvOrderList.DataTableBing();
    }
}
