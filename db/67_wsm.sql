-- Tables of the wholesale reports (005 Wsm). The sheets (SO, RI, SS) are t_pm_sheet_master / t_pm_sheet_detail of
-- 40_reports.sql, customers t_bd_supcust_info (supcust_flag C), salesmen t_rm_saleman, commission rates t_bd_item_info.

-- Branch areas (t_bd_branch_info.branch_clsno); codes are graded, a child starts with its parent's code.
CREATE TABLE t_bd_branch_area (
    branch_clsno varchar(20) NOT NULL PRIMARY KEY,
    branch_clsname nvarchar(100) NULL
)
GO
-- Supplier and customer areas (t_bd_supcust_info.supcust_clsno), supcust_flag S supplier, C customer.
CREATE TABLE t_bd_supcust_cls (
    supcust_clsno varchar(20) NOT NULL,
    supcust_flag char(1) NOT NULL,
    supcust_clsname nvarchar(100) NULL,
    PRIMARY KEY (supcust_clsno, supcust_flag)
)
GO
