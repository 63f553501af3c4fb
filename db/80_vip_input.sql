-- The member record card (ProCode_Bas_VipInfoInput).
-- Member tags and the tags given to a member.
CREATE TABLE t_rm_vip_tag (
    tag_id varchar(20) NOT NULL PRIMARY KEY,
    tag_name nvarchar(50) NULL
)
GO
CREATE TABLE t_rm_vip_tag_detail (
    card_id varchar(30) NOT NULL,
    tag_id varchar(20) NOT NULL,
    oper_id varchar(20) NULL,
    oper_date datetime NULL,
    PRIMARY KEY (card_id, tag_id)
)
GO
-- The members of a marketing group (t_rm_vip_group).
CREATE TABLE t_rm_vip_group_detail (
    group_no varchar(20) NOT NULL,
    card_id varchar(30) NOT NULL,
    PRIMARY KEY (group_no, card_id)
)
GO
-- A member's delivery area (a customer class, type C, of t_bd_supcust_cls).
CREATE TABLE t_rm_vip_area (
    vip_card_id varchar(30) NOT NULL PRIMARY KEY,
    area_id varchar(20) NULL
)
GO
-- Which of the member card's extra dates (d1-d3) are in use.
CREATE TABLE t_rm_vip_proname (
    type_no varchar(10) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL,
    use_flag char(1) NULL
)
GO
-- The code category of the health data's entity types (t_bd_base_code type ET), kept on the basic-code page.
INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('ET', N'会员实体类型')
GO
