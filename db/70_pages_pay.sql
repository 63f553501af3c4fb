-- POS keys and best-sellers, payment settings and commission pages.
-- Best-selling items shown on the tills, in sort_no order.
CREATE TABLE t_rm_goodsale_item (
    item_no varchar(30) NOT NULL,
    memo nvarchar(50) NULL,
    adver_content nvarchar(200) NULL,
    branch_list nvarchar(1000) NULL,
    sort_no int NULL
)
GO
-- KLKL shop id of a branch (one a branch, each shop id once).
CREATE TABLE t_sys_branch_shopid (
    branch_no varchar(20) NOT NULL PRIMARY KEY,
    shopid varchar(50) NOT NULL,
    other nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
-- A branch's own payment settings (BranchPaySetting), like t_sys_system per branch.
CREATE TABLE t_wx_alipay_set (
    branch_no varchar(20) NOT NULL,
    sys_var_id varchar(50) NOT NULL,
    sys_var_value nvarchar(4000) NULL,
    PRIMARY KEY (branch_no, sys_var_id)
)
GO
-- Notes that the mobile payment settings changed.
CREATE TABLE t_sys_mobilepay_mess (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    mess nvarchar(200) NULL,
    oper_date datetime NULL
)
GO
-- Commission settings of a branch by item class, brand and item (dpfm_type 0 a rate, 1 an amount).
CREATE TABLE t_bd_duduct_cls_set (
    branch_no varchar(20) NOT NULL,
    item_clsno varchar(20) NOT NULL,
    cls_rate decimal(18, 4) NULL,
    memo nvarchar(200) NULL,
    PRIMARY KEY (branch_no, item_clsno)
)
GO
CREATE TABLE t_bd_deduct_brand_set (
    branch_no varchar(20) NOT NULL,
    item_brand varchar(20) NOT NULL,
    brand_rate decimal(18, 4) NULL,
    memo nvarchar(200) NULL,
    PRIMARY KEY (branch_no, item_brand)
)
GO
CREATE TABLE t_bd_deduct_item_set (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    dpfm_type char(1) NULL,
    item_rate decimal(18, 4) NULL,
    memo nvarchar(200) NULL,
    PRIMARY KEY (branch_no, item_no)
)
GO
-- A commission run: the commission settings it ran with and its date range.
CREATE TABLE t_bd_deduct_condrcd (
    deduct_no varchar(30) NOT NULL PRIMARY KEY,
    oper_date datetime NULL,
    oper_id varchar(20) NULL,
    deduct_type char(1) NULL,
    deduct_priority char(1) NULL,
    deduct_specitem char(1) NULL,
    vippriceitem_join char(1) NULL,
    begin_date varchar(20) NULL,
    end_date varchar(20) NULL
)
GO
-- Rebate percentages of a branch (type_no 1 item, 2 class and its sub-classes, 3 brand; item_no the code), and the
-- rebate lines worked out from the sale flow.
CREATE TABLE t_rm_rebate_detail (
    sheet_no varchar(30) NOT NULL,
    branch_no varchar(20) NOT NULL,
    type_no char(1) NOT NULL,
    item_no varchar(30) NOT NULL,
    rebate_rate int NULL
)
GO
CREATE TABLE t_rm_rebate_flow (
    branch_no varchar(20) NULL,
    flow_id decimal(18, 0) NULL,
    sheet_no varchar(30) NULL,
    item_no varchar(30) NULL,
    sheet_amt decimal(18, 4) NULL,
    rebate_rate int NULL,
    rebate_amt decimal(18, 4) NULL,
    rebate_sheet_no varchar(30) NULL,
    type_no char(1) NULL,
    oper_date datetime NULL
)
GO
