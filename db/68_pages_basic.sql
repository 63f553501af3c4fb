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
