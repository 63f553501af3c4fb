/*
 * Looks up the codes of one type by exact name and returns type, id, name and memo, sorted by id.
 * A null name is sent as '' and so matches only codes whose name is empty.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBaseCodeBll
    {
        /// <summary>
        /// 代码类别typeNo中名称为codeName的代码
        /// </summary>
        public DataTable SelectByTypeNoAndCodeName(string typeNo, string codeName)
        {
            return DBHelper.GetData("SELECT type_no, code_id, code_name, memo FROM t_bd_base_code WHERE type_no = @type_no AND code_name = @code_name ORDER BY code_id",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_name", codeName ?? string.Empty));
        }
    }
}
