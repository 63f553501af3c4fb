-- The member, stored-value, points, count-card, gift-certificate and stock-query pages of the back office.
-- Gifts to a member by level: give_type 1 points on a new member; give_flag 1 given, give_val how much.
CREATE TABLE t_rm_vip_give_set (
    vip_type varchar(20) NOT NULL,
    give_type char(1) NOT NULL,
    give_flag char(1) NULL,
    give_val decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- Points turned into stored value: a tier of vip_acc points gives vip_amt (card_type 0 for all levels).
CREATE TABLE t_vip_acctoamt_set (
    card_type varchar(20) NOT NULL,
    vip_acc decimal(18, 2) NOT NULL,
    vip_amt decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL
)
GO
-- The code category of count-card types (JCType, JCPlan).
INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('JC', N'计次类型')
GO
-- Gift certificate classes (a tree by cert_parent) and the certificate settings listed by GiftCertificateSet.
CREATE TABLE t_rm_gift_cert_cls (
    cert_clsno varchar(20) NOT NULL PRIMARY KEY,
    cert_clsname varchar(60) NULL,
    cert_parent varchar(20) NULL,
    cert_flag char(1) NULL,
    display_flag char(1) NULL,
    comp_rate numeric(16,4) NULL
)
GO
CREATE TABLE t_rm_gift_cert_set (
    cert_code varchar(30) NOT NULL PRIMARY KEY,
    cert_clsno varchar(20) NULL,
    send_status char(1) NULL,
    usedscene char(1) NULL,
    memo varchar(200) NULL,
    oper_date datetime NULL
)
GO
-- Stored-value payment rates of a member level by item class (set_type C) or brand (B) (SavePaySetting).
CREATE TABLE t_rm_vip_savepay (
    vip_type varchar(20) NOT NULL,
    set_type char(1) NOT NULL,
    type_no varchar(20) NOT NULL,
    pay_rate decimal(18, 2) NULL
)
GO
