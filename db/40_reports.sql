-- Tables of the Web API's reports (005), with the columns the reports read.

-- t_sys_operator (oper_id, oper_name) comes from 30_site.sql.

-- Login branch scope and supplier visibility read by the report engine.
ALTER TABLE t_bd_branch_info ADD trade_type varchar(10) NULL, branch_header varchar(20) NULL, area_no varchar(20) NULL, is_sup_visible char(1) NULL
GO
-- The head office (trade_type 0), branch of the seeded operator 1001, with the columns the login reads.
INSERT INTO t_bd_branch_info (branch_no, branch_name, isviponly, trade_type) VALUES ('0000', N'总部', '0', '0')
GO
ALTER TABLE t_rm_saleman ADD sale_name nvarchar(50) NULL
GO
CREATE TABLE t_bd_item_cls (
    item_clsno varchar(20) NOT NULL PRIMARY KEY,
    item_clsname nvarchar(100) NULL,
    cls_parent varchar(20) NULL,
    item_flag char(1) NULL,
    display_flag char(1) NULL,
    comp_rate decimal(18, 4) NULL,
    net_flag char(1) NULL
)
GO
CREATE TABLE t_bd_item_brand (
    item_brand varchar(20) NOT NULL PRIMARY KEY,
    item_brandname nvarchar(100) NULL,
    brand_parent varchar(20) NULL,
    comp_rate decimal(18, 4) NULL,
    licence_type varchar(20) NULL
)
GO
CREATE TABLE t_bd_supcust_info (
    supcust_no varchar(20) NOT NULL PRIMARY KEY,
    sup_name nvarchar(100) NULL,
    supcust_clsno varchar(20) NULL,
    linkman nvarchar(50) NULL,
    tel varchar(50) NULL,
    display_flag char(1) NULL,
    sup_rem varchar(40) NULL,
    mobile varchar(30) NULL,
    sup_tel varchar(50) NULL,
    check_out_day int NULL,
    oper_id varchar(20) NULL,
    branch_grant varchar(20) NULL,
    vip_card_id varchar(30) NULL,
    discount decimal(18, 4) NULL
)
GO
CREATE TABLE t_bd_item_info (
    item_no varchar(30) NOT NULL PRIMARY KEY,
    item_name nvarchar(100) NULL,
    item_clsno varchar(20) NULL,
    item_brand varchar(20) NULL,
    main_supcust varchar(20) NULL,
    sale_price decimal(18, 4) NULL,
    commission_rate decimal(18, 4) NULL,
    ws_price decimal(18, 4) NULL,
    unit_no nvarchar(40) NULL,
    item_size nvarchar(200) NULL,
    measure_flag char(1) NULL,
    sale_flag char(1) NULL,
    combine_sta char(1) NULL,
    pro_code1 varchar(30) NULL,
    pro_code2 varchar(30) NULL,
    pro_code3 varchar(30) NULL,
    pro_code4 varchar(30) NULL,
    pro_code5 varchar(30) NULL,
    pro_code6 varchar(30) NULL,
    pro_code7 varchar(30) NULL,
    item_subname nvarchar(200) NULL,
    item_rem varchar(40) NULL,
    item_sup_flag varchar(40) NULL,
    sup_ly_rate decimal(18, 4) NULL,
    item_supcust varchar(40) NULL,
    product_area nvarchar(200) NULL,
    stock_type varchar(40) NULL,
    dpfm_type varchar(40) NULL,
    po_cycle int NULL,
    valid_days decimal(18, 4) NULL,
    vip_acc_flag varchar(40) NULL,
    price decimal(18, 4) NULL,
    vip_price decimal(18, 4) NULL,
    vip_price2 decimal(18, 4) NULL,
    vip_price3 decimal(18, 4) NULL,
    vip_price4 decimal(18, 4) NULL,
    vip_price5 decimal(18, 4) NULL,
    base_price1 decimal(18, 4) NULL,
    base_price2 decimal(18, 4) NULL,
    base_price3 decimal(18, 4) NULL,
    base_price4 decimal(18, 4) NULL,
    base_price5 decimal(18, 4) NULL,
    base_price6 decimal(18, 4) NULL,
    base_price7 decimal(18, 4) NULL,
    base_price8 decimal(18, 4) NULL,
    sale_min_price decimal(18, 4) NULL,
    scheme_price decimal(18, 4) NULL,
    return_rate decimal(18, 4) NULL,
    purchase_tax decimal(18, 4) NULL,
    sale_tax decimal(18, 4) NULL,
    change_price varchar(40) NULL,
    en_dis varchar(40) NULL,
    en_gift varchar(40) NULL,
    base_sn_flag varchar(40) NULL,
    branch_price varchar(40) NULL,
    item_stock varchar(40) NULL,
    item_picture varchar(40) NULL,
    net_flag char(1) NULL,
    memo nvarchar(200) NULL,
    oper_id varchar(40) NULL,
    build_date datetime NULL,
    modify_oper_id varchar(40) NULL,
    milkstage_no varchar(40) NULL,
    first_remind decimal(18, 4) NULL,
    second_remind decimal(18, 4) NULL,
    third_remind decimal(18, 4) NULL
)
GO
-- Retail sale lines (t_rm_saleflow of 20_sender.sql): sell_way B is a return, anything else a sale.
ALTER TABLE t_rm_saleflow ADD
    branch_no varchar(20) NULL,
    item_no varchar(30) NULL,
    sale_qnty decimal(18, 4) NULL,
    sale_money decimal(18, 4) NULL,
    sell_way char(1) NULL,
    oper_id varchar(20) NULL,
    sale_man varchar(20) NULL,
    card_id varchar(30) NULL,
    oper_date datetime NULL
