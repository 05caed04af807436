/*
 * Declares the persistence contract that the schema service calls to read database, table and
 * child-relation schema and to name a default database.
 */
using Cysadex.Data;

namespace Cysadex.DataAccess
{
    /// <summary>
    /// 数据库架构的DAO模式持久层,主要解决对关联数据库架构信息的读取和存储
    /// </summary>
    public interface ISchemaDAO
    {
        string GetDefaultDatabaseName();

        /// <summary>
        /// 依据相关参数获取数据库对象
        /// </summary>
        /// <returns>数据库架构信息对象</returns>
        DatabaseSchema GetDatabaseSchema();

        DatabaseSchema GetDatabaseSchema(string databaseName);

        TableSchema GetTableSchema(string tableName);

        /// <summary>
        /// 重新加载数据表架构的所有属性
        /// </summary>
        /// <param name="tableSchema">数据表架构</param>
        void RefreshTableSchema(TableSchema tableSchema);

        /// <summary>
        /// Works on a table schema it is given instead of returning one.
        /// </summary>
        void SetTableChildRelations(TableSchema tableSchema);
    }
}
