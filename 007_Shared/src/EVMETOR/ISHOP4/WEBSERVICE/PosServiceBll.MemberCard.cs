/*
 * Finds and checks POS members, maintains their records and linked WeChat, Alipay and openid
 * values, and issues and checks SMS codes, all through the class's Query, Scalar, Exec and
 * InTransaction helpers. Lookups share FindByOther, which matches one input against card id, card
 * number, phone and mobile. They also share VipState, which turns the first matching row into a
 * status code, and GetVipIDByOther combines the two to return a usable card id. The list methods
 * load rows first and then remove rows in memory using DataTable.Select. Edits to balance and
 * points, baby records and SMS codes each run their delete, update and insert statements inside
 * one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.MODEL.Vip;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的会员卡业务：会员查找与校验、资料维护、第三方身份绑定、短信验证码
    /// </summary>
    public partial class PosServiceBll
    {
        #region 会员查找与校验

        /// <summary>
        /// 会员卡状态：-1不存在；0可用；1过期（isSav时按储值有效期）；2停止使用；4暂停使用
        /// </summary>
        private static int VipState(DataTable dt, bool isSav)
        {
            // Only the first row counts. Checks run in order: missing, stopped (status 1 gives 2),
            // paused (status 2 gives 4), expired, usable.
            if (dt.Rows.Count == 0) return -1;
            DataRow r = dt.Rows[0];
            string status = Str(r["card_status"]);
            if (status == "1") return 2;
            if (status == "2") return 4;
            object end = isSav ? r["sav_end_date"] : r["vip_end_date"];
            // Expiry is compared with today's date: an end date of yesterday returns 1, while an
            // end date of today still returns 0. A null end date never expires, and isSav chooses
            // the stored-value end date.
            if (end != DBNull.Value && Convert.ToDateTime(end) < DateTime.Today) return 1;
            return 0;
        }

        /// <summary>
        /// These are the columns VipState reads, so any query passed to it must select them.
        /// </summary>
        private const string StateColumns = "card_id, card_status, vip_end_date, sav_end_date";

        /// <summary>会员卡（按卡号或卡面号）状态，见VipState</summary>
        public int CheckVipExistByCardNo(string cardNo, bool isSav)
        {
            // The input is matched against card_id and card_no, so either number works.
            return VipState(Query("SELECT " + StateColumns + " FROM t_rm_vip_info WHERE card_id = @card OR card_no = @card", P("@card", cardNo)), isSav);
        }

        private static DataTable FindByOther(string columns, string strInput)
        {
            // One input is matched against four columns, so a value equal to one member's phone
            // and another's card number can return several rows. ORDER BY card_id makes the first
            // row, which VipState uses, predictable.
            return Query("SELECT " + columns + " FROM t_rm_vip_info v LEFT JOIN t_rm_vip_type t ON t.type_id = v.card_type " +
                "WHERE v.card_id = @in OR v.card_no = @in OR v.vip_tel = @in OR v.mobile = @in ORDER BY v.card_id", P("@in", strInput));
        }

        /// <summary>会员卡（按卡号、卡面号、电话或手机号）状态，见VipState</summary>
        public int CheckVipExistByOther(string strInput, bool isSav)
        {
            return VipState(FindByOther("v.card_id, v.card_status, v.vip_end_date, v.sav_end_date", strInput), isSav);
        }

        /// <summary>按卡号、卡面号、电话或手机号取可用会员的卡号，没有时为空</summary>
        public string GetVipIDByOther(string strInput, bool isSav)
        {
            DataTable dt = FindByOther("v.card_id, v.card_status, v.vip_end_date, v.sav_end_date", strInput);
            // Only a card in state 0 returns its id. Missing, expired, stopped and paused cards
            // give an empty string.
            return VipState(dt, isSav) == 0 ? Str(dt.Rows[0]["card_id"]) : string.Empty;
        }

        /// <summary>按卡号或卡面号的会员列表</summary>
        public DataTable GetVipListByCardNo(string cardNo)
        {
            return ShowResidual(Query("SELECT " + VipColumns + " FROM t_rm_vip_info v LEFT JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE v.card_id = @card OR v.card_no = @card", P("@card", cardNo)));
        }

        /// <summary>按卡号、卡面号、电话或手机号的会员列表；isSav时只取可储值的会员类型</summary>
        public DataTable GetVipListByOther(string strInput, bool isSav)
        {
            // saving_flag is added to the columns only so that the isSav filter below can test it.
            DataTable dt = ShowResidual(FindByOther(VipColumns + ", t.saving_flag", strInput));
            if (isSav)
            {
                // Select returns a separate array, so rows can be removed while looping over it.
                // Types whose saving_flag is null or not 1 are dropped.
                foreach (DataRow r in dt.Select("ISNULL(saving_flag, '0') <> '1'")) dt.Rows.Remove(r);
            }
            return dt;
        }

        /// <summary>会员类型资料</summary>
        public DataTable GetVipTypeInfo(string strNo)
        {
            // Returns an empty table for an unknown type.
            return Query("SELECT type_id, type_name, sale_way, price_type, saving_flag, discount, acc_flag, item_flag, branch_clsno FROM t_rm_vip_type WHERE type_id = @type", P("@type", strNo));
        }

        /// <summary>会员列表（见GetListVipCard）；isAll为false且按区域管理时只取本门店的卡</summary>
        public DataTable GetListVipCard(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll)
        {
            // Calls the six-argument overload, then optionally filters its rows by branch.
            DataTable dt = GetListVipCard(cardNo, vipFlag, vipAccDctType, branchNo, IsLike, likeRange);
            if (isManageByArea && !isAll)
            {
                // Keeps only rows whose branch_no equals branchNo, doubling single quotes for the
                // Select literal. A null branchNo acts as empty and keeps only rows with an empty
                // branch_no.
                foreach (DataRow r in dt.Select("ISNULL(branch_no, '') <> '" + (branchNo ?? "").Replace("'", "''") + "'")) dt.Rows.Remove(r);
            }
            return dt;
        }

        /// <summary>会员列表，只取正常卡</summary>
        public DataTable GetListVipCardAlone(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll)
        {
            // Always passes vipFlag 1, whatever the caller supplied.
            return GetListVipCard(cardNo, isManageByArea, 1, vipAccDctType, branchNo, IsLike, likeRange, isAll);
        }

        /// <summary>一张会员卡的资料</summary>
        public DataTable GetSingleVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo)
        {
            // The last FindVip argument is false here and in GetSingleAllVipCardOnlyFaceId.
            return FindVip(cardId, isManageByArea, vipFlag, vipAccDctType, branchNo, false);
        }

        /// <summary>按绑定的人脸标识（iswx时微信的，否则支付宝的，见BindFaceId）取会员卡资料</summary>
        public DataTable GetSingleAllVipCardOnlyFaceId(string faceId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no, bool iswx)
        {
            // A null faceId is searched as empty. The resolved card id, which may be empty, is
            // passed on to FindVip.
            string cardId = GetCardIdByJsfID(faceId ?? "", iswx);
            return FindVip(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no, false);
        }

        /// <summary>会员健康档案</summary>
        public DataTable GetListVipHealthInfo(string cardId)
        {
            return Query("SELECT card_id, check_date, height, weight, blood_pressure, memo FROM t_rm_vip_health_info WHERE card_id = @card ORDER BY check_date DESC", P("@card", cardId));
        }

        /// <summary>会员类型的类别折扣</summary>
        public DataTable GetVipTypeClsDiscount(string vipType)
        {
            return Query("SELECT d.vip_type, d.item_clsno, c.item_clsname, d.discount FROM t_rm_vip_cls_discount d LEFT JOIN t_bd_item_cls c ON c.item_clsno = d.item_clsno " +
                "WHERE d.vip_type = @type ORDER BY d.item_clsno", P("@type", vipType));
        }

        /// <summary>会员上次购买此商品的价格，没有时为0</summary>
        public decimal getLastVipPrice(string item_no, string vip_no)
        {
            // Unit price is sale_money / sale_qnty of the newest line, for example 90 over 3 gives
            // 30, and a zero quantity gives 0 instead of dividing. Lines with sell_way B are
            // skipped, while a null sell_way counts as A. flow_id DESC breaks ties within one
            // oper_date.
            return Dec(Scalar("SELECT TOP 1 CASE WHEN sale_qnty = 0 THEN 0 ELSE sale_money / sale_qnty END FROM t_rm_saleflow " +
                "WHERE item_no = @item AND card_id = @card AND ISNULL(sell_way, 'A') <> 'B' ORDER BY oper_date DESC, flow_id DESC", P("@item", item_no), P("@card", vip_no)));
        }

        /// <summary>会员在这些商品上的消费记录</summary>
        public DataTable GetVipGoodsByItemNoAndCardId(string[] item_no, string cardId)
        {
            var ps = new List<SqlParameter> { P("@card", cardId) };
            // Item numbers are joined with commas for InList. A null or empty array returns an
            // empty DataTable with no columns.
            string items = InList(string.Join(",", item_no ?? new string[0]), "i", ps);
            if (items.Length == 0) return new DataTable();
            return Query("SELECT flow_id, flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_date FROM t_rm_saleflow WHERE card_id = @card AND item_no IN (" + items + ") ORDER BY flow_id",
                ps.ToArray());
        }

        /// <summary>会员的这些消费行</summary>
        public DataTable GetVipGoodsByFlowIdAndCardId(decimal[] flow_id, string cardId)
        {
            var ps = new List<SqlParameter> { P("@card", cardId) };
            // Each flow id is formatted with no decimals and compared with flow_id cast to
            // varchar. For example, 1234m becomes '1234'.
            string ids = InList(string.Join(",", (flow_id ?? new decimal[0]).Select(f => f.ToString("0"))), "f", ps);
            if (ids.Length == 0) return new DataTable();
            return Query("SELECT flow_id, flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_date FROM t_rm_saleflow WHERE card_id = @card AND CAST(flow_id AS varchar(20)) IN (" + ids + ") ORDER BY flow_id",
                ps.ToArray());
        }

        #endregion

        #region 会员资料维护

        /// <summary>
        /// 改会员卡：卡面号、会员类型、储值余额remainAcc、积分decNum，记储值流水（余额有变化时）与积分流水（积分有变化时）
        /// </summary>
        public bool UpdateVipInfo(string cardId, string cardNo, string cardType, decimal remainAcc, decimal decNum, string branchNo, string operId, string memo, string flowNo)
        {
            // The old balance and points are read before the transaction so that the changes can
            // be computed. An unknown card returns false.
            DataTable old = Query("SELECT residual_amt, ISNULL(acc_num, 0) AS acc_num FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId));
            if (old.Rows.Count == 0) return false;
            // For example, a stored balance of 100 and a remainAcc of 80 give -20, which goes to
            // ChangeBalance as type U. Points going from 500 to a decNum of 450 give -50, which is
            // logged as '-' with 50.
            decimal balanceChange = remainAcc - Residual(old.Rows[0]["residual_amt"]);
            decimal accChange = decNum - Dec(old.Rows[0]["acc_num"]);
            InTransaction((conn, trans) =>
            {
                // acc_num is overwritten with decNum. The balance, in contrast, changes only
                // through ChangeBalance with the difference.
                Exec(conn, trans, "UPDATE t_rm_vip_info SET card_no = @no, card_type = @type, acc_num = @acc WHERE card_id = @card",
                    P("@no", cardNo), P("@type", cardType), P("@acc", decNum), P("@card", cardId));
                if (balanceChange != 0) ChangeBalance(conn, trans, cardId, "", balanceChange, flowNo, "U", "POS修改储值 " + (memo ?? ""), branchNo, operId, "");
                if (accChange != 0)
                {
                    // remain_acc records the new total, and db_flag together with the absolute
                    // value records the direction and size of the change.
                    Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date, memo, flow_no) " +
                        "VALUES (@card, @no, @type, @branch, @flag, @acc, @remain, @des, 'U', @oper, GETDATE(), @memo, @flow)",
                        P("@card", cardId), P("@no", cardNo), P("@type", cardType), P("@branch", branchNo), P("@flag", accChange > 0 ? "+" : "-"), P("@acc", Math.Abs(accChange)),
                        P("@remain", decNum), P("@des", "POS修改积分"), P("@oper", operId), P("@memo", memo ?? ""), P("@flow", flowNo ?? ""));
                }
            });
            return true;
        }

        /// <summary>改会员手机号，并把这些销售流水（flownostr逗号分隔）记到此会员名下</summary>
        public bool UpdateVipMobile(string flownostr, string mobile, string card_id)
        {
            var ps = new List<SqlParameter> { P("@card", card_id) };
            // The flow parameters share ps with @card, which the saleflow update needs. The mobile
            // update builds its own parameters.
            string flows = InList(flownostr, "f", ps);
            bool ok = Exec("UPDATE t_rm_vip_info SET mobile = @mobile WHERE card_id = @card", P("@mobile", mobile), P("@card", card_id)) > 0;
            // Sale rows are reassigned only when the member row was updated and at least one flow
            // number was given.
            if (ok && flows.Length > 0)
            {
                Exec("UPDATE t_rm_saleflow SET card_id = @card WHERE flow_no IN (" + flows + ")", ps.ToArray());
            }
            return ok;
        }

        /// <summary>寄存（缺货）单补记会员：把这些流水（flow_no_str逗号分隔）的寄存资料记到此会员名下</summary>
        public bool UpdateJCVip(string card_id, string card_no, string cust_name, string cust_tel, string flow_no_str)
        {
            var ps = new List<SqlParameter> { P("@card", card_id), P("@no", card_no), P("@name", cust_name ?? ""), P("@tel", cust_tel ?? "") };
            string flows = InList(flow_no_str, "f", ps);
            // With no flow numbers, it returns false without an update.
            if (flows.Length == 0) return false;
            return Exec("UPDATE t_rm_tend_luggage_info SET card_id = @card, card_no = @no, cust_name = @name, cust_tel = @tel WHERE flow_no IN (" + flows + ")", ps.ToArray()) > 0;
        }

        /// <summary>标记会员资料需要下发到门店（com_flag为0）</summary>
        public bool UpdateComFlag(string cardId, string branchNo)
        {
            // com_flag 0 is the marker that GetOneVipComflag reads back.
            return Exec("UPDATE t_rm_vip_info SET com_flag = '0', com_branch = @branch WHERE card_id = @card", P("@branch", branchNo ?? ""), P("@card", cardId)) > 0;
        }

        /// <summary>会员资料的下发标记</summary>
        public string GetOneVipComflag(string cardId)
        {
            return Str(Scalar("SELECT com_flag FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId)));
        }

        /// <summary>营业员是否存在且可用（门店为空或与之相同）</summary>
        public bool CheckSaleManIsValid(string saleId, string branchNo)
        {
            // A null sale_status counts as 0. A salesman with an empty branch_no is valid at any
            // branch.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_saleman WHERE sale_id = @sale AND ISNULL(sale_status, '0') = '0' " +
                "AND (ISNULL(branch_no, '') = '' OR branch_no = @branch)", P("@sale", saleId), P("@branch", branchNo ?? ""))) > 0;
        }

        /// <summary>新会员卡的初始密码（系统参数vip_card_pwd）</summary>
        public string GetSysCardPwd()
        {
            return GetSystemValue("vip_card_pwd", string.Empty);
        }

        /// <summary>门店默认发卡方式：已有时修改，否则新增</summary>
        public bool SetVipDefaultInBranch(t_rm_vip_setup t)
        {
            // Tries an update keyed on branch_no first and inserts only when no row matched, so
            // each branch ends up with its own setup row.
            int rows = Exec("UPDATE t_rm_vip_setup SET card_type = @type, send_way = @way, oper_id = @oper WHERE branch_no = @branch",
                P("@type", t.card_type), P("@way", t.send_way ?? ""), P("@oper", t.oper_id ?? ""), P("@branch", t.branch_no));
            if (rows == 0)
            {
                rows = Exec("INSERT INTO t_rm_vip_setup (branch_no, card_type, send_way, oper_id) VALUES (@branch, @type, @way, @oper)",
                    P("@branch", t.branch_no), P("@type", t.card_type), P("@way", t.send_way ?? ""), P("@oper", t.oper_id ?? ""));
            }
            return rows > 0;
        }

        /// <summary>助记码：每个汉字取拼音首字母，其它字符不变</summary>
        public string getZJMCode(string strchar)
        {
            var sb = new System.Text.StringBuilder();
            System.Text.Encoding gb = System.Text.Encoding.GetEncoding("GB2312");
            // letters and starts pair by index and both have 23 entries. letters[i] is emitted for
            // codes from starts[i] up to just below starts[i+1].
            const string letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
            int[] starts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1 };
            foreach (char c in strchar ?? string.Empty)
            {
                byte[] b = gb.GetBytes(c.ToString());
                // Characters that encode to one byte are uppercased, so "a1" becomes "A1".
                if (b.Length < 2) { sb.Append(char.ToUpper(c)); continue; }
                // Combines the two bytes into one number, with the first byte as the high part.
                int code = b[0] * 256 + b[1];
                // Codes outside the table's range are kept as the original character.
                if (code < starts[0] || code > 0xD7F9) { sb.Append(c); continue; }
                // Scans down from the last start to the first one not greater than code. starts is
                // ascending, so a code equal to starts[3] gives letters[3]. The loop always stops
                // by index 0 because code >= starts[0] here.
                int i = starts.Length - 1;
                while (code < starts[i]) i--;
                sb.Append(letters[i]);
            }
            return sb.ToString();
        }

        /// <summary>母婴会员的多个宝宝资料：先删去此会员原有的，再逐个新增</summary>
        public bool SaveMombabyListSpecInfo(string cardId, List<t_rm_vip_info_spec_mombaby> spec, ref string err)
        {
            try
            {
                InTransaction((conn, trans) =>
                {
                    // All of the member's existing rows are deleted first, so the list passed in
                    // becomes the complete set. A null list leaves the member with no baby rows.
                    Exec(conn, trans, "DELETE FROM t_rm_vip_info_spec_mombaby WHERE card_id = @card", P("@card", cardId));
                    // baby_id is renumbered from 1 in list order on every save, so ids depend on
                    // the order of the list passed in.
                    int babyId = 0;
                    foreach (t_rm_vip_info_spec_mombaby s in spec ?? new List<t_rm_vip_info_spec_mombaby>())
                    {
                        // Date parameters are cast to datetime in SQL.
                        Exec(conn, trans, "INSERT INTO t_rm_vip_info_spec_mombaby (card_id, baby_name, baby_sex, baby_birthday, due_date, memo, baby_id, baby_zjm, baby_birthday_lunar, diaper_brand, "
                            + "first_milk_brand, second_milk_brand, third_milk_brand, mother_name, birth_flag, milk_stage, baby_weight, diaper_size, pre_birth_date) VALUES (@card, @name, @sex, "
                            + "CAST(@birthday AS datetime), CAST(@due AS datetime), @memo, @baby_id, @zjm, CAST(@lunar AS datetime), @diaper, @milk1, @milk2, @milk3, @mother, @birth_flag, @stage, @weight, @size, CAST(@pre AS datetime))",
                            P("@card", cardId), P("@name", s.BabyName), P("@sex", s.BabySex), P("@birthday", s.BabyBirthday), P("@due", s.DueDate), P("@memo", s.Memo),
                            P("@baby_id", ++babyId), P("@zjm", s.BabyZJM), P("@lunar", s.BabyBirthdayLunar), P("@diaper", s.DiaperBrand), P("@milk1", s.FirstMilkBrand),
                            P("@milk2", s.SecondMilkBrand), P("@milk3", s.ThirdMilkBrand), P("@mother", s.MotherName), P("@birth_flag", s.BirthFlag), P("@stage", s.MilkStage),
                            P("@weight", s.BabyWeight), P("@size", s.DiaperSize), P("@pre", s.PreBirthDate));
                    }
                });
                return true;
            }
            catch (Exception ex)
            {
                // Any exception raised while saving ends here: err gets its message and the method
                // returns false.
                err = ex.Message;
                return false;
            }
        }

        /// <summary>母婴会员的（第一个）宝宝资料，没有时为null</summary>
        public t_rm_vip_info_spec_mombaby GetMombabySpecInfo(string vipCardId)
        {
            // Returns the first row after ordering by birthday and then baby_id, or null when
            // there are none.
            return GetMombabySpecInfoList(vipCardId).FirstOrDefault();
        }

        /// <summary>母婴会员的宝宝资料</summary>
        public List<t_rm_vip_info_spec_mombaby> GetMombabySpecInfoList(string vipCardId)
        {
            // RowIndex is the row's position in this ordered result, not baby_id. Null dates
            // become null, and a null weight or baby_id becomes 0.
            return Query("SELECT * FROM t_rm_vip_info_spec_mombaby WHERE card_id = @card ORDER BY baby_birthday, baby_id", P("@card", vipCardId))
                .Rows.Cast<DataRow>().Select((r, i) => new t_rm_vip_info_spec_mombaby
                {
                    CardId = Str(r["card_id"]), BabyName = Str(r["baby_name"]), BabySex = Str(r["baby_sex"]), Memo = Str(r["memo"]),
                    BabyBirthday = r["baby_birthday"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["baby_birthday"]),
                    DueDate = r["due_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["due_date"]),
                    RowIndex = i, BabyId = r["baby_id"] == DBNull.Value ? 0 : Convert.ToInt32(r["baby_id"]), BabyZJM = Str(r["baby_zjm"]),
                    BabyBirthdayLunar = r["baby_birthday_lunar"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["baby_birthday_lunar"]),
                    DiaperBrand = Str(r["diaper_brand"]), FirstMilkBrand = Str(r["first_milk_brand"]), SecondMilkBrand = Str(r["second_milk_brand"]),
                    ThirdMilkBrand = Str(r["third_milk_brand"]), MotherName = Str(r["mother_name"]), BirthFlag = Str(r["birth_flag"]), MilkStage = Str(r["milk_stage"]),
                    BabyWeight = r["baby_weight"] == DBNull.Value ? 0m : Convert.ToDecimal(r["baby_weight"]), DiaperSize = Str(r["diaper_size"]),
                    PreBirthDate = r["pre_birth_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["pre_birth_date"])
                }).ToList();
        }

        #endregion

        #region 第三方身份绑定

        /// <summary>绑定会员的微信（或京东）openid</summary>
        public bool AddVipOpenid(string cardId, string openid)
        {
            // Writes the openid column and returns false when the card is not found.
            return Exec("UPDATE t_rm_vip_info SET openid = @openid WHERE card_id = @card", P("@openid", openid), P("@card", cardId)) > 0;
        }

        /// <summary>绑定会员的支付宝userid</summary>
        public bool AddVipUserid(string cardId, string userid)
        {
            return Exec("UPDATE t_rm_vip_info SET ali_id = @userid WHERE card_id = @card", P("@userid", userid), P("@card", cardId)) > 0;
        }

        /// <summary>按openid取会员卡号，没有时为空</summary>
        public string GetVipCardIdByOpenId(string openid)
        {
            // Searches on openid, the column AddVipOpenid writes.
            return Str(Scalar("SELECT card_id FROM t_rm_vip_info WHERE openid = @openid", P("@openid", openid)));
        }

        /// <summary>会员的openid，没有时为空</summary>
        public string GetOpenidOfNull(string card_id)
        {
            return Str(Scalar("SELECT openid FROM t_rm_vip_info WHERE card_id = @card", P("@card", card_id)));
        }

        /// <summary>会员的支付宝userid，没有时为空</summary>
        public string GetZfbIdOfNull(string card_id)
        {
            return Str(Scalar("SELECT ali_id FROM t_rm_vip_info WHERE card_id = @card", P("@card", card_id)));
        }

        #endregion

        #region 短信验证码

        /// <summary>验证码有效分钟数（系统参数msg_code_minutes，默认5）</summary>
        private int MsgCodeMinutes()
        {
            // The second argument, 5, is used when the setting is missing or cannot be read as an
            // integer.
            return SIConverter.TryInt(GetSystemValue("msg_code_minutes", "5"), 5);
        }

        /// <summary>记下发给手机号的验证码（一个手机号只留最新的一个）</summary>
        public bool InsertMsgCode(string mobile, string code)
        {
            InTransaction((conn, trans) =>
            {
                // Deleting first keeps one code per mobile, so after a resend only the newest code
                // verifies.
                Exec(conn, trans, "DELETE FROM t_sys_msg_code WHERE mobile = @mobile", P("@mobile", mobile));
                Exec(conn, trans, "INSERT INTO t_sys_msg_code (mobile, code, send_date) VALUES (@mobile, @code, GETDATE())", P("@mobile", mobile), P("@code", code));
            });
            return true;
        }

        /// <summary>验证码是否正确且未过期；正确时作废此验证码</summary>
        public bool CheckCodeMsg(string mobile, string code)
        {
            // Checks and uses up the code in one DELETE: a code sent within the last
            // MsgCodeMinutes minutes is removed, so checking it a second time fails. With 5
            // minutes, a code sent 6 minutes ago is not deleted and the method returns false. The
            // cutoff comes from this server's clock, while send_date was set by the database's
            // GETDATE().
            return Exec("DELETE FROM t_sys_msg_code WHERE mobile = @mobile AND code = @code AND send_date >= @since",
                P("@mobile", mobile), P("@code", code), P("@since", DateTime.Now.AddMinutes(-MsgCodeMinutes()))) > 0;
        }

        #endregion
    }
}
