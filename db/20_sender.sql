-- Tables of the member-notice sender (006): its queue, send log and breakpoints, and the business
-- tables its notice queries read. Only the columns the sender's SQL uses.

-- Columns the sender reads on tables of 10_domain.sql
ALTER TABLE t_sys_system ADD
    is_changed char(1) NULL,
    sys_ver_flag char(1) NULL,
    sys_inited char(1) NULL,
    memo nvarchar(200) NULL
GO
ALTER TABLE t_rm_vip_info ADD openid varchar(64) NULL
GO

-- Notice queue: pending rows (send_flag '0') are written when the business happens;
-- send_flag 0 waiting / 1 SMS sent / 2 handed to WeChat; send_flag_wx 0 waiting / 1 sent / 2 not needed
CREATE TABLE mess_t_vip_message (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    mess_type nvarchar(20) NULL,
    oper_type char(1) NULL,
    send_flag char(1) NULL,
    send_flag_wx varchar(2) NULL,
    oper_date datetime NULL DEFAULT GETDATE(),
    branch_no varchar(20) NULL,
    card_id varchar(30) NULL,
    card_type varchar(2) NULL,
    to_card_type varchar(2) NULL,
    father_card varchar(30) NULL,
    giv_acc_num decimal(18, 4) NULL,
    change_amt decimal(18, 4) NULL,
    savelist_amt decimal(18, 4) NULL,
    acc_num decimal(18, 4) NULL,
    flow_no varchar(30) NULL,
    item_no varchar(40) NULL,
    flow_amt decimal(18, 4) NULL,
    send_year varchar(4) NULL,
    send_date varchar(10) NULL,
    card_little varchar(10) NULL,
    mess nvarchar(2000) NULL
)
GO
-- Send log
CREATE TABLE t_ms_mess_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    mobile varchar(30) NULL,
    mess nvarchar(2000) NULL,
    memo nvarchar(100) NULL,
    cust_name nvarchar(50) NULL,
    oper_date datetime NULL,
    send_date datetime NULL
)
GO
-- Breakpoints: the last processed flow id of a business table per notice (break_type)
CREATE TABLE mess_t_sys_breakpoint (
    table_name varchar(50) NOT NULL,
    break_type varchar(10) NOT NULL,
    flow_id varchar(30) NULL,
    memo varchar(100) NULL,
    oper_date datetime NULL
)
GO
-- Payments of sales (sell_way A) and returns (B)
CREATE TABLE t_rm_payflow (
    com_no int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    sell_way char(1) NULL,
    sale_amount decimal(18, 4) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_saleflow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    ret_flow_no varchar(30) NULL,
    flow_no varchar(30) NULL
)
GO
-- Stored-value card list: oper_type 1 recharge, 5 payment
CREATE TABLE t_rm_vip_savelist (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    voucher_no varchar(30) NULL,
    card_id varchar(30) NULL,
    flow_no varchar(30) NULL,
    oper_type char(1) NULL,
    com_flag char(1) NULL,
    ope_date datetime NULL,
    oper_des nvarchar(100) NULL,
    sav_amt decimal(18, 4) NULL
)
GO
-- Count-card recharge sheets
CREATE TABLE t_rm_vip_stored (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    sheet_no varchar(30) NULL,
    card_id varchar(30) NULL,
    server_no varchar(30) NULL,
    valid_date datetime NULL,
    oper_date datetime NULL,
    branch_no varchar(20) NULL,
    com_flag char(1) NULL,
    sheet_amt decimal(18, 2) NULL,
    store_count decimal(18, 2) NULL,
    approve_flag char(1) NULL,
    oper_id varchar(20) NULL,
    approve_man varchar(20) NULL,
    approve_date datetime NULL,
    pay_way varchar(10) NULL,
    pay_card varchar(50) NULL,
    package_sheet varchar(30) NULL,
    memo nvarchar(200) NULL,
    first_flag char(1) NULL
)
GO
-- Count-card consumption
CREATE TABLE t_rm_vip_stored_saleflow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    sheet_no varchar(30) NULL,
    tel_no varchar(30) NULL,
    cust_no varchar(30) NULL,
    cust_name nvarchar(50) NULL,
    oper_date datetime NULL,
    branch_no varchar(20) NULL,
    server_no varchar(30) NULL,
    consume_count decimal(18, 2) NULL,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    sell_way char(1) NULL,
    consume_amt decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    jishi_no varchar(20) NULL,
    memo nvarchar(200) NULL,
    ref_flow_id varchar(30) NULL
)
GO
-- Deposits (sell_way A) and pick-ups (B)
CREATE TABLE t_rm_tend_luggage_info (
    com_no int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    cust_name nvarchar(50) NULL,
    cust_tel varchar(30) NULL,
    reason_no varchar(20) NULL,
    flow_id int NULL,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    card_no varchar(30) NULL,
    item_no varchar(40) NULL,
    other2 nvarchar(200) NULL,
    branch_no varchar(20) NULL,
    sell_way char(1) NULL,
    com_flag char(1) NULL,
    memo nvarchar(100) NULL,
    oper_date datetime NULL
)
GO

