/*
 * Serves the member profile input page: existence and duplicate checks, reading a member with
 * type, branch and salesperson names, inserting and updating t_rm_vip_info, and handling tags,
 * health info, mother-and-baby data and stored-value totals. Several checks delegate to
 * PosServiceBll. Insert and UpdateVipInfo both build their parameters with ColumnParams, which
 * reads model properties named after InputColumns by reflection. Insert also writes
 * BalanceColumns. UpdateVipInfo leaves balances alone and skips null properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Vip;
using t_rm_vip_info = EVMETOR.ISHOP4.MODEL.t_rm_vip_info;
using t_rm_vip_info_spec_mombaby = EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info_spec_mombaby;
using PosServiceBll = EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员资料（t_rm_vip_info）：会员资料录入页（新建、修改会员）用到的部分
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>会员资料页写入t_rm_vip_info的列</summary>
        private static readonly string[] InputColumns =
        {
            "card_id", "card_no", "card_type", "vip_name", "vip_sex", "vip_tel", "vip_zjm", "mobile", "vip_email", "social_id", "bth_flag", "birthday",
            "vip_add1", "vip_zip", "vip_tax", "vip_creditamt", "vip_start_date", "vip_end_date", "card_status", "branch_no", "oper_date", "pass",
            "father_card", "sale_id", "item_amt", "source_card_id", "marriage", "homeplace", "reg_place", "live_place", "degree", "company", "vip_add",
            "duty", "salary_level", "nation", "height", "weight", "blood_type", "favor", "vip_credentials", "vip_work", "vip_intent", "photo",
            "picture_type", "memo", "annex_property1", "annex_property2", "annex_property3", "annex_property4", "annex_property5", "annex_property6",
            "annex_property7", "annex_property8", "annex_property9", "annex_property10", "vip_spec_date1", "vip_spec_date2", "vip_spec_date3",
            "sav_start_date", "sav_end_date", "oper_id", "modify_date", "modify_oper", "com_flag", "hz_pfwt", "hz_date", "hz_memo", "hz_zz", "hz_qgyy",
            "hz_pffn", "hz_gzsx", "referrer_id"
        };

        /// <summary>新建时才写的金额、积分列（修改会员资料不改动它们）</summary>
        private static readonly string[] BalanceColumns = { "use_num", "save_amt", "residual_amt", "consum_amt", "consum_count", "now_acc_num", "acc_num", "dec_num" };

        /// <summary>
        /// The text ends with a space so callers can append a WHERE clause directly. The left joins
        /// keep a member whose type, branch or salesperson row is missing; the matching name is
        /// then null.
        /// </summary>
        private const string VipSelect = "SELECT v.*, t.type_name AS Type_Name, b.branch_name, s.sale_name FROM t_rm_vip_info v "
            + "LEFT JOIN t_rm_vip_type t ON t.type_id = v.card_type LEFT JOIN t_bd_branch_info b ON b.branch_no = v.branch_no "
            + "LEFT JOIN t_rm_saleman s ON s.sale_id = v.sale_id ";

        /// <summary>会员是否存在</summary>
        public bool Exists(string cardId)
        {
            return new PosServiceBll().CheckVipCardId(cardId);
        }

        /// <summary>会员ID已存在时返回它的发卡门店（[门店号]），否则返回空串</summary>
        public string ExistsBranch(string cardId)
        {
            DataTable dt = DBHelper.GetData("SELECT branch_no FROM t_rm_vip_info WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId));
            // Only the first row is used. The branch number is trimmed and wrapped in brackets, so
            // branch "001 " gives "[001]".
            return dt.Rows.Count == 0 ? string.Empty : "[" + dt.Rows[0][0].ToString().Trim() + "]";
        }

        /// <summary>别的会员（会员ID不是cardId）已用了此卡号</summary>
        public bool CardNoSame(string cardId, string cardNo)
        {
            // Excluding the member's own card_id lets an edit keep its current card number without
            // counting as a duplicate.
            return Count("SELECT COUNT(*) FROM t_rm_vip_info WHERE card_no = @card_no AND card_id <> @card_id",
                DBHelper.Param("@card_no", cardNo), DBHelper.Param("@card_id", cardId)) > 0;
        }

        /// <summary>别的会员已用了此手机号</summary>
        public bool TelSame(string cardId, string mobile)
        {
            return new PosServiceBll().ExistsMobileSame(cardId, mobile);
        }

        /// <summary>别的会员已用了此证件号</summary>
        public bool ExistsSocialID(string cardId, string socialId)
        {
            return new PosServiceBll().ExistsSocialSame(cardId, socialId);
        }

        /// <summary>营业员存在且可用（门店为空或与branchNo相同）</summary>
        public bool ExistsSaleID(string saleId, string branchNo)
        {
            return new PosServiceBll().CheckSaleManIsValid(saleId, branchNo);
        }

        /// <summary>会员资料（带等级、发卡门店、营业员名称及推荐人姓名），不存在时为null</summary>
        public t_rm_vip_info GetVipInfoByCardIDNO(string cardId)
        {
            DataTable dt = DBHelper.GetData(VipSelect + "WHERE v.card_id = @card_id", DBHelper.Param("@card_id", cardId));
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            t_rm_vip_info model = dt.Rows[0].ToModel<t_rm_vip_info>();
            // The referrer's name is fetched by a second query. A null or DBNull scalar becomes an
            // empty string through Convert.ToString.
            if (!string.IsNullOrEmpty(model.referrer_id))
            {
                model.referrer_name = Convert.ToString(DBHelper.ExecuteScalar("SELECT vip_name FROM t_rm_vip_info WHERE card_id = @card_id", DBHelper.Param("@card_id", model.referrer_id))).Trim();
            }
            return model;
        }

        /// <summary>
        /// 按条件取一个会员：filter的card_id为会员ID；会员按区域管理（vipManageByArea为“1”）时，非总部只取本门店发的卡。不存在时为null
        /// </summary>
        public t_rm_vip_info GetVipInfo(Dictionary<string, string> filter)
        {
            // filter must contain card_id, or the indexer throws; the other keys are optional.
            t_rm_vip_info model = GetVipInfoByCardIDNO(filter["card_id"]);
            // The branch restriction applies only when vipManageByArea is "1" and loginBranchNo is
            // present and not "0000". In that case a member issued by another branch returns null,
            // the same result as not found.
            if (model != null && filter.TryGetValue("vipManageByArea", out string byArea) && byArea == "1"
                && filter.TryGetValue("loginBranchNo", out string branch) && branch != "0000" && model.branch_no != branch)
            {
                return null;
            }
            return model;
        }

        /// <summary>新增会员卡：资料页的各列及金额、积分（换卡的新卡也由此写入）</summary>
        public int Insert(t_rm_vip_info model)
        {
            // skipNull is false, so every input and balance column is written, with nulls as
            // DBNull. The column names are read back from each parameter's SourceColumn, so column
            // and value lists stay in the same order.
            var values = ColumnParams(model, InputColumns.Concat(BalanceColumns), false);
            return DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_info (" + string.Join(", ", values.Select(p => p.SourceColumn)) + ") VALUES ("
                + string.Join(", ", values.Select(p => p.ParameterName)) + ")", values.ToArray());
        }

        /// <summary>修改会员资料：页面给了值的列（金额、积分不改）</summary>
        public bool UpdateVipInfo(t_rm_vip_info model)
        {
            // skipNull is true, so null properties are left out of SET and keep their stored
            // values. This method cannot clear a column to NULL.
            var values = ColumnParams(model, InputColumns, true);
            // card_id is dropped from SET, but its parameter stays in the array for the WHERE
            // clause. model.card_id must therefore not be null, and at least one other column must
            // be non-null, or the statement is malformed.
            string set = string.Join(", ", values.Where(p => p.SourceColumn != "card_id").Select(p => p.SourceColumn + " = " + p.ParameterName));
            // Returns true only when at least one row changed.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_info SET " + set + " WHERE card_id = @card_id", values.ToArray()) > 0;
        }

        /// <summary>会员卡还没有业务（储值、积分流水）发生</summary>
        public bool CanDelete2(string cardId)
        {
            // Both counts must be zero. Any stored-value or point ledger row for the card blocks
            // deletion.
            return Count("SELECT COUNT(*) FROM t_rm_vip_savelist WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId)) == 0
                && Count("SELECT COUNT(*) FROM t_rm_vip_acclist WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId)) == 0;
        }

        /// <summary>会员的健康信息（t_rm_vip_health_info中此卡最近的一行），没有时为null</summary>
        public t_rm_vip_info GetVipHealthInfoById(string cardId)
        {
            // Sorting by check_date descending picks the latest row when a card has several.
            DataTable dt = DBHelper.GetData("SELECT TOP 1 * FROM t_rm_vip_health_info WHERE card_id = @card_id ORDER BY check_date DESC", DBHelper.Param("@card_id", cardId));
            return dt.Rows.Count == 0 ? null : dt.Rows[0].ToModel<t_rm_vip_info>();
        }

        /// <summary>健康信息的实体类型（基础代码ET）</summary>
        public DataTable getVipEntityType()
        {
            return DBHelper.GetData("SELECT code_id, code_name FROM t_bd_base_code WHERE type_no = 'ET' ORDER BY code_id");
        }

        /// <summary>会员卡的自定义日期（d1-d3）是否启用</summary>
        public DataTable GetProName()
        {
            return DBHelper.GetData("SELECT type_no, type_name, use_flag FROM t_rm_vip_proname ORDER BY type_no");
        }

        /// <summary>全部会员标签（name_len为标签名长度）</summary>
        public DataTable GetAllVipTags()
        {
            return DBHelper.GetData("SELECT tag_id, tag_name, LEN(tag_name) AS name_len FROM t_rm_vip_tag ORDER BY tag_id");
        }

        /// <summary>会员已有的标签</summary>
        public DataTable GetTagsOfVip(string cardId)
        {
            return DBHelper.GetData("SELECT d.tag_id, t.tag_name FROM t_rm_vip_tag_detail d LEFT JOIN t_rm_vip_tag t ON t.tag_id = d.tag_id WHERE d.card_id = @card_id ORDER BY d.tag_id",
                DBHelper.Param("@card_id", cardId));
        }

        /// <summary>给会员加上addTags、去掉removeTags</summary>
        public bool SaveTagsForVip(string cardId, List<string> addTags, List<string> removeTags, string operId)
        {
            // Removals run first. Each added tag is then deleted and re-inserted, so re-adding an
            // existing tag leaves one row with the new operator and time. A tag in both lists ends
            // up present.
            foreach (string tag in removeTags)
            {
                DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_tag_detail WHERE card_id = @card_id AND tag_id = @tag_id", DBHelper.Param("@card_id", cardId), DBHelper.Param("@tag_id", tag));
            }
            foreach (string tag in addTags)
            {
                DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_tag_detail WHERE card_id = @card_id AND tag_id = @tag_id", DBHelper.Param("@card_id", cardId), DBHelper.Param("@tag_id", tag));
                DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_tag_detail (card_id, tag_id, oper_id, oper_date) VALUES (@card_id, @tag_id, @oper_id, GETDATE())",
                    DBHelper.Param("@card_id", cardId), DBHelper.Param("@tag_id", tag), DBHelper.Param("@oper_id", operId));
            }
            // Returns true whenever no exception was thrown.
            return true;
        }

        /// <summary>母婴会员的宝宝资料</summary>
        public List<t_rm_vip_info_spec_mombaby> GetMombabySpecInfoList(string cardId)
        {
            return new PosServiceBll().GetMombabySpecInfoList(cardId);
        }

        /// <summary>母婴会员的宝宝资料：以spec替换此会员原有的</summary>
        public bool SaveMombabyListSpecInfo(string cardId, List<t_rm_vip_info_spec_mombaby> spec, ref string err)
        {
            return new PosServiceBll().SaveMombabyListSpecInfo(cardId, spec, ref err);
        }

        /// <summary>会员的储值余额、累计充值</summary>
        public VipRechargeModel ShowRecharge(string cardId)
        {
            var model = new VipRechargeModel { card_id = cardId };
            object residual = DBHelper.ExecuteScalar("SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId));
            // residual_amt is stored encrypted. A missing row or a NULL value is passed to Decrypt
            // as null.
            model.residual_amt = Decrypt(residual == null || residual == DBNull.Value ? null : residual.ToString());
            // Only positive sav_amt rows are counted. An aggregate with no GROUP BY always returns
            // exactly one row, so Rows[0] exists even for a card with no history; SUM then gives 0
            // through ISNULL and MAX gives NULL.
            DataTable dt = DBHelper.GetData("SELECT ISNULL(SUM(sav_amt), 0) AS save_amt, COUNT(*) AS save_count, MAX(ope_date) AS last_save_date FROM t_rm_vip_savelist "
                + "WHERE card_id = @card_id AND sav_amt > 0", DBHelper.Param("@card_id", cardId));
            model.save_amt = Convert.ToDecimal(dt.Rows[0]["save_amt"]);
            model.save_count = Convert.ToInt32(dt.Rows[0]["save_count"]);
            // A NULL last date becomes a null DateTime?.
            model.last_save_date = dt.Rows[0]["last_save_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(dt.Rows[0]["last_save_date"]);
            return model;
        }

        /// <summary>
        /// Runs a COUNT(*) query and converts the scalar to int for the existence checks above.
        /// </summary>
        private static int Count(string sql, params SqlParameter[] ps)
        {
            return Convert.ToInt32(DBHelper.ExecuteScalar(sql, ps));
        }

        /// <summary>模型中列名属性的参数（@列名，按属性类型定参数类型；skipNull时略去值为null的列）</summary>
        private static List<SqlParameter> ColumnParams(object model, IEnumerable<string> columns, bool skipNull)
        {
            var ps = new List<SqlParameter>();
            foreach (string c in columns)
            {
                // Each column name must be a public property of the model's runtime type.
                // Otherwise GetProperty returns null and the next line throws.
                var pi = model.GetType().GetProperty(c);
                object value = pi.GetValue(model, null);
                if (value == null && skipNull)
                {
                    continue;
                }
                Type t = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                // DateTime, decimal and int, nullable or not, map to the matching SqlDbType. Every
                // other property type, including string, goes as NVarChar; for example, int? maps
                // to Int.
                SqlDbType type = t == typeof(DateTime) ? SqlDbType.DateTime : t == typeof(decimal) ? SqlDbType.Decimal : t == typeof(int) ? SqlDbType.Int : SqlDbType.NVarChar;
                // SourceColumn carries the column name so Insert and UpdateVipInfo can rebuild
                // their column lists from the parameters.
                ps.Add(new SqlParameter("@" + c, type) { Value = value ?? DBNull.Value, SourceColumn = c });
            }
            return ps;
        }
    }
}
