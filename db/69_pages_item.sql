-- Tables of the item pages (issue 19).

-- Extra barcodes of an item (one item, several barcodes).
CREATE TABLE t_bd_item_barcode (
    item_barcode varchar(40) NOT NULL PRIMARY KEY,
    item_no varchar(30) NOT NULL
)
GO
-- New-item applications of the branches; approved ones go into t_bd_item_info.
CREATE TABLE t_bd_appitem_info (
    item_no varchar(30) NOT NULL PRIMARY KEY,
    item_name nvarchar(200) NULL,
    app_branch_no varchar(20) NULL,
    status char(1) NULL
)
GO
-- Batch stock of an item in a branch (barcode 0 is the zero batch).
CREATE TABLE t_im_barcode_stock (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_barcode varchar(40) NOT NULL,
    stock_qty decimal(18, 4) NULL,
    produce_date datetime NULL,
    valid_date datetime NULL
)
GO
-- Prices of an item per branch; sale_flag 0 normal, 1 phased out, 2 stop sale, 3 stop buy.
CREATE TABLE t_pc_branch_price (
    branch_no varchar(20) NOT NULL,
    item_no varchar(30) NOT NULL,
    sale_flag char(1) NULL,
    price decimal(18, 4) NULL,
    base_price decimal(18, 4) NULL,
    sale_price decimal(18, 4) NULL,
    scheme_price decimal(18, 4) NULL,
    vip_price decimal(18, 4) NULL,
    vip_price2 decimal(18, 4) NULL,
    vip_price3 decimal(18, 4) NULL,
    vip_price4 decimal(18, 4) NULL,
    vip_price5 decimal(18, 4) NULL,
    base_price1 decimal(18, 4) NULL,
    base_price2 decimal(18, 4) NULL,
    base_price3 decimal(18, 4) NULL,
    base_price4 decimal(18, 4) NULL,
    base_price5 decimal(18, 4) NULL,
    base_price6 decimal(18, 4) NULL,
    base_price7 decimal(18, 4) NULL,
    base_price8 decimal(18, 4) NULL,
    PRIMARY KEY (branch_no, item_no)
)
GO
-- Components of combined, split, auto-transfer (4) and auto-process (P) items.
CREATE TABLE t_bd_item_combsplit (
    comb_item_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL
)
GO
-- Components of mixed-sale items.
CREATE TABLE t_bd_item_element (
    comb_item_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL
)
GO
-- Milk stages of mother-and-baby items.
CREATE TABLE t_bd_milkstage_define (
    milkstage_no varchar(20) NOT NULL PRIMARY KEY,
    milkstage_name nvarchar(50) NULL
)
GO
