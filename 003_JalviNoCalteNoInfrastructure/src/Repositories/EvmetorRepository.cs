/*
 * Extends the entity data context with type-wide settings shared by every instance: the connection
 * strings start empty, and the connect timeout comes from the ConnectTimeOut app setting.
 */
using System;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using EVMETOR.Common;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common.ExceptionHelper;

namespace JalviNo.CalteNo.Infrastructure.Repositories
{
    /// <summary>
    /// 基Repository底类
    /// </summary>
    public partial class EvmetorRepository : EvmetorDbContext
    {
        #region 属性

        private static string _defaultConnectString = "";      //默认数据库连接字符串
        private static string _abConnectString = String.Empty;
        /// <summary>
        /// Being a static initializer, this reads the setting once, when the type is first
        /// initialized, so later configuration edits are not seen while the application domain
        /// stays loaded.
        /// </summary>
        private static string _defaultConnetTimeout = SIString.TryStr(ConfigurationManager.AppSettings["ConnectTimeOut"]);      //数据库连接超时

        private static string _hisConnectString = String.Empty;             //HIS数据库连接串

        #endregion
    }
}
