-- Basic data, operator and site pages (issue 18).
-- Code dictionary: the categories (type_no, shown in BasicCode's tree) and their codes.
CREATE TABLE t_bd_base_code_type (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO
INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('GC', N'礼券类别')
GO
-- t_bd_branch_area and t_bd_supcust_cls (with their parent columns): created in db/66_common.sql
-- Branch prices, removed with their branch.
CREATE TABLE t_pc_branch_price (
    branch_no varchar(20) NOT NULL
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
-- Credit (GZ) customers of the tills; the POS files may create the table first.
IF OBJECT_ID('t_rm_gzcustomer_temp') IS NULL
CREATE TABLE t_rm_gzcustomer_temp (
    temp_cust_no varchar(30) NOT NULL PRIMARY KEY,
    cust_name nvarchar(100) NULL,
    branch_no varchar(20) NULL,
    cust_man nvarchar(50) NULL,
    cust_tel varchar(30) NULL,
    cust_addr nvarchar(200) NULL,
    cust_other1 nvarchar(200) NULL,
    cust_other2 nvarchar(200) NULL
)
GO
-- The sub-modules that group the menus (t_sys_menu.sub_id); trade_type empty for every trade type.
CREATE TABLE t_sys_menu_sub (
    sub_id varchar(20) NOT NULL PRIMARY KEY,
    sub_name nvarchar(100) NULL,
    trade_type varchar(10) NULL
)
GO
