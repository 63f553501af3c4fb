/// <summary>
/// 新品申请：保存后的自动审核
/// </summary>
public partial class ProCode_Bas_BasItemImputApp
{
    /// <summary>
    /// 保存后自动审核新品申请（启用新品申请自动审核或自动加盟时）；审核不通过时以新品申请列表的审核提示告知原因并返回false
    /// </summary>
    private bool ItemApp(string itemNo)
    {
        int result = RefuteApprove(itemNo);
        // A code of 16 from RefuteApprove counts as approved; any other code is turned into text
        // by the list page's ApproveMsg.
        if (result == 16)
        {
            return true;
        }
        Alert("新品申请已保存，自动审核未通过：" + ProCode_Bas_BasItemListApp.ApproveMsg(result.ToString()), this.Page);
        return false;
    }
}
