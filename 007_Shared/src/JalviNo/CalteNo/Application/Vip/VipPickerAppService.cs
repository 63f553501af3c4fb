/*
 * Lookup queries for pickers: coupon types with system-generated numbers, card types limited to
 * the login scope, and count-based packages. Each builds parameterized SQL and passes it to the
 * base class's QueryPage or QueryRows, with the base Like helper supplying @query.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;

namespace JalviNo.CalteNo.Application.Vip
{
    /// <summary>
    /// 券类型
    /// </summary>
    public class CouponTypeAppService : BaseAppService
    {
        /// <summary>
        /// 由系统生成券号的券类型（gen_flag 为 1）；certType 为券种类，空为不限
        /// </summary>
        public List<CouponTypeDTO> GetSystemGeneratesNumberOfCouponTypes(string query, int? page, int? rows, out int total, string certType = "")
        {
            // A null certType becomes '' and is trimmed; '' makes @cert_type = '' true, so every
            // type passes.
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@cert_type", (certType ?? string.Empty).Trim()) };
            string sql = CommonAppService.CouponTypeSelect + " WHERE gen_flag = '1' AND (@cert_type = '' OR cert_type = @cert_type) AND (type_no LIKE @query OR type_name LIKE @query)";
            return QueryPage<CouponTypeDTO>(sql, "id", ps, page, rows, out total);
        }
    }

    /// <summary>
    /// 会员卡类型
    /// </summary>
    public class CardTypeAppService : BaseAppService
    {
        /// <summary>
        /// 会员卡类型：clsNo 为分店类别（空为不限），pid 为卡类型所属的分店类别；
        /// 区域登录只取本区域分店类别的和公共的，分店登录只取登录分店类别的和公共的（branch_clsno 为空）
        /// </summary>
        public List<CardTypeDTO> QueryCardTypes(string clsNo, string query, bool isArea, string areaNo, string branchNo, int? page, int? rows, out int total)
        {
            // Null branch and area values become '', so no parameter is ever given a null value.
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@cls_no", (clsNo ?? string.Empty).Trim()), new SqlParameter("@login_branch_no", branchNo ?? string.Empty),
                new SqlParameter("@area_no", areaNo ?? string.Empty) };
            // An area login accepts classes used by any branch in the area, and a branch login
            // only its own branch's class. Types with no branch_clsno pass in both cases.
            string scope = isArea
                ? " AND (ISNULL(t.branch_clsno, '') = '' OR t.branch_clsno IN (SELECT branch_clsno FROM t_bd_branch_info WHERE area_no = @area_no))"
                : " AND (ISNULL(t.branch_clsno, '') = '' OR t.branch_clsno IN (SELECT branch_clsno FROM t_bd_branch_info WHERE branch_no = @login_branch_no))";
            string sql = "SELECT t.type_id AS id, t.type_name AS name, ISNULL(t.branch_clsno, '') AS pid FROM t_rm_vip_type t"
                + " WHERE (t.type_id LIKE @query OR t.type_name LIKE @query) AND (@cls_no = '' OR t.branch_clsno = @cls_no)" + scope;
            return QueryPage<CardTypeDTO>(sql, "id", ps, page, rows, out total);
        }
    }

    /// <summary>
    /// 计次套餐
    /// </summary>
    public class JiCiPackageAppService : BaseAppService
    {
        /// <summary>
        /// The aliases id, name and sale_price feed the DTO properties of those names.
        /// </summary>
        private const string PackageSelect = "SELECT plan_no AS id, plan_name AS name, plan_price AS sale_price FROM t_rm_vip_jici_plan";

        /// <summary>
        /// 计次套餐（编号或名称）
        /// </summary>
        public List<JiCiPackageMasterDTO> GetJiciPackages(string query, int? page, int? rows, out int total)
        {
            // Matches the search text against either the package number or its name.
            return QueryPage<JiCiPackageMasterDTO>(PackageSelect + " WHERE plan_no LIKE @query OR plan_name LIKE @query", "id", new List<SqlParameter> { Like(query) }, page, rows, out total);
        }

        /// <summary>
        /// 按编号查计次套餐
        /// </summary>
        public List<JiCiPackageMasterDTO> GetJiciPackageById(string id)
        {
            // id must not be null, since it is trimmed before the exact match.
            return QueryRows<JiCiPackageMasterDTO>(PackageSelect + " WHERE plan_no = @id", new List<SqlParameter> { new SqlParameter("@id", id.Trim()) });
        }
    }
}
