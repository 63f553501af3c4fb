-- Count cards (JiCi) and packages, technicians and appointments, e-invoices,
-- online prizes and lottery, online points mall, special stored value, stock-sheet check details.
-- Items of a count-card sheet and of a count-card plan.
CREATE TABLE t_rm_vip_stored_item (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL,
    item_price decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_vip_storedinfo_item (
    server_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_vip_jici_type (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO
-- Count-card package sheets (approve_flag 0 new, 1 approved, 3 returned) and the packages' plans.
CREATE TABLE t_rm_vip_stored_package (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    package_no varchar(30) NULL,
    card_id varchar(30) NULL,
    tel_no varchar(30) NULL,
    cust_no varchar(30) NULL,
    cust_name nvarchar(50) NULL,
    branch_no varchar(20) NULL,
    sheet_amt decimal(18, 2) NULL,
    approve_flag char(1) NULL,
    oper_id varchar(20) NULL,
    approve_man varchar(20) NULL,
    approve_date datetime NULL,
    flow_no varchar(30) NULL,
    memo nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_package_type (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO
CREATE TABLE t_rm_vip_package_detail (
    package_no varchar(30) NOT NULL,
    server_no varchar(30) NOT NULL,
    store_count decimal(18, 2) NULL,
    item_amount decimal(18, 2) NULL
)
GO
CREATE TABLE t_rm_vip_packageplan_detail (
    package_planno varchar(30) NOT NULL,
    server_no varchar(30) NOT NULL,
    store_count decimal(18, 2) NULL,
    item_amount decimal(18, 2) NULL
)
GO
-- Technicians, their service flow and members' appointments (status 1 unconfirmed, 2 confirmed, 3 cancelled).
CREATE TABLE t_rm_technician (
    technician_no varchar(20) NOT NULL PRIMARY KEY,
    technician_name nvarchar(50) NULL,
    branch_no varchar(20) NULL,
    mobile varchar(30) NULL,
    sign_pic nvarchar(200) NULL
)
GO
CREATE TABLE t_rm_technician_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    flow_no varchar(30) NULL,
    sheet_no varchar(30) NULL,
    technician_no varchar(20) NULL,
    branch_no varchar(20) NULL,
    consume_count decimal(18, 2) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_appointment (
    v_guid varchar(40) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    vip_name nvarchar(50) NULL,
    mobile varchar(30) NULL,
    branch_no varchar(20) NULL,
    technician_no varchar(20) NULL,
    project_id varchar(30) NULL,
    appointment_date datetime NULL,
    begin_time varchar(5) NULL,
    end_time varchar(5) NULL,
    status int NULL,
    oper_id varchar(20) NULL,
    memo nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
-- E-invoices issued for sales.
CREATE TABLE t_rpt_tax_ticket_master (
    id bigint IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    flow_no varchar(30) NULL,
    branch_no varchar(20) NULL,
    buyer_name nvarchar(100) NULL,
    buyer_tax_no varchar(30) NULL,
    email varchar(100) NULL,
    ticket_amt decimal(18, 2) NULL,
    ticket_code varchar(30) NULL,
    ticket_no varchar(30) NULL,
    ticket_url nvarchar(300) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_im_check_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    check_qty decimal(18, 4) NULL,
    stock_qty decimal(18, 4) NULL
)
GO
-- Online scratch-card prizes (status 0 open, 1 collected) and lottery draws (loss_flag 1 collected).
CREATE TABLE t_rm_online_prize (
    flow_no varchar(30) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    mobile varchar(30) NULL,
    shop_id varchar(50) NULL,
    prize_name nvarchar(100) NULL,
    item_no varchar(30) NULL,
    prize_qty decimal(18, 2) NULL,
    status char(1) NULL,
    oper_date datetime NULL,
    get_date datetime NULL,
    get_shop varchar(50) NULL
)
GO
CREATE TABLE t_rm_lottery_flow (
    flow_no varchar(30) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    branch_no varchar(20) NULL,
    prize_name nvarchar(100) NULL,
    item_no varchar(30) NULL,
    loss_flag char(1) NULL,
    oper_date datetime NULL,
    flow_id int  NULL,
    lottery_no varchar(50) NULL,
    prize_amt decimal(18, 2) NULL
)
GO
CREATE TABLE t_rm_olscore_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    item_no varchar(30) NULL,
    item_barcode varchar(30) NULL,
    qty decimal(18, 4) NULL,
    branch_no varchar(20) NULL,
    send_flag char(1) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Special stored-value sheets (pay_flag 1 paid, com_flag R reversed); payments in t_rm_payflow with sell_way S.
CREATE TABLE t_rm_vip_spec_sav (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    branch_no varchar(20) NULL,
    sav_amt decimal(18, 2) NULL,
    pay_flag char(1) NULL,
    com_flag char(1) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    memo nvarchar(200) NULL
)
GO
