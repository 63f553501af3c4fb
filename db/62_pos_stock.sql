-- PosService.Coupons and PosServiceSync: coupons and their numbering, barcode batch stock, bundled items,
-- shopping-card (GZ) flows and customers, members' gift goods and cumulative full-gift sheets.
-- Coupon types: gen_type 0 no number, 1 random, 3 sequence (prefix_type 1: branch number as prefix), 4 branch + random.
CREATE TABLE t_rm_cert_info (
    cert_code varchar(30) NOT NULL PRIMARY KEY,
    cert_name nvarchar(100) NULL,
    cert_amt decimal(18, 2) NULL,
    valid_days int NULL,
    limit_num int NULL,
    gen_type char(1) NULL,
    random_num int NULL,
    prefix varchar(20) NULL,
    suffiex varchar(20) NULL,
    prefix_type char(1) NULL,
    start_no varchar(20) NULL,
    step int NULL
)
GO
-- Branches of a coupon type: branch_type S may issue, U may accept (no rows: no limit).
CREATE TABLE t_rm_cert_branch (
    cert_code varchar(30) NOT NULL,
    branch_type char(1) NOT NULL,
    branch_no varchar(20) NOT NULL
)
GO
CREATE TABLE t_rm_cert_item (
    cert_code varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL
)
GO
-- Stock of a branch by item barcode (batch), with production and expiry dates.
CREATE TABLE t_im_barcode_stock (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_barcode varchar(50) NOT NULL,
    stock_qty decimal(18, 4) NULL,
    produce_date datetime NULL,
    valid_date datetime NULL
)
GO
-- Bundles: comb_item_no holds item_qty of item_no.
CREATE TABLE t_bd_item_combsplit (
    comb_item_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL
)
GO
-- Shopping-card flows: pay_status 0 open, 1 paid; a negative pay_amt is a reversal.
CREATE TABLE t_rm_gzcustomer (
    pay_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    flow_no varchar(30) NULL,
    cust_no varchar(30) NULL,
    cust_name nvarchar(100) NULL,
    card_id varchar(30) NULL,
    card_no varchar(30) NULL,
    pay_amt decimal(18, 2) NULL,
    pay_status char(1) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    pay_oper varchar(20) NULL,
    pay_date datetime NULL,
    memo nvarchar(200) NULL
)
GO
CREATE TABLE t_rm_gz_receive (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    pay_no varchar(30) NULL,
    cust_no varchar(30) NULL,
    branch_no varchar(20) NULL,
    receive_amt decimal(18, 2) NULL,
    memo nvarchar(200) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_gzcustomer_temp (
    temp_cust_no varchar(30) NOT NULL PRIMARY KEY,
    cust_name nvarchar(100) NULL,
    branch_no varchar(20) NULL,
    cust_man nvarchar(50) NULL,
    cust_tel varchar(30) NULL,
    cust_addr nvarchar(200) NULL,
    cust_other1 nvarchar(200) NULL,
    cust_other2 nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
-- Gift goods a member is due: gift_status 0 waiting, 1 handed out.
CREATE TABLE t_rm_vip_gift_goods (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    branch_no varchar(20) NULL,
    gift_status char(1) NULL,
    get_oper varchar(20) NULL,
    get_branch varchar(20) NULL,
    get_date datetime NULL,
    flow_no varchar(30) NULL,
    oper_date datetime NULL
)
GO
-- Cumulative full-gift sheets (approve_flag 1 approved), their gift goods, and what members have received.
CREATE TABLE t_pm_vip_fullgift_master (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    card_type varchar(20) NULL,
    begin_date datetime NULL,
    end_date datetime NULL,
    approve_flag char(1) NULL
)
GO
CREATE TABLE t_pm_vip_fullgift_detail (
    sheet_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    gift_qty decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_vip_fullgift_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    sheet_no varchar(30) NULL,
    item_no varchar(30) NULL,
    item_qty decimal(18, 4) NULL,
    branch_no varchar(20) NULL,
    oper_id varchar(20) NULL,
    sale_man varchar(20) NULL,
    oper_date datetime NULL
)
GO
