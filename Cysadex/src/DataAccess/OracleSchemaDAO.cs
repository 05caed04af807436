/*
 * Reads the current Oracle account's tables, columns, primary keys and foreign keys from the user_
 * data dictionary views through Enterprise Library, and turns them into DatabaseSchema,
 * TableSchema and ColumnSchema objects. GetDatabaseSchema runs its steps in a fixed order: it
 * loads tables, then FillColumns, then FillPKeys, then foreign keys, and finally it mirrors parent
 * relations onto the parent tables. Each later step finds tables by name and columns through
 * table.Columns, and both are filled by the steps before it. Table and column comments are split
 * at the first hyphen into a Text part and a Comment part. GetTableSchema repeats the column and
 * key steps for one table, selected through a bind parameter, and loads no relations.
 */
using Cysadex.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Generic;
using System;
using System.Data;
namespace Cysadex.DataAccess
{
	public class OracleSchemaDAO : ISchemaDAO
	{
		#region ISchemaDAO Members

		/// <summary>
		/// Takes the name from the Database property of a connection created from the default
		/// configured database; the using block disposes that connection before the name is
		/// returned.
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

		/// <summary>
		/// The databaseName argument only labels the returned schema; every query reads the user_
		/// views of whichever account the default connection logs in as.
		/// </summary>
		public DatabaseSchema GetDatabaseSchema(string databaseName)
		{
            // Maps each table name to its TableSchema so the foreign key pass can find both ends
            // of a relation; Add throws if a name appears twice.
            Dictionary<string, TableSchema> tablesDictionary = new Dictionary<string, TableSchema>();
			DatabaseSchema databaseSchema = new DatabaseSchema(databaseName);

            // The inner join keeps only tables that have a row in user_tab_comments, and the ORDER
            // BY makes Tables alphabetical.
            string sql = "select t.table_name, tc.comments from user_tables t, user_tab_comments tc where t.table_name = tc.table_name order by t.table_name asc";
            Database database = DatabaseFactory.CreateDatabase();
            DbCommand cmd = database.GetSqlStringCommand(sql);
            IDataReader dr = database.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    string tableName = dr["table_name"].ToString().Trim();
                    TableSchema tableSchema = new TableSchema(tableName);
                    string tableComment = dr["comments"] == DBNull.Value ? null : (string) dr["comments"];
                    if (!string.IsNullOrEmpty(tableComment))
                    {
                        // The limit of 2 splits only at the first hyphen: "Customer-Main-account"
                        // gives Text "Customer" and Comment "Main-account", while a comment with
                        // no hyphen becomes Text only.
                        string[] split = tableComment.Split(new char[] { '-' }, 2);
                        // For a non-empty string Split returns at least one element, so Text is
                        // set whenever a comment exists.
                        if(split.Length > 0)
                        tableSchema.Text = split[0];
                        if(split.Length > 1)
                            tableSchema.Comment = split[1];
                    }
                    databaseSchema.Tables.Add(tableSchema);
                    tablesDictionary.Add(tableSchema.TableName, tableSchema);

                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

            // Both helpers build their own name lookup from Tables, so they must run after the
            // loop above; the foreign key pass below needs the Columns they fill.
            FillColumns(databaseSchema);
            FillPKeys(databaseSchema);

            //FK: each child column is paired with the parent column at the same position
            sql = "select col.table_name,col.column_name,colRef.table_name as refrence_table_name,colRef.column_name as refrence_column_name from user_constraints tab,user_constraints tabRef, user_cons_columns col,user_cons_columns colRef  where tab.constraint_type='R' and tab.r_constraint_name = tabRef.constraint_name  and tab.constraint_name = col.constraint_name and tabRef.constraint_name = colRef.constraint_name and col.position = colRef.position";
            cmd = database.GetSqlStringCommand(sql);
            // The cmd and dr variables are reused; the first reader was already disposed in its
            // finally block.
            dr = database.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    string tableName = dr["table_name"].ToString().Trim();
                    // Rows are skipped when their child table, child column, parent table or
                    // parent column was not loaded above, instead of failing the whole schema.
                    if (!tablesDictionary.ContainsKey(tableName))
                        continue;
                    TableSchema childTable = tablesDictionary[tableName];
                    string columnName = dr["column_name"].ToString().Trim();
                    ColumnSchema childColumn = childTable.Columns[columnName];
                    if(childColumn == null)
                        continue;
                    string referenceTableName = dr["refrence_table_name"].ToString().Trim();
                    if (!tablesDictionary.ContainsKey(referenceTableName))
                        continue;
                    TableSchema parentTable = tablesDictionary[referenceTableName];
                    string referenceColumnName = dr["refrence_column_name"].ToString().Trim();
                    ColumnSchema parentColumn = parentTable.Columns[referenceColumnName];
                    if (parentColumn == null)
                        continue;
                    // Each row adds its own relation, so a two-column foreign key from ORDERS to
                    // CUSTOMERS adds two relations that share the key "ORDERS2CUSTOMERS".
                    string key = childTable.TableName + "2" + parentTable.TableName; //fkTableName2pkTableName
                    TableRelation relation = new TableRelation(key, parentColumn, childColumn);
                    childTable.ParentRelations.Add(relation);

                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

            // This runs only after every parent relation exists, so each parent table receives a
            // matching child relation for navigation in the other direction.
            foreach (TableSchema table in databaseSchema.Tables)
            {
                foreach (TableRelation relation in table.ParentRelations)
                {
                    // The mirrored relation takes only the first parent and child column of the
                    // relation it copies.
                    TableRelation childRelation = new TableRelation(relation.ParentColumns[0], relation.ChildColumns[0]);
                    relation.ParentTable.ChildRelations.Add(childRelation);
                }
            }

			return databaseSchema;
		}

