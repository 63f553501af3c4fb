/*
 * Turns off Entity Framework database initialization for EvmetorRepository, so EF neither creates
 * nor checks the schema.
 */
using System.Data.Entity;

namespace JalviNo.CalteNo.Infrastructure.Repositories
{
    public partial class EvmetorRepository
    {
        /// <summary>
        /// 数据库由脚本建立，EF不做初始化
        /// </summary>
        static EvmetorRepository()
        {
            Database.SetInitializer<EvmetorRepository>(null);
        }
    }
}
