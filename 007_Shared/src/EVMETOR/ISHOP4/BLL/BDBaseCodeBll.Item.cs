using System;
using System.Linq;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBaseCodeBll
    {
        /// <summary>
        /// 商品上直接填写的属性值codeName还不在代码类别typeNo中时，以下一个数字编码加为代码
        /// </summary>
        public int GenerateBaseCode(string typeNo, string codeName)
        {
            DataTable dt = DBHelper.GetData("SELECT code_id, code_name FROM t_bd_base_code WHERE type_no = @type_no", DBHelper.Param("@type_no", typeNo));
            if (dt.Rows.Cast<DataRow>().Any(r => r["code_name"].ToString().Trim() == codeName.Trim()))
            {
                return 0;
            }
            long next = dt.Rows.Cast<DataRow>().Select(r => { long n; return long.TryParse(r["code_id"].ToString().Trim(), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1;
            return Insert(new t_bd_base_code { type_no = typeNo, code_id = next.ToString(), code_name = codeName.Trim(), memo = string.Empty });
        }
    }
}
