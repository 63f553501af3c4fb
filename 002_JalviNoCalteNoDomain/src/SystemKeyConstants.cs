namespace JalviNo.CalteNo.Domain
{
    /// <summary>
    /// 系统参数（t_sys_system.sys_var_id）的键
    /// </summary>
    public static class SystemKeyConstants
    {
        /// <summary>日期格式</summary>
        public const string DateMask = "DateMask";
        /// <summary>价格格式</summary>
        public const string PriceMask = "PriceMask";
        /// <summary>禁止导出</summary>
        public const string DisabledExport = "DisabledExport";
        /// <summary>启用年份季节</summary>
        public const string FeatureYearSeason = "FeatureYearSeason";
        /// <summary>允许查看其它分店库存</summary>
        public const string Look_Other_Stock = "Look_Other_Stock";
        /// <summary>单据批次默认为最初的有效批次号</summary>
        public const string SheetFirstValibaleBatch = "SheetFirstValibaleBatch";
        /// <summary>增值功能24</summary>
        public static readonly SystemKey Vfunc24 = new SystemKey("24");
        /// <summary>预售数量列</summary>
        public const string col_presell_qty = "col_presell_qty";
        /// <summary>立即付款</summary>
        public const string pay_atonce = "pay_atonce";
        /// <summary>POS打印营业员</summary>
        public const string pos_print_worker = "pos_print_worker";
        /// <summary>会员变更关联</summary>
        public const string vip_change_ref = "vip_change_ref";
        /// <summary>会员按区域管理</summary>
        public const string vip_manage_by_area = "vip_manage_by_area";
        /// <summary>外卖低于售价提示</summary>
        public const string wm_lowsale_tip = "wm_lowsale_tip";
        /// <summary>批发退货须按订单</summary>
        public const string ws_back_by_order = "ws_back_by_order";
        /// <summary>批发销售须按订单</summary>
        public const string ws_by_order = "ws_by_order";
        /// <summary>批发订单有效天数</summary>
        public const string ws_order_validity = "ws_order_validity";
        /// <summary>批发超出信用额度提示</summary>
        public const string ws_promit_lesscredit = "ws_promit_lesscredit";
    }
}
