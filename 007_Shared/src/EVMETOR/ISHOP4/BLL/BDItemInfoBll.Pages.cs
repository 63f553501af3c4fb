/*
 * Serves the tax code, mnemonic and print settings pages of the item archive. Existence checks and
 * name lookups pass item numbers as one delimited string that dbo.split breaks up in SQL. Mnemonic
 * maintenance reads items or suppliers and writes each code back by number. Print settings are
 * read through one shared select that defaults missing flags to 0, and are saved per item by first
 * making sure a t_bd_item_print row exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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
            // True only when ExistItem returns exactly 1; any other result counts as not found.
            return ExistItem(itemNo) == 1;
        }

        /// <summary>
        /// itemNos中是否有在商品档案里的货号
        /// </summary>
        public bool Exists(string[] itemNos)
        {
            return GetNoByNos(itemNos).Rows.Count > 0;
        }

        /// <summary>
        /// “货号/货号/…”的品名，逗号分隔
        /// </summary>
        public string GetItemNameBatch(string itemNos)
        {
            // Input is split on slashes but names are joined with commas; with no ORDER BY the
            // names come in whatever order the database returns, and a number given twice still
            // yields one name.
            DataTable dt = DBHelper.GetData("SELECT item_name FROM t_bd_item_info WHERE item_no IN (SELECT col FROM dbo.split(@items, '/'))", DBHelper.Param("@items", itemNos ?? string.Empty));
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["item_name"].ToString()));
        }

        /// <summary>
        /// itemNos中在商品档案里的货号
        /// </summary>
        public DataTable GetNoByNos(string[] itemNos)
        {
            // string.Join throws ArgumentNullException when itemNos is null.
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_info WHERE item_no IN (SELECT col FROM dbo.split(@items, ','))", DBHelper.Param("@items", string.Join(",", itemNos)));
        }

        /// <summary>
        /// 要重算助记码的商品：all为true时全部商品，否则只取助记码为空的
        /// </summary>
        public DataTable getItemNameAndRem(bool all)
        {
            // ISNULL makes NULL and empty mnemonics count alike as missing.
            return DBHelper.GetData("SELECT item_no, item_name, item_rem FROM t_bd_item_info" + (all ? string.Empty : " WHERE ISNULL(item_rem, '') = ''"));
        }

        /// <summary>
        /// 要重算助记码的供应商：all为true时全部供应商，否则只取助记码为空的
        /// </summary>
        public DataTable getSupcustNameAndRem(bool all)
        {
            return DBHelper.GetData("SELECT supcust_no, sup_name, sup_rem FROM t_bd_supcust_info" + (all ? string.Empty : " WHERE ISNULL(sup_rem, '') = ''"));
        }

        public int UpdateItemRem(string itemNo, string rem)
        {
            // Returns the affected row count, 0 when the item number is not found.
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_item_info SET item_rem = @rem WHERE item_no = @item_no", DBHelper.Param("@rem", rem), DBHelper.Param("@item_no", itemNo));
        }

        public int UpdateSupcustRem(string supcustNo, string rem)
        {
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_supcust_info SET sup_rem = @rem WHERE supcust_no = @supcust_no", DBHelper.Param("@rem", rem), DBHelper.Param("@supcust_no", supcustNo));
        }

        /// <summary>
        /// Items without a t_bd_item_print row still appear, with every print flag reported as 0;
        /// the text ends with a space so callers append WHERE directly.
        /// </summary>
        internal const string PrintInfoSql = "SELECT i.item_no, i.item_name, i.item_subno, c.item_clsname, b.item_brandname, ISNULL(pri.Label_print, 0) AS Label_print,"
            + " ISNULL(pri.Kitchen_print1, 0) AS Kitchen_print1, ISNULL(pri.Kitchen_print2, 0) AS Kitchen_print2, ISNULL(pri.Kitchen_print3, 0) AS Kitchen_print3,"
            + " ISNULL(pri.Kitchen_print4, 0) AS Kitchen_print4 FROM t_bd_item_info i LEFT JOIN t_bd_item_print pri ON pri.item_no = i.item_no"
            + " LEFT JOIN t_bd_item_cls c ON c.item_clsno = i.item_clsno LEFT JOIN t_bd_item_brand b ON b.item_brand = i.item_brand ";

        /// <summary>
        /// 打印设置：按货号、品名、自编码模糊查询
        /// </summary>
        public DataTable GetItemPrintInfoByQuerystr(string query)
        {
            // A null or empty query gives %% and so matches every item.
            return DBHelper.GetData(PrintInfoSql + "WHERE i.item_no LIKE @q OR i.item_name LIKE @q OR i.item_subno LIKE @q ORDER BY i.item_no", DBHelper.Param("@q", "%" + query + "%"));
        }

        /// <summary>
        /// 打印设置：主供应商的商品
        /// </summary>
        public DataTable GetItemPrintInfoByVendor(string supcustNo)
        {
            return DBHelper.GetData(PrintInfoSql + "WHERE i.main_supcust = @no ORDER BY i.item_no", DBHelper.Param("@no", supcustNo));
        }

        private static readonly string[] PrintColumns = { "Label_print", "Kitchen_print1", "Kitchen_print2", "Kitchen_print3", "Kitchen_print4" };

        /// <summary>
        /// 保存打印设置：每个货号一组“列=值”（值为0或1），列名可带别名前缀
        /// </summary>
        public bool UpdateItemPrintInfoList(Dictionary<string, List<string>> keyVal)
        {
            foreach (var item in keyVal)
            {
                // Creates an empty print row first so the UPDATEs below always have a row to
                // change.
                DBHelper.ExecuteNonQuery("INSERT INTO t_bd_item_print (item_no) SELECT @item_no WHERE NOT EXISTS (SELECT 1 FROM t_bd_item_print WHERE item_no = @item_no)",
                    DBHelper.Param("@item_no", item.Key));
                foreach (string pair in item.Value)
                {
                    string[] kv = pair.Split('=');
                    // Text before the last dot is dropped, so i.Label_print=1 maps to Label_print;
                    // the name goes into the SQL only when it equals one of PrintColumns, ignoring
                    // case.
                    string column = PrintColumns.FirstOrDefault(c => c.Equals(kv[0].Substring(kv[0].LastIndexOf('.') + 1), StringComparison.OrdinalIgnoreCase));
                    // Pairs that do not split into exactly two parts on the equals sign are
                    // skipped.
                    if (column != null && kv.Length == 2)
                    {
                        DBHelper.ExecuteNonQuery("UPDATE t_bd_item_print SET " + column + " = @v WHERE item_no = @item_no",
                            DBHelper.Param("@v", EVMETOR.Common.SIString.TryInt(kv[1])), DBHelper.Param("@item_no", item.Key));
                    }
                }
            }
            return true;
        }
    }
}
