-- Item list and component settings (BasItemList, ProCode_Bas_ItemElementSet).

-- The components of a mixed-sale item set for one branch (ProCode_Bas_ItemElementSet); the head office's are in
-- t_bd_item_element, which a branch uses until it has its own.
CREATE TABLE t_bd_item_element_branch (
    branch_no varchar(20) NOT NULL,
    comb_item_no varchar(30) NOT NULL,
    item_no varchar(30) NOT NULL,
    item_qty decimal(18, 4) NULL,
    modify_date datetime NULL
)
GO
