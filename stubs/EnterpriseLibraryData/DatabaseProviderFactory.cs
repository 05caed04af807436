// 替身(stand-in): Enterprise Library 数据块的 DatabaseProviderFactory,
// 本机没有任何包源提供该数据块,这里只写本项目用到的成员。
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// 依据配置文件创建数据库对象。
    /// </summary>
    public class DatabaseProviderFactory
    {
        /// <summary>
        /// 创建dataConfiguration节的defaultDatabase所指的数据库。
        /// </summary>
        public Database CreateDefault()
        {
            DatabaseSettings settings = ConfigurationManager.GetSection(DatabaseSettings.SectionName) as DatabaseSettings;
            if (settings == null)
            {
                throw new ConfigurationErrorsException("配置文件中没有dataConfiguration节!");
            }
            ConnectionStringSettings connectionString = ConfigurationManager.ConnectionStrings[settings.DefaultDatabase];
            if (connectionString == null)
            {
                throw new ConfigurationErrorsException("connectionStrings中没有名为" + settings.DefaultDatabase + "的连接字符串!");
            }
            // Always a plain Database here; Enterprise Library maps some providers, such as
            // System.Data.SqlClient, to subclasses like SqlDatabase.
            return new Database(connectionString.ConnectionString, connectionString.ProviderName);
        }
    }
}
