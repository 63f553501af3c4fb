/*
 * Lists the direct subcategories of one gift certificate category, or every category when the
 * parent is empty.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 礼券类别（t_rm_gift_cert_cls）
    /// </summary>
    public partial class RMGiftCertClsBll
    {
        /// <summary>
        /// 下级券类别（parentNo为空时取全部类别）
        /// </summary>
        public DataTable SelectByParentNo(string parentNo)
        {
            // Example: parent "" returns all categories and parent "01" returns those whose
            // cert_parent is "01"; null is treated as "".
            return DBHelper.GetData("SELECT cert_clsno, cert_clsname, ISNULL(cert_parent, '') AS cert_parent FROM t_rm_gift_cert_cls"
                + " WHERE @parent = '' OR ISNULL(cert_parent, '') = @parent ORDER BY cert_clsno",
                DBHelper.Param("@parent", parentNo ?? string.Empty));
        }
    }
}
