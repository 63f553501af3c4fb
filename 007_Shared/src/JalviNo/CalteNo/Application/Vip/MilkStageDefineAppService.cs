/*
 * Reads every milk stage row from t_bd_milkstage_define, then filters, sorts and pages the list in
 * memory. The condition and sort expressions are compiled and run in C# rather than turned into
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Application.Vip
{
    /// <summary>
    /// 奶期定义的查询
    /// </summary>
    public class MilkStageDefineAppService
    {
        /// <summary>
        /// 按条件取奶期（全部条件都满足），orderBy为空时按编号排序；pageIndex（从1起）、pageSize为空时不分页；total为满足条件的行数
        /// </summary>
        public List<MilkStageDefineDTO> LoadData(List<Expression<Func<MilkStageDefineDTO, bool>>> conditions, int? pageIndex, int? pageSize,
            Expression<Func<MilkStageDefineDTO, object>> orderBy, bool? isAsc, ref int total)
        {
            // Only milkstage_no is trimmed, not the name. The mapping is lazy and runs at ToList
            // below.
            IEnumerable<MilkStageDefineDTO> rows = DBHelper.GetData("SELECT milkstage_no, milkstage_name FROM t_bd_milkstage_define").Rows.Cast<DataRow>()
                .Select(r => new MilkStageDefineDTO { milkstage_no = r["milkstage_no"].ToString().Trim(), milkstage_name = r["milkstage_name"].ToString() });
            foreach (var condition in conditions ?? new List<Expression<Func<MilkStageDefineDTO, bool>>>())
            {
                // Each condition narrows the set further, so all of them must hold; a null list
                // applies none.
                rows = rows.Where(condition.Compile());
            }
            Func<MilkStageDefineDTO, object> key = orderBy == null ? (d => d.milkstage_no) : orderBy.Compile();
            // Only isAsc == false sorts descending; null counts as ascending.
            rows = isAsc == false ? rows.OrderByDescending(key) : rows.OrderBy(key);
            List<MilkStageDefineDTO> all = rows.ToList();
            // total is taken before paging, so it counts every matching row.
            total = all.Count;
            if (pageIndex.HasValue && pageSize.HasValue)
            {
                // pageIndex 2 with pageSize 10 skips 10 rows and returns rows 11 to 20.
                return all.Skip((pageIndex.Value - 1) * pageSize.Value).Take(pageSize.Value).ToList();
            }
            return all;
        }
    }
}
