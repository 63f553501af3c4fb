/*
 * Manages gift certificates: it reads certificate types and their numbering settings, finds the
 * highest sequence number in use, saves issued certificates from JSON, marks certificates as sent
 * or used, deletes unused ones, and counts them per member, day or type. Methods that take
 * comma-separated certificate numbers pass them to InList, which adds their parameters to a shared
 * list and returns the placeholder text for an IN clause; each of these methods checks for an
 * empty result first, because IN () is invalid SQL. Issue and use are tracked in two columns,
 * send_flow_no and flow_no, and a use also sets cert_status to '1' and use_date. LGQPay is a
 * separate member-balance payment that deducts and records a pay flow in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.MODEL.Prc;
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 礼券：券类型（t_rm_cert_info，含券号生成方式）、券（t_rm_gift_cert：cert_status 0未用 1已用）、券的门店（t_rm_cert_branch：S发券 U用券）与限用商品（t_rm_cert_item）
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// Shared column list for certificate queries; cert_name comes from the type table through
        /// the alias i.
        /// </summary>
        private const string CertColumns = "c.cert_no, c.cert_code, i.cert_name, c.card_id, c.gift_type, c.cert_amt, c.cert_status, c.begin_date, c.end_date, c.branch_no, c.send_flow_no, c.flow_no, c.use_date";
        /// <summary>
        /// LEFT JOIN keeps certificates whose type row is missing; their cert_name is then null.
        /// </summary>
        private const string CertFrom = " FROM t_rm_gift_cert c LEFT JOIN t_rm_cert_info i ON i.cert_code = c.cert_code ";

        /// <summary>券类型的基本信息，另带空的genType、giftCertNo列供发券时填写</summary>
        public DataTable GetPosCertficateDataTable(string certCode)
        {
            // genType and giftCertNo are empty placeholder columns so callers get those fields in
            // the same table.
            return Query("SELECT cert_code, cert_name, cert_amt, valid_days, '' AS genType, '' AS giftCertNo FROM t_rm_cert_info WHERE cert_code = @code", P("@code", certCode));
        }

        /// <summary>券号生成设置：gen_type 0不生成 1随机 3连续 4门店号+随机</summary>
        public DataTable GetCertGenSetInfo(string certCode)
        {
            return Query("SELECT gen_type, random_num, prefix, suffiex, prefix_type, start_no, step FROM t_rm_cert_info WHERE cert_code = @code", P("@code", certCode));
        }

        /// <summary>连续券号中已用的最大序号：券号形如cond（前缀%后缀）、长度为prefixLen，序号从substrStart起len位</summary>
        public long GetMaxGiftCertNo(string cond, int prefixLen, int substrStart, int len)
        {
            // prefixLen is used as the full length of cert_no, so only numbers of exactly that
            // length and pattern are read.
            DataTable dt = Query("SELECT cert_no FROM t_rm_gift_cert WHERE cert_no LIKE @cond AND LEN(cert_no) = @len", P("@cond", cond), P("@len", prefixLen));
            long max = 0;
            foreach (DataRow row in dt.Rows)
            {
                long no;
                string certNo = Str(row["cert_no"]);
                // substrStart is 1-based, hence the - 1. E.g. cond "A%Z", length 6, substrStart 2,
                // len 4: "A0012Z" gives "0012", so 12. The length check keeps Substring in range;
                // numbers that do not parse are skipped. No matches gives 0.
                if (certNo.Length >= substrStart - 1 + len && long.TryParse(certNo.Substring(substrStart - 1, len), out no) && no > max) max = no;
            }
            return max;
        }

        /// <summary>已存在的券号（giftCertNos为逗号分隔的券号）</summary>
        public DataTable IsExistGiftCertNo(string giftCertNos)
        {
            var ps = new List<SqlParameter>();
            string names = InList(giftCertNos, "c", ps);
            // With nothing to look up, WHERE 1 = 0 returns the cert_no column with no rows instead
            // of sending an invalid IN ().
            if (names.Length == 0) return Query("SELECT cert_no FROM t_rm_gift_cert WHERE 1 = 0");
            return Query("SELECT cert_no FROM t_rm_gift_cert WHERE cert_no IN (" + names + ")", ps.ToArray());
        }

        /// <summary>保存发出的券：strSave为t_rm_gift_certificate列表的JSON，返回保存的张数</summary>
        public int SaveGiftCertNo(string strSave)
        {
            // Each certificate is saved with status '0' (unused); issue branch and flow numbers
            // are not written here.
            var certs = JsonConvert.DeserializeObject<List<t_rm_gift_certificate>>(strSave);
            int count = 0;
            InTransaction((conn, trans) =>
            {
                foreach (var c in certs)
                {
                    // count adds each insert's row count, so it equals the number of certificates
                    // saved.
                    count += Exec(conn, trans, "INSERT INTO t_rm_gift_cert (cert_no, cert_code, card_id, gift_type, cert_amt, cert_status, begin_date, end_date, oper_date) " +
                        "VALUES (@no, @code, @card, @type, @amt, '0', @begin, @end, GETDATE())",
                        P("@no", c.cert_no), P("@code", c.cert_code), P("@card", c.card_id), P("@type", c.gift_type), P("@amt", c.cert_amt),
                        DateParam("@begin", c.begin_date), DateParam("@end", c.end_date));
                }
            });
            return count;
        }

        /// <summary>
        /// Typed as DateTime so a null date becomes DBNull with a known SQL type.
        /// </summary>
        private static SqlParameter DateParam(string name, DateTime? value)
        {
            return new SqlParameter(name, SqlDbType.DateTime) { Value = value.HasValue ? (object)value.Value : DBNull.Value };
        }

        /// <summary>删除未用的券（逗号分隔的券号），返回删除的张数</summary>
        public int DeleteGiftCertNo(string strGiftCert)
        {
            var ps = new List<SqlParameter>();
            string names = InList(strGiftCert, "c", ps);
            if (names.Length == 0) return 0;
            // Only unused certificates (status NULL or '0') are deleted; used ones in the list
            // stay and are not counted.
            return Exec("DELETE FROM t_rm_gift_cert WHERE ISNULL(cert_status, '0') = '0' AND cert_no IN (" + names + ")", ps.ToArray());
        }

        /// <summary>券的信息（逗号分隔的券号）</summary>
        public DataTable GetGiftCertInfo(string strGiftCertNo)
        {
            var ps = new List<SqlParameter>();
            string names = InList(strGiftCertNo, "c", ps);
            // An empty list becomes IN ('') so the statement stays valid SQL.
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.cert_no IN (" + (names.Length == 0 ? "''" : names) + ")", ps.ToArray());
        }

        /// <summary>小票发出的券；cardId不为空时只取此会员的</summary>
        public DataTable GetGiftCertInfoList(string flowNo, string cardId)
        {
            // An empty or null cardId drops the member filter.
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.send_flow_no = @flow AND (@card = '' OR c.card_id = @card) ORDER BY c.cert_no",
                P("@flow", flowNo ?? ""), P("@card", cardId ?? ""));
        }

        /// <summary>会员未用且未过期的券；isPlus时只取付费会员券（gift_type P）</summary>
        public DataTable GetVipGiftCertInfoNew(string cardId, bool isPlus)
        {
            // end_date is compared with the current date and time, so a certificate ending at
            // 00:00 today no longer qualifies later that day. @plus 0 keeps every gift type.
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.card_id = @card AND ISNULL(c.cert_status, '0') = '0' AND (c.end_date IS NULL OR c.end_date >= GETDATE()) " +
                "AND (@plus = 0 OR c.gift_type = 'P') ORDER BY c.end_date", P("@card", cardId), P("@plus", isPlus ? 1 : 0));
        }

        /// <summary>一张未用且未过期的券</summary>
        public DataTable GetVipGiftCertInfoNo(string giftNo)
        {
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.cert_no = @no AND ISNULL(c.cert_status, '0') = '0' AND (c.end_date IS NULL OR c.end_date >= GETDATE())", P("@no", giftNo));
        }

        /// <summary>会员未用且未过期、可在此门店使用的券（branchNo为空时不论门店）</summary>
        public DataTable GetVipGiftCertInfo(string cardId, string branchNo)
        {
            // A type with no 'U' branch rows can be used anywhere; otherwise this branch must be
            // listed. An empty branchNo skips the branch test.
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.card_id = @card AND ISNULL(c.cert_status, '0') = '0' AND (c.end_date IS NULL OR c.end_date >= GETDATE()) " +
                "AND (@branch = '' OR NOT EXISTS (SELECT 1 FROM t_rm_cert_branch b WHERE b.cert_code = c.cert_code AND b.branch_type = 'U') " +
                "OR EXISTS (SELECT 1 FROM t_rm_cert_branch b WHERE b.cert_code = c.cert_code AND b.branch_type = 'U' AND b.branch_no = @branch)) ORDER BY c.end_date",
                P("@card", cardId), P("@branch", branchNo ?? ""));
        }

        /// <summary>记下发出券的小票号</summary>
        public void UpdateGiftCertSendFlow(string strGiftCertNo, string sendFlowNo)
        {
            // @flow is put in the list first so one parameter list carries the flow number and the
            // certificate numbers.
            var ps = new List<SqlParameter> { P("@flow", sendFlowNo) };
            string names = InList(strGiftCertNo, "c", ps);
            if (names.Length > 0) Exec("UPDATE t_rm_gift_cert SET send_flow_no = @flow WHERE cert_no IN (" + names + ")", ps.ToArray());
        }

        /// <summary>券在小票中使用：记小票号与使用时间，状态改为已用</summary>
        public void UpdateGiftCertFlowNo(string strGiftCertNo, string flowNo)
        {
            var ps = new List<SqlParameter> { P("@flow", flowNo) };
            string names = InList(strGiftCertNo, "c", ps);
            // Marks the listed certificates used whatever their earlier status; an empty list
            // skips the update.
            if (names.Length > 0) Exec("UPDATE t_rm_gift_cert SET flow_no = @flow, cert_status = '1', use_date = GETDATE() WHERE cert_no IN (" + names + ")", ps.ToArray());
        }

        /// <summary>小票中使用的券</summary>
        public DataTable GetUseGiftCertInfoBySaleFlowNo(string saleFlowNo)
        {
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.flow_no = @flow ORDER BY c.cert_no", P("@flow", saleFlowNo));
        }

        /// <summary>与小票有关的券（此小票发出或使用的）</summary>
        public DataTable GetGiftCertInfoBySaleFlowNo(string saleFlowNo)
        {
            return Query("SELECT " + CertColumns + CertFrom + "WHERE c.flow_no = @flow OR c.send_flow_no = @flow ORDER BY c.cert_no", P("@flow", saleFlowNo));
        }

        /// <summary>小票发出的券</summary>
        public DataTable GetGiftCertInfoBySendSaleFlowNo(string saleFlowNo)
        {
            return GetGiftCertInfoList(saleFlowNo, string.Empty);
        }

        /// <summary>改券的状态（逗号分隔的券号），返回改动的张数</summary>
        public int UpdateGiftCertStatus(string strGiftCerts, string status)
        {
            var ps = new List<SqlParameter> { P("@status", status) };
            string names = InList(strGiftCerts, "c", ps);
            if (names.Length == 0) return 0;
            return Exec("UPDATE t_rm_gift_cert SET cert_status = @status WHERE cert_no IN (" + names + ")", ps.ToArray());
        }

        /// <summary>券类型限定了发券门店而此门店不在其中时为true</summary>
        public bool IsLimitSendBranch(string certCode, string branchNo)
        {
            // Two steps: a type with no 'S' rows has no issuing limit. E.g. rows for 001 and 002
            // and branch 003 gives true.
            int limited = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_cert_branch WHERE cert_code = @code AND branch_type = 'S'", P("@code", certCode)));
            if (limited == 0) return false;
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_cert_branch WHERE cert_code = @code AND branch_type = 'S' AND branch_no = @branch",
                P("@code", certCode), P("@branch", branchNo))) == 0;
        }

        /// <summary>此券类型已发出的张数</summary>
        public int GetSendedGiftNum(string certCode)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE cert_code = @code", P("@code", certCode)));
        }

        /// <summary>会员今天已使用的此类券张数</summary>
        public int GetMemberUsedCertNums(string card_id, string cert_code)
        {
            // The day range comes from the calling machine's date, while the validity checks
            // elsewhere use the database's GETDATE().
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE card_id = @card AND cert_code = @code AND cert_status = '1' AND use_date >= @today AND use_date < @tomorrow",
                P("@card", card_id), P("@code", cert_code), P("@today", DateTime.Today), P("@tomorrow", DateTime.Today.AddDays(1))));
        }

        /// <summary>会员今天领到的此类券张数</summary>
        public int GetMemberGotCertNums(string card_id, string certCode)
        {
            // Counts by oper_date, the time the certificate row was saved, whatever its status.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE card_id = @card AND cert_code = @code AND oper_date >= @today AND oper_date < @tomorrow",
                P("@card", card_id), P("@code", certCode), P("@today", DateTime.Today), P("@tomorrow", DateTime.Today.AddDays(1))));
        }

        /// <summary>会员领到的此类券总张数</summary>
        public int GetMemberGotCertNumsForAll(string card_id, string certCode)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE card_id = @card AND cert_code = @code", P("@card", card_id), P("@code", certCode)));
        }

        /// <summary>所列券号（逗号分隔）中此类券已使用的张数</summary>
        public int GetMemberUsedNumFromGift(string certCode, string giftNOs)
        {
            var ps = new List<SqlParameter> { P("@code", certCode) };
            string names = InList(giftNOs, "c", ps);
            if (names.Length == 0) return 0;
            // Counts only certificates of this type in the list that have status '1'.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE cert_code = @code AND cert_status = '1' AND cert_no IN (" + names + ")", ps.ToArray()));
        }

        /// <summary>券类型的基本信息</summary>
        public DataTable GetCertBaseInfo(string cert_code)
        {
            return Query("SELECT cert_code, cert_name, cert_amt, valid_days, limit_num, gen_type FROM t_rm_cert_info WHERE cert_code = @code", P("@code", cert_code));
        }

        /// <summary>券可以使用的门店（没有行时不限门店）</summary>
        public DataTable GetCertUseBranch(string cert_code)
        {
            return Query("SELECT branch_no FROM t_rm_cert_branch WHERE cert_code = @code AND branch_type = 'U' ORDER BY branch_no", P("@code", cert_code));
        }

        /// <summary>券限用的商品</summary>
        public DataTable GetCertLimitGoods(string cert_code)
        {
            return GetCertLimitItems(cert_code, string.Empty);
        }

        /// <summary>券每人每天限用张数（0不限）</summary>
        public int GetCertLimitNum(string cert_code)
        {
            // limit_num is read as a decimal and converted to int.
            return Convert.ToInt32(Dec(Scalar("SELECT limit_num FROM t_rm_cert_info WHERE cert_code = @code", P("@code", cert_code))));
        }

        /// <summary>券限用的商品，带门店售价（门店没有时为商品售价）</summary>
        public DataTable GetCertLimitItems(string cert_code, string branch_no)
        {
            // The LEFT JOINs keep limited items even when the item or this branch's stock row is
            // missing; the price then falls back to the item price, or null.
            return Query("SELECT c.item_no, i.item_name, ISNULL(s.sale_price, i.sale_price) AS sale_price FROM t_rm_cert_item c LEFT JOIN t_bd_item_info i ON i.item_no = c.item_no " +
                "LEFT JOIN t_im_branch_stock s ON s.item_no = c.item_no AND s.branch_no = @branch WHERE c.cert_code = @code ORDER BY c.item_no",
                P("@code", cert_code), P("@branch", branch_no ?? ""));
        }

        /// <summary>用购物券（会员的GWQAmt）付款：余额足够时扣减并记收款流水</summary>
        public bool LGQPay(string card_id, string card_no, decimal GWQAmt, string BranchNo, string flowNo, string cashierNO)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // Deducts only when card_id and card_no match one row and the balance covers the
                // amount, e.g. 50 available against 60 changes nothing and returns false.
                if (Exec(conn, trans, "UPDATE t_rm_vip_info SET GWQAmt = GWQAmt - @amt WHERE card_id = @card AND card_no = @no AND ISNULL(GWQAmt, 0) >= @amt",
                    P("@amt", GWQAmt), P("@card", card_id), P("@no", card_no)) == 0) return;
                // Records the payment with sell_way 'A' and pay_way 'GWQ', the same amount as paid
                // and sale amount.
                Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, pay_way, pay_amount, sale_amount, branch_no, oper_id, oper_date) VALUES (@flow, @card, 'A', 'GWQ', @amt, @amt, @branch, @oper, GETDATE())",
                    P("@flow", flowNo), P("@card", card_id), P("@amt", GWQAmt), P("@branch", BranchNo), P("@oper", cashierNO));
                ok = true;
            });
            return ok;
        }

        /// <summary>会员的领用券（gift_type L，未用且未过期）</summary>
        public DataTable GetGiftNewOther(string card_id)
        {
            DataTable dt = Query("SELECT " + CertColumns + CertFrom + "WHERE c.card_id = @card AND c.gift_type = 'L' AND ISNULL(c.cert_status, '0') = '0' AND (c.end_date IS NULL OR c.end_date >= GETDATE()) ORDER BY c.end_date",
                P("@card", card_id));
            // Sets a table name, which writing a DataTable as XML requires.
            dt.TableName = "GetGiftNewOther";
            return dt;
        }

        /// <summary>一张未用且未过期的券（giftType为空时不论类别）；没有时为null</summary>
        public t_rm_gift_certificate GetGiftInfo(string giftNo, string giftType)
        {
            return ToGift(Query("SELECT " + GiftColumns + " FROM t_rm_gift_cert WHERE cert_no = @no " +
                "AND (@type = '' OR gift_type = @type) AND ISNULL(cert_status, '0') = '0' AND (end_date IS NULL OR end_date >= GETDATE())", P("@no", giftNo), P("@type", giftType ?? "")));
        }

        /// <summary>会员各类券（certNos为券类型编号）已使用与未使用的张数</summary>
        public List<GiftCertStatisticsInfo> GetGiftCertStatisticsByCertnoWithCardId(string cardId, string[] certNos)
        {
            var list = new List<GiftCertStatisticsInfo>();
            foreach (string code in certNos ?? new string[0])
            {
                // An aggregate without GROUP BY always returns one row, so Rows[0] exists even for
                // a type the member has none of. Statuses other than '1', '0' or NULL are counted
                // in neither column.
                DataTable dt = Query("SELECT SUM(CASE WHEN cert_status = '1' THEN 1 ELSE 0 END) AS used_num, SUM(CASE WHEN ISNULL(cert_status, '0') = '0' THEN 1 ELSE 0 END) AS remain_num " +
                    "FROM t_rm_gift_cert WHERE card_id = @card AND cert_code = @code", P("@card", cardId), P("@code", code));
                list.Add(new GiftCertStatisticsInfo { cert_code = code, used_num = (int)Dec(dt.Rows[0]["used_num"]), remain_num = (int)Dec(dt.Rows[0]["remain_num"]) });
            }
            return list;
        }
    }
}