GO
-- Daily sales targets of cashiers and of salesmen.
CREATE TABLE t_rm_oper_target (
    branch_no varchar(20) NOT NULL,
    oper_id varchar(20) NOT NULL,
    target_date datetime NOT NULL,
    target_amt decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_saleman_target (
    branch_no varchar(20) NOT NULL,
    sale_id varchar(20) NOT NULL,
    target_date datetime NOT NULL,
    target_amt decimal(18, 4) NULL,
    target_id varchar(30) NULL
)
GO
-- Branch stock: quantity on hand and cost price of each item in each branch.
CREATE TABLE t_im_branch_stock (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    stock_qty decimal(18, 4) NULL,
    cost_price decimal(18, 4) NULL
)
GO
-- Sheets: trans_no DO delivery out, PO purchase order, SS store requisition (in wholesale: the order-meeting order), SO wholesale
-- sale, RI wholesale return; approve_flag 1 approved, order_status 2 finished, stop_flag 1 stopped.
CREATE TABLE t_pm_sheet_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    trans_no varchar(10) NULL,
    branch_no varchar(20) NULL,
    approve_flag char(1) NULL,
    order_status char(1) NULL,
    oper_date datetime NULL,
    sale_man varchar(20) NULL,
    delivery_status char(1) NULL,
    valid_date datetime NULL,
    stop_flag char(1) NULL
)
GO
CREATE TABLE t_pm_sheet_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    order_qnty decimal(18, 4) NULL,
    real_qnty decimal(18, 4) NULL,
    item_price decimal(18, 4) NULL,
    cost_price decimal(18, 4) NULL
)
GO
-- Supplier account: trans_type JH purchase, TH return, FK payment, YF prepayment, YK prepayment used; pay_date is when a purchase falls due.
CREATE TABLE t_pm_supcust_account (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    supcust_no varchar(20) NULL,
    sheet_no varchar(30) NULL,
    trans_type varchar(10) NULL,
    sheet_amt decimal(18, 4) NULL,
    oper_date datetime NULL,
    pay_date datetime NULL
)
GO
-- Payments of sales (t_rm_payflow of 20_sender.sql): the branch and the way of payment.
ALTER TABLE t_rm_payflow ADD
    branch_no varchar(20) NULL,
    pay_way varchar(10) NULL,
    oper_id varchar(20) NULL
GO
CREATE TABLE t_bd_payment_info (
    pay_way varchar(10) NOT NULL PRIMARY KEY,
    pay_name nvarchar(50) NULL,
    pay_memo nvarchar(100) NULL,
    rate decimal(18, 4) NULL,
    jf_flag char(1) NULL,
    pay_flag varchar(10) NULL,
    jk_flag char(1) NULL,
    pos_flag char(1) NULL,
    acc_flag char(1) NULL,
    open_drawer_flag char(1) NULL
)
GO
-- Stock movements: db_no + in, - out.
CREATE TABLE t_im_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    item_no varchar(30) NULL,
    sheet_no varchar(30) NULL,
    trans_no varchar(10) NULL,
    db_no char(1) NULL,
    qnty decimal(18, 4) NULL,
    amount decimal(18, 4) NULL,
    oper_date datetime NULL
)
GO
-- The old ledger that the old-ledger reports (SQS) query: setting old_account_conn, here this install's own database.
INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('old_account_conn', N'旧账薄连接', 'Data Source=127.0.0.1,1433;Initial Catalog=' + DB_NAME() + ';User ID=sa;Password=sa;')
GO
