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
