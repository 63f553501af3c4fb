-- Member goods, batch points, marketing plans and the member report (VipGoods, VipBatchScoreEncourage, VipMarkPlanQuery, RptVipInfoQuery).
-- Member gifts: an item (vg_type 0) or a gift certificate (vg_type 1) given for vg_vip_num points and vg_vip_cash,
-- vg_num of them, by branch (ALL for every branch); branch_flag is the branch that set it.
CREATE TABLE t_rm_vip_good (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    item_no varchar(30) NOT NULL,
    vg_type char(1) NULL,
    vg_num int NULL,
    vip_limit_qty int NULL,
    vg_vip_num decimal(18, 2) NULL,
    vg_vip_cash decimal(18, 2) NULL,
    vg_bdate datetime NULL,
    vg_edate datetime NULL,
    branch_no varchar(20) NULL,
    branch_flag varchar(20) NULL
)
GO
-- Member marketing plans (VipMarkPlanQuery): approve_flag 0 new, 1 approved, 2 stopped; branch_no the branch that made it.
CREATE TABLE t_rm_vip_mkplan (
    plan_no varchar(30) NOT NULL PRIMARY KEY,
    plan_name nvarchar(100) NULL,
    approve_flag char(1) NULL,
    branch_no varchar(20) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    approve_man varchar(20) NULL,
    approve_date datetime NULL,
    stop_man varchar(20) NULL,
    stop_date datetime NULL
)
GO
