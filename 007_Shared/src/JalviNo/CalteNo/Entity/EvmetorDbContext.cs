/*
 * Entity Framework context over the connection string named issESHOP5, exposing seven tables as
 * DbSets that pages query and save through.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 业务数据库的EF上下文（连接串 issESHOP5，表名与实体类名相同）
    /// </summary>
    public class EvmetorDbContext : DbContext
    {
        public EvmetorDbContext()
            : base("name=issESHOP5")
        {
        }

        public DbSet<t_rm_vip_info> t_rm_vip_info { get; set; }
        public DbSet<t_rm_vip_type> t_rm_vip_type { get; set; }
        public DbSet<t_rm_vip_plusmaster> t_rm_vip_plusmaster { get; set; }
        public DbSet<t_rm_vip_packageinfo> t_rm_vip_packageinfo { get; set; }
        public DbSet<t_rm_vip_packageplan_master> t_rm_vip_packageplan_master { get; set; }
        public DbSet<t_rm_saleman> t_rm_saleman { get; set; }
        public DbSet<t_sys_system> t_sys_system { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With the pluralizing convention in place, EF6 would look for pluralized table names,
            // so removing it keeps each table name identical to its class name.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
