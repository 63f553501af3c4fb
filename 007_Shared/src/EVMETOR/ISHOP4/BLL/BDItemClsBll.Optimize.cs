/*
 * Returns category rows filtered by a quoted, comma-separated code list, or every category when
 * the list is empty.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemClsBll
    {
        /// <summary>
        /// 商品类别（clsNos为引号括起、逗号分隔的编码，为空时取全部）
        /// </summary>
        public DataTable DataList(string clsNos)
        {
            // The list is unquoted before binding so dbo.split yields bare codes; an empty list
            // satisfies @nos = '' and skips the filter.
            return DBHelper.GetData("SELECT * FROM t_bd_item_cls WHERE @nos = '' OR item_clsno IN (SELECT col FROM dbo.split(@nos, ',')) ORDER BY item_clsno",
                DBHelper.Param("@nos", BDItemInfoBll.UnquoteList(clsNos)));
        }
    }
}
