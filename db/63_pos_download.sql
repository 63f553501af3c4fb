-- POS downloads and uploads (DownloadService, UploadService).
-- modify_date is the time stamp (TS) of incremental downloads: a till downloads the rows changed after its last TS.

-- Items: barcodes, combined items and their components, code matching, kitchen printing per branch.
CREATE TABLE t_bd_item_barcode (
    item_barcode varchar(30) NOT NULL PRIMARY KEY,
    item_no varchar(30) NOT NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_bd_item_comb (
    comb_item_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_bd_item_element (
    comb_item_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_bd_item_match (
    item_no varchar(30) NOT NULL,
    match_no varchar(30) NOT NULL,
    branch_no varchar(20) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_bd_item_kitchen_print (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    print_name nvarchar(100) NULL,
    modify_date datetime NULL
)
GO
-- Dictionary codes (type_no: kind of code, e.g. void reasons).
CREATE TABLE t_bd_base_code (
    type_no varchar(20) NOT NULL,
    code_id varchar(20) NOT NULL,
    code_name nvarchar(100) NULL,
    memo nvarchar(200) NULL,
    display_flag char(1) NULL,
    PRIMARY KEY (type_no, code_id)
)
GO
-- Branch prices.
CREATE TABLE t_bd_branch_price (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    sale_price decimal(18, 4) NULL,
    vip_price decimal(18, 4) NULL,
    modify_date datetime NULL,
    PRIMARY KEY (branch_no, item_no)
)
GO
-- Members: birthday gift plans, WeChat shop awards, Plus members and prices, member settings, stored-value payment
-- ways, service fees (branch_no '' or NULL: all branches).
CREATE TABLE t_rm_vip_birthday_plan_master (
    plan_no varchar(30) NOT NULL PRIMARY KEY,
    plan_name nvarchar(100) NULL,
    branch_no varchar(20) NULL,
    begin_date datetime NULL,
    end_date datetime NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_birthday_plan_detail (
    plan_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL
)
GO
CREATE TABLE t_rm_wxshop_award (
    award_no varchar(30) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    item_no varchar(30) NULL,
    award_amt decimal(18, 2) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_plus_info (
    card_id varchar(30) NOT NULL PRIMARY KEY,
    plus_type varchar(20) NULL,
    begin_date datetime NULL,
    end_date datetime NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_rm_vip_plus_price (
    item_no varchar(30) NOT NULL,
    branch_no varchar(20) NULL,
    plus_price decimal(18, 4) NULL,
    modify_date datetime NULL
)
GO
-- t_rm_vip_setup: created in db/60_pos_member.sql
CREATE TABLE t_rm_vip_savepay_set (
    pay_way varchar(10) NOT NULL,
    branch_no varchar(20) NULL,
    save_flag char(1) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_rm_service_fee (
    fee_no varchar(20) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    fee_name nvarchar(100) NULL,
    fee_rate decimal(18, 4) NULL,
    modify_date datetime NULL
)
GO
-- Dual-screen ads (adver_content: the ad's file in DoubleScreenFiles or its text; com_no: the partner).
CREATE TABLE t_bd_adver_info (
    adver_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    adver_type varchar(10) NOT NULL,
    branch_no varchar(20) NULL,
    adver_content nvarchar(500) NULL,
    com_no varchar(30) NULL
)
GO
-- Till styles and supported formats per branch.
CREATE TABLE t_sys_branch_cashier_style (
    branch_no varchar(20) NULL,
    style_id varchar(30) NOT NULL,
    style_value nvarchar(2000) NULL,
    modify_date datetime NULL
)
GO
CREATE TABLE t_sys_branch_format_support (
    branch_no varchar(20) NULL,
    format_id varchar(30) NOT NULL,
    support_flag char(1) NULL,
    modify_date datetime NULL
)
GO
-- Mail messages and the branches they go to.
CREATE TABLE t_sys_mailmsg_info (
    msg_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    oper_id varchar(20) NULL,
    msg_from varchar(20) NULL,
    msg_subject nvarchar(200) NULL,
    msg_detail nvarchar(4000) NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_sys_mailmsg_branch (
    msg_id int NOT NULL,
    branch_no varchar(20) NOT NULL,
    read_flag char(1) NULL,
    PRIMARY KEY (msg_id, branch_no)
)
GO
-- Uploaded with the sales: lottery prizes, prizes not yet cashed (cash_flag 1 cashed), online payments not booked.
-- t_rm_lottery_flow: created in db/61_pos_jici.sql
CREATE TABLE t_rm_lottery_loss (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    flow_no varchar(30) NULL,
    lottery_no varchar(50) NULL,
    prize_amt decimal(18, 2) NULL,
    cash_flag char(1) NULL,
    cash_date datetime NULL,
    oper_date datetime NULL
)
GO
CREATE TABLE t_rm_noacc_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    flow_no varchar(30) NULL,
    pay_way varchar(10) NULL,
    pay_amount decimal(18, 4) NULL,
    oper_date datetime NULL
)
GO
-- Function keys used at the tills.
CREATE TABLE t_rm_pos_func_oper (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    pos_id varchar(20) NULL,
    oper_id varchar(20) NULL,
    func_id varchar(20) NULL,
    oper_date datetime NULL,
    memo nvarchar(200) NULL
)
GO
-- Member card payments made while a till was offline (resolve_flag 0 waiting, 1 booked to t_rm_vip_savelist).
CREATE TABLE t_rm_cav_flow (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    branch_no varchar(20) NULL,
    pos_id varchar(20) NULL,
    flow_no varchar(30) NULL,
    card_id varchar(30) NULL,
    cav_amt decimal(18, 2) NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    resolve_flag char(1) NULL,
    resolve_date datetime NULL
)
GO
