/*
 * Builds a DatabaseSchema for SQL Server from the sp_tables, sp_columns and sp_pkeys system
 * procedures and from MS_Description extended properties, using Enterprise Library's default
 * database. Tables are identified by "schema.table" keys, so tables with the same name in
 * different schemas stay separate. GetDatabaseSchema lists the tables first, then fills columns,
 * then primary keys with one call per table, then foreign keys and comments. Key and comment
 * lookups find columns through table.Columns, so FillColumns has to run before them. A description
 * is split at its first hyphen into Text and Comment.
 */
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System;
using Cysadex.Data;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace Cysadex.DataAccess
{
	public class SqlSchemaDAO : ISchemaDAO
	{
		#region ISchemaDAO Members

		/// <summary>
		/// Takes the name from the Database property of a connection created from the default
		/// configured database; the connection is disposed when the using block ends.
		/// </summary>
		public string GetDefaultDatabaseName()
		{
			DatabaseProviderFactory factory = new DatabaseProviderFactory();
			Database database = factory.CreateDefault();
			string databaseName = string.Empty;
			using (DbConnection connection = database.CreateConnection())
			{
				databaseName = connection.Database;
			}
			return databaseName;
		}

        public TableSchema GetTableSchema(string tableName)
        {
            return null;
        }

		public DatabaseSchema GetDatabaseSchema()
		{
			string databaseName = GetDefaultDatabaseName();
			return GetDatabaseSchema(databaseName); 
		}

		/// <summary>
		/// Each Fill step builds its lookups from the Tables collection, so this method's call
		/// order is the only ordering that holds the steps together.
		/// </summary>
		public DatabaseSchema GetDatabaseSchema(string databaseName)
		{
            Dictionary<string, TableSchema> tablesDictionary = new Dictionary<string, TableSchema>();

			DatabaseSchema databaseSchema = new DatabaseSchema(databaseName);

			//dbo.sp_tables
			Database database = DatabaseFactory.CreateDatabase();
            // sp_tables returns one row per matching object, with TABLE_OWNER as the schema and
            // TABLE_NAME as the name.
            DbCommand cmd = database.GetStoredProcCommand("sp_tables");
			database.AddInParameter(cmd, "table_type", DbType.String, "'TABLE'");
			using (IDataReader dr = database.ExecuteReader(cmd))
			{
				while (dr.Read())
				{
					TableSchema tableSchema = new TableSchema(dr["TABLE_NAME"].ToString().Trim());
					tableSchema.SchemaName = dr["TABLE_OWNER"].ToString().Trim();
					databaseSchema.Tables.Add(tableSchema);
                    // Names are stored with their schema, as "schema.table", so tables with the
                    // same name in different schemas stay apart.
                    tablesDictionary.Add(tableSchema.SchemaName + "." + tableSchema.TableName, tableSchema);
				}
			}

			// Columns have to exist before the key and comment steps, because both look up columns
			// by name in table.Columns.
			FillColumns(databaseSchema);

            foreach (TableSchema t in databaseSchema.Tables)
            {
                // This costs one sp_pkeys round trip for each table.
                FillPKeys(t);
            }

            FillFKeys(databaseSchema);

            FillComments(databaseSchema);

			return databaseSchema;
		}

		/// <summary>
		/// Calls sp_columns with the pattern "%" to fetch the columns of every table in one call,
		/// then attaches each row to its table by its "owner.name" key.
		/// </summary>
		private void FillColumns(DatabaseSchema database)
		{
            Dictionary<string, TableSchema> tables = new Dictionary<string, TableSchema>();
            foreach (TableSchema ts in database.Tables)
            {
                tables.Add(ts.SchemaName + "." + ts.TableName, ts);
            }


			Database db = DatabaseFactory.CreateDatabase();
            DbCommand cmd = db.GetStoredProcCommand("sp_columns");
			db.AddInParameter(cmd, "table_name", DbType.String, "%");
			IDataReader dr = db.ExecuteReader(cmd);
			try
			{
				while (dr.Read())
				{
                    // The key is built in the same "owner.name" form as the dictionary, so a row
                    // only matches a table from the same schema.
                    string tableName = dr["TABLE_OWNER"].ToString().Trim() + "." + dr["TABLE_NAME"].ToString().Trim();
                    if(!tables.ContainsKey(tableName))
                        continue;
                    TableSchema table = tables[tableName];
                    if (table != null)
                    {
                        ColumnSchema column = new SqlColumn();
                        column.ColumnName = (string)dr["COLUMN_NAME"];
                        // The type check below is an exact string comparison, so, for example, an
                        // nvarchar column reported with LENGTH 100 ends up with Length 50.
                        column.DataType = (string)dr["TYPE_NAME"];
                        // To indicate memory required to store a value, DATETIME, NCHAR, NVARCHAR and NTEXT
                        // are counted with 2 bytes per character. SqlColumn.Length is in characters rather than bytes.
                        column.Length = (column.DataType == "datetime" || column.DataType == "nchar" || 
                            column.DataType == "nvarchar" || column.DataType == "ntext") ? (int)dr["LENGTH"] / 2 : (int)dr["LENGTH"];
                        // sp_columns reports NULLABLE as a number, which Convert.ToBoolean turns
                        // into true for any nonzero value.
                        column.AllowDBNull = Convert.ToBoolean(dr["NULLABLE"]);
                        column.Table = table;
                        table.Columns.Add(column);
                    }
				}
			}
			finally
			{
				if (dr != null)
					dr.Dispose();
			}
        }

        /// <summary>
        /// Fills Text and Comment in two passes, first for tables and then for columns, and matches
        /// each row to a table by its "schema.table" key.
        /// </summary>
        private void FillComments(DatabaseSchema database)
        {
            Dictionary<string, TableSchema> tables = new Dictionary<string, TableSchema>();
            foreach (TableSchema ts in database.Tables)
            {
                tables.Add(ts.SchemaName + "." + ts.TableName, ts);
            }

            // Table-level descriptions (MS_Description) under the dbo schema only.
            string sql = "SELECT objtype, objname, name, value FROM ::fn_listextendedproperty ('MS_Description', 'user', 'dbo', 'table', default, default, default)";
            Database db = DatabaseFactory.CreateDatabase();
            DbCommand cmd = db.GetSqlStringCommand(sql);
            IDataReader dr = db.ExecuteReader(cmd);
            try
            {
                 while (dr.Read())
                {
                    // The function is asked only for the dbo schema, so tables in other schemas
                    // never get a table-level comment from this query.
                    string tableName = "dbo." + dr["objname"].ToString().Trim();
                    if(!tables.ContainsKey(tableName))
                        continue;
                    TableSchema table = tables[tableName];
                    if (table != null)
                    {
                        // The property value is a sql_variant, so it is read through ToString
                        // instead of a cast.
                        string comment = dr["value"] == DBNull.Value ? null : dr["value"].ToString();
                        if (!string.IsNullOrEmpty(comment))
                        {
                            // The limit of 2 splits only at the first hyphen: "Order-Header-row"
                            // gives Text "Order" and Comment "Header-row".
                            string[] split = comment.Split(new char[] { '-' }, 2);
                            if (split.Length > 0)
                                table.Text = split[0];
                            if (split.Length > 1)
                                table.Comment = split[1];
                        }

                    }
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

            // This joins on minor_id equal to column_id, so only column-level properties match.
            // Table-level properties (minor_id 0) never join here because column ids start at 1;
            // class 1 and the name keep only the columns' descriptions.
            sql = "SELECT schema_name(o.schema_id) + '.' + o.name as TableName, c.name as ColumnName,  e.value as Comment FROM sys.objects o, sys.extended_properties e, sys.columns c WHERE o.object_id = e.major_id and o.object_id = c.object_id and c.column_id = e.minor_id and e.class = 1 and e.name = 'MS_Description'";
            // The SQL builds TableName in the same "schema.table" form as the dictionary keys, so
            // column comments match tables in any schema.
            cmd = db.GetSqlStringCommand(sql);
            dr = db.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    string tableName = dr["TableName"].ToString().Trim();
                    if (!tables.ContainsKey(tableName))
                        continue;
                    TableSchema table = tables[tableName];
                    if (table == null)
                        continue;
                    string columnName = dr["ColumnName"].ToString().Trim();
                    if (string.IsNullOrEmpty(columnName))
                        continue;
                    ColumnSchema column = table.Columns[columnName];
                    if (column == null)
                        continue;
                    // A NULL description becomes the empty string and is skipped by the check
                    // below.
                    string comment = dr["Comment"] == DBNull.Value ? string.Empty : (string)dr["comment"];
                    if (!string.IsNullOrEmpty(comment))
                    {
                        string[] split = comment.Split(new char[] { '-' }, 2);
                        if (split.Length > 0)
                            column.Text = split[0];
                        if (split.Length > 1)
                            column.Comment = split[1];
                    }
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }


        }

        /// <summary>
        /// Runs sp_pkeys for one table, filtered by both name and owner, and marks each returned
        /// column as a key.
        /// </summary>
        private void FillPKeys(TableSchema table)
        {
            Database db = DatabaseFactory.CreateDatabase();
            DbCommand cmd = db.GetStoredProcCommand("sp_pkeys");
            db.AddInParameter(cmd, "table_name", DbType.String, table.TableName);
            db.AddInParameter(cmd, "table_owner", DbType.String, table.SchemaName);

            using (IDataReader dr = db.ExecuteReader(cmd))
            {
                while (dr.Read())
                {
                    // Ordinal 3 in the sp_pkeys result is COLUMN_NAME, after the qualifier, owner
                    // and table name.
                    string cname = dr.GetString(3).Trim();
                    ColumnSchema col = table.Columns[cname];
                    // A key column missing from table.Columns is skipped, so FillColumns must have
                    // run for this table first.
                    if (col != null)
                    {
                        col.IsKey = true;
                        table.Keys.Add(col);
                    }
                }
            }
        }

        private void FillFKeys(DatabaseSchema database)
        {
        }

		#endregion

		#region ISchemaDAO Members



		public void SetTableChildRelations(TableSchema tableSchema)
		{
            
		}

		#endregion

		#region ISchemaDAO Members


		public void RefreshTableSchema(TableSchema tableSchema)
		{
		}

		#endregion
	}
}
