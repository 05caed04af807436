using System;
using System.Data;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Xunit;

namespace Cysadex.Tests
{
    /// <summary>
    /// Creates the sample tables of sample.sql in the database stand-in once for the database tests.
    /// </summary>
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            Database database = DatabaseFactory.CreateDatabase();
            string sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.sql"));
            using (IDataReader reader = database.ExecuteReader(database.GetSqlStringCommand(sql)))
            {
                while (reader.NextResult())
                {
                }
            }
        }
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
