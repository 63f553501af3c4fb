-- Tables of the Web API for tills (005 POSController).

-- A branch's own function keys of the till (UploadDiyKeys/GetDiyKeys).
CREATE TABLE t_rm_function_diy (
    flow_id varchar(20) NULL,
    func_id varchar(20) NULL,
    func_name nvarchar(50) NULL,
    pos_key varchar(50) NULL,
    flag char(1) NULL,
    memo nvarchar(100) NULL,
    type varchar(10) NULL,
    branch_no varchar(20) NOT NULL
)
GO
