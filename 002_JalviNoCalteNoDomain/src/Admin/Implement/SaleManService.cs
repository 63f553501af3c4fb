/*
 * Fetches one salesperson row by id, using a short-lived repository.
 */
using System.Linq;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.Repositories;

namespace JalviNo.CalteNo.Domain.Admin.Implement
{
    /// <summary>
    /// 营业员服务
    /// </summary>
    public class SaleManService
    {
        public t_rm_saleman QuerySaleManById(string saleId)
        {
            using (var rep = new EvmetorRepository())
            {
                // AsNoTracking returns a detached row; the result is null when no sale_id matches.
                return rep.t_rm_saleman.AsNoTracking().FirstOrDefault(s => s.sale_id == saleId);
            }
        }
    }
}
