/*
 * Lists the member levels offered on the member entry page, narrowing them by area when area
 * management is on. It also reads a single level together with its limit_times.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员等级（t_rm_vip_type）：会员资料录入页用到的部分
    /// </summary>
    public partial class RMVipTypeBll
    {
        /// <summary>
        /// 可选的会员等级：会员按区域管理（vipManageByArea为“1”）时，非总部只列出不分区域的等级和本区域（区域操作员为areaNo，否则为登录门店所在区域）的等级
        /// </summary>
        public DataTable getVipTypeInfoByArea(string loginBranchNo, string vipManageByArea, bool isAreaOper, string areaNo)
        {
            // When area management is off, or head office 0000 is logged in, every level is
            // returned without any area filter.
            if (vipManageByArea != "1" || loginBranchNo == "0000")
            {
                return DBHelper.GetData("SELECT type_id AS TYPE_ID, type_name AS TYPE_NAME FROM t_rm_vip_type ORDER BY type_id");
            }
            // An area operator uses areaNo. Anyone else uses the branch_clsno of the login branch,
            // and Convert.ToString turns a missing row or a null value into empty text.
            string area = isAreaOper ? areaNo : System.Convert.ToString(DBHelper.ExecuteScalar("SELECT branch_clsno FROM t_bd_branch_info WHERE branch_no = @branch", DBHelper.Param("@branch", loginBranchNo)));
            // Levels with an empty or null branch_clsno are shown in every area. The area code is
            // trimmed before it is compared.
            return DBHelper.GetData("SELECT type_id AS TYPE_ID, type_name AS TYPE_NAME FROM t_rm_vip_type WHERE ISNULL(branch_clsno, '') = '' OR branch_clsno = @area ORDER BY type_id",
                DBHelper.Param("@area", (area ?? string.Empty).Trim()));
        }

        /// <summary>一个会员等级（含可用次数limit_times）</summary>
        public DataTable GetVipTypeById(string typeId)
        {
            return DBHelper.GetData("SELECT type_id, type_name, limit_times FROM t_rm_vip_type WHERE type_id = @type_id", DBHelper.Param("@type_id", typeId));
        }
    }
}
