-- Tables of the POS services (004 PosService.asmx, issue 7): tills and their MAC binding, till settings, function and
-- PLU keys, cashiers' day-end records, and the columns of shared tables that the POS business layer uses.

-- Tills: registration in a branch, bound MAC, host, and the till's running flow number.
CREATE TABLE t_sys_pos_status (
    pos_id varchar(20) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NOT NULL,
    pos_mac varchar(100) NULL,
    host_ip varchar(50) NULL,
    host_name nvarchar(100) NULL,
    flow_no int NULL,
    oper_date datetime NULL
)
GO
-- A till's uploaded settings (the eShop4POS.ini content).
CREATE TABLE t_sys_pos_setting (
    branch_no varchar(20) NOT NULL,
    pos_id varchar(20) NOT NULL,
    settings varbinary(max) NULL,
    oper_date datetime NULL,
    PRIMARY KEY (branch_no, pos_id)
)
GO
-- Function keys of the till; branch_no '' holds the common layout.
CREATE TABLE t_rm_function (
    func_id varchar(20) NOT NULL,
    func_name nvarchar(50) NULL,
    func_udname nvarchar(50) NULL,
    pos_key varchar(50) NULL,
    flag char(1) NULL,
    type varchar(10) NULL,
    memo nvarchar(100) NULL,
    branch_no varchar(20) NOT NULL,
    is_show char(1) NULL
)
GO
-- PLU keys of the till; branch_no '' holds the common layout.
CREATE TABLE t_sys_plukey (
    item_no varchar(30) NOT NULL,
    item_name nvarchar(100) NULL,
    plu_key varchar(50) NULL,
    memo nvarchar(100) NULL,
    branch_no varchar(20) NOT NULL
)
GO
-- Cashiers' day-end records.
CREATE TABLE t_rm_account_record (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    cashier_id varchar(20) NULL,
    pos_id varchar(20) NULL,
    start_time datetime NULL,
    end_time datetime NULL,
    sum_amt decimal(18, 2) NULL,
    oper_date datetime NULL
)
GO
-- Mother-and-baby members' extra data.
CREATE TABLE t_rm_vip_info_spec_mombaby (
    card_id varchar(30) NOT NULL PRIMARY KEY,
    baby_name nvarchar(50) NULL,
    baby_sex char(1) NULL,
    baby_birthday datetime NULL,
    due_date datetime NULL,
    memo nvarchar(200) NULL
)
GO
-- Deposits collected at the till (state DJ collected, HS returned).
CREATE TABLE t_rm_salespe_info (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    cust_name nvarchar(50) NULL,
    mobile varchar(30) NULL,
    deposit_amt decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    memo nvarchar(200) NULL,
    state varchar(10) NULL,
    pay_no varchar(30) NULL,
    pay_amount decimal(18, 2) NULL,
    back_oper varchar(20) NULL,
    back_date datetime NULL,
    oper_date datetime NULL
)
GO
-- Promotion plans by item and branch.
CREATE TABLE t_pm_promotion_plan (
    plan_no varchar(30) NOT NULL,
    plan_name nvarchar(100) NULL,
    item_no varchar(30) NULL,
    branch_no varchar(20) NULL,
    begin_date datetime NULL,
    end_date datetime NULL
)
GO
-- Counted-service plans of a service (branch_no '' for all branches).
CREATE TABLE t_rm_vip_jici_plan (
    plan_no varchar(30) NOT NULL PRIMARY KEY,
    server_no varchar(30) NULL,
    service_id varchar(30) NULL,
    plan_name nvarchar(100) NULL,
    plan_count decimal(18, 2) NULL,
    plan_price decimal(18, 2) NULL,
    branch_no varchar(20) NULL
)
GO
-- Clinic work orders.
CREATE TABLE t_rm_worder_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    card_id varchar(30) NULL,
    oper_id varchar(20) NULL,
    memo nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_worder_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    memo nvarchar(200) NULL
)
GO
-- Coupons given with a new card of a member type.
CREATE TABLE t_rm_vip_type_coupon (
    type_id varchar(20) NOT NULL,
    coupon_no varchar(30) NOT NULL,
    coupon_name nvarchar(100) NULL,
    coupon_amt decimal(18, 2) NULL,
    valid_date datetime NULL
)
GO
-- Recharge rules and their special prices.
CREATE TABLE t_rm_vip_spec_set (
    plan_no varchar(30) NOT NULL PRIMARY KEY,
    plan_name nvarchar(100) NULL,
    branch_no varchar(20) NULL,
    save_amt decimal(18, 2) NULL,
    give_amt decimal(18, 2) NULL,
    begin_date datetime NULL,
    end_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_spec_set_item (
    plan_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    spec_price decimal(18, 4) NULL
)
GO
-- Technicians' bookable times.
CREATE TABLE t_rm_technician_worktime (
    technician_no varchar(20) NOT NULL,
    branch_no varchar(20) NOT NULL,
    work_date datetime NOT NULL,
    work_time varchar(5) NOT NULL
)
GO
ALTER TABLE t_bd_branch_info ADD
    pos_upgrade char(1) NULL,
    app_interval int NULL,
    chain_mode char(1) NULL,
    shop_id varchar(50) NULL
GO
ALTER TABLE t_rm_saleflow ADD
    pos_id varchar(20) NULL,
    upload_flag char(1) NULL
GO
ALTER TABLE t_rm_payflow ADD
    pay_amount decimal(18, 4) NULL,
    sale_man varchar(20) NULL,
    memo nvarchar(200) NULL
GO
ALTER TABLE t_rm_vip_info ADD
    father_card varchar(30) NULL,
    oper_id varchar(20) NULL,
    wx_id varchar(64) NULL,
    ali_id varchar(64) NULL
GO
ALTER TABLE t_rm_vip_type ADD
    point_rate decimal(18, 4) NULL,
    new_give_score decimal(18, 2) NULL,
    month_limit decimal(18, 2) NULL
GO
ALTER TABLE t_rm_vip_stored ADD
    remain_count decimal(18, 2) NULL,
    remain_amt decimal(18, 2) NULL,
    service_id varchar(30) NULL,
    lastshowmsg_date datetime NULL,
    flow_no varchar(30) NULL
GO
ALTER TABLE t_rm_vip_savelist ADD
    branch_no varchar(20) NULL,
    oper_id varchar(20) NULL,
    sale_id varchar(20) NULL
GO
ALTER TABLE t_im_branch_stock ADD sale_price decimal(18, 4) NULL
GO
ALTER TABLE t_sys_operator ADD wx_openid varchar(64) NULL
GO
