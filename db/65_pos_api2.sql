-- POS Web API part 2 (DownLoad, Tools, queue calling, queued stored-value payment)
-- Download breakpoints of a till: the timestamp each kind of data was last taken to
CREATE TABLE t_sys_pos_breakpoint (
    branch_no varchar(20) NOT NULL,
    pos_id varchar(20) NOT NULL,
    sys_var_id varchar(50) NOT NULL,
    ts varchar(30) NULL,
    oper_date datetime NULL,
    PRIMARY KEY (branch_no, pos_id, sys_var_id)
)
GO
-- Branch groups: one row a group and branch
CREATE TABLE t_bd_branch_group_info (
    group_no varchar(20) NOT NULL,
    group_name nvarchar(100) NULL,
    branch_no varchar(20) NOT NULL,
    PRIMARY KEY (group_no, branch_no)
)
GO
-- Colour and size groups of the item maintenance (Tools)
CREATE TABLE t_bd_color_group (
    group_no varchar(20) NOT NULL PRIMARY KEY,
    group_name nvarchar(50) NULL
)
GO
CREATE TABLE t_bd_color_group_detail (
    group_no varchar(20) NOT NULL,
    color_no varchar(20) NOT NULL,
    color_name nvarchar(50) NULL,
    PRIMARY KEY (group_no, color_no)
)
GO
CREATE TABLE t_bd_size_group (
    group_no varchar(20) NOT NULL PRIMARY KEY,
    group_name nvarchar(50) NULL
)
GO
CREATE TABLE t_bd_size_group_detail (
    group_no varchar(20) NOT NULL,
    size_no varchar(20) NOT NULL,
    size_name nvarchar(50) NULL,
    PRIMARY KEY (group_no, size_no)
)
GO
-- Counters (柜组) by status and type
CREATE TABLE t_bd_counter (
    counter_no varchar(20) NOT NULL PRIMARY KEY,
    counter_name nvarchar(50) NULL,
    counter_type varchar(10) NULL,
    status char(1) NULL
)
GO
