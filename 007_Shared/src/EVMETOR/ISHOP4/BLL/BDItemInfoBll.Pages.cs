using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品资料：税收编码、助记码、打印设置各页用到的查询与修改
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 商品是否存在
        /// </summary>
        public bool Exists(string itemNo)
        {
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }
    }
}
