/*
 * Supports the item record page. It covers lookups with joined names, duplicate checks on names,
 * sub-numbers and item numbers, and the generation of new numbers. It also handles stock and batch
 * upkeep, business checks, and inserting and updating an item. Methods are independent calls on
 * DBHelper or ModelSql and share no state. The checks only read, so they must run before
 * InsertItem or UpdateAndSup, because those writes do not check again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品资料：商品档案页的查询、检查与保存
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 全部商品
        /// </summary>
        public DataTable Select()
        {
            return DBHelper.GetData("SELECT * FROM t_bd_item_info");
        }

        /// <summary>
        /// 商品资料（带类别、品牌、主供应商名称）
        /// </summary>
        public DataTable GetItemInfoByItem(string itemNo)
        {
            // The LEFT JOINs keep the item when its category, brand or main supplier is missing,
            // leaving those names null; the brand name comes back as brand_name.
            return DBHelper.GetData("SELECT a.*, c.item_clsname, b.item_brandname AS brand_name, s.sup_name FROM t_bd_item_info a"
                + " LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno LEFT JOIN t_bd_item_brand b ON b.item_brand = a.item_brand"
                + " LEFT JOIN t_bd_supcust_info s ON s.supcust_no = a.main_supcust WHERE a.item_no = @item_no", DBHelper.Param("@item_no", itemNo));
        }

        /// <summary>
        /// 名称或自编码是否已被其他商品使用。type："1&amp;"新增时查名称，"2&amp;"新增时查自编码，
        /// "3&amp;货号"、"4&amp;货号"修改时查名称、自编码（不算该货号本身）；自编码"0"不查。table为查的表（新品申请查t_bd_appitem_info）
        /// </summary>
        public bool ItemExist(string value, string type, string table = "t_bd_item_info")
        {
            // The part before & picks the column and the part after it names the item to exclude:
            // "3&00123" checks item_name against items other than 00123, while "1&" or "1"
            // excludes only an empty item number.
            string[] parts = (type ?? string.Empty).Split('&');
            // Types 1 and 3 mean name; anything else, including a null type, means sub-number.
            string column = parts[0] == "1" || parts[0] == "3" ? "item_name" : "item_subno";
            // A sub-number of "0" or empty is treated as unset and is never reported as a
            // duplicate.
            if (column == "item_subno" && (value == "0" || string.IsNullOrEmpty(value)))
            {
                return false;
            }
            return DBHelper.GetData("SELECT item_no FROM " + table + " WHERE " + column + " = @value AND item_no <> @item_no",
                DBHelper.Param("@value", value), DBHelper.Param("@item_no", parts.Length > 1 ? parts[1] : string.Empty)).Rows.Count > 0;
        }

        /// <summary>
        /// 货号与其他商品的自编码相同，或自编码与其他商品的货号相同；"old"时不算商品本身
        /// </summary>
        public bool QueryItemInfo(string itemNo, string subNo, string type)
        {
            // Cross-checks the two code spaces: an item's number must not equal another item's
            // sub-number, and the reverse. For "old", rows with the item's own number are excluded
            // so an edit does not match itself.
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_info WHERE (item_subno = @item_no OR item_no = @sub_no)"
                + (type == "old" ? " AND item_no <> @item_no" : string.Empty),
                DBHelper.Param("@item_no", itemNo), DBHelper.Param("@sub_no", subNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 货号是否已用：0-未用，1-商品档案，2-附加条码，3-新品申请
        /// </summary>
        public int ExistItem(string itemNo)
        {
            string[] tables = { "SELECT item_no FROM t_bd_item_info WHERE item_no = @item_no",
                "SELECT item_barcode FROM t_bd_item_barcode WHERE item_barcode = @item_no",
                "SELECT item_no FROM t_bd_appitem_info WHERE item_no = @item_no" };
            // Tables are tried in order and the first hit wins, so a number found in both item
            // info and barcodes reports 1.
            for (int i = 0; i < tables.Length; i++)
            {
                if (DBHelper.GetData(tables[i], DBHelper.Param("@item_no", itemNo)).Rows.Count > 0)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// 类别clsNo及其下级类别中最长的编码长度（有下级类别时大于本身长度）
        /// </summary>
        public int GetClslong(string clsNo)
        {
            // The prefix match includes the category itself: 01 with children 0101 and 010101
            // gives 6. No match yields NULL, which becomes 0.
            object len = DBHelper.ExecuteScalar("SELECT MAX(LEN(item_clsno)) FROM t_bd_item_cls WHERE item_clsno LIKE @cls", DBHelper.Param("@cls", clsNo + "%"));
            return len == null || len == DBNull.Value ? 0 : Convert.ToInt32(len);
        }

        /// <summary>
        /// 自动生成货号或自编码（kind为"itemno"或"subno"）。设置为"cls/位数"时以类别为前缀，"sup/位数"时以供应商为前缀，
        /// 否则为位数、无前缀；取前缀下已有的最大流水号加1，位数用尽时为空串
        /// </summary>
        public string AutoItemNo(string setting, string clsNo, string kind, string supNo)
        {
            // The first part picks the prefix and the last part is the digit count: "cls/4" uses
            // clsNo as prefix with 4 digits, and "6" means no prefix and 6 digits.
            string[] parts = (setting ?? string.Empty).Split('/');
            // clsNo is trimmed directly, so it must not be null for a cls setting.
            string prefix = parts[0] == "cls" ? clsNo.Trim() : parts[0] == "sup" ? (supNo ?? string.Empty).Trim() : string.Empty;
            int digits;
            // A missing, non-numeric or non-positive count falls back to 5 digits, as with a plain
            // "cls" setting.
            if (!int.TryParse(parts[parts.Length - 1], out digits) || digits <= 0)
            {
                digits = 5;
            }
            string column = kind == "subno" ? "item_subno" : "item_no";
            // Only codes whose length is exactly prefix plus digits are considered, so longer or
            // shorter numbers under the same prefix do not affect the sequence. A suffix that is
            // not numeric counts as 0, and no rows gives 0.
            long max = DBHelper.GetData("SELECT " + column + " FROM t_bd_item_info WHERE " + column + " LIKE @prefix AND LEN(" + column + ") = @len",
                    DBHelper.Param("@prefix", prefix + "%"), DBHelper.Param("@len", prefix.Length + digits)).Rows.Cast<DataRow>()
                .Select(r => { long n; return long.TryParse(r[0].ToString().Substring(prefix.Length), out n) ? n : 0; })
                .DefaultIfEmpty(0).Max();
            // With prefix 01, 4 digits and a highest code of 010007, the next value is 0008 and
            // the result is 010008.
            string next = (max + 1).ToString().PadLeft(digits, '0');
            // When the sequence is full, say 9999 with 4 digits, the next value 10000 is too long
            // and an empty string is returned.
            return next.Length > digits ? string.Empty : prefix + next;
        }

        /// <summary>
        /// 主供应商
        /// </summary>
        public string GetItemNoMainSup(string itemNo)
        {
            // A missing item or a NULL supplier gives an empty string through Convert.ToString;
            // the value is not trimmed.
            return Convert.ToString(DBHelper.ExecuteScalar("SELECT main_supcust FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo))) ?? string.Empty;
        }

        /// <summary>
        /// 商品类型（combine_sta），商品不存在时为空串
        /// </summary>
        public string GetItemType(string itemNo)
        {
            // Uses the same conversion as GetItemNoMainSup; combine_sta is returned untrimmed.
            return Convert.ToString(DBHelper.ExecuteScalar("SELECT combine_sta FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo))) ?? string.Empty;
        }

        /// <summary>
        /// 商品在各门店的库存（不为0的）
        /// </summary>
        public List<t_im_branch_stock> GetGoodsStockByItemNo(string itemNo)
        {
            // Rows with zero stock are left out; cost_price becomes null when its column is NULL,
            // while stock_qty is converted directly.
            return DBHelper.GetData("SELECT branch_no, item_no, stock_qty, cost_price FROM t_im_branch_stock WHERE item_no = @item_no AND stock_qty <> 0",
                DBHelper.Param("@item_no", itemNo)).Rows.Cast<DataRow>()
                .Select(r => new t_im_branch_stock { branch_no = r["branch_no"].ToString().Trim(), item_no = r["item_no"].ToString().Trim(),
                    stock_qty = Convert.ToDecimal(r["stock_qty"]), cost_price = r["cost_price"] as decimal? }).ToList();
        }

        /// <summary>
        /// 清除商品的库存记录（branchNo为空时全部门店）
        /// </summary>
        public int ClearStock(string itemNo, string branchNo)
        {
            // An empty or null branchNo deletes the item's stock rows in every branch.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_im_branch_stock WHERE item_no = @item_no AND (@branch_no = '' OR branch_no = @branch_no)",
                DBHelper.Param("@item_no", itemNo), DBHelper.Param("@branch_no", branchNo ?? string.Empty));
        }

        /// <summary>
        /// 商品是否已发生业务（库存流水、单据明细或销售流水）
        /// </summary>
        public bool CheckBusiness(string itemNo)
        {
            // UNION removes duplicates, but any row in any of the three tables still makes the
            // result true.
            return DBHelper.GetData("SELECT item_no FROM t_im_flow WHERE item_no = @item_no UNION SELECT item_no FROM t_pm_sheet_detail WHERE item_no = @item_no"
                + " UNION SELECT item_no FROM t_rm_saleflow WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 新增商品
        /// </summary>
        public int InsertItem(t_bd_item_info model, string itemNo)
        {
            // A number already set on the model wins; itemNo only fills in an empty one.
            model.item_no = string.IsNullOrEmpty(model.item_no) ? itemNo : model.item_no;
            return ModelSql.Insert("t_bd_item_info", model);
        }

        /// <summary>
        /// 修改商品资料，并以供应商列表（supcust_no、appointed_price）重写商品的供应商；custList为客户加权率列表，本页不改写
        /// </summary>
        public void UpdateAndSup(t_bd_item_info model, string itemNo, DataTable supList, DataTable custList)
        {
            // itemNo overrides the model's number, so the update always targets that item.
            model.item_no = itemNo;
            ModelSql.Update("t_bd_item_info", model, "item_no");
            // A null supplier list leaves the supplier links as they are, whereas an empty table
            // deletes them all.
            if (supList == null)
            {
                return;
            }
            // Existing links are deleted, then rebuilt with one insert per row.
            DBHelper.ExecuteNonQuery("DELETE FROM t_bd_supcust_item WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
            foreach (DataRow dr in supList.Rows)
            {
                // Deleted rows are skipped before any field is read, and blank supplier numbers
                // are ignored.
                if (dr.RowState != DataRowState.Deleted && dr["supcust_no"].ToString().Trim().Length > 0)
                {
                    // appointed_price is written as in_price when that column exists; otherwise
                    // NULL is written.
                    DBHelper.ExecuteNonQuery("INSERT INTO t_bd_supcust_item (supcust_no, item_no, in_price) VALUES (@supcust_no, @item_no, @in_price)",
                        DBHelper.Param("@supcust_no", dr["supcust_no"].ToString().Trim()), DBHelper.Param("@item_no", itemNo),
                        DBHelper.Param("@in_price", supList.Columns.Contains("appointed_price") ? (object)EVMETOR.Common.SIString.TryDec(dr["appointed_price"]) : DBNull.Value));
                }
            }
        }

        /// <summary>
        /// 自动转货（组合）商品：把头商品的库管方式写给它的成分商品
        /// </summary>
        public int UpdateStockTypForComb4(string itemNo, string stockType)
        {
            // Only the direct components listed in the combination table are updated; the head
            // item itself is not changed here.
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_item_info SET stock_type = @stock_type WHERE item_no IN (SELECT item_no FROM t_bd_item_combsplit WHERE comb_item_no = @item_no)",
                DBHelper.Param("@stock_type", stockType), DBHelper.Param("@item_no", itemNo));
        }

        /// <summary>
        /// 批次库存记录
        /// </summary>
        public int AddBarcodeStock(t_im_barcode_stock model)
        {
            return ModelSql.Insert("t_im_barcode_stock", model);
        }

        /// <summary>
        /// 商品的批次记录中库存为0的（批次转标准时可删除）
        /// </summary>
        public List<t_im_barcode_stock> GetItemBarcodes(t_bd_item_info request)
        {
            // NULL stock counts as zero here; each row is mapped to branch, item, batch, quantity
            // and the two dates.
            return DBHelper.GetData("SELECT * FROM t_im_barcode_stock WHERE item_no = @item_no AND ISNULL(stock_qty, 0) = 0", DBHelper.Param("@item_no", request.item_no))
                .Rows.Cast<DataRow>().Select(r => new t_im_barcode_stock { branch_no = r["branch_no"].ToString().Trim(), item_no = r["item_no"].ToString().Trim(),
                    item_barcode = r["item_barcode"].ToString().Trim(), stock_qty = r["stock_qty"] as decimal?, produce_date = r["produce_date"] as DateTime?,
                    valid_date = r["valid_date"] as DateTime? }).ToList();
        }

        /// <summary>
        /// 删除批次记录，返回删除的行数
        /// </summary>
        public int DeleteItemBarcode(List<t_im_barcode_stock> items)
        {
            // Each batch row is deleted by its own statement and the affected counts are summed;
            // an empty list gives 0.
            return items.Sum(i => DBHelper.ExecuteNonQuery("DELETE FROM t_im_barcode_stock WHERE item_no = @item_no AND branch_no = @branch_no AND item_barcode = @item_barcode",
                DBHelper.Param("@item_no", i.item_no), DBHelper.Param("@branch_no", i.branch_no), DBHelper.Param("@item_barcode", i.item_barcode)));
        }

        /// <summary>
        /// 商品的门店价格：总部（trade_type 0）或启用超级权限时看全部门店，否则只看登录门店
        /// </summary>
        public DataTable GetBranchPrice(string itemNo, string branchNo, string tradeType, bool superGrant)
        {
            // @all is 1 for trade type "0" or a super grant, and then the branch filter is
            // skipped.
            return DBHelper.GetData("SELECT p.*, b.branch_name FROM t_pc_branch_price p LEFT JOIN t_bd_branch_info b ON b.branch_no = p.branch_no"
                + " WHERE p.item_no = @item_no AND (@all = 1 OR p.branch_no = @branch_no) ORDER BY p.branch_no",
                DBHelper.Param("@item_no", itemNo), DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@all", tradeType == "0" || superGrant ? 1 : 0));
        }
    }
}
