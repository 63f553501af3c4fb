-- Tables of the web site (004): operators and their menu rights, menus and their buttons, the operator log.

-- Operators: login (oper_pw, oper_status: 0 stopped) and the login context (branch, data grants, price right).
CREATE TABLE t_sys_operator (
    oper_id varchar(20) NOT NULL PRIMARY KEY,
    oper_name nvarchar(50) NULL,
    sale_flag bit NULL,
    oper_pw varchar(50) NULL,
    branch_no varchar(20) NULL,
    oper_status char(1) NULL,
    data_grant_type char(1) NULL,
    item_cls_grant varchar(1000) NULL,
    item_brand_grant varchar(1000) NULL,
    price_right varchar(10) NULL,
    sale_id varchar(20) NULL,
    is_area_oper char(1) NULL,
    branch_area_no varchar(20) NULL,
    oper_type varchar(10) NULL,
    role_id varchar(20) NULL,
    member_salesperson char(1) NULL
)
GO
-- An operator's rights on a menu: grant0 view, grant1 modify, grant2 add, grant3 delete, grant4 approve,
-- grant5 print, grant6 special, grant12 other ("1" allowed, "0" not).
CREATE TABLE t_sys_oper_grant (
    oper_id varchar(20) NOT NULL,
    menu_id varchar(20) NOT NULL,
    grant0 char(1) NULL,
    grant1 char(1) NULL,
    grant2 char(1) NULL,
    grant3 char(1) NULL,
    grant4 char(1) NULL,
    grant5 char(1) NULL,
    grant6 char(1) NULL,
    grant12 char(1) NULL,
    PRIMARY KEY (oper_id, menu_id)
)
GO
CREATE TABLE t_sys_menu (
    menu_id varchar(20) NOT NULL PRIMARY KEY,
    menu_name nvarchar(100) NULL,
    sub_id varchar(20) NULL
)
GO
-- The buttons (comma-separated control ids) that a right (grant_id) governs on a menu's page.
CREATE TABLE t_sys_menu_buttons (
    menu_id varchar(20) NOT NULL,
    grant_id varchar(10) NOT NULL,
    buttons varchar(1000) NULL,
    PRIMARY KEY (menu_id, grant_id)
)
GO
CREATE TABLE t_sys_operator_log (
    flow_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    oper_date datetime NULL,
    oper_id varchar(20) NULL,
    branch_no varchar(20) NULL,
    computer_name varchar(100) NULL,
    trans_no nvarchar(100) NULL,
    modify_values nvarchar(1000) NULL,
    modify_type nvarchar(50) NULL,
    description nvarchar(2000) NULL,
    table_name varchar(100) NULL,
    memo nvarchar(100) NULL
)
GO
INSERT INTO t_sys_operator (oper_id, oper_name, oper_pw, branch_no, oper_status, price_right) VALUES ('1001', N'系统管理员', '1001', '0000', '1', '1111')
GO
-- Settings pages: the back office's online connections that OperatorStop lists and ends (one row a logged-in
-- session: its GUID, branch, operator, computer/IP and login time).
CREATE TABLE t_sys_connection (
    guid varchar(50) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    oper_id varchar(20) NULL,
    ip_addr varchar(100) NULL,
    login_time datetime NULL
)
GO
-- The columns a menu's grid shows (ColumnsSettingNew): per menu, grid type and operator, in order.
CREATE TABLE t_sys_columns (
    menu_id varchar(20) NOT NULL,
    col_type int NOT NULL,
    oper_id varchar(20) NOT NULL,
    field_name varchar(50) NOT NULL,
    field_caption nvarchar(100) NULL,
    field_width int NULL,
    field_order int NULL,
    visible_flag char(1) NULL,
    PRIMARY KEY (menu_id, col_type, oper_id, field_name)
)
GO
