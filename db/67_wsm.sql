-- Tables of the wholesale reports (005 Wsm). The sheets (SO, RI, SS) are t_pm_sheet_master / t_pm_sheet_detail of
-- 40_reports.sql, customers t_bd_supcust_info (supcust_flag C), salesmen t_rm_saleman, commission rates t_bd_item_info.

-- Branch areas (t_bd_branch_area) and customer areas (t_bd_supcust_cls) are in 66_common.sql.
