/*
 * Loads every row and column of a named table through the Enterprise Library default database into
 * a DataTable named after it, after checking the name's shape.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;

namespace Cysadex.DataAccess {
    public class CysadexDAO {
        /// <summary>
        /// Accepts one or more dot-separated parts, each either word characters or a bracketed name
        /// without ], so dbo.[Order Details] passes and a name with a space outside brackets fails.
        /// </summary>
        private static readonly Regex TableNamePattern = new Regex(@"^(\[[^\]]+\]|\w+)(\.(\[[^\]]+\]|\w+))*$");
        public DataTable GetData(string tableName) {
            if (tableName == null || !TableNamePattern.IsMatch(tableName)) {
                throw new ArgumentException("Invalid table name.", "tableName");
            }
            string sql = "SELECT * FROM " + tableName;
            DatabaseProviderFactory factory = new DatabaseProviderFactory();
            Database db = factory.CreateDefault();
            DbCommand cmd = db.GetSqlStringCommand(sql);
            DataSet ds = new DataSet();
            db.LoadDataSet(cmd, ds, tableName);
            return ds.Tables[tableName];
        }
    }
}
