/*
 * Saves and approves store documents in t_im_sheet_master and t_im_sheet_detail, keyed by a type
 * code (DI, JO or SO), saves stock-count sheets, and prices item lists. Each Save method checks
 * for detail rows with HasDetails and then hands its arguments to SaveStockSheet, which numbers
 * the sheet and writes details and master in one transaction. Each Approve method calls
 * ApproveStockSheet with a per-line action. DI moves stock out of one branch into another, JO adds
 * stock, and SO writes supplier purchase prices. The price lookups copy the item table and fill
 * one price column from a primary query with a fallback.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS上的门店单据：调货单（DI）、门店进货单（JO）、供应商调价单（SO）、盘点单，及其取价
    /// </summary>
    public partial class PosServiceBll
    {
        #region 单据

        /// <summary>保存单据主表与明细（item_no、real_qty、item_price），返回单号</summary>
        private static string SaveStockSheet(string transNo, string branchNo, string dBranchNo, string supcustNo, string consigner, string operId, string loginBranchNo,
            string reasonNo, DateTime? payDate, string memo, DataTable details)
        {
            // sheetNo is assigned inside the lambda so it can be returned once InTransaction has
            // finished.
            string sheetNo = null;
            InTransaction((conn, trans) =>
            {
                // The number is drawn from NextSheetNo for this master table, type code and login
                // branch, within the same transaction as the inserts.
                sheetNo = NextSheetNo(conn, trans, "t_im_sheet_master", transNo, loginBranchNo);
                decimal total = 0m;
                foreach (DataRow row in details.Rows)
                {
                    // real_qty is indexed directly while item_price goes through Col; each line's
                    // amount is qty times price.
                    decimal qty = Dec(row["real_qty"]), price = Dec(Col(row, "item_price"));
                    // Example: lines of 2 × 3.5 and 4 × 1 give sub_amt values of 7 and 4 and a
                    // sheet_amt of 11.
                    total += qty * price;
                    Exec(conn, trans, "INSERT INTO t_im_sheet_detail (sheet_no, item_no, real_qty, item_price, sub_amt) VALUES (@sheet, @item, @qty, @price, @amt)",
                        P("@sheet", sheetNo), P("@item", Str(row["item_no"])), P("@qty", qty), P("@price", price), P("@amt", qty * price));
                }
                // The master row is inserted after the loop because sheet_amt is the loop total.
                // approve_flag starts at '0', which is the state ApproveStockSheet requires.
                Exec(conn, trans, "INSERT INTO t_im_sheet_master (sheet_no, trans_no, branch_no, d_branch_no, supcust_no, consigner, oper_id, reason_no, pay_date, approve_flag, memo, sheet_amt, oper_date) " +
                    "VALUES (@sheet, @trans, @branch, @dbranch, @sup, @consigner, @oper, @reason, @pay, '0', @memo, @amt, GETDATE())",
                    P("@sheet", sheetNo), P("@trans", transNo), P("@branch", branchNo), P("@dbranch", dBranchNo), P("@sup", supcustNo), P("@consigner", consigner), P("@oper", operId),
                    P("@reason", reasonNo), PDate("@pay", payDate), P("@memo", memo), P("@amt", total));
            });
            return sheetNo;
        }

        /// <summary>审核单据：未审核的此类单据才可审，stock给出每行明细的库存变动</summary>
        private static bool ApproveStockSheet(string transNo, string sheetNo, string operId, string memo, out string message, Action<SqlConnection, SqlTransaction, DataRow, DataRow> stock)
        {
            message = string.Empty;
            // Matching trans_no as well means a sheet can be approved only through its own type's
            // method. A null approve_flag counts as unapproved, and any other flag makes the
            // lookup come back empty.
            DataTable master = Query("SELECT sheet_no, branch_no, d_branch_no, supcust_no FROM t_im_sheet_master WHERE sheet_no = @sheet AND trans_no = @trans AND ISNULL(approve_flag, '0') = '0'",
                P("@sheet", sheetNo), P("@trans", transNo));
            if (master.Rows.Count == 0)
            {
                message = "单据[" + sheetNo + "]不存在或已审核！";
                return false;
            }
            // Master and details are read before the transaction starts; the transaction then
            // covers only the stock actions and the flag update.
            DataTable details = Query("SELECT item_no, real_qty, item_price FROM t_im_sheet_detail WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            InTransaction((conn, trans) =>
            {
                // The action runs once per detail line with the single master row, before the
                // sheet is marked approved.
                foreach (DataRow row in details.Rows) stock(conn, trans, master.Rows[0], row);
                // An empty memo is passed as null, so ISNULL keeps the memo already stored on the
                // sheet.
                Exec(conn, trans, "UPDATE t_im_sheet_master SET approve_flag = '1', confirm_man = @oper, approve_date = GETDATE(), memo = ISNULL(@memo, memo) WHERE sheet_no = @sheet",
                    P("@oper", operId), P("@memo", string.IsNullOrEmpty(memo) ? null : memo), P("@sheet", sheetNo));
            });
            return true;
        }

        private static bool HasDetails(DataTable details, out string message)
        {
            // A null table or a table with no rows is rejected with a message; otherwise message
            // is empty and the result is true.
            message = details == null || details.Rows.Count == 0 ? "单据没有商品明细！" : string.Empty;
            return message.Length == 0;
        }

        /// <summary>新增调货单：branchNo调出，wareHouse调入</summary>
        public bool SaveDiSheet(string branchNo, string wareHouse, string orderMan, string operId, string loginBranchNo, string memo, DataTable details, out string message)
        {
            if (!HasDetails(details, out message)) return false;
            // branchNo is stored as branch_no (stock out) and wareHouse as d_branch_no (stock in),
            // the two columns ApproveDiSheet reads. The generated sheet number is not returned.
            SaveStockSheet("DI", branchNo, wareHouse, null, orderMan, operId, loginBranchNo, null, null, memo, details);
            return true;
        }

        /// <summary>调货单审核：调出门店减、调入门店加库存</summary>
        public bool ApproveDiSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
        {
            return ApproveStockSheet("DI", sheetNo, operId, memo, out message, (conn, trans, m, d) =>
            {
                // Example: 5 units at price 2 take 5 from branch_no here and add 5 to d_branch_no
                // on the next line, both tagged with sheetNo and "DI".
                MoveStock(conn, trans, Str(m["branch_no"]), Str(d["item_no"]), -Dec(d["real_qty"]), Dec(d["item_price"]), sheetNo, "DI");
                MoveStock(conn, trans, Str(m["d_branch_no"]), Str(d["item_no"]), Dec(d["real_qty"]), Dec(d["item_price"]), sheetNo, "DI");
            });
        }

        /// <summary>保存门店进货单（供应商dbNo）</summary>
        public bool SaveJOSheet(string branchNo, string dbNo, string orderMan, string operId, string reasonNo, string loginBranchNo, string memo, DataTable details, out string message)
        {
            if (!HasDetails(details, out message)) return false;
            // The supplier dbNo goes into supcust_no and reasonNo into reason_no; no receiving
            // branch is set.
            SaveStockSheet("JO", branchNo, null, dbNo, orderMan, operId, loginBranchNo, reasonNo, null, memo, details);
            return true;
        }

        /// <summary>门店进货单审核：门店加库存</summary>
        public bool ApproveJoSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
        {
            // Each line adds real_qty to the sheet's branch_no at the line's item_price.
            return ApproveStockSheet("JO", sheetNo, operId, memo, out message, (conn, trans, m, d) =>
                MoveStock(conn, trans, Str(m["branch_no"]), Str(d["item_no"]), Dec(d["real_qty"]), Dec(d["item_price"]), sheetNo, "JO"));
        }

        /// <summary>保存供应商调价单（新进价在item_price）</summary>
        public bool SaveSOSheet(string operId, string currentBranchNo, string supplierNo, string wareHouse, string buyer, string memo, DateTime expirationOfPay, DataTable details, ref string message)
        {
            // HasDetails fills an out parameter while this method takes message by ref, so err
            // carries the text; message stays untouched on success.
            string err;
            if (!HasDetails(details, out err))
            {
                message = err;
                return false;
            }
            // wareHouse becomes branch_no and expirationOfPay is stored as pay_date; item_price on
            // each line carries the new purchase price.
            SaveStockSheet("SO", wareHouse, null, supplierNo, buyer, operId, currentBranchNo, null, expirationOfPay, memo, details);
            return true;
        }

        /// <summary>调价单审核：供应商商品进价改为单据上的价格</summary>
        public bool ApproveSOSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
        {
            return ApproveStockSheet("SO", sheetNo, operId, memo, out message, (conn, trans, m, d) =>
            {
                // This is an update-or-insert. Zero updated rows means the supplier has no row for
                // the item, so a new one is inserted with the sheet's price.
                if (Exec(conn, trans, "UPDATE t_bd_supcust_item SET in_price = @price WHERE supcust_no = @sup AND item_no = @item",
                    P("@price", Dec(d["item_price"])), P("@sup", Str(m["supcust_no"])), P("@item", Str(d["item_no"]))) == 0)
                {
                    Exec(conn, trans, "INSERT INTO t_bd_supcust_item (supcust_no, item_no, in_price) VALUES (@sup, @item, @price)",
                        P("@sup", Str(m["supcust_no"])), P("@item", Str(d["item_no"])), P("@price", Dec(d["item_price"])));
                }
            });
        }

        /// <summary>保存盘点单：明细为商品与盘点数量，同时记下当时的账面库存</summary>
        public bool SaveCRSheet(string checkNo, string branchNo, string operRange, string checkCls, string operId, string loginBranchNo, string memo, DataTable details, out string message)
        {
            if (!HasDetails(details, out message)) return false;
            // Count sheets have their own master and detail tables and type "CR". They are not
            // handled by ApproveStockSheet.
            InTransaction((conn, trans) =>
            {
                string sheetNo = NextSheetNo(conn, trans, "t_im_check_master", "CR", loginBranchNo);
                Exec(conn, trans, "INSERT INTO t_im_check_master (sheet_no, check_no, branch_no, oper_range, check_cls, oper_id, approve_flag, memo, oper_date) " +
                    "VALUES (@sheet, @check, @branch, @range, @cls, @oper, '0', @memo, GETDATE())",
                    P("@sheet", sheetNo), P("@check", checkNo), P("@branch", branchNo), P("@range", operRange), P("@cls", checkCls), P("@oper", operId), P("@memo", memo));
                foreach (DataRow row in details.Rows)
                {
                    // stock_qty captures the book stock at save time from t_im_branch_stock, or 0
                    // when the branch has no row; real_qty supplies the counted quantity.
                    Exec(conn, trans, "INSERT INTO t_im_check_detail (sheet_no, item_no, check_qty, stock_qty) " +
                        "VALUES (@sheet, @item, @qty, ISNULL((SELECT stock_qty FROM t_im_branch_stock WHERE branch_no = @branch AND item_no = @item), 0))",
                        P("@sheet", sheetNo), P("@item", Str(row["item_no"])), P("@qty", Dec(row["real_qty"])), P("@branch", branchNo));
                }
            });
            return true;
        }

        #endregion

        #region 取价

        private static string Cond(DataTable condition, string column)
        {
            // Reads only the first condition row. A null table, no rows, or a missing column all
            // give an empty string.
            return condition != null && condition.Rows.Count > 0 && condition.Columns.Contains(column) ? Str(condition.Rows[0][column]) : string.Empty;
        }

        /// <summary>给items（item_no）加上一列价格：门店价（branch_no列）为空时取商品档案的价</summary>
        private static DataTable PriceItems(DataTable items, string column, string branchSql, string itemSql, string branchNo)
        {
            // Works on a copy, so the caller's items table is left unchanged.
            DataTable result = items.Copy();
            // An existing column of that name is reused; otherwise a decimal column is added.
            if (!result.Columns.Contains(column)) result.Columns.Add(column, typeof(decimal));
            foreach (DataRow row in result.Rows)
            {
                // Each row runs branchSql first and runs itemSql only when that comes back empty,
                // so there are at most two queries per item.
                object price = Scalar(branchSql, P("@branch", branchNo), P("@item", Str(row["item_no"])));
                // Covers both cases: no matching row (null) and a row whose price is NULL
                // (DBNull).
                if (price == null || price == DBNull.Value) price = Scalar(itemSql, P("@branch", branchNo), P("@item", Str(row["item_no"])));
                row[column] = Dec(price);
            }
            return result;
        }

        /// <summary>零售价：门店零售价，没有时为商品档案的零售价</summary>
        public DataTable GetPrice(DataTable condition, DataTable items)
        {
            // The branch comes from the "branchNo" column of condition; an empty value simply
            // matches no branch row, so the item master price is used.
            return PriceItems(items, "sale_price", "SELECT sale_price FROM t_im_branch_stock WHERE branch_no = @branch AND item_no = @item",
                "SELECT sale_price FROM t_bd_item_info WHERE item_no = @item", Cond(condition, "branchNo"));
        }

        /// <summary>成本价：baseOnCostPrice为1时取主供应商进价，否则取门店库存成本价，没有时取另一个</summary>
        public DataTable GetCostPrice(DataTable condition, DataTable items)
        {
            // The join keeps only the supplier recorded as the item's main_supcust, so a single
            // purchase price is read per item.
            string supplierPrice = "SELECT s.in_price FROM t_bd_supcust_item s JOIN t_bd_item_info i ON i.item_no = s.item_no AND i.main_supcust = s.supcust_no WHERE s.item_no = @item";
            string stockPrice = "SELECT cost_price FROM t_im_branch_stock WHERE branch_no = @branch AND item_no = @item";
            // "1" or "true" in any letter case selects the purchase price first; anything else,
            // including a missing column, selects stock cost first.
            bool byPurchase = Cond(condition, "baseOnCostPrice") == "1" || Cond(condition, "baseOnCostPrice").Equals("true", StringComparison.OrdinalIgnoreCase);
            // Both modes use the same two queries; only which one is tried first changes.
            return PriceItems(items, "cost_price", byPurchase ? supplierPrice : stockPrice, byPurchase ? stockPrice : supplierPrice, Cond(condition, "branchNo"));
        }

        /// <summary>批发价：商品档案的批发价，没有时按零售价</summary>
        public DataTable GetWsPrice(DataTable condition, DataTable items)
        {
            // Neither query filters by branch, so the result is the same for every branch; the
            // fallback is the item master retail price.
            return PriceItems(items, "ws_price", "SELECT ws_price FROM t_bd_item_info WHERE item_no = @item",
                "SELECT sale_price FROM t_bd_item_info WHERE item_no = @item", Cond(condition, "branchNo"));
        }

        #endregion
    }
}
