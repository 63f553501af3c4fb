/*
 * Holds one milk stage: its number, trimmed when loaded, and its name.
 */
namespace JalviNo.CalteNo.Application.Vip
{
    /// <summary>
    /// 奶期定义（t_bd_milkstage_define）
    /// </summary>
    public class MilkStageDefineDTO
    {
        public string milkstage_no { get; set; }
        public string milkstage_name { get; set; }
    }
}