		/// <summary>
		/// Looks up the default database name first and passes it to the overload that does the
		/// work.
		/// </summary>
		public DatabaseSchema GetDatabaseSchema()
		{
			string databaseName = GetDefaultDatabaseName();
			return GetDatabaseSchema(databaseName); 
		}

		/// <summary>
		/// Builds one table's columns and primary key on demand, but no relations; the trimmed name
		/// must match the stored name exactly because it is compared as a bind parameter.
		/// </summary>
		public TableSchema GetTableSchema(string tableName)
		{
            TableSchema tableSchema = new TableSchema();
            tableSchema.TableName = tableName.Trim();

            // As in the full schema query, a column needs a matching row in user_col_comments, and
            // rows come back in column_id order.
            string sql = "SELECT tc.column_id, tc.column_name, tc.data_type, tc.data_length, tc.data_precision, tc.data_scale, tc.nullable, cc.comments FROM user_tab_columns tc, user_col_comments cc where tc.TABLE_NAME = cc.table_name and tc.COLUMN_NAME = cc.column_name AND tc.table_name = :tableName  ORDER BY tc.column_id ASC";
            Database database = DatabaseFactory.CreateDatabase();
            DbCommand cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "tableName", DbType.String, tableSchema.TableName);
            IDataReader dr = database.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    ColumnSchema column = new OracleColumn();
                    column.ColumnName = (string)dr["column_name"];
                    column.DataType = (string)dr["data_type"];
                    // A null data_length becomes 0 instead of throwing in Convert.ToInt32.
                    column.Length = dr["data_length"] == DBNull.Value ? 0 : Convert.ToInt32(dr["data_length"]);
                    // Oracle reports nullability as "Y" or "N"; any value other than "Y" is
                    // treated as NOT NULL.
                    column.AllowDBNull = ((string)dr["nullable"] == "Y"); 
                    string comment = dr["comments"] == DBNull.Value ? null : (string)dr["comments"];
                    if (!string.IsNullOrEmpty(comment))
                    {
                        string[] split = comment.Split(new char[] { '-' }, 2);
                        if(split.Length > 0)
                        column.Text = split[0];
                        if(split.Length > 1)
                            column.Comment = split[1];
                    }
                    column.Table = tableSchema;
                    tableSchema.Columns.Add(column);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

