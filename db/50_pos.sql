-- Tables of the POS services (004 PosService.asmx): tills and their MAC binding, till settings, function and
-- PLU keys, cashiers' day-end records, and the columns of shared tables that the POS business layer uses.

-- Tills: registration in a branch, bound MAC, host, and the till's running flow number.
CREATE TABLE t_sys_pos_status (
    pos_id varchar(20) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NOT NULL,
    pos_mac varchar(100) NULL,
    host_ip varchar(50) NULL,
    host_name nvarchar(100) NULL,
    flow_no int NULL,
    oper_date datetime NULL,
    oper_id varchar(20) NULL,
    client_version varchar(30) NULL,
    gray_status varchar(10) NULL,
    hdd_sn varchar(100) NULL,
    login_date datetime NULL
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
-- Mother-and-baby members' extra data: a row per baby.
CREATE TABLE t_rm_vip_info_spec_mombaby (
    card_id varchar(30) NOT NULL,
    baby_name nvarchar(50) NULL,
    baby_sex char(1) NULL,
    baby_birthday datetime NULL,
    due_date datetime NULL,
    modify_date datetime NULL,
    memo nvarchar(200) NULL,
    baby_id int NULL,
    baby_zjm varchar(50) NULL,
    baby_birthday_lunar datetime NULL,
    diaper_brand varchar(20) NULL,
    first_milk_brand nvarchar(100) NULL,
    second_milk_brand nvarchar(100) NULL,
    third_milk_brand nvarchar(100) NULL,
    mother_name nvarchar(50) NULL,
    birth_flag char(1) NULL,
    milk_stage nvarchar(50) NULL,
    baby_weight decimal(18, 2) NULL,
    diaper_size nvarchar(50) NULL,
    pre_birth_date datetime NULL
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
    modify_date datetime NULL,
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
    oper_date datetime NULL,
    order_state varchar(10) NULL,
    flow_id varchar(30) NULL,
    order_amt decimal(18, 2) NULL,
    print_flag char(1) NULL,
    source_id varchar(30) NULL,
    ret_status varchar(10) NULL,
    deliver_company nvarchar(50) NULL,
    deliver_no varchar(50) NULL,
    deliver_name nvarchar(50) NULL,
    deliver_tel varchar(30) NULL,
    deliver_state char(1) NULL,
    modify_oper varchar(20) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_rm_worder_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    memo nvarchar(200) NULL,
    item_price decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_worder_pay (
    sheet_no varchar(30) NOT NULL,
    pay_way varchar(10) NULL,
    pay_amt decimal(18, 2) NULL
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
    modify_date datetime NULL,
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
-- PosService.Upgrade: files already sent to a till by the incremental upgrade.
CREATE TABLE t_sys_temp_file (
    file_name nvarchar(200) NULL,
    file_length int NULL,
    oper_date datetime NULL,
    pos_id varchar(20) NULL,
    version varchar(30) NULL,
    server_name nvarchar(400) NULL
)
GO
-- Goods members keep in the shop, and goods exchanged for points.
CREATE TABLE t_rm_tend_vip_info (
    card_id varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL,
    tend_amt decimal(18, 2) NULL,
    branch_no varchar(20) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_goods_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    branch_no varchar(20) NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    acc_num decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- PosService.TakeoutOrders: members' gift certificates, birthday discounts, new-customer plans.
CREATE TABLE t_rm_gift_cert (
    cert_no varchar(30) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    cert_code varchar(30) NULL,
    gift_type char(1) NULL,
    send_flow_no varchar(30) NULL,
    flow_no varchar(30) NULL,
    use_date datetime NULL,
    oper_date datetime NULL,
    cert_amt decimal(18, 2) NULL,
    use_branch varchar(20) NULL,
    use_oper varchar(20) NULL,
    use_card_id varchar(30) NULL,
    begin_date datetime NULL,
    end_date datetime NULL,
    cert_status char(1) NULL,
    branch_no varchar(20) NULL
)
GO
CREATE TABLE t_rm_vip_birthday_flow (
    card_id varchar(30) NOT NULL,
    plan_no varchar(30) NULL,
    flow_no varchar(30) NULL,
    branch_no varchar(20) NULL,
    dis_amt decimal(18, 2) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_newcust_plan_detail (
    plan_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    new_price decimal(18, 4) NULL,
    limit_qty decimal(18, 4) NULL
)
GO
-- WeChat online orders (state 0 new, R return asked).
CREATE TABLE t_rm_chorder_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    card_id varchar(30) NULL,
    order_state varchar(10) NULL,
    flow_id varchar(30) NULL,
    order_amt decimal(18, 2) NULL,
    back_reason nvarchar(200) NULL,
    modify_oper varchar(20) NULL,
    modify_date datetime NULL,
    memo nvarchar(200) NULL,
    print_flag char(1) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_chorder_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    item_price decimal(18, 4) NULL
)
GO
-- Takeout platforms: the platform's shop number of a branch, and the orders.
CREATE TABLE t_rm_takeout_branch (
    business_type varchar(10) NOT NULL,
    branch_no varchar(20) NOT NULL,
    line_branch_no varchar(50) NULL
)
GO
CREATE TABLE t_rm_takeout_order (
    order_no varchar(50) NOT NULL,
    branch_no varchar(20) NULL,
    business_type varchar(10) NULL,
    order_state varchar(10) NULL,
    ret_apply_state varchar(10) NULL,
    modify_date datetime NULL,
    oper_date datetime NULL
)
GO
-- Deliveries to customers.
CREATE TABLE t_rm_salecust_send (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    flow_no varchar(30) NULL,
    cust_name nvarchar(50) NULL,
    cust_tel varchar(30) NULL,
    cust_addr nvarchar(200) NULL,
    send_date datetime NULL,
    send_amt decimal(18, 2) NULL,
    send_flag char(1) NULL,
    pay_flag char(1) NULL,
    memo nvarchar(200) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Coupon bags and their sales (flow_type I sold, R returned).
CREATE TABLE t_rm_certbags_info (
    certb_id varchar(30) NOT NULL,
    certb_name nvarchar(100) NULL,
    cert_no varchar(30) NOT NULL,
    cert_qty decimal(18, 2) NULL,
    cert_amt decimal(18, 2) NULL,
    certb_price decimal(18, 2) NULL,
    valid_days int NULL,
    branch_no varchar(20) NULL,
    status char(1) NULL
)
GO
CREATE TABLE t_rm_certbags_flow (
    flow_no varchar(30) NOT NULL,
    card_id varchar(30) NULL,
    certb_id varchar(30) NULL,
    cert_no varchar(30) NULL,
    cert_qty decimal(18, 2) NULL,
    amt decimal(18, 2) NULL,
    pay_way varchar(10) NULL,
    pay_card varchar(50) NULL,
    oper_id varchar(20) NULL,
    sale_man varchar(20) NULL,
    branch_no varchar(20) NULL,
    flow_type char(1) NULL,
    ori_flow_no varchar(30) NULL,
    memo nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
-- Stock sheets (DO delivery out; AP transfer) and stock counts.
CREATE TABLE t_im_sheet_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    trans_no varchar(10) NULL,
    branch_no varchar(20) NULL,
    d_branch_no varchar(20) NULL,
    warehouse varchar(20) NULL,
    consigner nvarchar(50) NULL,
    oper_id varchar(20) NULL,
    approve_flag char(1) NULL,
    confirm_man varchar(20) NULL,
    approve_date datetime NULL,
    memo nvarchar(200) NULL,
    sheet_amt decimal(18, 2) NULL,
    oper_date datetime NULL,
    supcust_no varchar(20) NULL,
    reason_no varchar(20) NULL,
    pay_date datetime NULL
)
GO
CREATE TABLE t_im_sheet_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NULL,
    real_qty decimal(18, 4) NULL,
    item_price decimal(18, 4) NULL,
    sub_amt decimal(18, 2) NULL
)
GO
CREATE TABLE t_im_check_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    oper_id varchar(20) NULL,
    approve_flag char(1) NULL,
    oper_date datetime NULL,
    check_no varchar(30) NULL,
    oper_range varchar(20) NULL,
    check_cls varchar(20) NULL,
    memo nvarchar(200) NULL
)
GO
-- Suppliers' purchase prices.
CREATE TABLE t_bd_supcust_item (
    supcust_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    in_price decimal(18, 4) NULL,
    top_price decimal(18, 4) NULL,
    bottom_price decimal(18, 4) NULL,
    last_price decimal(18, 4) NULL
)
GO
-- Pinduoduo pick-up orders.
CREATE TABLE t_rm_pdj_saleflow (
    branch_no varchar(20) NOT NULL,
    flow_no varchar(30) NOT NULL,
    number varchar(30) NULL,
    item_no varchar(30) NULL,
    sale_qnty decimal(18, 4) NULL,
    sale_money decimal(18, 2) NULL,
    print_flag char(1) NULL,
    oper_date datetime NULL
)
GO
ALTER TABLE t_bd_item_info ADD
    item_subno varchar(30) NULL,
    modify_date datetime NULL,
    vip_acc_num decimal(18, 2) NULL,
    purchase_spec decimal(18, 4) NULL,
    in_price decimal(18, 4) NULL,
    base_price decimal(18, 4) NULL
GO
ALTER TABLE t_bd_supcust_info ADD
    supcust_flag char(1) NULL,
    sale_way char(1) NULL,
    branch_no varchar(20) NULL
GO
ALTER TABLE t_pm_sheet_master ADD
    supcust_no varchar(20) NULL,
    sale_way char(1) NULL,
    d_branch_no varchar(20) NULL,
    buyer varchar(20) NULL,
    oper_id varchar(20) NULL,
    memo nvarchar(200) NULL,
    pay_date datetime NULL,
    sheet_amt decimal(18, 2) NULL,
    confirm_man varchar(20) NULL,
    approve_date datetime NULL
GO
ALTER TABLE t_pm_sheet_detail ADD sub_amt decimal(18, 2) NULL
GO
ALTER TABLE t_rm_payflow ADD pay_no varchar(64) NULL
GO
-- PosService.OnlineOrders: sheet numbers by type, branch and day.
CREATE TABLE t_sys_sheet_no (
    trans_no varchar(10) NOT NULL,
    branch_no varchar(20) NOT NULL,
    sheet_day varchar(6) NOT NULL,
    max_no int NOT NULL
)
GO
-- Members' deposit sheets (CF): goods bought now and kept in the shop.
CREATE TABLE t_rm_tend_vip_conver_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    oper_id varchar(20) NULL,
    branch_no varchar(20) NULL,
    sale_man_id varchar(20) NULL,
    sheet_amt decimal(18, 2) NULL,
    memo nvarchar(200) NULL,
    approve_flag char(1) NULL,
    confirm_man varchar(20) NULL,
    approve_date datetime NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_tend_vip_conver_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NULL,
    real_qty decimal(18, 4) NULL,
    old_qty decimal(18, 4) NULL,
    num1 decimal(18, 2) NULL,
    old_amt decimal(18, 2) NULL,
    sale_price decimal(18, 4) NULL
)
GO
-- Scan-and-go orders and gift orders.
CREATE TABLE t_rm_sorder_master (
    order_no varchar(50) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    shopid varchar(50) NULL,
    openid varchar(64) NULL,
    tot_amt decimal(18, 2) NULL,
    order_state char(1) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_sorder_detail (
    order_no varchar(50) NOT NULL,
    item_no varchar(30) NULL,
    ret_qty decimal(18, 4) NULL,
    qty decimal(18, 4) NULL,
    price decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_giftorder_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    card_id varchar(30) NULL,
    order_state char(1) NULL,
    acc_num decimal(18, 2) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_giftorder_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NULL,
    qty decimal(18, 4) NULL,
    acc_num decimal(18, 2) NULL
)
GO
ALTER TABLE t_rm_saleman ADD branch_no varchar(20) NULL
GO
