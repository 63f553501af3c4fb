-- Basic data, operator and site pages.
-- Code dictionary: the categories (type_no, shown in BasicCode's tree) and their codes.
CREATE TABLE t_bd_base_code_type (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO
INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('GC', N'礼券类别')
GO
-- t_bd_branch_area and t_bd_supcust_cls (with their parent columns): created in db/66_common.sql
-- Branch prices, removed with their branch; sale_flag 0 normal, 1 stop sale, 2 phased out, 3 stop buy.
CREATE TABLE t_pc_branch_price (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NULL,
    sale_flag char(1) NULL,
    price decimal(18, 4) NULL,
    base_price decimal(18, 4) NULL,
    sale_price decimal(18, 4) NULL,
    scheme_price decimal(18, 4) NULL,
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
    base_price8 decimal(18, 4) NULL
)
GO
-- Operator roles (t_sys_operator.role_id).
CREATE TABLE t_sys_role (
    role_id varchar(20) NOT NULL PRIMARY KEY,
    role_name nvarchar(50) NULL
)
GO
-- Operators allowed to use a computer (by its MAC address).
CREATE TABLE t_sys_mac_grant (
    mac_address varchar(50) NOT NULL,
    oper_id varchar(20) NOT NULL,
    PRIMARY KEY (mac_address, oper_id)
)
GO
-- The sub-modules that group the menus (t_sys_menu.sub_id); trade_type empty for every trade type.
CREATE TABLE t_sys_menu_sub (
    sub_id varchar(20) NOT NULL PRIMARY KEY,
    sub_name nvarchar(100) NULL,
    trade_type varchar(10) NULL
)
GO