-- Sending settings read by the sender's start (WxMessageSend.SendSchedule): one row per setting.
-- _flag 1 switches a notice on, _num is its threshold, _text its template (tags: #vip_name #card_no #mobile #acc_num
-- #residual_amt #flow_no #sale_amt #save_amt #other2 #date #sale_date #branch_name #stored_name #stored_expire_time #stored_sheet_no).
INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value, sys_var_desc) VALUES
('mess_send_hours', N'业务发生后多少小时内发送', '24', N'会员通知'),
('mess_time_start', N'生日、剩余积分提醒每日开始时间', '00:00:00', N'会员通知'),
('mess_time_end', N'生日、剩余积分提醒每日结束时间', '23:59:59', N'会员通知'),
('mess_birth_save', N'生日提醒时段（1/9 为 9 点以后）', '0', N'会员通知'),
('mess_lowamt_flag', N'储值卡余额提醒', '1', N'会员通知'),
('mess_lowamt_num', N'储值卡余额低于（元）', '50', N'会员通知'),
('mess_lowamt_text', N'储值卡余额提醒内容', N'尊敬的#vip_name，您的储值卡余额为#residual_amt元，请及时充值。', N'会员通知'),
('mess_consume_flag', N'会员消费满提醒', '1', N'会员通知'),
('mess_consume_num', N'会员消费满（元）', '100', N'会员通知'),
('mess_consume_single', N'按单笔消费', '0', N'会员通知'),
('mess_consume_text', N'会员消费满提醒内容', N'尊敬的#vip_name，您本次消费#sale_amt元（单号#flow_no），当前积分#acc_num。', N'会员通知'),
('mess_jici_flag', N'计次消费提醒', '1', N'会员通知'),
('mess_jici_num', N'计次消费次数超过', '0', N'会员通知'),
('mess_jici_text', N'计次消费提醒内容', N'尊敬的#vip_name，您于#sale_date在#branch_name使用了#stored_name（单号#stored_sheet_no）。', N'会员通知'),
('mess_deposit_flag', N'寄存提醒', '1', N'会员通知'),
('mess_deposit_text', N'寄存提醒内容', N'尊敬的#vip_name，您寄存的商品已登记（单号#flow_no）。', N'会员通知'),
('mess_pickup_flag', N'取货提醒', '1', N'会员通知'),
('mess_pickup_text', N'取货提醒内容', N'尊敬的#vip_name，您已取走寄存的#other2（单号#flow_no）。', N'会员通知'),
('mess_return_flag', N'退货提醒', '1', N'会员通知'),
('mess_return_text', N'退货提醒内容', N'尊敬的#vip_name，您的退货（单号#flow_no）已办理，金额#sale_amt元。', N'会员通知'),
('mess_birth_flag', N'会员生日提醒', '1', N'会员通知'),
('mess_birth_num', N'生日前几天', '3', N'会员通知'),
('mess_birth_text', N'会员生日提醒内容', N'尊敬的#vip_name，祝您生日快乐！', N'会员通知'),
('mess_baby_flag', N'宝宝生日提醒', '1', N'会员通知'),
('mess_baby_num', N'宝宝生日前几天', '3', N'会员通知'),
('mess_baby_text', N'宝宝生日提醒内容', N'尊敬的#vip_name，祝您的宝宝生日快乐！', N'会员通知'),
('mess_acc_flag', N'会员积分满提醒', '1', N'会员通知'),
('mess_acc_num', N'积分满（分）', '1000', N'会员通知'),
('mess_acc_text', N'会员积分满提醒内容', N'尊敬的#vip_name，您的积分已达#acc_num分。', N'会员通知'),
('mess_remacc_flag', N'剩余积分提醒', '1', N'会员通知'),
('mess_remacc_num', N'剩余积分满（分）', '500', N'会员通知'),
('mess_remacc_text', N'剩余积分提醒内容', N'尊敬的#vip_name，您当前剩余积分#acc_num分，欢迎兑换礼品。', N'会员通知'),
('mess_savpay_flag', N'储值卡消费提醒', '1', N'会员通知'),
('mess_savpay_only', N'只发消费满金额的储值卡消费', '0', N'会员通知'),
('mess_savpay_num', N'储值卡消费金额满（元）', '0', N'会员通知'),
('mess_savpay_text', N'储值卡消费提醒内容', N'尊敬的#vip_name，您的储值卡本次支付#save_amt元（单号#flow_no），余额#residual_amt元。', N'会员通知'),
('mess_savadd_flag', N'储值卡充值提醒', '1', N'会员通知'),
('mess_savadd_text', N'储值卡充值提醒内容', N'尊敬的#vip_name，您的储值卡已充值#save_amt元，余额#residual_amt元。', N'会员通知'),
('mess_jiciadd_flag', N'计次充值提醒', '1', N'会员通知'),
('mess_jiciadd_text', N'计次充值提醒内容', N'尊敬的#vip_name，您已充值#stored_name，有效期至#stored_expire_time（#branch_name）。', N'会员通知'),
('mess_newcard_flag', N'新办会员提醒', '1', N'会员通知'),
('mess_newcard_text', N'新办会员提醒内容', N'欢迎#vip_name成为我们的会员，您的卡号为#card_no。', N'会员通知')
GO

-- Demo members (card ids DEMO…) with pending notices, so that the first `start.sh sender` on a new database
-- has something to send: a low balance (20.00), a birthday and points reached.
INSERT INTO t_rm_vip_info (card_id, card_no, card_status, vip_name, mobile, acc_num, dec_num, residual_amt) VALUES
('DEMO0001', 'DEMO0001', '0', N'张三', '13800000001', 0, 0, 'iuyx5ZGNFac='),
('DEMO0002', 'DEMO0002', '0', N'李四', '13800000002', 0, 0, NULL),
('DEMO0003', 'DEMO0003', '0', N'王五', '13800000003', 1200, 0, NULL)
GO
INSERT INTO mess_t_vip_message (mess_type, oper_type, send_flag, send_flag_wx, card_id) VALUES
('V', 'V', '0', '0', 'DEMO0001'),
('7', '7', '0', '0', 'DEMO0002'),
('9', '9', '0', '0', 'DEMO0003')
GO
