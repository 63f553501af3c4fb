/*
 * Serves the tools client with lookups of base data, operators, members and items, plus item
 * creation and editing and member top-ups. Most lookups bind an optional filter as an empty string
 * when null and test it in SQL with (@x = '' OR col = @x), so an empty filter returns every row.
 * The recharge methods supply defaults, such as an empty member type, a looked-up card type or a
 * generated receipt number, and pass on to the class's recharge routines. AutoItemNo can generate
 * item numbers from the highest existing number under a prefix, and InsertItem also records the
 * item's own code as a barcode.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 工具客户端（Web API的Tools）：基础资料查询、商品资料维护、会员充值
    /// </summary>
    public partial class PosServiceBll
    {
        #region 基础资料

        /// <summary>系统参数</summary>
        public DataTable GetSystemData()
        {
            return Query("SELECT sys_var_id, sys_var_name, sys_var_value FROM t_sys_system ORDER BY sys_var_id");
        }

        /// <summary>商品类别</summary>
        public DataTable GetItemCls()
        {
            return Query("SELECT item_clsno, item_clsname, cls_parent FROM t_bd_item_cls ORDER BY item_clsno");
        }

        /// <summary>商品品牌</summary>
        public DataTable GetItemBrand()
        {
            return Query("SELECT item_brand, item_brandname FROM t_bd_item_brand ORDER BY item_brand");
        }

        /// <summary>一个商品类别</summary>
        public DataTable GetItemClsByID(string itemCls)
        {
            return Query("SELECT item_clsno, item_clsname, cls_parent FROM t_bd_item_cls WHERE item_clsno = @cls", P("@cls", itemCls));
        }

        /// <summary>一个商品品牌</summary>
        public DataTable GetItemBrandByID(string itemBrand)
        {
            return Query("SELECT item_brand, item_brandname FROM t_bd_item_brand WHERE item_brand = @brand", P("@brand", itemBrand));
        }

        /// <summary>一个供应商</summary>
        public DataTable GetSupCustInfoByID(string supcustNo)
        {
            // Returns every column of the supplier row, or an empty table when the number is
            // unknown.
            return Query("SELECT * FROM t_bd_supcust_info WHERE supcust_no = @sup", P("@sup", supcustNo));
        }

        /// <summary>供应商的经营方式</summary>
        public string GetSupSaleWay(string supcustNo)
        {
            return Str(Scalar("SELECT sale_way FROM t_bd_supcust_info WHERE supcust_no = @sup", P("@sup", supcustNo)));
        }

        /// <summary>付款方式（strWhere为付款方式编号，空为全部）</summary>
        public DataTable GetPaymentInfo(string strWhere)
        {
            // Null becomes an empty string, which the SQL reads as no filter; a whitespace-only
            // value is not trimmed and is compared as given.
            return Query("SELECT * FROM t_bd_payment_info WHERE (@pay = '' OR pay_way = @pay) ORDER BY pay_way", P("@pay", strWhere ?? ""));
        }

        /// <summary>基础代码（季节、材质、里料）</summary>
        private DataTable BaseCodes(string typeNo, string codeId)
        {
            // typeNo picks which code set is read; codeId narrows it to one code, and null or
            // empty returns the whole set.
            return Query("SELECT code_id, code_name FROM t_bd_base_code WHERE type_no = @type AND (@code = '' OR code_id = @code) ORDER BY code_id",
                P("@type", typeNo), P("@code", codeId ?? ""));
        }

        /// <summary>商品季节</summary>
        public DataTable GetItemSeason(string seasonNo)
        {
            return BaseCodes("JJ", seasonNo);
        }

        /// <summary>商品材质</summary>
        public DataTable GetItemMater(string materNo)
        {
            return BaseCodes("CZ", materNo);
        }

        /// <summary>商品里料</summary>
        public DataTable Getlining()
        {
            // Passes an empty code, so the whole lining set always comes back.
            return BaseCodes("LL", "");
        }

        /// <summary>颜色组</summary>
        public DataTable GetColorGroup()
        {
            return Query("SELECT group_no, group_name FROM t_bd_color_group ORDER BY group_no");
        }

        /// <summary>颜色组的颜色（colorNo为空时全部）</summary>
        public DataTable GetColorGroupDetail(string colorGroup, string colorNo)
        {
            // The group is required; only the color filter is optional.
            return Query("SELECT group_no, color_no, color_name FROM t_bd_color_group_detail WHERE group_no = @group AND (@color = '' OR color_no = @color) ORDER BY color_no",
                P("@group", colorGroup), P("@color", colorNo ?? ""));
        }

        /// <summary>尺码组</summary>
        public DataTable GetSizeGroup()
        {
            return Query("SELECT group_no, group_name FROM t_bd_size_group ORDER BY group_no");
        }

        /// <summary>尺码组的尺码（sizeNo为空时全部）</summary>
        public DataTable GetSizeGroupDetail(string sizeGroup, string sizeNo)
        {
            return Query("SELECT group_no, size_no, size_name FROM t_bd_size_group_detail WHERE group_no = @group AND (@size = '' OR size_no = @size) ORDER BY size_no",
                P("@group", sizeGroup), P("@size", sizeNo ?? ""));
        }

        /// <summary>柜组（按状态、类型）</summary>
        public DataTable GetNormalCounterByStatus(string strStatus, string strType)
        {
            // The two filters are independent; leaving either one empty or null drops that
            // condition.
            return Query("SELECT counter_no, counter_name, counter_type, status FROM t_bd_counter WHERE (@status = '' OR status = @status) AND (@type = '' OR counter_type = @type) ORDER BY counter_no",
                P("@status", strStatus ?? ""), P("@type", strType ?? ""));
        }

        #endregion

        #region 操作员

        /// <summary>收银员（branchNo为空时不限门店）</summary>
        public DataTable GetCashierInfo(string operId, string branchNo)
        {
            // operId is always matched; with an empty branch the operator is found in any branch.
            return Query("SELECT oper_id, oper_name, branch_no, oper_status FROM t_sys_operator WHERE oper_id = @oper AND (@branch = '' OR branch_no = @branch)",
                P("@oper", operId), P("@branch", branchNo ?? ""));
        }

        /// <summary>操作员可管理的门店</summary>
        public DataTable GetBranchByOperId(string operId)
        {
            // Because of the inner join, only branches present in t_bd_branch_info appear.
            return Query("SELECT b.branch_no, b.branch_name FROM t_sys_oper_branch o JOIN t_bd_branch_info b ON b.branch_no = o.branch_no WHERE o.oper_id = @oper ORDER BY b.branch_no",
                P("@oper", operId));
        }

        /// <summary>操作员的菜单权限</summary>
        public DataTable GetGrantByOperId(string operId)
        {
            return Query("SELECT * FROM t_sys_oper_grant WHERE oper_id = @oper ORDER BY menu_id", P("@oper", operId));
        }

        /// <summary>操作员是否按区域管理门店（有可管理的门店）</summary>
        public bool IsAreaRoleByOperId(string operId)
        {
            // True as soon as the operator has one row in t_sys_oper_branch, the same table
            // GetBranchByOperId reads.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_sys_oper_branch WHERE oper_id = @oper", P("@oper", operId))) > 0;
        }

        #endregion

        #region 会员

        /// <summary>会员类型</summary>
        public DataTable GetVipType()
        {
            return Query("SELECT type_id, type_name, sale_way, price_type, saving_flag, discount, acc_flag FROM t_rm_vip_type ORDER BY type_id");
        }

        /// <summary>某类型的会员：卡号在minId到maxId之间（空为不限），keyWord匹配卡面号、姓名或手机号</summary>
        public DataTable GetVipInfoByType(string cardType, string maxId, string minId, string keyWord)
        {
            // Each empty filter is dropped; card bounds are inclusive, and the keyword matches as
            // a substring of card number, name or mobile. maxId comes before minId in the
            // parameter list.
            return Query("SELECT * FROM t_rm_vip_info WHERE (@type = '' OR card_type = @type) AND (@min = '' OR card_id >= @min) AND (@max = '' OR card_id <= @max) " +
                         "AND (@key = '' OR card_no LIKE '%' + @key + '%' OR vip_name LIKE '%' + @key + '%' OR mobile LIKE '%' + @key + '%') ORDER BY card_id",
                P("@type", cardType ?? ""), P("@min", minId ?? ""), P("@max", maxId ?? ""), P("@key", keyWord ?? ""));
        }

        /// <summary>按卡号取会员</summary>
        public DataTable GetVipInfoByCardID(string cardId)
        {
            return Query("SELECT * FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId));
        }

        /// <summary>按卡面号取会员（工具客户端）</summary>
        public DataTable GetVipInfoByCardNoByTools(string cardNo)
        {
            return Query("SELECT * FROM t_rm_vip_info WHERE card_no = @no", P("@no", cardNo));
        }

        /// <summary>清除会员的传输标志（不记门店）</summary>
        public bool UpdateComFlag(string cardId)
        {
            // Passes an empty branch to the two-argument overload.
            return UpdateComFlag(cardId, string.Empty);
        }

        /// <summary>会员类型按累计积分适用的折扣：累计积分（vipAccDctType为1时取当前积分）达到的最高一档</summary>
        public DataTable GetVipTypeDiscountByCardNo(string cardType, string nowAccNum, string accNum, string vipAccDctType)
        {
            // vipAccDctType "1" selects the current points; any other value selects the
            // accumulated points.
            decimal acc = SIConverter.TryDec(vipAccDctType == "1" ? nowAccNum : accNum);
            // Picks the highest tier not above the points: with tiers at 0, 500 and 1000 and 800
            // points, the 500 tier is returned; points below every tier give an empty table.
            return Query("SELECT TOP 1 vip_type, acc_num, acc_disc FROM t_rm_vip_discount WHERE vip_type = @type AND acc_num <= @acc ORDER BY acc_num DESC",
                P("@type", cardType), P("@acc", acc));
        }

        /// <summary>会员类型的特价商品</summary>
        public DataTable GetLeaguerTypeItemList(string typeNo)
        {
            return Query("SELECT plan_no, item_no, spec_price FROM t_rm_vip_spec_set_item WHERE plan_no = @type ORDER BY item_no", P("@type", typeNo));
        }

        /// <summary>充值金额按规则赠送的金额（没有适用规则为0）</summary>
        public decimal GetSendAmt(decimal storeMoney, string branchNo, string cardId, string cardType)
        {
            // An empty cardType is filled from the member's record before the rule lookup.
            string type = string.IsNullOrEmpty(cardType) ? Str(Scalar("SELECT card_type FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId))) : cardType;
            return GetRechargeSentAmt(storeMoney, branchNo, type);
        }

        /// <summary>充值赠送积分（不分会员类型）</summary>
        public decimal GetRechargeSentAcc(decimal RechareAmt, decimal SendAcc, string branchNo)
        {
            // Delegates to the four-argument overload with an empty member type.
            return GetRechargeSentAcc(RechareAmt, SendAcc, branchNo, string.Empty);
        }

        /// <summary>充值赠送次数（不分会员类型）</summary>
        public decimal GetRechargeSendCnt(decimal RechareAmt, decimal SendAcc, string branchNo)
        {
            // Same delegation with an empty member type, for gift counts.
            return GetRechargeSendCnt(RechareAmt, SendAcc, branchNo, string.Empty);
        }

        /// <summary>充值适用规则的充值方式save_way（没有规则为0）</summary>
        public decimal GetRechargeSentAccType(decimal RechareAmt, decimal SendAcc, string branchNo)
        {
            // The rule lookup gets a gift amount of 0; when no rule matches, 0 is returned.
            t_rm_vip_saveset s = GetRechargeSet(RechareAmt, 0, branchNo, string.Empty, null);
            return s == null ? 0m : SIConverter.TryDec(s.save_way);
        }

        /// <summary>
        /// 工具客户端充值：现金充值saveMoney（实收realAmt）并赠送金额、积分与次数；funcNo为充值单号，maxId为这次储值流水号
        /// </summary>
        public bool SaveMoney(t_rm_vip_info vip, decimal saveMoney, decimal realAmt, string payType, decimal sendAcc, string branchNo, string operId,
            out string maxId, out string funcNo, decimal sendCnt, decimal sendAmt)
        {
            // The receipt number is CZ, then the branch number, then the local time to the
            // millisecond; e.g. branch 0001 gives CZ0001 followed by 17 digits.
            funcNo = "CZ" + branchNo + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // Empty strings fill the unused options; the gift count and amount are passed on as
            // text.
            bool ok = SavCardAddAmtByRMB(branchNo, operId, string.Empty, funcNo, vip.card_id, vip.card_no, saveMoney, sendAcc, string.Empty, realAmt, payType,
                string.Empty, sendCnt.ToString(), sendAmt.ToString(), string.Empty);
            // Read after the recharge call as the highest flow_id for the card; it is filled
            // whether or not ok is true.
            maxId = Str(Scalar("SELECT MAX(flow_id) FROM t_rm_vip_savelist WHERE card_id = @card", P("@card", vip.card_id)));
            return ok;
        }

        #endregion

        #region 商品资料

        /// <summary>商品编号是否已有</summary>
        public bool ExistItemNo(string itemNo)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_item_info WHERE item_no = @item", P("@item", itemNo))) > 0;
        }

        /// <summary>商品名称是否已有</summary>
        public bool ExistItemName(string itemName)
        {
            // Exact name match; one existing row is enough.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_item_info WHERE item_name = @name", P("@name", itemName))) > 0;
        }

        /// <summary>条码是否已有</summary>
        public bool ExistBarCode(string barCode)
        {
            // Checks the barcode table, the same one InsertItem writes item_subno into.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_item_barcode WHERE item_barcode = @code", P("@code", barCode))) > 0;
        }

        /// <summary>新增商品，自编码item_subno记为商品条码</summary>
        public bool InsertItem(t_bd_item_info item)
        {
            // The parameters come from ItemParams, which UpdateItem shares, so both statements
            // bind the same eleven values by name.
            int n = Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, main_supcust, sale_price, unit_no, item_size, measure_flag, sale_flag, combine_sta) " +
                         "VALUES (@item_no, @item_name, @item_clsno, @item_brand, @main_supcust, @sale_price, @unit_no, @item_size, @measure_flag, @sale_flag, @combine_sta)", ItemParams(item));
            // The barcode row is written only after the item row went in, and only when item_subno
            // is non-empty.
            if (n > 0 && !string.IsNullOrEmpty(item.item_subno))
            {
                Exec("INSERT INTO t_bd_item_barcode (item_barcode, item_no, modify_date) VALUES (@code, @item, GETDATE())", P("@code", item.item_subno), P("@item", item.item_no));
            }
            // The result reflects the item insert only, not the barcode insert.
            return n > 0;
        }

        /// <summary>修改商品</summary>
        public bool UpdateItem(t_bd_item_info item)
        {
            // item_no is the key and is not changed; false when no item has that number.
            return Exec("UPDATE t_bd_item_info SET item_name = @item_name, item_clsno = @item_clsno, item_brand = @item_brand, main_supcust = @main_supcust, sale_price = @sale_price, " +
                        "unit_no = @unit_no, item_size = @item_size, measure_flag = @measure_flag, sale_flag = @sale_flag, combine_sta = @combine_sta WHERE item_no = @item_no", ItemParams(item)) > 0;
        }

        private static System.Data.SqlClient.SqlParameter[] ItemParams(t_bd_item_info item)
        {
            // Values are bound by parameter name, so the order of the array does not matter.
            return new[]
            {
                P("@item_no", item.item_no), P("@item_name", item.item_name), P("@item_clsno", item.item_clsno), P("@item_brand", item.item_brand),
                P("@main_supcust", item.main_supcust), P("@sale_price", item.sale_price), P("@unit_no", item.unit_no), P("@item_size", item.item_size),
                P("@measure_flag", item.measure_flag), P("@sale_flag", item.sale_flag), P("@combine_sta", item.combine_sta)
            };
        }

        /// <summary>自动商品编号（类别或供应商为前缀加流水）</summary>
        public string AutoItemNo(string supSet, string clsNo, string autoFlg)
        {
            // Passes an empty supplier number, so supSet "1" here yields an empty prefix.
            return AutoItemNo(supSet, clsNo, autoFlg, string.Empty, string.Empty);
        }

        /// <summary>
        /// 自动商品编号：autoFlg为1时按前缀（supSet为1时供应商编号supNo，否则类别clsNo）取已有最大编号的后四位加一，否则为空
        /// </summary>
        public string AutoItemNo(string supSet, string clsNo, string autoFlg, string supNo, string newAutoFunc)
        {
            // Any autoFlg other than "1" turns numbering off.
            if (autoFlg != "1")
            {
                return string.Empty;
            }
            // A null prefix becomes empty, and the numbers are then plain four-digit values.
            string prefix = (supSet == "1" ? supNo : clsNo) ?? string.Empty;
            // Only numbers exactly four characters longer than the prefix count, so longer or
            // shorter codes under the same prefix do not affect the sequence.
            object max = Scalar("SELECT MAX(item_no) FROM t_bd_item_info WHERE item_no LIKE @prefix + '%' AND LEN(item_no) = @len", P("@prefix", prefix), P("@len", prefix.Length + 4));
            // The four digits after the prefix are incremented, and no match starts at 1; e.g.
            // prefix 01 with max 010037 gives 38.
            int next = max == null || max == DBNull.Value ? 1 : SIConverter.TryInt(max.ToString().Substring(prefix.Length)) + 1;
            // The 0000 format pads to four digits, so 38 is returned as 010038 and 7 as 0007 after
            // the prefix.
            return prefix + next.ToString("0000");
        }

        #endregion
    }
}
