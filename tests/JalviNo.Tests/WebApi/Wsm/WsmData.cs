/*
 * Seeds one month of wholesale data for the Wsm report tests: branches, areas, item classes,
 * items, a brand, customers and their classes, salesmen, one operator, approved and unapproved
 * sale and return sheets, and wholesale order sheets. The static constructor does all the writing,
 * so it runs once per test process. Each test class calls the empty Ensure from its own static
 * constructor only to trigger that write. Sheet and Order write master rows, and Line adds the
 * detail rows that the reports join to them by sheet number.
 */
using System;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi.Wsm
{
    /// <summary>
    /// 批发报表的数据（2026年11月）：分店 W171（区域 W17Z1）、W172（W17Z2）；大类 W17A 下的类别 W17A01（商品 W1701 提成10%、W1702 提成5%，品牌 W17R1），
    /// 大类 W17B（商品 W1703）；客户 W17C1（区域 W17K1）、W17C2（W17K2）；业务员 W17M1、W17M2。
    /// W171 的批发单 W17SO1、W17SO2 与退货单 W17RI1，W172 的 W17SO3，未审核的 W17SO4；
    /// 订货单 W17SS1（已过期）、W17SS2（未到期）、W17SS3（已终止）、W17SS4（已结束），W172 的 W17SS5（已过期）。
    /// </summary>
    public static class WsmData
    {
        /// <summary>
        /// Every key written below starts with W17, which lets the deletes clear this data with one
        /// LIKE pattern per table.
        /// </summary>
        static WsmData()
        {
            // Removing every W17 row first lets the inserts below succeed on a database left from
            // an earlier run. Details are deleted before their masters.
            Exec(@"DELETE FROM t_pm_sheet_detail WHERE sheet_no LIKE 'W17%'; DELETE FROM t_pm_sheet_master WHERE sheet_no LIKE 'W17%';
                   DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'W17%'; DELETE FROM t_bd_branch_area WHERE branch_clsno LIKE 'W17%';
                   DELETE FROM t_bd_item_info WHERE item_no LIKE 'W17%'; DELETE FROM t_bd_item_cls WHERE item_clsno LIKE 'W17%';
                   DELETE FROM t_bd_item_brand WHERE item_brand LIKE 'W17%'; DELETE FROM t_bd_supcust_info WHERE supcust_no LIKE 'W17%';
                   DELETE FROM t_bd_supcust_cls WHERE supcust_clsno LIKE 'W17%'; DELETE FROM t_rm_saleman WHERE sale_id LIKE 'W17%';
                   DELETE FROM t_sys_operator WHERE oper_id LIKE 'W17%'");
            // W17A has an empty-string parent and W17B a NULL parent, and the top-class reports
            // treat both as top classes. W1703 has no commission rate and an empty brand, and the
            // commission tests expect 0 on it.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_clsno) VALUES ('W171', N'批发一部', '3', 'W17Z1');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_clsno) VALUES ('W172', N'批发二部', '3', 'W17Z2');
                   INSERT INTO t_bd_branch_area (branch_clsno, branch_clsname) VALUES ('W17Z1', N'东区');
                   INSERT INTO t_bd_branch_area (branch_clsno, branch_clsname) VALUES ('W17Z2', N'西区');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('W17A', N'食品', '');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('W17A01', N'饼干', 'W17A');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('W17B', N'百货', NULL);
                   INSERT INTO t_bd_item_brand (item_brand, item_brandname) VALUES ('W17R1', N'好味');
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, commission_rate) VALUES ('W1701', N'苏打饼', 'W17A01', 'W17R1', 10);
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, commission_rate) VALUES ('W1702', N'夹心饼', 'W17A01', 'W17R1', 5);
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand) VALUES ('W1703', N'水杯', 'W17B', '');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, supcust_clsno) VALUES ('W17C1', N'城东超市', 'C', 'W17K1');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, supcust_clsno) VALUES ('W17C2', N'乡镇商店', 'C', 'W17K2');
                   INSERT INTO t_bd_supcust_cls (supcust_clsno, supcust_flag, supcust_clsname) VALUES ('W17K1', 'C', N'城区');
                   INSERT INTO t_bd_supcust_cls (supcust_clsno, supcust_flag, supcust_clsname) VALUES ('W17K2', 'C', N'郊区');
                   INSERT INTO t_rm_saleman (sale_id, sale_name) VALUES ('W17M1', N'小李');
                   INSERT INTO t_rm_saleman (sale_id, sale_name) VALUES ('W17M2', N'小张');
                   INSERT INTO t_sys_operator (oper_id, oper_name) VALUES ('W17O1', N'制单员')");
            // W171 sales: W17SO1 holds W1701 at 10 × 5 = 50 with cost 10 × 3 = 30, and W1703 at 2
            // × 10 = 20 with cost 12. W17SO2 holds W1702 at 4 × 10 = 40 with cost 32.
            Sheet("W17SO1", "SO", "W171", "1", "W17C1", "W17M1", "2026-11-02");
            Line("W17SO1", "W1701", 10, 10, 5, 50, 3);
            Line("W17SO1", "W1703", 2, 2, 10, 20, 6);
            Sheet("W17SO2", "SO", "W171", "1", "W17C2", "W17M2", "2026-11-03");
            Line("W17SO2", "W1702", 4, 4, 10, 40, 8);
            // The return is stored with a positive quantity and amount, and the reports subtract
            // it by its RI code. W171 nets quantity 10 + 2 + 4 − 2 = 14, amount 110 − 10 = 100,
            // cost 74 − 6 = 68 and profit 32.
            Sheet("W17RI1", "RI", "W171", "1", "W17C1", "W17M1", "2026-11-04");
            Line("W17RI1", "W1701", 2, 2, 5, 10, 3);
            // W17SO3 belongs to W172: 500 at cost 300, profit 200. Only a branch 0000 login
            // reaches it.
            Sheet("W17SO3", "SO", "W172", "1", "W17C1", "W17M1", "2026-11-05");
            Line("W17SO3", "W1701", 100, 100, 5, 500, 3);
            // Approve flag 0 leaves W17SO4 unapproved, and its 5000 appears in none of the
            // expected totals.
            Sheet("W17SO4", "SO", "W171", "0", "W17C1", "W17M1", "2026-11-06");
            Line("W17SO4", "W1701", 1000, 1000, 5, 5000, 3);
            // In order lines the fourth value is the ordered quantity and the fifth the quantity
            // already delivered. W17SS1 therefore leaves 20 − 5 = 15 of W1701 (75 at price 5) and
            // 10 of W1702 (100).
            Order("W17SS1", "W171", "W17C1", "2026-11-10", "1", "0");
            Line("W17SS1", "W1701", 20, 5, 5, 100, 0);
            Line("W17SS1", "W1702", 10, 0, 10, 100, 0);
            // W17SS2's valid date lies far ahead, and the tests never expect it among the expired
            // orders.
            Order("W17SS2", "W171", "W17C2", "2099-12-31", "1", "0");
            Line("W17SS2", "W1703", 50, 0, 1, 50, 0);
            // Stop flag 1 marks W17SS3 as stopped. It still counts in the rankings, so W1701 is
            // ordered 20 + 8 = 28 for 100 + 40 = 140.
            Order("W17SS3", "W171", "W17C2", "2026-11-10", "1", "1");
            Line("W17SS3", "W1701", 8, 0, 5, 40, 0);
            // Order status 2 marks W17SS4 as ended. That keeps it out of the expired report even
            // though its valid date equals W17SS1's.
            Order("W17SS4", "W171", "W17C1", "2026-11-10", "2", "0");
            Line("W17SS4", "W1702", 3, 3, 10, 30, 0);
            // W17SS5 matches W17SS1 but sits in W172, so only a branch 0000 login sees it in the
            // expired lists.
            Order("W17SS5", "W172", "W17C1", "2026-11-10", "1", "0");
            Line("W17SS5", "W1701", 7, 0, 5, 35, 0);
        }

        /// <summary>数据已备好（首次调用时写入）</summary>
        public static void Ensure()
        {
        }

        /// <summary>
        /// Writes a sale (SO) or return (RI) master with the given approve flag. The operator is
        /// always W17O1, which the customer-by-operator report returns. The date string goes
        /// through DateTime.Parse.
        /// </summary>
        private static void Sheet(string sheetNo, string transNo, string branchNo, string approve, string cust, string saleMan, string date)
        {
            Exec(@"INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, approve_flag, supcust_no, sale_man, oper_id, oper_date)
                   VALUES (@sheet, @trans, @branch, @approve, @cust, @man, 'W17O1', @date)",
                P("@sheet", sheetNo), P("@trans", transNo), P("@branch", branchNo), P("@approve", approve), P("@cust", cust), P("@man", saleMan),
                P("@date", DateTime.Parse(date)));
        }

        /// <summary>
        /// Writes an approved wholesale order (SS) master with no salesman and a fixed operation
        /// date inside the range the tests query. Its valid_date, order_status and stop_flag decide
        /// whether the expired or stopped reports take it.
        /// </summary>
        private static void Order(string sheetNo, string branchNo, string cust, string validDate, string orderStatus, string stopFlag)
        {
            Exec(@"INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, approve_flag, order_status, stop_flag, supcust_no, oper_id, oper_date, valid_date)
                   VALUES (@sheet, 'SS', @branch, '1', @status, @stop, @cust, 'W17O1', '2026-11-01', @valid)",
                P("@sheet", sheetNo), P("@branch", branchNo), P("@status", orderStatus), P("@stop", stopFlag), P("@cust", cust), P("@valid", DateTime.Parse(validDate)));
        }

        /// <summary>
        /// The amount is stored as given rather than computed from quantity and price. cost_price
        /// is per unit, and the expected costs (for example 10 × 3 = 30) show the reports multiply
        /// it by quantity.
        /// </summary>
        private static void Line(string sheetNo, string itemNo, decimal orderQnty, decimal realQnty, decimal price, decimal amount, decimal cost)
        {
            Exec(@"INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price, sub_amt, cost_price)
                   VALUES (@sheet, @item, @order, @real, @price, @amt, @cost)",
                P("@sheet", sheetNo), P("@item", itemNo), P("@order", orderQnty), P("@real", realQnty), P("@price", price), P("@amt", amount), P("@cost", cost));
        }
    }
}
