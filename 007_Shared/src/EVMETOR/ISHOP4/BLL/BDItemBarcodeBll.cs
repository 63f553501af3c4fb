/*
 * Reads the extra barcodes recorded for one item in t_bd_item_barcode, sorted by barcode, with the
 * item number repeated on each row.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品的附加条码（t_bd_item_barcode，一品多码）
    /// </summary>
    public partial class BDItemBarcodeBll
    {
        /// <summary>
        /// 商品的附加条码
        /// </summary>
        public DataTable selBarcodeFlag(string itemNo)
        {
            return DBHelper.GetData("SELECT item_barcode, item_no FROM t_bd_item_barcode WHERE item_no = @item_no ORDER BY item_barcode", DBHelper.Param("@item_no", itemNo));
        }
    }
}
