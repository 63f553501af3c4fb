/*
 * Provides base-code helpers used with goods: it adds a typed attribute value as a new code, pages
 * the codes of one type, pages multi-unit goods under a spec and reads codes by type with an
 * optional id. GenerateBaseCode reads all codes of the type once and then either stops on a name
 * match or inserts through Insert. The paging methods pass SQL pieces and parameters to
 * PagingQuery.Fill.
 */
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
            // Both names are trimmed before comparing, and codeName must not be null. A match
            // inserts nothing and returns 0.
            if (dt.Rows.Cast<DataRow>().Any(r => r["code_name"].ToString().Trim() == codeName.Trim()))
            {
                return 0;
            }
            // A non-numeric code_id counts as 0, and an empty type gives 0 + 1 = 1. For example,
            // ids "01", "7" and "A2" read as 1, 7 and 0, so the max is 7 and the next id is "8",
            // with no leading zeros.
            long next = dt.Rows.Cast<DataRow>().Select(r => { long n; return long.TryParse(r["code_id"].ToString().Trim(), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1;
            return Insert(new t_bd_base_code { type_no = typeNo, code_id = next.ToString(), code_name = codeName.Trim(), memo = string.Empty });
        }

        /// <summary>
        /// 某类别的全部代码，分页
        /// </summary>
        public PagingBase GetAllCode(string typeNo, PagingBase pageModel)
        {
            // An empty code_name turns off the keyword filter in the dictionary overload.
            return GetAllCode(new System.Collections.Generic.Dictionary<string, object> { { "type_no", typeNo }, { "code_name", string.Empty } }, pageModel);
        }

        /// <summary>
        /// 规格（代码类别GG的代码specNo）下的多单位商品，售价取门店branchNo的价格，分页
        /// </summary>
        public PagingBase GetRelationGoods(string specNo, string branchNo, PagingBase pageModel)
        {
            // The WHERE text here filters only on @spec_no. A null specNo or branchNo is sent as
            // an empty string.
            return PagingQuery.Fill(pageModel, BDItemMultiUnitBll.Columns, BDItemMultiUnitBll.From
                + " WHERE u.spec_no = @spec_no", "u.item_no", new[] { "item_no", "item_name", "unit_no", "unit_qty", "sale_price" },
                DBHelper.Param("@spec_no", specNo ?? string.Empty), DBHelper.Param("@branch_no", branchNo ?? string.Empty));
        }

        /// <summary>
        /// 代码类别的代码（codeId为空时全部）
        /// </summary>
        public DataTable SelectByTypeNoAndCodeId(string typeNo, string codeId)
        {
            // An empty or null codeId makes @code_id = '' true, so every code of the type is
            // returned.
            return DBHelper.GetData("SELECT type_no, code_id, code_name, memo FROM t_bd_base_code WHERE type_no = @type_no AND (@code_id = '' OR code_id = @code_id) ORDER BY code_id",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@code_id", codeId ?? string.Empty));
        }
    }
}
