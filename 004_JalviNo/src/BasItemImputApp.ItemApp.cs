/// <summary>
/// 新品申请：保存后的自动审核
/// </summary>
public partial class ProCode_Bas_BasItemImputApp
{
    /// <summary>
    /// RefuteApprove的结果0-15对应的审核不通过原因（16为审核成功）
    /// </summary>
    private static readonly string[] ApproveFailures =
    {
        "商品名称已经存在", "只能选择末级类别编码", "商品自编码已经存在", "自编码不能为空", "类别不能为空", "品牌不能为空",
        "品牌不存在", "进货规格不能为空", "进货规格不能为0", "供应商不能为空", "供应商不存在", "商品类别不能为空",
        "类别不存在", "零售价必须大于或等于进价", "申请新品不存在", "审核失败"
    };

    /// <summary>
    /// 保存后自动审核新品申请（启用新品申请自动审核或自动加盟时）；审核不通过时提示原因并返回false
    /// </summary>
    private bool ItemApp(string itemNo)
    {
        int result = RefuteApprove(itemNo);
        if (result == 16)
        {
            return true;
        }
        Alert("新品申请已保存，自动审核未通过：" + ApproveFailures[result] + "！", this.Page);
        return false;
    }
}
