-- PosService member pieces (PosService_MemberCard, PosService.Recharge, PosService.SaleReturns.cs): recharge rules, default
-- card setup, SMS verification codes, recharge debts, member health data and class discounts, gift goods sent,
-- bank coupons, deposit pick-ups, customer orders, serial numbers, limited promotions.
-- Recharge rules: a recharge of at least save_amt gets send_amt, send_acc points, send_cnt counts, coupons or a coupon bag.
CREATE TABLE t_rm_vip_saveset (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    vip_type varchar(20) NULL,
    save_amt decimal(18, 2) NULL,
    send_amt decimal(18, 2) NULL,
    send_acc decimal(18, 2) NULL,
    send_cnt decimal(18, 2) NULL,
    cert_code varchar(30) NULL,
    cert_qty int NULL,
    certbag_id varchar(30) NULL,
    certbag_qty int NULL,
    save_way varchar(10) NULL,
    begin_date datetime NULL,
    end_date datetime NULL,
    memo nvarchar(200) NULL
)
GO
-- Goods a rule's stored value may pay for: check_flag 1 item, 2 class, 3 brand.
CREATE TABLE t_rm_vip_saveset_spec (
    flow_id int NOT NULL,
    check_flag char(1) NOT NULL,
    check_item_no varchar(30) NOT NULL,
    pay_rate decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_vip_setup (
    branch_no varchar(20) NULL,
    card_type varchar(20) NULL,
    send_way varchar(10) NULL,
    oper_id varchar(20) NULL,
    setup_id varchar(50) NULL,
    setup_name nvarchar(100) NULL,
    setup_value nvarchar(500) NULL,
    modify_date datetime NULL,
    card_id varchar(30) NULL,
    sale_id varchar(20) NULL,
    vip_sex char(1) NULL,
    pass varchar(50) NULL,
    vip_start_date datetime NULL,
    vip_end_date datetime NULL,
    sav_start_date datetime NULL,
    sav_end_date datetime NULL,
    vip_creditamt decimal(18, 2) NULL
)
GO
-- The last verification code sent to a mobile number.
CREATE TABLE t_sys_msg_code (
    mobile varchar(30) NOT NULL PRIMARY KEY,
    code varchar(10) NULL,
    send_date datetime NULL
)
GO
-- Recharges not yet paid in full, and the sheets that settle them.
CREATE TABLE t_vip_recpay_debt (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    branch_no varchar(20) NULL,
    debt_amt decimal(18, 2) NULL,
    paid_amt decimal(18, 2) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_vip_recpay_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    card_id varchar(30) NULL,
    pay_amt decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    memo nvarchar(200) NULL
)
GO
CREATE TABLE t_vip_recpay_detail (
    sheet_no varchar(30) NOT NULL,
    voucher_no varchar(30) NOT NULL,
    sheet_amt decimal(18, 2) NULL,
    pay_amt decimal(18, 2) NULL
)
GO
CREATE TABLE t_rm_vip_health_info (
    card_id varchar(30) NOT NULL,
    check_date datetime NULL,
    height decimal(18, 2) NULL,
    weight decimal(18, 2) NULL,
    blood_pressure varchar(20) NULL,
    memo nvarchar(200) NULL,
    entity_type nvarchar(200) NULL,
    dishn_age nvarchar(200) NULL,
    intro_name nvarchar(200) NULL,
    intro_id nvarchar(200) NULL,
    intro_phone nvarchar(200) NULL,
    hbalc nvarchar(200) NULL,
    lately_case nvarchar(200) NULL,
    hypertension nvarchar(200) NULL,
    hyperlipidemia nvarchar(200) NULL,
    hepatopathy nvarchar(200) NULL,
    glycuresis nvarchar(200) NULL,
    now_pharmacy nvarchar(200) NULL,
    doctor_guide nvarchar(200) NULL,
    diet nvarchar(200) NULL,
    sport nvarchar(200) NULL,
    metabolism nvarchar(200) NULL,
    eye_disease nvarchar(200) NULL,
    vessel_disease nvarchar(200) NULL,
    nerve_disease nvarchar(200) NULL,
    immune nvarchar(200) NULL,
    synthesis nvarchar(200) NULL,
    jl nvarchar(200) NULL,
    by_product nvarchar(200) NULL,
    physical_truth nvarchar(200) NULL,
    other_case nvarchar(200) NULL,
    condition_describe nvarchar(200) NULL,
    is_returnvisit nvarchar(200) NULL
)
GO
CREATE TABLE t_rm_vip_cls_discount (
    vip_type varchar(20) NOT NULL,
    item_clsno varchar(20) NOT NULL,
    discount decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_vip_gift_send (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    item_no varchar(30) NULL,
    start_date datetime NULL,
    end_date datetime NULL,
    gift_qty decimal(18, 4) NULL,
    oper_id varchar(20) NULL,
    branch_no varchar(20) NULL,
    flow_no varchar(30) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_bank_cert_flow (
    cert_no varchar(50) NOT NULL,
    flow_no varchar(30) NULL,
    branch_no varchar(20) NULL,
    cert_amt decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Goods members take out of their deposits (t_rm_tend_vip_info).
CREATE TABLE t_rm_tend_vip_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    card_no varchar(30) NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    branch_no varchar(20) NULL,
    oper_id varchar(20) NULL,
    sale_man varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Customer orders: order_status 0 open, 1 picked up, 2 cancelled.
CREATE TABLE t_rm_cus_order (
    flow_no varchar(30) NOT NULL,
    branch_no varchar(20) NULL,
    card_id varchar(30) NULL,
    cust_name nvarchar(50) NULL,
    cust_tel varchar(30) NULL,
    item_no varchar(30) NOT NULL,
    order_qty decimal(18, 4) NULL,
    order_amt decimal(18, 2) NULL,
    paid_amt decimal(18, 2) NULL,
    out_date datetime NULL,
    order_status char(1) NULL,
    ret_flow_no varchar(30) NULL,
    oper_id varchar(20) NULL,
    sale_man varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Serial numbers held for items, with the sale that sold them.
CREATE TABLE t_rm_item_sn (
    item_no varchar(30) NOT NULL,
    item_sn varchar(50) NOT NULL,
    flow_no varchar(30) NULL
)
GO
CREATE TABLE t_pm_promotion_limit (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    plan_no varchar(30) NULL,
    item_no varchar(30) NULL,
    limit_qty decimal(18, 4) NULL,
    sold_qty decimal(18, 4) NULL
)
GO
