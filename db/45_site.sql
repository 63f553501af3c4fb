-- Columns of the web site's settings pages (004) on tables that 40_reports.sql creates (30_site.sql runs before it).

-- Items: custom attributes 8 and 9 (the year and season of the year-season feature; SystemSetting refuses to turn it
-- on for the first time while items carry them).
ALTER TABLE t_bd_item_info ADD
    pro_code8 varchar(30) NULL,
    pro_code9 varchar(30) NULL
GO
