// 替身(stand-in): Enterprise Library 数据块的配置节 <dataConfiguration defaultDatabase="NAME"/>,
// 本机没有任何包源提供该数据块,这里只写本项目用到的成员。
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    /// <summary>
    /// 数据块的配置节,指明默认数据库在connectionStrings中的名称。
    /// </summary>
    public class DatabaseSettings : ConfigurationSection
    {
        /// <summary>
        /// 配置节的名称
        /// </summary>
        public const string SectionName = "dataConfiguration";

        /// <summary>
        /// 默认数据库的连接字符串名称
        /// </summary>
        [ConfigurationProperty("defaultDatabase", IsRequired = true)]
        public string DefaultDatabase
        {
            get { return (string)this["defaultDatabase"]; }
        }
    }
}
