-- Tables of the item pages.

-- Extra barcodes of an item (one item, several barcodes).
-- t_bd_item_barcode: created in db/63_pos_download.sql
-- New-item applications of the branches; approved ones go into t_bd_item_info.
CREATE TABLE t_bd_appitem_info (
    item_no varchar(30) NOT NULL PRIMARY KEY,
    item_name nvarchar(200) NULL,
    app_branch_no varchar(20) NULL,
    status char(1) NULL,
    item_subno varchar(30) NULL,
    item_subname nvarchar(200) NULL,
    item_rem varchar(40) NULL,
    item_clsno varchar(20) NULL,
    item_brand varchar(20) NULL,
    main_supcust varchar(20) NULL,
    item_sup_flag varchar(40) NULL,
    sup_ly_rate decimal(18, 4) NULL,
    item_supcust varchar(40) NULL,
    unit_no nvarchar(40) NULL,
    item_size nvarchar(200) NULL,
    product_area nvarchar(200) NULL,
    combine_sta char(1) NULL,
    measure_flag char(1) NULL,
    sale_flag char(1) NULL,
    stock_type varchar(40) NULL,
    dpfm_type varchar(40) NULL,
    po_cycle int NULL,
    valid_days decimal(18, 4) NULL,
    vip_acc_flag varchar(40) NULL,
    vip_acc_num decimal(18, 2) NULL,
    purchase_spec decimal(18, 4) NULL,
    price decimal(18, 4) NULL,
    sale_price decimal(18, 4) NULL,
    vip_price decimal(18, 4) NULL,
    vip_price2 decimal(18, 4) NULL,
    vip_price3 decimal(18, 4) NULL,
    vip_price4 decimal(18, 4) NULL,
    vip_price5 decimal(18, 4) NULL,
    base_price decimal(18, 4) NULL,
    base_price1 decimal(18, 4) NULL,
    base_price2 decimal(18, 4) NULL,
    base_price3 decimal(18, 4) NULL,
    base_price4 decimal(18, 4) NULL,
    base_price5 decimal(18, 4) NULL,
    base_price6 decimal(18, 4) NULL,
    base_price7 decimal(18, 4) NULL,
    base_price8 decimal(18, 4) NULL,
    sale_min_price decimal(18, 4) NULL,
    scheme_price decimal(18, 4) NULL,
    return_rate decimal(18, 4) NULL,
    purchase_tax decimal(18, 4) NULL,
    sale_tax decimal(18, 4) NULL,
    change_price varchar(40) NULL,
    en_dis varchar(40) NULL,
    en_gift varchar(40) NULL,
    base_sn_flag varchar(40) NULL,
    branch_price varchar(40) NULL,
    item_stock varchar(40) NULL,
    pro_code1 varchar(30) NULL,
    pro_code2 varchar(30) NULL,
    pro_code3 varchar(30) NULL,
    pro_code4 varchar(30) NULL,
    pro_code5 varchar(30) NULL,
    pro_code6 varchar(30) NULL,
    pro_code7 varchar(30) NULL,
    pro_code8 varchar(30) NULL,
    pro_code9 varchar(30) NULL,
    item_picture varchar(40) NULL,
    memo nvarchar(200) NULL,
    oper_id varchar(40) NULL,
    build_date datetime NULL,
    modify_oper_id varchar(40) NULL,
    modify_date datetime NULL,
    approve_flag char(1) NULL
)
GO
-- Batch stock of an item in a branch (barcode 0 is the zero batch).
-- t_im_barcode_stock: created in db/62_pos_stock.sql
-- Components of combined, split, auto-transfer (4) and auto-process (P) items.
-- t_bd_item_combsplit: created in db/62_pos_stock.sql
-- Components of mixed-sale items.
-- t_bd_item_element: created in db/63_pos_download.sql
-- Milk stages of mother-and-baby items.
CREATE TABLE t_bd_milkstage_define (
    milkstage_no varchar(20) NOT NULL PRIMARY KEY,
    milkstage_name nvarchar(50) NULL
)
GO
-- Tax classification codes of items.
CREATE TABLE t_bd_item_tax (
    item_no varchar(30) NOT NULL PRIMARY KEY,
    tax_no varchar(40) NULL,
    oper_date datetime NULL
)
GO
-- Online-shop multi-unit items: the items of each spec (base code type GG) with their unit and quantity.
CREATE TABLE t_bd_item_multi_unit (
    spec_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    unit_no nvarchar(20) NULL,
    unit_qty decimal(18, 4) NULL
)
GO
-- Defaults of new items (the row item_no = default).
CREATE TABLE t_bd_item_setup (
    item_no varchar(40) NOT NULL PRIMARY KEY,
    item_subno varchar(40) NULL,
    item_name nvarchar(200) NULL,
    item_subname nvarchar(200) NULL,
    item_clsno varchar(40) NULL,
    item_brand varchar(40) NULL,
    item_brandname nvarchar(200) NULL,
    combine_sta varchar(40) NULL,
    item_rem varchar(40) NULL,
    unit_no varchar(40) NULL,
    item_size nvarchar(200) NULL,
    main_supcust varchar(40) NULL,
    purchase_tax decimal(18, 4) NULL,
    sale_tax decimal(18, 4) NULL,
    price decimal(18, 4) NULL,
    sale_price decimal(18, 4) NULL,
    base_price decimal(18, 4) NULL,
    vip_price decimal(18, 4) NULL,
    po_cycle int NULL,
    sale_min_price decimal(18, 4) NULL,
    trans_price decimal(18, 4) NULL,
    item_stock varchar(40) NULL,
    branch_price varchar(40) NULL,
    change_price varchar(40) NULL,
    promote_flag varchar(40) NULL,
    vip_acc_flag varchar(40) NULL,
    en_dis varchar(40) NULL,
    status varchar(40) NULL,
    en_gift varchar(40) NULL,
    dpfm_type varchar(40) NULL,
    return_rate decimal(18, 4) NULL
)
GO
-- Label and kitchen printing flags of items (1 prints).
CREATE TABLE t_bd_item_print (
    item_no varchar(30) NOT NULL PRIMARY KEY,
    Label_print int NULL,
    Kitchen_print1 int NULL,
    Kitchen_print2 int NULL,
    Kitchen_print3 int NULL,
    Kitchen_print4 int NULL
)
GO
-- Operators' data grants: data_type 0 item class, 1 brand; data_grant 1 granted.
CREATE TABLE t_sys_oper_data_grant (
    oper_id varchar(20) NOT NULL,
    data_type char(1) NOT NULL,
    data_no varchar(20) NOT NULL,
    data_grant char(1) NULL,
    other nvarchar(100) NULL
)
GO
-- Licence types that brands refer to (t_bd_item_brand.licence_type).
CREATE TABLE t_bd_licence_type (
    type_no varchar(20) NOT NULL PRIMARY KEY,
    type_name nvarchar(50) NULL
)
GO

-- Discarded items (Bas_ItemOutDis): the item rows moved out of t_bd_item_info, same columns
SELECT * INTO t_bd_item_info_dis FROM t_bd_item_info WHERE 1 = 0
GO
