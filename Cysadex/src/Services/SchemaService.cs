/*
 * Routes schema requests to one data-access object shared by all instances, created once by name
 * through reflection on first use of the type.
 */
using System.Reflection;
using System.Configuration;
using Cysadex.Data;
using Cysadex.DataAccess;

namespace Cysadex.Services
{
	/// <summary>
	/// 数据库架构相关服务类,采用DAO模式,实现对远程数据库架构存取的抽象.
	/// </summary>
	public class SchemaService : ISchemaService
    {
        private static ISchemaDAO _dao;
        private static string _defaultDatabaseName;

        static SchemaService()
        {
            AppSettingsReader reader = new AppSettingsReader();
            string typeName = "Cysadex.DataAccess.SqlSchemaDAO";
            try
            {
                // The type name comes from the daoClassName app setting; any read failure, a
                // missing key included, keeps the built-in default.
                typeName = (string)reader.GetValue("daoClassName", typeName.GetType());
            }
            catch { }
            // CreateInstance looks only in the executing assembly and returns null for an unknown
            // name, so a bad setting fails on the next line.
            _dao = (ISchemaDAO)Assembly.GetExecutingAssembly().CreateInstance(typeName);
            _defaultDatabaseName = _dao.GetDefaultDatabaseName();
        }

        #region ISchemaService 成员

        public DatabaseSchema GetDatabaseSchema()
        {
            return _dao.GetDatabaseSchema();
        }

        public void RefreshTableSchema(TableSchema tableSchema)
        {
            // The columns and keys are emptied first, so the DAO reloads them into empty collections.
            tableSchema.Columns.Clear();
            tableSchema.Keys.Clear();

            _dao.RefreshTableSchema(tableSchema);
        }

        public void SetTableChildRelations(TableSchema tableSchema)
        {
            _dao.SetTableChildRelations(tableSchema);
        }
        #endregion
    }
}
