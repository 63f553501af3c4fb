-- Tables of the Web API's common pick lists and settings (005 CommonController, CommonAppService).

-- Branches granted to an operator besides his own (t_sys_operator.branch_no).
CREATE TABLE t_sys_oper_branch (
    oper_id varchar(20) NOT NULL,
    branch_no varchar(20) NOT NULL,
    PRIMARY KEY (oper_id, branch_no)
)
GO
-- Branch areas (t_bd_branch_info.branch_clsno); codes are graded, a child starts with its parent's code.
CREATE TABLE t_bd_branch_area (
    branch_clsno varchar(20) NOT NULL PRIMARY KEY,
    branch_clsname nvarchar(100) NULL,
    branch_cls_parent varchar(20) NULL
)
GO
-- Supplier and customer areas (t_bd_supcust_info.supcust_clsno), supcust_flag S supplier, C customer.
CREATE TABLE t_bd_supcust_cls (
    supcust_clsno varchar(20) NOT NULL,
    supcust_flag char(1) NOT NULL,
    supcust_clsname nvarchar(100) NULL,
    supcust_cls_parent varchar(20) NULL,
    supcust_display_flag char(1) NULL,
    supcust_comp_rate decimal(18, 4) NULL,
    PRIMARY KEY (supcust_clsno, supcust_flag)
)
GO
-- Cost codes: cost_flag B branch costs, C customer costs.
CREATE TABLE t_bd_cost_way (
    cost_no varchar(20) NOT NULL,
    cost_flag char(1) NOT NULL,
    cost_name nvarchar(100) NULL,
    memo nvarchar(200) NULL,
    PRIMARY KEY (cost_no, cost_flag)
)
GO
-- Base codes by type: S8 years, S9 seasons, SW the default list, ST stored-plan types, BS baby sections,
-- BM baby milk stages, CI complete items; display_flag 0 stopped.
-- t_bd_base_code: created in db/63_pos_download.sql
CREATE TABLE t_bd_item_sn (
    sn_no varchar(50) NOT NULL PRIMARY KEY,
    item_no varchar(30) NULL,
    branch_no varchar(20) NULL
)
GO
CREATE TABLE t_rm_vip_label_cls (
    label_clsno varchar(20) NOT NULL PRIMARY KEY,
    label_clsname nvarchar(100) NULL
)
GO
CREATE TABLE t_pm_promotion_type (
    type_no varchar(20) NOT NULL PRIMARY KEY,
    type_name nvarchar(100) NULL
)
GO
CREATE TABLE t_pm_promotion_range (
    range_no varchar(20) NOT NULL PRIMARY KEY,
    range_name nvarchar(100) NULL
)
GO
-- Coupon types: gen_flag 1 when the system generates the coupon numbers.
CREATE TABLE t_rm_coupon_type (
    type_no varchar(20) NOT NULL PRIMARY KEY,
    type_name nvarchar(100) NULL,
    cert_type varchar(10) NULL,
    face_value decimal(18, 2) NULL,
    gen_flag char(1) NULL
)
GO
CREATE TABLE t_rm_lottery (
    lottery_no varchar(20) NOT NULL PRIMARY KEY,
    lottery_name nvarchar(100) NULL,
    begin_date datetime NULL,
    end_date datetime NULL
)
GO
-- Service projects; branch_no empty for every branch.
CREATE TABLE t_rm_service_item (
    service_id varchar(20) NOT NULL PRIMARY KEY,
    service_name nvarchar(100) NULL,
    branch_no varchar(20) NULL,
    display_flag char(1) NULL
)
GO
CREATE TABLE t_rm_visit_subject (
    subject_no varchar(20) NOT NULL PRIMARY KEY,
    subject_name nvarchar(100) NULL
)
GO
CREATE TABLE t_rm_deduct_type (
    deduct_type varchar(20) NOT NULL,
    trade_versions varchar(10) NOT NULL,
    deduct_name nvarchar(100) NULL,
    display_flag char(1) NULL,
    PRIMARY KEY (deduct_type, trade_versions)
)
GO
CREATE TABLE t_rm_milk_stage (
    stage_no varchar(20) NOT NULL PRIMARY KEY,
    stage_name nvarchar(100) NULL,
    month_begin int NULL,
    month_end int NULL
)
GO
CREATE TABLE t_rm_vip_group (
    group_no varchar(20) NOT NULL PRIMARY KEY,
    group_name nvarchar(100) NULL,
    group_type varchar(10) NULL,
    brief_desc nvarchar(200) NULL
)
GO
CREATE TABLE t_rm_diaper_size (
    size_no varchar(20) NOT NULL PRIMARY KEY,
    size_name nvarchar(100) NULL
)
GO
CREATE TABLE t_rm_gift_goods (
    goods_no varchar(20) NOT NULL PRIMARY KEY,
    goods_name nvarchar(100) NULL,
    price decimal(18, 2) NULL
)
GO
CREATE TABLE t_bd_trans_type (
    trans_no varchar(10) NOT NULL PRIMARY KEY,
    trans_name nvarchar(100) NULL
)
GO
-- Storage places of a branch; display_flag 0 stopped.
CREATE TABLE t_bd_place_info (
    place_no varchar(20) NOT NULL,
    branch_no varchar(20) NOT NULL,
    place_name nvarchar(100) NULL,
    display_flag char(1) NULL,
    PRIMARY KEY (place_no, branch_no)
)
GO
CREATE TABLE t_bd_contract_template (
    template_no varchar(20) NOT NULL PRIMARY KEY,
    template_name nvarchar(100) NULL,
    flow_type varchar(10) NULL
)
GO
-- Text-message templates in common use.
CREATE TABLE t_sys_mess_template (
    template_id varchar(20) NOT NULL PRIMARY KEY,
    title nvarchar(100) NULL,
    content nvarchar(1000) NULL
)
GO
