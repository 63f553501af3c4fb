/*
 * Serves POS requests for cashier login, stock lookup, member cards, points, stored goods and card
 * top-ups, mostly by running parameterized SQL through the shared Query, Scalar and Exec helpers
 * and returning a DataTable, a flag, a row count or an ExecuteResult. Writes with several steps
 * run inside InTransaction, where every statement gets the same connection and transaction; a step
 * that finds nothing to change returns from the lambda before the success flag or count is set, so
 * the caller sees failure. Point changes update t_rm_vip_info first and then insert a flow row
 * that copies the updated acc_num as remain_acc, so that order must be kept. The two shorter
 * top-up overloads call the nineteen-parameter one, filling the gift arguments with defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS（PosService.Upgrade）：POS登录、门店与收银员、库存查询、会员卡资料、积分与寄存商品、会员卡充值
    /// </summary>
    public partial class PosServiceBll
    {
        #region POS登录、门店、收银员

        /// <summary>
        /// POS登录：终端须已登记在此门店，收银员须存在且未停用；记下登录的收银员与客户端版本
        /// </summary>
        public bool PosLogin(string branchNo, string posId, string operId, string client_version)
        {
            // A NULL oper_status counts as active through ISNULL(..., '1'), so only an explicit
            // '0' blocks the cashier.
            object oper = Scalar("SELECT COUNT(*) FROM t_sys_operator WHERE oper_id = @oper AND ISNULL(oper_status, '1') <> '0'", P("@oper", operId));
            if (Convert.ToInt32(oper) == 0)
            {
                // No password is checked here; login succeeds on cashier status and terminal
                // registration alone.
                return false;
            }
            // The terminal check is the UPDATE itself: if no t_sys_pos_status row matches both
            // pos_id and branch_no, zero rows change and login returns false. A null
            // client_version is stored as an empty string.
            return Exec("UPDATE t_sys_pos_status SET oper_id = @oper, client_version = @ver, login_date = GETDATE() WHERE pos_id = @pos AND branch_no = @branch",
                P("@oper", operId), P("@ver", client_version ?? string.Empty), P("@pos", posId), P("@branch", branchNo)) > 0;
        }

        /// <summary>后台程序版本（系统参数ishop_version）</summary>
        public string GetIshopVersion()
        {
            return GetSystemValue("ishop_version", string.Empty);
        }

        /// <summary>门店是否存在</summary>
        public bool CheckBranch(string branchNo)
        {
            return BranchExists(branchNo);
        }

        /// <summary>修改收银员密码，返回影响行数</summary>
        public int SetCashierPwd(string cashierId, string nPwd)
        {
            // No old-password check is made here, unlike the member card password change; a
            // cashier id that does not exist gives 0.
            return Exec("UPDATE t_sys_operator SET oper_pw = @pw WHERE oper_id = @oper", P("@pw", nPwd), P("@oper", cashierId));
        }

        #endregion

        #region 商品与库存

        /// <summary>商品主供应商的经营方式（没有时为空串）</summary>
        public string GetItemSupSaleWay(string branchNo, string itemNo)
        {
            // Looks the item up by item_no only; branchNo is not used in the query. No item or no
            // main supplier row gives a null scalar, which Str turns into the result.
            return Str(Scalar("SELECT s.sale_way FROM t_bd_item_info i JOIN t_bd_supcust_info s ON s.supcust_no = i.main_supcust WHERE i.item_no = @item",
                P("@item", itemNo)));
        }

        /// <summary>库存查询：按商品、货号（item_subno）、门店、类别、品牌，空条件不限</summary>
        public DataTable GetStockQuery(string itemNo, string subNo, string branchNO, string clsNo, string ppNo)
        {
            // Each filter is written as (@x = '' OR ...), and null arguments become "", so an
            // empty filter drops that condition. The class filter is a prefix match, e.g. clsNo
            // "01" matches classes "01" and "0102". The price falls back to the item's sale_price
            // when the branch stock row has none.
            return Query("SELECT s.branch_no, i.item_no, i.item_subno, i.item_name, i.item_clsno, i.item_brand, s.stock_qty, ISNULL(s.sale_price, i.sale_price) AS sale_price " +
                "FROM t_im_branch_stock s JOIN t_bd_item_info i ON i.item_no = s.item_no " +
                "WHERE (@item = '' OR i.item_no = @item) AND (@sub = '' OR i.item_subno = @sub) AND (@branch = '' OR s.branch_no = @branch) " +
                "AND (@cls = '' OR i.item_clsno LIKE @cls + '%') AND (@brand = '' OR i.item_brand = @brand) ORDER BY s.branch_no, i.item_no",
                P("@item", itemNo ?? ""), P("@sub", subNo ?? ""), P("@branch", branchNO ?? ""), P("@cls", clsNo ?? ""), P("@brand", ppNo ?? ""));
        }

        /// <summary>
        /// 按关键字（编码、货号或名称）查各门店库存；加盟店（经营类型2）在不许看加盟库存（franchiseStock不为1）时只看本店；
        /// isNoZero时不列零库存
        /// </summary>
        public DataTable GetStockQueryByKey(string branchNO, string keyQuery, string cashierNo, string loginBranchNo, string loginTradeType, bool isNoZero, string franchiseStock)
        {
            string branch = branchNO ?? string.Empty;
            // A franchise login (trade type "2") without franchiseStock "1" has its branch
            // argument replaced by the login branch, whatever branchNO was passed.
            if (loginTradeType == "2" && franchiseStock != "1")
            {
                branch = loginBranchNo;
            }
            // The key matches item_no or item_subno exactly, or any part of item_name. A null key
            // becomes "", and LIKE '%%' then matches every item with a non-null name. @nozero 1
            // drops rows whose stock_qty is 0.
            return Query("SELECT s.branch_no, b.branch_name, i.item_no, i.item_subno, i.item_name, s.stock_qty, ISNULL(s.sale_price, i.sale_price) AS sale_price " +
                "FROM t_im_branch_stock s JOIN t_bd_item_info i ON i.item_no = s.item_no LEFT JOIN t_bd_branch_info b ON b.branch_no = s.branch_no " +
                "WHERE (@branch = '' OR s.branch_no = @branch) AND (i.item_no = @key OR i.item_subno = @key OR i.item_name LIKE '%' + @key + '%') " +
                "AND (@nozero = 0 OR s.stock_qty <> 0) ORDER BY s.branch_no, i.item_no",
                P("@branch", branch), P("@key", keyQuery ?? ""), P("@nozero", isNoZero ? 1 : 0));
        }

        #endregion

        #region 会员卡资料

        /// <summary>会员卡信息（按卡号、卡面号或手机号，不限门店）</summary>
        public DataTable GetVipCardInfo(string cardNo)
        {
            return FindVip(cardNo, false, 0, string.Empty, string.Empty, true);
        }

        /// <summary>会员资料；vipAccDctType不为空时只取此会员类型的卡；没有时为null</summary>
        public t_rm_vip_info GetVipCardData(string cardNo, string vipAccDctType)
        {
            // Only the first matching row is mapped; if several cards match, the rest are ignored.
            DataTable dt = FindVip(cardNo, false, 0, vipAccDctType, string.Empty, true);
            return dt.Rows.Count == 0 ? null : ToVipInfo(dt.Rows[0]);
        }

        /// <summary>会员资料，没有时为null</summary>
        public t_rm_vip_info GetVipInfo(string cardNo)
        {
            return GetVipCardData(cardNo, string.Empty);
        }

        /// <summary>
        /// Copies one member row into the model. The row must carry every column named here, or the
        /// DataRow indexer throws. DBNull dates become null DateTime? values instead of failing in
        /// Convert.ToDateTime.
        /// </summary>
        private static t_rm_vip_info ToVipInfo(DataRow row)
        {
            return new t_rm_vip_info
            {
                card_id = Str(row["card_id"]),
                card_no = Str(row["card_no"]),
                card_type = Str(row["card_type"]),
                branch_no = Str(row["branch_no"]),
                vip_name = Str(row["vip_name"]),
                mobile = Str(row["mobile"]),
                social_id = Str(row["social_id"]),
                birthday = row["birthday"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["birthday"]),
                father_card = Str(row["father_card"]),
                vip_start_date = row["vip_start_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["vip_start_date"]),
                vip_end_date = row["vip_end_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["vip_end_date"])
            };
        }

        /// <summary>
        /// 会员类型是否可用：类型须存在；按区域管理时类型的门店类别须为空或与门店的类别相同
        /// </summary>
        public ExecuteResult<bool> CheckVipTypeIsValid(string typeId, bool isManageByArea, string branchNo)
        {
            // On each failure path only Message is set; Success and Data keep the values the new
            // ExecuteResult starts with.
            var result = new ExecuteResult<bool>();
            DataTable type = Query("SELECT branch_clsno FROM t_rm_vip_type WHERE type_id = @type", P("@type", typeId));
            if (type.Rows.Count == 0)
            {
                result.Message = "会员类型[" + typeId + "]不存在！";
                return result;
            }
            string typeCls = Str(type.Rows[0]["branch_clsno"]);
            // Area rules apply only when area management is on and the type names a branch class.
            // With area management off, any existing type passes.
            if (isManageByArea && typeCls.Length > 0)
            {
                string branchCls = Str(Scalar("SELECT branch_clsno FROM t_bd_branch_info WHERE branch_no = @branch", P("@branch", branchNo)));
                // The classes are compared without regard to case, e.g. type class "a" and branch
                // class "A" pass.
                if (!typeCls.Equals(branchCls, StringComparison.OrdinalIgnoreCase))
                {
                    result.Message = "会员类型[" + typeId + "]不能在门店[" + branchNo + "]使用！";
                    return result;
                }
            }
            result.Success = result.Data = true;
            return result;
        }

        /// <summary>会员卡的类型是否可用（见CheckVipTypeIsValid）</summary>
        public ExecuteResult<bool> CheckVipTypeIsValidByCardId(string cardId, bool isManageByArea, string branchNo)
        {
            object type = Scalar("SELECT card_type FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId));
            // ExecuteScalar gives null when no row matches, so null here means the card id is
            // unknown.
            if (type == null)
            {
                return new ExecuteResult<bool> { Message = "会员卡[" + cardId + "]不存在！" };
            }
            return CheckVipTypeIsValid(Str(type), isManageByArea, branchNo);
        }

        /// <summary>按其它资料找会员：type 1手机号，2身份证号，其它按姓名（包含）</summary>
        public DataTable GetVipCardInfoByOthers(string whereVar, int type)
        {
            // Only the fixed SQL fragment is chosen by type; the search value always goes in as
            // the @v parameter. Type 1 and 2 are exact matches; any other number does a
            // contains-match on the name.
            string where = type == 1 ? "v.mobile = @v" : type == 2 ? "v.social_id = @v" : "v.vip_name LIKE '%' + @v + '%'";
            return ShowResidual(Query("SELECT " + VipColumns + " FROM t_rm_vip_info v LEFT JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE " + where + " ORDER BY v.card_id",
                P("@v", whereVar ?? "")));
        }

        /// <summary>修改会员卡密码：原密码须相符</summary>
        public bool SavCardUpdatePass(string cardNo, string cardId, string oldPass, string newPass, ref string mess)
        {
            // Both card_id and card_no must match the same row, so a wrong pairing is reported as
            // a missing card.
            DataTable dt = Query("SELECT pass FROM t_rm_vip_info WHERE card_id = @card AND card_no = @no", P("@card", cardId), P("@no", cardNo));
            if (dt.Rows.Count == 0)
            {
                mess = "会员卡[" + cardNo + "]不存在！";
                return false;
            }
            // A null oldPass is compared as an empty string against the stored text.
            if (Str(dt.Rows[0]["pass"]) != (oldPass ?? string.Empty))
            {
                mess = "原密码不正确！";
                return false;
            }
            // The UPDATE's row count is not checked; once the old password matched, the method
            // reports true.
            Exec("UPDATE t_rm_vip_info SET pass = @pass WHERE card_id = @card", P("@pass", newPass), P("@card", cardId));
            mess = string.Empty;
            return true;
        }

        #endregion

        #region 积分与寄存商品

        /// <summary>积分可兑换的商品：兑换积分不超过vipNum，附本门店库存</summary>
        public DataTable GetGoodsByVip(string branchNo, decimal vipNum)
        {
            // Lists only items with a positive point price no higher than vipNum, e.g. with vipNum
            // 100 an item needing 80 is listed while ones needing 120 or 0 are not. The LEFT JOIN
            // keeps items with no stock row at this branch and shows 0 for them.
            return Query("SELECT i.item_no, i.item_name, i.sale_price, i.vip_acc_num, ISNULL(s.stock_qty, 0) AS stock_qty FROM t_bd_item_info i " +
                "LEFT JOIN t_im_branch_stock s ON s.item_no = i.item_no AND s.branch_no = @branch " +
                "WHERE ISNULL(i.vip_acc_num, 0) > 0 AND i.vip_acc_num <= @num ORDER BY i.vip_acc_num, i.item_no",
                P("@branch", branchNo), P("@num", vipNum));
        }

        /// <summary>会员加积分并记积分流水，Data为影响行数</summary>
        public ExecuteResult<int> AddScore(t_rm_vip_info model, decimal add_score)
        {
            var result = new ExecuteResult<int>();
            InTransaction((conn, trans) =>
            {
                // The sign of add_score is not checked, so a negative value lowers the points.
                // ISNULL treats a card with no points yet as 0.
                int rows = Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) + @add WHERE card_id = @card", P("@add", add_score), P("@card", model.card_id));
                if (rows == 0)
                {
                    result.Message = "会员卡[" + model.card_id + "]不存在！";
                    return;
                }
                // This INSERT reads acc_num after the UPDATE above, so remain_acc is the new
                // balance, e.g. 50 points plus 10 gives a flow row with acc_num 10 and remain_acc
                // 60.
                Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date) " +
                    "SELECT card_id, card_no, card_type, @branch, '+', @add, acc_num, @des, 'A', @oper, GETDATE() FROM t_rm_vip_info WHERE card_id = @card",
                    P("@branch", model.branch_no ?? ""), P("@add", add_score), P("@des", "POS加积分"), P("@oper", model.oper_id ?? ""), P("@card", model.card_id));
                result.Success = true;
                // Data is the row count of the points UPDATE, not of the flow insert.
                result.Data = rows;
            });
            return result;
        }

        /// <summary>会员寄存的商品</summary>
        public DataTable GetValueTendByVipNo(string cardNo)
        {
            // cardNo matches either card_id or card_no; only items with a quantity still left are
            // listed.
            return Query("SELECT t.card_id, t.item_no, i.item_name, t.item_qty, t.tend_amt, t.branch_no, t.oper_date FROM t_rm_tend_vip_info t " +
                "JOIN t_rm_vip_info v ON v.card_id = t.card_id LEFT JOIN t_bd_item_info i ON i.item_no = t.item_no " +
                "WHERE (v.card_id = @card OR v.card_no = @card) AND t.item_qty > 0 ORDER BY t.item_no", P("@card", cardNo));
        }

        /// <summary>删去会员的一种寄存商品（只删已取完的），Data为删去的行数</summary>
        public ExecuteResult<int> CheckDelTendVip(string cardId, string itemNo)
        {
            // The quantity condition keeps items with stock left; a NULL item_qty counts as 0 and
            // can be deleted.
            int rows = Exec("DELETE FROM t_rm_tend_vip_info WHERE card_id = @card AND item_no = @item AND ISNULL(item_qty, 0) <= 0", P("@card", cardId), P("@item", itemNo));
            return new ExecuteResult<int> { Success = rows > 0, Data = rows, Message = rows > 0 ? string.Empty : "寄存商品[" + itemNo + "]尚未取完或不存在！" };
        }

        /// <summary>更新会员的寄存商品：已有的改数量金额，没有的新增，Data为处理的行数</summary>
        public ExecuteResult<int> UpTendVipInfo(string card_id, List<t_rm_tend_vip_info> mod)
        {
            var result = new ExecuteResult<int>();
            InTransaction((conn, trans) =>
            {
                // A null list means no items, and Success is still set to true.
                foreach (t_rm_tend_vip_info m in mod ?? new List<t_rm_tend_vip_info>())
                {
                    // Update first, insert only when nothing was updated. If the list holds the
                    // same item_no twice, the second entry updates the row the first one inserted.
                    // branch_no is written only on insert.
                    int rows = Exec(conn, trans, "UPDATE t_rm_tend_vip_info SET item_qty = @qty, tend_amt = @amt, oper_date = GETDATE() WHERE card_id = @card AND item_no = @item",
                        P("@qty", m.item_qty), P("@amt", m.tend_amt), P("@card", card_id), P("@item", m.item_no));
                    if (rows == 0)
                    {
                        Exec(conn, trans, "INSERT INTO t_rm_tend_vip_info (card_id, item_no, item_qty, tend_amt, branch_no, oper_date) VALUES (@card, @item, @qty, @amt, @branch, GETDATE())",
                            P("@card", card_id), P("@item", m.item_no), P("@qty", m.item_qty), P("@amt", m.tend_amt), P("@branch", m.branch_no ?? ""));
                    }
                    // Data counts list entries handled, whether they were updated or inserted.
                    result.Data++;
                }
                result.Success = true;
            });
            return result;
        }

        /// <summary>此笔销售给会员加的积分</summary>
        public decimal GetVipPayPoint(string strFlowNo, string strStoreNo, string strCardNo)
        {
            // Sums only '+' flows for the sale, so deductions in the same sale are not subtracted.
            // ISNULL turns "no flows" into 0.
            return Dec(Scalar("SELECT ISNULL(SUM(a.acc_num), 0) FROM t_rm_vip_acclist a JOIN t_rm_vip_info v ON v.card_id = a.card_id " +
                "WHERE a.flow_no = @flow AND a.branch_no = @branch AND (v.card_id = @card OR v.card_no = @card) AND a.db_flag = '+'",
                P("@flow", strFlowNo), P("@branch", strStoreNo), P("@card", strCardNo)));
        }

        /// <summary>此笔销售后会员的剩余积分（此笔最后一条积分流水的余额）</summary>
        public decimal GetVipPayRemainPoint(string strFlowNo, string strStoreNo, string strCardNo)
        {
            // The row with the highest flow_id is taken as the latest, and its remain_acc is the
            // balance after the sale.
            return Dec(Scalar("SELECT TOP 1 a.remain_acc FROM t_rm_vip_acclist a JOIN t_rm_vip_info v ON v.card_id = a.card_id " +
                "WHERE a.flow_no = @flow AND a.branch_no = @branch AND (v.card_id = @card OR v.card_no = @card) ORDER BY a.flow_id DESC",
                P("@flow", strFlowNo), P("@branch", strStoreNo), P("@card", strCardNo)));
        }

        /// <summary>
        /// 积分兑换商品：扣会员积分adAcc并记积分流水，每种商品（item_no、item_qty、acc_num列）记一条兑换流水；
        /// 积分不足时为0，否则为兑换的商品种数
        /// </summary>
        public int InserGoodsFlow(DataTable dtVipGood, string branchNo, string card_id, string operId, decimal adAcc)
        {
            int count = 0;
            InTransaction((conn, trans) =>
            {
                // Deducts only when the balance covers adAcc; e.g. 100 points against an adAcc of
                // 120 changes no row, and the method returns 0 with nothing recorded. adAcc is
                // deducted as given; the per-item acc_num values below are only recorded.
                int rows = Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = acc_num - @acc WHERE card_id = @card AND ISNULL(acc_num, 0) >= @acc", P("@acc", adAcc), P("@card", card_id));
                if (rows == 0) return;
                // Runs after the deduction so remain_acc holds the balance left.
                Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date) " +
                    "SELECT card_id, card_no, card_type, @branch, '-', @acc, acc_num, @des, 'G', @oper, GETDATE() FROM t_rm_vip_info WHERE card_id = @card",
                    P("@branch", branchNo), P("@acc", adAcc), P("@des", "积分兑换商品"), P("@oper", operId), P("@card", card_id));
                foreach (DataRow row in dtVipGood.Rows)
                {
                    // dtVipGood must have item_no, item_qty and acc_num columns. count adds each
                    // insert's row count, one per table row.
                    count += Exec(conn, trans, "INSERT INTO t_rm_vip_goods_flow (card_id, branch_no, item_no, item_qty, acc_num, oper_id, oper_date) VALUES (@card, @branch, @item, @qty, @acc, @oper, GETDATE())",
                        P("@card", card_id), P("@branch", branchNo), P("@item", Str(row["item_no"])), P("@qty", Dec(row["item_qty"])), P("@acc", Dec(row["acc_num"])), P("@oper", operId));
                }
            });
            return count;
        }

        #endregion

        #region 会员卡充值

        /// <summary>会员卡现金充值：储值余额加addAmt、积分加addAcc，记储值流水与收款流水</summary>
        public bool SavCardAddAmtByRMB(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string checkdata)
        {
            // Calls the full overload with no gift service: an empty service code and "0" for the
            // extra count and amount.
            return SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum,
                string.Empty, 0, 0, "0", "0", string.Empty, checkdata);
        }

        /// <summary>会员卡充值并赠送计次服务（snedCode服务编号，每份sendGiftCnt次，共sendGiftQty份）</summary>
        public bool SavCardAddAmtByRMBForWeight(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string snedCode, int sendGiftQty, int sendGiftCnt, string checkdata)
        {
            // Supplies "0" for the extra count and amount and no salesperson.
            return SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum,
                snedCode, sendGiftQty, sendGiftCnt, "0", "0", string.Empty, checkdata);
        }

        /// <summary>
        /// 会员卡充值：储值余额加addAmt、积分加addAcc，记储值流水（营业员saleId）与收款流水；snedCode不为空时赠送计次服务
        /// （sendGiftQty份、每份sendGiftCnt次、另加sendCnt次，金额sendAmt）。卡号与卡面号须相符
        /// </summary>
        public bool SavCardAddAmtByRMBForWeight(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string snedCode, int sendGiftQty, int sendGiftCnt, string sendCnt, string sendAmt, string saleId, string checkdata)
        {
            bool ok = false;
            decimal extraCnt, giftAmt;
            // A sendCnt or sendAmt that does not parse leaves 0, so bad text adds nothing instead
            // of throwing.
            decimal.TryParse(sendCnt, out extraCnt);
            decimal.TryParse(sendAmt, out giftAmt);
            InTransaction((conn, trans) =>
            {
                // A negative result from ChangeBalance ends the lambda before ok is set, so the
                // top-up reports false and the later steps do not run. The shift number and
                // checkdata go into the balance flow's description text.
                if (ChangeBalance(conn, trans, cardId, cardNo, addAmt, sheetNo, "I", "班次" + shiftNumber + " " + (checkdata ?? ""), storeNo, cashierNO, saleId) < 0) return;
                Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) + @acc WHERE card_id = @card", P("@acc", addAcc), P("@card", cardId));
                // Records the payment with sell_way 'C'; sale_amount is the credited amount and
                // pay_amount the money taken, which may differ. payCardNum is kept in memo.
                Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, pay_amount, oper_date, branch_no, pay_way, oper_id, sale_man, memo) " +
                    "VALUES (@sheet, @card, 'C', @add, @pay, GETDATE(), @branch, @way, @cashier, @sale, @memo)",
                    P("@sheet", sheetNo), P("@card", cardId), P("@add", addAmt), P("@pay", payAmt), P("@branch", storeNo), P("@way", payType ?? ""), P("@cashier", cashierNO),
                    P("@sale", saleId ?? ""), P("@memo", payCardNum ?? ""));
                // The service total is copies times uses per copy plus the extra uses, e.g. 2 × 5
                // + 3 = 13; with no service code or a total of 0, no service row is written.
                if (!string.IsNullOrEmpty(snedCode) && sendGiftQty * sendGiftCnt + extraCnt > 0)
                {
                    // sheetNo is stored both as sheet_no and as flow_no of the service row.
                    Exec(conn, trans, "INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, oper_date, branch_no, com_flag, remain_count, remain_amt, flow_no) " +
                        "VALUES (@sheet, @card, @server, GETDATE(), @branch, '1', @cnt, @gamt, @sheet)",
                        P("@sheet", sheetNo), P("@card", cardId), P("@server", snedCode), P("@branch", storeNo), P("@cnt", sendGiftQty * sendGiftCnt + extraCnt), P("@gamt", giftAmt));
                }
                ok = true;
            });
            return ok;
        }

        #endregion
    }
}
