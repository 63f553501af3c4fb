-- Basic data, operator and site pages (issue 18).
-- Code dictionary: the categories (type_no, shown in BasicCode's tree) and their codes.
CREATE TABLE t_bd_base_code_type (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO
INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('GC', N'礼券类别')
GO
-- t_bd_base_code: created in db/63_pos_download.sql
-- Branch areas (t_bd_branch_info.branch_clsno); codes two characters a level, branch_cls_parent the area above. The
-- wholesale reports' file may create the table first; the parent column is added either way.
IF OBJECT_ID('t_bd_branch_area') IS NULL
CREATE TABLE t_bd_branch_area (
    branch_clsno varchar(20) NOT NULL PRIMARY KEY,
    branch_clsname nvarchar(100) NULL
)
GO
ALTER TABLE t_bd_branch_area ADD branch_cls_parent varchar(20) NULL
GO
-- Supplier and customer areas (t_bd_supcust_info.supcust_clsno), supcust_flag S supplier, C customer; as above.
IF OBJECT_ID('t_bd_supcust_cls') IS NULL
CREATE TABLE t_bd_supcust_cls (
    supcust_clsno varchar(20) NOT NULL,
    supcust_flag char(1) NOT NULL,
    supcust_clsname nvarchar(100) NULL,
    PRIMARY KEY (supcust_clsno, supcust_flag)
)
GO
ALTER TABLE t_bd_supcust_cls ADD
    supcust_cls_parent varchar(20) NULL,
    supcust_display_flag char(1) NULL,
    supcust_comp_rate decimal(18, 4) NULL
GO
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
