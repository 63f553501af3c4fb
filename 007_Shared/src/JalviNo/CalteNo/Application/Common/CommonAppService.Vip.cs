/*
 * Reads code tables for payments, promotions, coupons, stored-value plans, service items and
 * member attributes, and assembles receipt previews for sales, count-based consumption and
 * top-ups. Most code lookups go through QueryCodes, which takes a base SELECT that aliases its key
 * and name columns to id and name. It adds either an exact id match or a LIKE search on both
 * columns, then pages the result, and QueryCodeById is its unpaged exact-match form. Helpers that
 * need their own parameters (class, branch, version) return SQL and fill a SqlParameter list that
 * callers must pass on to QueryCodes. Receipt previews run several queries limited by
 * BranchScopeSql and join the rows into one DTO.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 通用服务：付款方式、促销、券、储值与计次、会员资料的代码表、小票预览
    /// </summary>
    public partial class CommonAppService
    {
        #region 付款方式

        /// <summary>
        /// pay_way and pay_name are selected twice: once aliased to id/name for the shared lookups,
        /// and once under their own names.
        /// </summary>
        private const string PayWaySelect = "SELECT pay_way AS id, pay_name AS name, pay_way, pay_name, pay_memo, rate, jf_flag, pay_flag FROM t_bd_payment_info";

        /// <summary>
        /// 付款方式（编号或名称）
        /// </summary>
        public List<PayWayDTO> QueryPayWay(string query, int? page, int? rows, out int total)
        {
            // The OR is the whole WHERE here, so no parentheses are needed; Like(query) supplies
            // @query.
            return QueryPage<PayWayDTO>(PayWaySelect + " WHERE pay_way LIKE @query OR pay_name LIKE @query", "id", new List<SqlParameter> { Like(query) }, page, rows, out total);
        }

        /// <summary>
        /// Returns text that starts with AND, so the caller's SQL must already contain a WHERE. A
        /// null or empty payFlag or jkFlag switches that test off; otherwise the match is exact.
        /// </summary>
        private static string PayTypeWhere(string payFlag, string jkFlag, List<SqlParameter> ps)
        {
            ps.Add(new SqlParameter("@pay_flag", (payFlag ?? string.Empty).Trim()));
            ps.Add(new SqlParameter("@jk_flag", (jkFlag ?? string.Empty).Trim()));
            return " AND (@pay_flag = '' OR pay_flag = @pay_flag) AND (@jk_flag = '' OR jk_flag = @jk_flag)";
        }

        /// <summary>
        /// 按编号查某类（payFlag，空为不限）付款方式
        /// </summary>
        public int QueryPayWayByIdWithType(string id, string payFlag, out PayWayDTO dto, out string message)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            // jkFlag is passed as '', so only the pay type narrows the exact id match.
            var list = QueryRows<PayWayDTO>(PayWaySelect + " WHERE pay_way = @id" + PayTypeWhere(payFlag, string.Empty, ps), ps);
            return QueryOne(list, string.Format("付款方式【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 某类（payFlag）、某缴款标志（jkFlag）的付款方式，空为不限
        /// </summary>
        public List<PayWayDTO> QueryPayWayWithType(string query, string payFlag, string jkFlag, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter> { Like(query) };
            // The search is wrapped in parentheses so the ANDed type filters apply to both the
            // code match and the name match.
            return QueryPage<PayWayDTO>(PayWaySelect + " WHERE (pay_way LIKE @query OR pay_name LIKE @query)" + PayTypeWhere(payFlag, jkFlag, ps), "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 某类（type，空为全部）付款方式，去掉 ignoreIds，再加上 additionalItems
        /// </summary>
        public List<PayWayDTO> QueryPayWaySimple(string type, List<PayWayDTO> additionalItems, List<string> ignoreIds)
        {
            var ps = new List<SqlParameter>();
            // WHERE 1 = 1 gives the appended AND clauses a WHERE to follow even when no other
            // condition exists. InSql builds the ignoreIds clause using the name "ignore" for its
            // parameters. The database sorts by pay_way before the extra items are added.
            var list = QueryRows<PayWayDTO>(PayWaySelect + " WHERE 1 = 1" + PayTypeWhere(type, string.Empty, ps) + InSql("pay_way", ignoreIds, "ignore", ps, true) + " ORDER BY pay_way", ps);
            // additionalItems come after the sorted rows, in their given order, and are not sorted
            // with them; a null list adds nothing.
            list.AddRange(additionalItems ?? new List<PayWayDTO>());
            return list;
        }

        /// <summary>
        /// 收银机可用的付款方式
        /// </summary>
        public List<SalePayWayDTO> QueryPosPayWays()
        {
            // A null pos_flag counts as usable on the till.
            return QueryRows<SalePayWayDTO>("SELECT pay_way, pay_name, rate FROM t_bd_payment_info WHERE ISNULL(pos_flag, '1') = '1' ORDER BY pay_way", new List<SqlParameter>());
        }

        #endregion

        #region 代码表（编号、名称）

        /// <summary>
        /// 代码表的查询：id 不为空时按编号，否则按编号或名称模糊查询
        /// </summary>
        private static List<T> QueryCodes<T>(string select, string idColumn, string nameColumn, string id, string query, int? page, int? rows, out int total, List<SqlParameter> ps = null) where T : new()
        {
            // Callers may pass a list that already holds their own parameters, such as @cls_no or
            // @branch_no. @id and @query are added either way, so the caller's SQL must not use
            // those names for anything else.
            ps = ps ?? new List<SqlParameter>();
            ps.Add(new SqlParameter("@id", (id ?? string.Empty).Trim()));
            ps.Add(Like(query));
            // The connector depends on the select: StoredSelect + " WHERE (@cls_no = ...)" gets
            // AND, while plain PromotionTypeSelect gets WHERE. The test looks for the word with a
            // space on both sides. A null id means a LIKE search on both columns; any other id is
            // trimmed, matched exactly, and query goes unused.
            string sql = select + (select.Contains(" WHERE ") ? " AND " : " WHERE ")
                + (id == null ? "(" + idColumn + " LIKE @query OR " + nameColumn + " LIKE @query)" : idColumn + " = @id");
            return QueryPage<T>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// Exact lookup with no paging; total is discarded and the result stays a list, empty when
        /// the code is unknown.
        /// </summary>
        private static List<T> QueryCodeById<T>(string select, string idColumn, string nameColumn, string id, List<SqlParameter> ps = null) where T : new()
        {
            int total;
            return QueryCodes<T>(select, idColumn, nameColumn, id, null, null, null, out total, ps);
        }

        /// <summary>
        /// Both selects alias code and name to id and name, the columns QueryCodes filters through
        /// idColumn/nameColumn and pages on "id".
        /// </summary>
        private const string PromotionTypeSelect = "SELECT type_no AS id, type_name AS name FROM t_pm_promotion_type";
        private const string PromotionRangeSelect = "SELECT range_no AS id, range_name AS name FROM t_pm_promotion_range";

        /// <summary>按编码查促销方式</summary>
        public List<PromotionTypeDTO> QueryPromotionTypeById(string id)
        {
            // By-id lookups return a list rather than one DTO, so callers must handle an empty
            // list.
            return QueryCodeById<PromotionTypeDTO>(PromotionTypeSelect, "type_no", "type_name", id);
        }

        /// <summary>促销方式</summary>
        public List<PromotionTypeDTO> QueryPromotionTypes(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<PromotionTypeDTO>(PromotionTypeSelect, "type_no", "type_name", null, query, page, rows, out total);
        }

        /// <summary>按编码查促销范围</summary>
        public List<PromotionTypeDTO> QueryPromotionRangeById(string id)
        {
            return QueryCodeById<PromotionTypeDTO>(PromotionRangeSelect, "range_no", "range_name", id);
        }

        /// <summary>促销范围</summary>
        public List<PromotionTypeDTO> QueryPromotionRanges(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<PromotionTypeDTO>(PromotionRangeSelect, "range_no", "range_name", null, query, page, rows, out total);
        }

        /// <summary>
        /// Declared internal rather than private, so other code in the assembly can read this
        /// column list.
        /// </summary>
        internal const string CouponTypeSelect = "SELECT type_no AS id, type_name AS name, cert_type, face_value FROM t_rm_coupon_type";

        /// <summary>按编码查券类型</summary>
        public List<CouponTypeDTO> QueryCouponTypeById(string id)
        {
            return QueryCodeById<CouponTypeDTO>(CouponTypeSelect, "type_no", "type_name", id);
        }

        /// <summary>已审核的加价购方案</summary>
        public List<PlusDTO> GetPlus(string query, int? page, int? rows, out int total)
        {
            // Only approved plans (approve_flag '1') are listed; the select already has a WHERE,
            // so QueryCodes adds its search with AND.
            return QueryCodes<PlusDTO>("SELECT sheet_no AS id, plan_name AS name FROM t_rm_vip_plusmaster WHERE approve_flag = '1'", "sheet_no", "plan_name", null, query, page, rows, out total);
        }

        /// <summary>
        /// The alias set matches the other code selects, so QueryCodes can add its id/name
        /// conditions to it.
        /// </summary>
        private const string StoredSelect = "SELECT server_no AS id, server_name AS name, type_no, save_amt, give_amt FROM t_rm_vip_storedinfo";

        /// <summary>储值（服务）方案：clsNo 为方案类型，空为不限</summary>
        public List<StoredOrderDTO> QueryStoreds(string query, string clsNo, int? page, int? rows, out int total)
        {
            // An empty clsNo switches the type filter off through @cls_no = ''.
            var ps = new List<SqlParameter> { new SqlParameter("@cls_no", (clsNo ?? string.Empty).Trim()) };
            // ps is passed on so @cls_no goes with the SQL that refers to it.
            return QueryCodes<StoredOrderDTO>(StoredSelect + " WHERE (@cls_no = '' OR type_no = @cls_no)", "server_no", "server_name", null, query, page, rows, out total, ps);
        }

        /// <summary>储值方案类型（基础代码 ST）</summary>
        public List<BaseCodeDTO> QueryStoredTypes()
        {
            return QueryBaseCodeByTypeNo("ST", true);
        }

        /// <summary>按编号查储值（服务）方案</summary>
        public List<StoredOrderDTO> QueryStoredByServerNo(string id)
        {
            return QueryCodeById<StoredOrderDTO>(StoredSelect, "server_no", "server_name", id);
        }

        /// <summary>特殊储值方案</summary>
        public List<BaseCodeDTO> QuerySpecSavPlans(string query, int? page, int? rows, out int total)
        {
            // Search mode only; every matching plan is a paged code row with no extra columns.
            return QueryCodes<BaseCodeDTO>("SELECT plan_no AS id, plan_name AS name FROM t_rm_vip_spec_set", "plan_no", "plan_name", null, query, page, rows, out total);
        }

        /// <summary>特殊储值方案的商品</summary>
        public List<SpecSavPlanDetailDTO> QuerySpecSavPlanDetail(string planNo)
        {
            // The LEFT JOIN keeps plan items with no row in t_bd_item_info, whose item_name is
            // then null. A null planNo becomes '' and only matches plans stored with an empty
            // number.
            return QueryRows<SpecSavPlanDetailDTO>("SELECT s.plan_no, s.item_no, i.item_name, s.spec_price FROM t_rm_vip_spec_set_item s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no"
                + " WHERE s.plan_no = @plan_no ORDER BY s.item_no", new List<SqlParameter> { new SqlParameter("@plan_no", (planNo ?? string.Empty).Trim()) });
        }

        private const string CertBagSelect = "SELECT certb_id AS id, certb_name AS name FROM t_rm_certbags_info";

        /// <summary>按编号查券包</summary>
        public IList<CertBagDTO> QueryCertBagById(string id)
        {
            return QueryCodeById<CertBagDTO>(CertBagSelect, "certb_id", "certb_name", id);
        }

        /// <summary>在用的券包</summary>
        public List<CertBagDTO> QueryCertBags(string query, int? page, int? rows, ref int total)
        {
            // A null status counts as in use; the base WHERE makes QueryCodes continue with AND.
            return QueryCodes<CertBagDTO>(CertBagSelect + " WHERE ISNULL(status, '1') = '1'", "certb_id", "certb_name", null, query, page, rows, out total);
        }

        /// <summary>抽奖活动（编号或名称）</summary>
        public List<LotteryDTO> QueryLottery(string query)
        {
            int total;
            // Returns every match at once: page and rows are null and total is discarded.
            return QueryCodes<LotteryDTO>("SELECT lottery_no AS id, lottery_name AS name, begin_date, end_date FROM t_rm_lottery", "lottery_no", "lottery_name", null, query, null, null, out total);
        }

        private static string ServiceProjectSelect(string branchNo, List<SqlParameter> ps)
        {
            // Adds @branch_no to the caller's list. That same list must reach QueryCodes, because
            // the returned SQL refers to this parameter.
            ps.Add(new SqlParameter("@branch_no", branchNo ?? string.Empty));
            // Items with a null or empty branch_no are shared by all branches; others are only
            // visible to their own branch.
            return "SELECT service_id AS id, service_name AS name FROM t_rm_service_item WHERE (ISNULL(branch_no, '') = '' OR branch_no = @branch_no)";
        }

        /// <summary>按编码查登录分店可用的服务项目</summary>
        public List<BaseCodeDTO> QueryServiceProjectById(string id, string branchNo)
        {
            var ps = new List<SqlParameter>();
            // ps already holds @branch_no; QueryCodes adds @id and @query to it.
            return QueryCodeById<BaseCodeDTO>(ServiceProjectSelect(branchNo, ps), "service_id", "service_name", id, ps);
        }

        /// <summary>登录分店可用的服务项目</summary>
        public List<BaseCodeDTO> QueryServiceProjects(string query, string branchNo, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            return QueryCodes<BaseCodeDTO>(ServiceProjectSelect(branchNo, ps), "service_id", "service_name", null, query, page, rows, out total, ps);
        }

        /// <summary>登录分店可用、在用的服务项目</summary>
        public List<BaseCodeDTO> QueryServiceProjectsNew(string query, string branchNo, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            // The extra AND follows the base WHERE. display_flag '0' marks an item out of use, and
            // null counts as in use.
            return QueryCodes<BaseCodeDTO>(ServiceProjectSelect(branchNo, ps) + " AND ISNULL(display_flag, '1') <> '0'", "service_id", "service_name", null, query, page, rows, out total, ps);
        }

        private const string VisitSubjectSelect = "SELECT subject_no AS id, subject_name AS name FROM t_rm_visit_subject";

        /// <summary>按编码查回访主题</summary>
        public List<VisitSubjectDTO> QueryVisitSubjectById(string id)
        {
            return QueryCodeById<VisitSubjectDTO>(VisitSubjectSelect, "subject_no", "subject_name", id);
        }

        /// <summary>回访主题</summary>
        public List<VisitSubjectDTO> QueryVisitSubjects(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<VisitSubjectDTO>(VisitSubjectSelect, "subject_no", "subject_name", null, query, page, rows, out total);
        }

        private static string DeductTypeSelect(string tradeVersions, List<SqlParameter> ps)
        {
            ps.Add(new SqlParameter("@trade_versions", (tradeVersions ?? string.Empty).Trim()));
            // Versions match exactly, so an empty tradeVersions finds only types stored with ''.
            // Hidden types are excluded from both the list and the by-id lookup.
            return "SELECT deduct_type AS id, deduct_name AS name, trade_versions FROM t_rm_deduct_type WHERE trade_versions = @trade_versions AND ISNULL(display_flag, '1') <> '0'";
        }

        /// <summary>某版本（tradeVersions）在用的提成类型</summary>
        public List<DeductTypeDTO> QueryDeductTypes(string query, string tradeVersions, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            return QueryCodes<DeductTypeDTO>(DeductTypeSelect(tradeVersions, ps), "deduct_type", "deduct_name", null, query, page, rows, out total, ps);
        }

        /// <summary>按编码查某版本在用的提成类型</summary>
        public List<DeductTypeDTO> QueryDeductTypesById(string id, string tradeVersions)
        {
            var ps = new List<SqlParameter>();
            return QueryCodeById<DeductTypeDTO>(DeductTypeSelect(tradeVersions, ps), "deduct_type", "deduct_name", id, ps);
        }

        /// <summary>
        /// Ends with "type_no = ", so callers append a quoted literal such as 'BS'. The constant
        /// already contains WHERE, so QueryCodes continues with AND. Codes hidden with display_flag
        /// '0' are left out of both lists and by-id lookups.
        /// </summary>
        private const string BaseCodeOfType = "SELECT code_id AS id, code_name AS name, type_no, memo FROM t_bd_base_code WHERE ISNULL(display_flag, '1') <> '0' AND type_no = ";

        /// <summary>宝宝阶段（基础代码 BS）</summary>
        public List<BaseCodeDTO> QueryBabySections(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<BaseCodeDTO>(BaseCodeOfType + "'BS'", "code_id", "code_name", null, query, page, rows, out total);
        }

        /// <summary>按编码查宝宝阶段</summary>
        public List<BaseCodeDTO> QueryBabySectionById(string id)
        {
            return QueryCodeById<BaseCodeDTO>(BaseCodeOfType + "'BS'", "code_id", "code_name", id);
        }

        /// <summary>宝宝奶粉段（基础代码 BM）</summary>
        public List<BaseCodeDTO> QueryBabyMilkStages(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<BaseCodeDTO>(BaseCodeOfType + "'BM'", "code_id", "code_name", null, query, page, rows, out total);
        }

        /// <summary>按编码查宝宝奶粉段</summary>
        public List<BaseCodeDTO> QueryBabyMilkStageById(string id)
        {
            return QueryCodeById<BaseCodeDTO>(BaseCodeOfType + "'BM'", "code_id", "code_name", id);
        }

        /// <summary>完成项目（基础代码 CI）</summary>
        public List<BaseCodeDTO> QueryCompleteItems(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<BaseCodeDTO>(BaseCodeOfType + "'CI'", "code_id", "code_name", null, query, page, rows, out total);
        }

        private const string MilkStageSelect = "SELECT stage_no AS id, stage_name AS name, month_begin, month_end FROM t_rm_milk_stage";

        /// <summary>按编码查奶粉阶段</summary>
        public List<BaseMilkStageDTO> QueryMilkStageById(string id)
        {
            return QueryCodeById<BaseMilkStageDTO>(MilkStageSelect, "stage_no", "stage_name", id);
        }

        /// <summary>奶粉阶段</summary>
        public List<BaseMilkStageDTO> QueryMilkStages(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<BaseMilkStageDTO>(MilkStageSelect, "stage_no", "stage_name", null, query, page, rows, out total);
        }

        /// <summary>
        /// group_type is exposed under the alias type.
        /// </summary>
        private const string VipGroupSelect = "SELECT group_no AS id, group_name AS name, group_type AS type FROM t_rm_vip_group";

        /// <summary>会员群组（type 为群组类型，空为不限）</summary>
        public List<BaseVipGroupDTO> QueryVipGroups(string query, int? page, int? rows, out int total, string type)
        {
            // A null or blank type becomes '', which switches the group-type test off.
            var ps = new List<SqlParameter> { new SqlParameter("@group_type", (type ?? string.Empty).Trim()) };
            return QueryCodes<BaseVipGroupDTO>(VipGroupSelect + " WHERE (@group_type = '' OR group_type = @group_type)", "group_no", "group_name", null, query, page, rows, out total, ps);
        }

        /// <summary>按编码查会员群组</summary>
        public List<BaseVipGroupDTO> QueryVipGroupById(string id)
        {
            return QueryCodeById<BaseVipGroupDTO>(VipGroupSelect, "group_no", "group_name", id);
        }

        private const string DiaperSizeSelect = "SELECT size_no AS id, size_name AS name FROM t_rm_diaper_size";

        /// <summary>按编码查纸尿裤码数</summary>
        public List<BaseDiaperSizeDTO> QueryDiaperSizeById(string id)
        {
            return QueryCodeById<BaseDiaperSizeDTO>(DiaperSizeSelect, "size_no", "size_name", id);
        }

        /// <summary>纸尿裤码数</summary>
        public List<BaseDiaperSizeDTO> QueryDiaperSizes(string query, int? page, int? rows, ref int total)
        {
            return QueryCodes<BaseDiaperSizeDTO>(DiaperSizeSelect, "size_no", "size_name", null, query, page, rows, out total);
        }

        /// <summary>礼品</summary>
        public List<GiftGoodsDTO> QueryGiftGoods(string query, int? page, int? rows, out int total)
        {
            return QueryCodes<GiftGoodsDTO>("SELECT goods_no AS id, goods_name AS name, price FROM t_rm_gift_goods", "goods_no", "goods_name", null, query, page, rows, out total);
        }

        /// <summary>按编码查业务类型</summary>
        public List<TransTypeDTO> QueryTransTypeById(string id)
        {
            return QueryCodeById<TransTypeDTO>("SELECT trans_no AS id, trans_name AS name FROM t_bd_trans_type", "trans_no", "trans_name", id);
        }

        #endregion

        #region 会员、小票

        /// <summary>
        /// 手机号是否已绑定会员
        /// </summary>
        public bool IsBindMobile(string phone)
        {
            // True when at least one member row has this mobile. The number is trimmed first, so
            // phone must not be null.
            return GetData("SELECT card_id FROM t_rm_vip_info WHERE mobile = @mobile", new List<SqlParameter> { new SqlParameter("@mobile", phone.Trim()) }).Rows.Count > 0;
        }

        /// <summary>
        /// 销售小票预览：登录分店范围内的一笔销售的商品与付款
        /// </summary>
        public PosPreviewDTO QueryPos(string flowNo, string operId, string branchNo, string tradeType, bool isArea, string areaNo, out string errText)
        {
            // Items and header both come from t_rm_saleflow with the same flow number and the same
            // branch scope.
            var ps = new List<SqlParameter> { new SqlParameter("@flow_no", (flowNo ?? string.Empty).Trim()) };
            // sale_price is derived per line: sale_money 10.00 with sale_qnty 4 gives 2.5, and a
            // zero quantity yields 0 instead of a division error. The LEFT JOIN keeps lines whose
            // item is missing from the item table.
            var items = QueryRows<PosPreviewItemDTO>("SELECT f.item_no, i.item_name, f.sale_qnty, CASE WHEN f.sale_qnty = 0 THEN 0 ELSE f.sale_money / f.sale_qnty END AS sale_price, f.sale_money"
                + " FROM t_rm_saleflow f LEFT JOIN t_bd_item_info i ON i.item_no = f.item_no WHERE f.flow_no = @flow_no" + BranchScopeSql("f.branch_no", branchNo, tradeType, isArea, areaNo, ps)
                + " ORDER BY f.flow_id", ps);
            // A fresh list is built because BranchScopeSql appends its parameters again; reusing
            // the old list would give the second command duplicate names and objects already added
            // to the first.
            ps = new List<SqlParameter> { new SqlParameter("@flow_no", (flowNo ?? string.Empty).Trim()) };
            // Every sale line repeats the header fields, and ordering by flow_id makes heads[0]
            // the first line.
            var heads = QueryRows<PosPreviewDTO>("SELECT f.flow_no, f.branch_no, f.pos_id, f.oper_id, f.oper_date, f.card_id AS card_no FROM t_rm_saleflow f WHERE f.flow_no = @flow_no"
                + BranchScopeSql("f.branch_no", branchNo, tradeType, isArea, areaNo, ps) + " ORDER BY f.flow_id", ps);
            // Both queries share the same filter, so no header also means no items; the flow may
            // exist but lie outside the login scope.
            if (heads.Count == 0)
            {
                errText = string.Format("小票【{0}】不存在！", flowNo);
                return null;
            }
            PosPreviewDTO dto = heads[0];
            dto.items = items;
            // Payments are read by the header's own flow number and branch, so they belong to the
            // sale that passed the scope check. The LEFT JOIN keeps payments whose pay_way is
            // unknown, with a null name.
            dto.pays = QueryRows<PosPreviewPayDTO>("SELECT p.pay_way, b.pay_name, p.pay_amount FROM t_rm_payflow p LEFT JOIN t_bd_payment_info b ON b.pay_way = p.pay_way"
                + " WHERE p.flow_no = @flow_no AND p.branch_no = @branch_no ORDER BY p.com_no",
                new List<SqlParameter> { new SqlParameter("@flow_no", dto.flow_no), new SqlParameter("@branch_no", dto.branch_no) });
            // Totals are computed in code, with null amounts counted as 0.
            dto.sale_amt = items.Sum(i => i.sale_money ?? 0);
            dto.pay_amt = dto.pays.Sum(p => p.pay_amount ?? 0);
            errText = string.Empty;
            return dto;
        }

        /// <summary>
        /// 计次消费小票预览：登录分店范围内的一张计次消费单
        /// </summary>
        public JiCiPOSPreviewDTO QueryJiCiPos(string flowNo, string operId, string branchNo, string tradeType, bool isArea, string areaNo, out string errText)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@sheet_no", (flowNo ?? string.Empty).Trim()) };
            // consume_count is read under the alias remain_count and later becomes the item
            // quantity; card_no comes from cust_no.
            var rows = QueryRows<JiCiPOSRechargePreviewDTO>("SELECT f.sheet_no, f.server_no, s.server_name, f.branch_no, f.cust_no AS card_no, f.oper_date, f.consume_count AS remain_count"
                + " FROM t_rm_vip_stored_saleflow f LEFT JOIN t_rm_vip_storedinfo s ON s.server_no = f.server_no WHERE f.sheet_no = @sheet_no"
                + BranchScopeSql("f.branch_no", branchNo, tradeType, isArea, areaNo, ps) + " ORDER BY f.flow_id", ps);
            if (rows.Count == 0)
            {
                errText = string.Format("计次消费单【{0}】不存在！", flowNo);
                return null;
            }
            errText = string.Empty;
            // Header fields come from the first row by flow_id. Each row becomes one item, with
            // server_no and server_name as its code and name.
            return new JiCiPOSPreviewDTO
            {
                flow_no = rows[0].sheet_no, branch_no = rows[0].branch_no, card_no = rows[0].card_no, oper_date = rows[0].oper_date,
                items = rows.Select(r => new PosPreviewItemDTO { item_no = r.server_no, item_name = r.server_name, sale_qnty = r.remain_count }).ToList()
            };
        }

        /// <summary>
        /// 计次充值小票预览：登录分店范围内一张充值单的一个项目
        /// </summary>
        public JiCiPOSRechargePreviewDTO QueryJiCiRechargePos(string saleNo, string serverNo, string operId, string branchNo, string tradeType, bool isArea, string areaNo, out string errText)
        {
            // Both sheet and server number must match, so a recharge sheet with several services
            // is previewed one service at a time.
            var ps = new List<SqlParameter> { new SqlParameter("@sheet_no", (saleNo ?? string.Empty).Trim()), new SqlParameter("@server_no", (serverNo ?? string.Empty).Trim()) };
            var rows = QueryRows<JiCiPOSRechargePreviewDTO>("SELECT f.sheet_no, f.server_no, s.server_name, f.branch_no, f.card_id AS card_no, f.oper_date, f.valid_date, f.remain_count, f.remain_amt"
                + " FROM t_rm_vip_stored f LEFT JOIN t_rm_vip_storedinfo s ON s.server_no = f.server_no WHERE f.sheet_no = @sheet_no AND f.server_no = @server_no"
                + BranchScopeSql("f.branch_no", branchNo, tradeType, isArea, areaNo, ps), ps);
            // With no match, errText carries the not-found text and FirstOrDefault returns null;
            // otherwise errText is empty and the first row is returned.
            errText = rows.Count == 0 ? string.Format("充值单【{0}】不存在！", saleNo) : string.Empty;
            return rows.FirstOrDefault();
        }

        #endregion
    }
}
