/*
 * Turns a supplier's sale_way code into its display name and joins it to the discount column with
 * a #.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDSupcustItemBll
    {
        /// <summary>
        /// 供应商的经营方式名称与扣率，格式“名称#扣率”；供应商不存在时为空
        /// </summary>
        public string selSupFlag2(string supcustNo)
        {
            DataTable dt = DBHelper.GetData("SELECT sale_way, discount FROM t_bd_supcust_info WHERE supcust_no = @no", DBHelper.Param("@no", supcustNo));
            if (dt.Rows.Count == 0) return string.Empty;
            string name;
            // The code is trimmed before matching. Any code other than B, C, D or F, including an
            // empty or NULL one, is shown as 购销.
            switch (dt.Rows[0]["sale_way"].ToString().Trim())
            {
                case "B": name = "代销"; break;
                case "C": name = "联营"; break;
                case "D": name = "租赁"; break;
                case "F": name = "扣率代销"; break;
                default: name = "购销"; break;
            }
            // E.g. sale_way "C" and discount 85 give "联营#85"; a NULL discount leaves nothing after
            // the #.
            return name + "#" + dt.Rows[0]["discount"].ToString().Trim();
        }
    }
}
