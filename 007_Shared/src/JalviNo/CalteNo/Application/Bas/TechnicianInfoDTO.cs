/*
 * Data carrier for one technician: number, name, branch and mobile.
 */
namespace JalviNo.CalteNo.Application.Bas
{
    /// <summary>
    /// 理疗师（技师）
    /// </summary>
    public class TechnicianInfoDTO
    {
        public string technician_no { get; set; }
        public string technician_name { get; set; }
        public string branch_no { get; set; }
        public string mobile { get; set; }
    }
}
