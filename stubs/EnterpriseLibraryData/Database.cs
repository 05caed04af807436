// 替身(stand-in): Enterprise Library 数据块的 Database,
// 本机没有任何包源提供该数据块,这里只写本项目用到的成员,实际工作交给连接字符串的
// providerName 在 DbProviderFactories 中登记的 ADO.NET 提供程序。
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// 一个配置好的数据库,所有命令都经由它的ADO.NET提供程序执行。
    /// </summary>
    public class Database
    {
        private readonly string _connectionString;
        private readonly DbProviderFactory _factory;

        /// <summary>
        /// 用连接字符串和提供程序的固定名称创建数据库对象。
        /// </summary>
        public Database(string connectionString, string providerName)
        {
            // Enterprise Library's Database is abstract and is given a DbProviderFactory; this
            // stub is concrete and looks the factory up from the provider name, which throws if
            // that name is not registered.
            _connectionString = connectionString;
            _factory = DbProviderFactories.GetFactory(providerName);
        }

        /// <summary>
        /// 创建一个尚未打开的连接。
        /// </summary>
        public DbConnection CreateConnection()
        {
            DbConnection connection = _factory.CreateConnection();
            connection.ConnectionString = _connectionString;
            return connection;
        }

        /// <summary>
        /// 创建SQL语句命令。
        /// </summary>
        public DbCommand GetSqlStringCommand(string query)
        {
            return CreateCommand(query, CommandType.Text);
        }

        /// <summary>
        /// 创建存储过程命令。
        /// </summary>
        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            return CreateCommand(storedProcedureName, CommandType.StoredProcedure);
        }

        /// <summary>
        /// 为命令添加输入参数,null值作为DBNull传入。
        /// </summary>
        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// 在新打开的连接上执行命令,读取器释放时关闭该连接。
        /// </summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = CreateConnection();
            connection.Open();
            try
            {
                command.Connection = connection;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// 执行命令并把结果装入数据集中名为tableName的表。
        /// </summary>
        public void LoadDataSet(DbCommand command, DataSet dataSet, string tableName)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                DbDataAdapter adapter = _factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(dataSet, tableName);
            }
        }

        private DbCommand CreateCommand(string commandText, CommandType commandType)
        {
            DbCommand command = _factory.CreateCommand();
            command.CommandText = commandText;
            command.CommandType = commandType;
            return command;
        }
    }
}
