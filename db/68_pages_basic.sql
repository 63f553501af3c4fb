-- Basic data, operator and site pages (issue 18).
-- Code dictionary: the categories (type_no, shown in BasicCode's tree) and their codes.
CREATE TABLE t_bd_base_code_type (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO
INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('GC', N'礼券类别')
GO
CREATE TABLE t_bd_base_code (
    type_no varchar(10) NOT NULL,
    code_id varchar(20) NOT NULL,
    code_name nvarchar(100) NULL,
    memo nvarchar(200) NULL,
    PRIMARY KEY (type_no, code_id)
)
GO
