-- POS Web API, POSController.Appointments: count-card rooms and their bookings, pay-reward plans
-- Rooms of a branch: room_status 0 free, 1 in use (by card_id from dt_bdate to dt_edate)
CREATE TABLE t_rm_jici_room (
    branch_no varchar(20) NOT NULL,
    jici_roomno varchar(20) NOT NULL,
    room_name nvarchar(50) NULL,
    room_status char(1) NULL,
    card_id varchar(30) NULL,
    dt_bdate datetime NULL,
    dt_edate datetime NULL,
    oper_id varchar(20) NULL,
    PRIMARY KEY (branch_no, jici_roomno)
)
GO
-- Room bookings: status 0 booked, 1 checked in, 2 cancelled
CREATE TABLE t_rm_jici_room_reserve (
    flow_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    jici_roomno varchar(20) NULL,
    card_id varchar(30) NULL,
    dt_bdate datetime NULL,
    dt_edate datetime NULL,
    status char(1) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Pay-reward plans: paying at least pay_amt by pay_way between begin_date and end_date earns reward_amt
CREATE TABLE t_rm_pay_reward (
    plan_no varchar(20) NOT NULL PRIMARY KEY,
    plan_name nvarchar(50) NULL,
    pay_way varchar(10) NULL,
    pay_amt decimal(18, 4) NULL,
    reward_amt decimal(18, 4) NULL,
    begin_date datetime NULL,
    end_date datetime NULL
)
GO