            //PK
            sql = "select col.column_name, position from user_constraints c,user_cons_columns col  where c.constraint_name=col.constraint_name and c.constraint_type='P' and c.table_name=:tableName order by position asc";
            // Rows are ordered by constraint position, so Keys lists a composite key in its
            // declared column order.
            cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "tableName", DbType.String, tableSchema.TableName);
            dr = database.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    string columnName = dr["column_name"].ToString().Trim();
                    // The null check skips key columns that the column query above did not load.
                    ColumnSchema col = tableSchema.Columns[columnName];
                    if (col != null)
                    {
                        col.IsKey = true;
                        tableSchema.Keys.Add(col);
                    }
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

			return tableSchema;
		}

		#endregion

        /// <summary>
        /// Loads the columns of all tables in one query instead of one query per table; sorting by
        /// table_name and column_id adds each table's columns in their defined order.
        /// </summary>
        private void FillColumns(DatabaseSchema database)
        {
            string sql = "SELECT tc.table_name, tc.column_id, tc.column_name, tc.data_type, tc.data_length, tc.data_precision, tc.data_scale, tc.nullable, cc.comments FROM user_tab_columns tc, user_col_comments cc where tc.TABLE_NAME = cc.table_name and tc.COLUMN_NAME = cc.column_name  ORDER BY tc.table_name ASC, tc.column_id ASC";
            Dictionary<string, TableSchema> tables = new Dictionary<string, TableSchema>();
            foreach (TableSchema ts in database.Tables)
            {
                tables.Add(ts.TableName, ts);
            }
            Database db = DatabaseFactory.CreateDatabase();
            DbCommand cmd = db.GetSqlStringCommand(sql);
            IDataReader dr = db.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    // Rows for tables missing from Tables, such as tables without a
                    // user_tab_comments row, are skipped by the lookup below.
                    string tableName = dr.GetString(dr.GetOrdinal("table_name")).Trim();
                    if (!tables.ContainsKey(tableName))
                        continue;
                    TableSchema table = tables[tableName];
                    if (table == null)
                        continue;
                    ColumnSchema column = new OracleColumn();
                    column.ColumnName = (string)dr["column_name"];
                    column.DataType = (string)dr["data_type"];
                    column.Length = dr["data_length"] == DBNull.Value ? 0 : Convert.ToInt32(dr["data_length"]);
                    column.AllowDBNull = ((string)dr["nullable"] == "Y"); 
                    string comment = dr["comments"] == DBNull.Value ? null : (string)dr["comments"];
                    if (!string.IsNullOrEmpty(comment))
                    {
                        string[] split = comment.Split(new char[] { '-' }, 2);
                        if (split.Length > 0)
                            column.Text = split[0];
                        if (split.Length > 1)
                            column.Comment = split[1];
                    }
                    column.Table = table;
                    table.Columns.Add(column);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
        }

        /// <summary>
        /// Marks primary key columns for all loaded tables in one query, ordered by table and key
        /// position; it depends on FillColumns having filled table.Columns first.
        /// </summary>
        private void FillPKeys(DatabaseSchema database)
        {
            Dictionary<string, TableSchema> tables = new Dictionary<string, TableSchema>();
            foreach (TableSchema ts in database.Tables)
            {
                tables.Add(ts.TableName, ts);
            }
            string sql = "select c.table_name, col.column_name from user_constraints c,user_cons_columns col where c.constraint_name = col.constraint_name and c.constraint_type = 'P' order by c.table_name asc, position asc";
            Database db = DatabaseFactory.CreateDatabase();
            DbCommand cmd = db.GetSqlStringCommand(sql);
            IDataReader dr = db.ExecuteReader(cmd);
            try
            {
                while (dr.Read())
                {
                    string tableName = dr["table_name"].ToString().Trim();
                    if (!tables.ContainsKey(tableName))
                        continue;
                    TableSchema table = tables[tableName];
                    if (table == null)
                        continue;
                    string columnName = dr["column_name"].ToString().Trim();
                    // A key column that is not in table.Columns is ignored.
                    ColumnSchema column = table.Columns[columnName];
                    if (column == null)
                        continue;
                    column.IsKey = true;
                    table.Keys.Add(column);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
        }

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
