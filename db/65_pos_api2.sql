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
-- Queue calling: numbers taken (state 0 waiting, 1 called, 2 done, 3 passed), service desks, branch settings
CREATE TABLE t_qu_queue (
    flow_id bigint IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    queue_no varchar(20) NULL,
    sheet_no varchar(30) NULL,
    branch_no varchar(20) NULL,
    server_no varchar(20) NULL,
    state char(1) NULL,
    oper_date datetime NULL,
    call_date datetime NULL
)
GO
CREATE TABLE t_qu_info (
    branch_no varchar(20) NOT NULL,
    server_no varchar(20) NOT NULL,
    server_name nvarchar(50) NULL,
    queue_prefix varchar(10) NULL,
    PRIMARY KEY (branch_no, server_no)
)
GO
CREATE TABLE t_sys_branch_queue (
    branch_no varchar(20) NOT NULL,
    sys_var_id varchar(50) NOT NULL,
    sys_var_value nvarchar(200) NULL,
    PRIMARY KEY (branch_no, sys_var_id)
)
GO
-- Queued stored-value payments booked: one row a payment (flow_no, pay_num) of a sale
CREATE TABLE t_rm_vip_savpay_temp (
    flow_no varchar(30) NOT NULL,
    pay_num int NOT NULL,
    branch_no varchar(20) NULL,
    pos_id varchar(20) NULL,
    card_id varchar(30) NULL,
    pay_amt decimal(18, 4) NULL,
    residual_amt decimal(18, 4) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    PRIMARY KEY (flow_no, pay_num)
)
GO
