// 替身(stand-in): Enterprise Library 数据块的 DatabaseFactory,
// 本机没有任何包源提供该数据块,这里只写本项目用到的成员。
namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// 创建默认数据库的静态入口。
    /// </summary>
    public static class DatabaseFactory
    {
        /// <summary>
        /// 创建配置文件中的默认数据库。
        /// </summary>
        public static Database CreateDatabase()
        {
            return new DatabaseProviderFactory().CreateDefault();
        }
    }
}
