-- Tables of the shared library (002 domain services and validators, 003 repository).

CREATE TABLE t_sys_system (
    sys_var_id varchar(50) NOT NULL PRIMARY KEY,
    sys_var_name nvarchar(100) NULL,
    sys_var_value nvarchar(4000) NULL,
    sys_var_desc nvarchar(200) NULL
)
GO
CREATE TABLE t_bd_branch_info (
    branch_no varchar(20) NOT NULL PRIMARY KEY,
    branch_name nvarchar(100) NULL,
    close_flag char(1) NULL,
    branch_clsno varchar(20) NULL,
    isviponly char(1) NULL,
    address nvarchar(200) NULL,
    branch_tel varchar(50) NULL,
    memo nvarchar(200) NULL,
    net_flag char(1) NULL,
    branch_zno varchar(60) NULL
)
GO
CREATE TABLE t_rm_vip_type (
    type_id varchar(20) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL,
    sale_way char(1) NULL,
    price_type char(1) NULL,
    saving_flag char(1) NULL,
    discount decimal(18, 4) NULL,
    acc_flag char(1) NULL,
    item_flag char(1) NULL,
    branch_clsno varchar(20) NULL,
    limit_times decimal(18, 2) NULL
)
GO
CREATE TABLE t_rm_vip_info (
    card_id varchar(30) NOT NULL PRIMARY KEY,
    card_no varchar(30) NULL,
    save_amt decimal(18, 2) NULL,
    card_type varchar(20) NULL,
    card_status char(1) NULL,
    com_flag char(1) NULL,
    com_branch varchar(20) NULL,
    branch_no varchar(20) NULL,
    vip_name nvarchar(50) NULL,
    vip_tel varchar(30) NULL,
    mobile varchar(30) NULL,
    social_id varchar(30) NULL,
    company nvarchar(100) NULL,
    memo nvarchar(200) NULL,
    pass varchar(50) NULL,
    favor nvarchar(100) NULL,
    homeplace nvarchar(100) NULL,
    reg_place nvarchar(100) NULL,
    live_place nvarchar(100) NULL,
    vip_add nvarchar(200) NULL,
    bth_flag char(1) NULL,
    birthday datetime NULL,
    use_num decimal(18, 2) NULL,
    consum_count decimal(18, 2) NULL,
    acc_num decimal(18, 2) NULL,
    dec_num decimal(18, 2) NULL,
    residual_amt varchar(100) NULL,
    GWQAmt decimal(18, 2) NULL,
    vip_creditamt decimal(18, 2) NULL,
    vip_start_date datetime NULL,
    vip_end_date datetime NULL,
    sav_start_date datetime NULL,
    sav_end_date datetime NULL,
    sale_id varchar(20) NULL,
    saleman_id varchar(20) NULL,
    referrer_id varchar(30) NULL,
    oper_date datetime NULL,
    modify_date datetime NULL,
    vip_date datetime NULL,
    vip_sex nvarchar(2) NULL,
    vip_zjm varchar(50) NULL,
    vip_email varchar(100) NULL,
    vip_add1 nvarchar(50) NULL,
    vip_zip varchar(20) NULL,
    vip_tax decimal(18, 2) NULL,
    consum_amt decimal(18, 2) NULL,
    now_acc_num decimal(18, 2) NULL,
    item_amt decimal(18, 2) NULL,
    source_card_id varchar(30) NULL,
    marriage nvarchar(10) NULL,
    degree nvarchar(50) NULL,
    duty nvarchar(50) NULL,
    salary_level nvarchar(20) NULL,
    nation nvarchar(20) NULL,
    height decimal(18, 2) NULL,
    weight decimal(18, 2) NULL,
    blood_type nvarchar(10) NULL,
    vip_credentials nvarchar(20) NULL,
    vip_work nvarchar(10) NULL,
    vip_intent nvarchar(10) NULL,
    photo nvarchar(200) NULL,
    picture_type varchar(10) NULL,
    annex_property1 varchar(20) NULL,
    annex_property2 varchar(20) NULL,
    annex_property3 varchar(20) NULL,
    annex_property4 varchar(20) NULL,
    annex_property5 varchar(20) NULL,
    annex_property6 varchar(20) NULL,
    annex_property7 varchar(20) NULL,
    annex_property8 varchar(20) NULL,
    annex_property9 varchar(20) NULL,
    annex_property10 varchar(20) NULL,
    vip_spec_date1 datetime NULL,
    vip_spec_date2 datetime NULL,
    vip_spec_date3 datetime NULL,
    modify_oper varchar(20) NULL,
    hz_pfwt varchar(10) NULL,
    hz_date datetime NULL,
    hz_memo nvarchar(200) NULL,
    hz_zz varchar(50) NULL,
    hz_qgyy varchar(10) NULL,
    hz_pffn varchar(50) NULL,
    hz_gzsx varchar(50) NULL
)
GO
CREATE TABLE t_rm_vip_discount (
    vip_type varchar(20) NOT NULL,
    acc_num decimal(18, 2) NOT NULL,
    acc_disc decimal(18, 4) NOT NULL,
    memo nvarchar(200) NULL
)
GO
CREATE TABLE t_rm_vip_acclist (
    flow_id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    card_id varchar(30) NULL,
    card_no varchar(30) NULL,
    card_type varchar(20) NULL,
    branch_no varchar(20) NULL,
    db_flag char(1) NULL,
    acc_num decimal(18, 2) NULL,
    remain_acc decimal(18, 2) NULL,
    oper_des nvarchar(100) NULL,
    oper_type char(1) NULL,
    oper_id varchar(20) NULL,
    ope_date datetime NULL,
    memo nvarchar(200) NULL,
    flow_no varchar(30) NULL
)
GO
CREATE TABLE t_rm_saleman (
    sale_id varchar(20) NOT NULL PRIMARY KEY,
    sale_status char(1) NULL,
    sale_type char(1) NULL
)
GO
CREATE TABLE t_rm_vip_plusmaster (
    sheet_no varchar(30) NOT NULL PRIMARY KEY,
    approve_flag char(1) NULL,
    plan_name nvarchar(100) NULL
)
GO
CREATE TABLE t_rm_vip_packageinfo (
    package_no varchar(30) NOT NULL PRIMARY KEY,
    approve_flag char(1) NULL,
    branch_no varchar(500) NULL,
    package_name nvarchar(100) NULL,
    package_type varchar(10) NULL,
    package_amt decimal(18, 2) NULL,
    valid_days int NULL
)
GO
CREATE TABLE t_rm_vip_packageplan_master (
    package_planno varchar(30) NOT NULL PRIMARY KEY,
    approve_flag char(1) NULL,
    branch_no varchar(500) NULL,
    plan_name nvarchar(100) NULL
)
GO
CREATE TABLE t_rm_vip_storedinfo (
    server_no varchar(30) NOT NULL PRIMARY KEY,
    server_name nvarchar(100) NULL,
    limit_sendbranch char(1) NULL,
    jici_type varchar(10) NULL,
    branch_no varchar(20) NULL,
    store_count decimal(18, 2) NULL,
    store_amt decimal(18, 2) NULL,
    valid_days int NULL,
    limit_use_times int NULL,
    memo nvarchar(200) NULL,
    oper_date datetime NULL,
    type_no varchar(20) NULL,
    save_amt decimal(18, 2) NULL,
    give_amt decimal(18, 2) NULL
)
GO
CREATE TABLE t_rm_vip_storedinfo_branch (
    server_no varchar(30) NOT NULL,
    branch_no varchar(20) NOT NULL,
    flag char(1) NULL
)
GO
