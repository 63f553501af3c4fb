using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品类别（t_bd_item_cls，下级类别编码以上级编码开头）
    /// </summary>
    public partial class BDItemClsBll
    {
        /// <summary>
        /// 类别编码是否存在；flag为"1"时只认末级类别（没有下级的）
        /// </summary>
        public bool Exists(string clsNo, string flag)
        {
            return DBHelper.GetData("SELECT item_clsno FROM t_bd_item_cls a WHERE item_clsno = @item_clsno"
                + (flag == "1" ? " AND NOT EXISTS (SELECT 1 FROM t_bd_item_cls b WHERE b.item_clsno <> a.item_clsno AND b.item_clsno LIKE a.item_clsno + '%')" : string.Empty),
                DBHelper.Param("@item_clsno", clsNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 下级类别（parentNo为空时为一级类别）；grant不是ALL或空时只取其中（逗号分隔）列出的类别及其下级
        /// </summary>
        public DataTable SelectByParentNo(string parentNo, string grant)
        {
            string g = (grant ?? string.Empty).Trim();
            return DBHelper.GetData("SELECT item_clsno, item_clsname, cls_parent FROM t_bd_item_cls WHERE ISNULL(cls_parent, '') = @parent"
                + (g == string.Empty || g.ToUpper() == "ALL" ? string.Empty
                    : " AND EXISTS (SELECT 1 FROM dbo.split(@grant, ',') s WHERE item_clsno LIKE s.col + '%' OR s.col LIKE item_clsno + '%')")
                + " ORDER BY item_clsno", DBHelper.Param("@parent", (parentNo ?? string.Empty).Trim()), DBHelper.Param("@grant", g));
        }

        /// <summary>
        /// 打印设置：类别及其下级类别的商品
        /// </summary>
        public DataTable GetItemPrintInfoByCls(string clsNo)
        {
            return DBHelper.GetData(BDItemInfoBll.PrintInfoSql + "WHERE i.item_clsno LIKE @cls ORDER BY i.item_no", DBHelper.Param("@cls", clsNo + "%"));
        }

        /// <summary>
        /// 操作员有数据权限的类别（t_sys_oper_data_grant，data_type 0）
        /// </summary>
        public DataTable SelectClsByOperDataGrant(string operId)
        {
            return DBHelper.GetData("SELECT c.item_clsno, c.item_clsname, c.cls_parent FROM t_bd_item_cls c JOIN t_sys_oper_data_grant g ON g.data_no = c.item_clsno"
                + " AND g.data_type = '0' AND g.data_grant = '1' WHERE g.oper_id = @oper_id ORDER BY c.item_clsno", DBHelper.Param("@oper_id", operId));
        }
    }
}
