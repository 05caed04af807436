/*
 * Builds an in-memory model of the default SQL Server database from INFORMATION_SCHEMA and catalog
 * views, using Enterprise Library's default Database. GetDatabaseSchema reads the base tables and
 * indexes them by "schema.table" in a dictionary. FillColumns then attaches columns to the
 * matching entries, FillPKeys marks primary key columns table by table with sp_pkeys, and
 * FillViews loads views the same way. Columns must be filled before FillPKeys runs, because keys
 * are found by looking up column names on the table. SetTableChildRelations is a separate step
 * that expects the parent and child tables in the same DatabaseSchema to already have columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Cysadex.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Cysadex.DataAccess
{
    /// <summary>
    /// The class has no fields: each method builds its own Database from the default configuration,
    /// so no state carries from one call to the next.
    /// </summary>
    public class SqlSchemaDAO2005 : ISchemaDAO
    {
        #region ISchemaDAO 成员

        /// <summary>
        /// The connection is created only to read its Database property and is disposed without
        /// being opened, so the name comes from the configured connection settings; for example,
        /// Initial Catalog=Sales gives "Sales".
        /// </summary>
        public string GetDefaultDatabaseName()
        {
            DatabaseProviderFactory factory = new DatabaseProviderFactory();
            Database database = factory.CreateDefault();
            string strDatabase = string.Empty;
            using (DbConnection connection = database.CreateConnection())
            {
                strDatabase = connection.Database; 
            }
            return strDatabase;
        }

        public TableSchema GetTableSchema(string tableName)
        {
            return null;
        }

        /// <summary>
        /// This overload resolves the catalog name from the default connection, so the returned
        /// DatabaseSchema is labelled with the database that is actually queried.
        /// </summary>
        public DatabaseSchema GetDatabaseSchema()
        {
            string strDatabaseName = GetDefaultDatabaseName();
            return GetDatabaseSchema(strDatabaseName);
        }

        /// <summary>
        /// The databaseName argument only names the returned DatabaseSchema; every query below runs
        /// against the default connection, whatever name is passed.
        /// </summary>
        public DatabaseSchema GetDatabaseSchema(string databaseName)
        {
            // Maps "schema.table" (for example "dbo.Orders") to its TableSchema, so FillColumns
            // can route each column row to its owner in a single pass over all columns.
            Dictionary<string, TableSchema> dictionary = new Dictionary<string, TableSchema>();
            DatabaseSchema database = new DatabaseSchema(databaseName);
            // The left join keeps tables without a description; minor_id = 0 and class = 1 select
            // the description (MS_Description) of the table itself, not of a column.
            string commandText = "SELECT st.*, ep.value as comment FROM INFORMATION_SCHEMA.TABLES st left join sys.extended_properties ep ON (object_id('[' + st.TABLE_CATALOG  + '].[' + st.TABLE_SCHEMA + '].[' + st.TABLE_NAME + ']') = ep.major_id) AND (ep.minor_id = 0) AND (ep.class = 1) AND (ep.name = 'MS_Description') WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_SCHEMA, TABLE_NAME";
            DatabaseProviderFactory factory = new DatabaseProviderFactory();
            Database db = factory.CreateDefault();
            DbCommand sqlStringCommand = db.GetSqlStringCommand(commandText);
            using (IDataReader reader = db.ExecuteReader(sqlStringCommand))
            {
                while (reader.Read())
                {
                    TableSchema schema = new TableSchema(reader["TABLE_NAME"].ToString().Trim());
                    schema.SchemaName = (string)reader["TABLE_SCHEMA"];
                    schema.OwnerDatabase = database;
                    // A NULL description becomes null, and that skips the split below.
                    string comment = reader["comment"] == DBNull.Value ? null : reader["comment"].ToString();
                    if (!string.IsNullOrEmpty (comment))
                    {
                        // Only the first "--" splits: "Customer--Master data--v2" gives Text
                        // "Customer" and Comment "Master data--v2". A value without "--" sets only
                        // Text, and "--note" gives "note" as Text because the empty leading piece
                        // is dropped.
                        string[] comments = comment.Split(new string [] { "--" }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (comments.Length > 0) schema.Text = comments[0];
                        if (comments.Length > 1) schema.Comment = comments[1];
                    }
                    // Every row goes into Tables, but only the first table with a given key enters
                    // the dictionary, so a repeated key receives no columns.
                    database.Tables.Add(schema);

                    string key = schema.SchemaName + "." + schema.TableName;
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary.Add(key, schema);
                    }
                }
            }

            // This attaches the columns of all dictionary tables in one query. It has to run
            // before FillPKeys, which looks key columns up by name in table.Columns.
            FillColumns(database, dictionary);

            //将主键列设为此表的一个键
            foreach (TableSchema table in database.Tables)
            {
                // This makes one sp_pkeys call per table, so the number of round trips grows with
                // the table count.
                FillPKeys(table);
            }

            // Views are loaded last, with their own dictionary and FillColumns pass, so the type
            // lengths and the full column list are read a second time.
            FillViews(database);

            return database;
        }

        /// <summary>
        /// Lists the views of every schema, adds each one to databaseSchema.Views under the same
        /// "schema.name" key form used for tables, then reuses FillColumns to give them columns;
        /// views never go through FillPKeys.
        /// </summary>
        private void FillViews(DatabaseSchema databaseSchema)
        {
            Dictionary<string, TableSchema> dictionary = new Dictionary<string, TableSchema>();
            string commandText = "select * from INFORMATION_SCHEMA.VIEWS ORDER BY TABLE_SCHEMA, TABLE_NAME";
            DatabaseProviderFactory factory = new DatabaseProviderFactory();
            Database database = factory.CreateDefault();
            DbCommand sqlStringCommand = database.GetSqlStringCommand(commandText);
            using (IDataReader reader = database.ExecuteReader(sqlStringCommand))
            {
                while (reader.Read())
                {
                    TableSchema schema = new TableSchema(reader["TABLE_NAME"].ToString().Trim());
                    schema.SchemaName = (string)reader["TABLE_SCHEMA"];
                    schema.OwnerDatabase = databaseSchema;
                    databaseSchema.Views.Add(schema);

                    string key = schema.SchemaName + "." + schema.TableName;
                    // Unlike the guarded insert for tables, Add throws ArgumentException if a key
                    // repeats.
                    dictionary.Add(key, schema);
                }
            }

            FillColumns(databaseSchema, dictionary);
        }

        /// <summary>
        /// Reads the default size of each system type first, then streams every column in the
        /// database and keeps only rows whose "schema.table" key is in dictionary. Rows for other
        /// objects are skipped, which lets the same method serve both tables and views.
        /// </summary>
        private void FillColumns(DatabaseSchema database, IDictionary<string, TableSchema> dictionary)
        {
            string sql = "SELECT name, length FROM sys.systypes";
            // Maps type name to default byte length and is used only when a column has no
            // character length; for example, int maps to 4 and datetime to 8.
            var systemTypesLength = new Hashtable();
            var factory = new DatabaseProviderFactory();
            var db = factory.CreateDefault();
            var cmdTypes = db.GetSqlStringCommand(sql);
            var typeReader = db.ExecuteReader(cmdTypes);
            try
            {
                while (typeReader.Read())
                {
                    // length is smallint in sys.systypes, hence the unbox to short; a repeated
                    // type name would make Add throw.
                    systemTypesLength.Add(typeReader["name"].ToString().Trim(), (short)typeReader["length"]);
                }
            }
            finally
            {
                // The finally block disposes the reader even if a cast fails partway through the
                // loop.
                if (typeReader != null) typeReader.Dispose();
            }

            // Unfiltered, so columns of all objects are read and matched to the dictionary in
            // memory, in ordinal order. Names are bracketed for object_id, and only the
            // description property joins, so each column comes once.
            sql = "select c.*, sc.is_identity, ep.value as comment from INFORMATION_SCHEMA.COLUMNS c inner join sys.columns sc ON (sc.object_id = object_id('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']') AND (sc.name = c.COLUMN_NAME)) left join sys.extended_properties ep ON (sc.object_id = ep.major_id) AND (sc.column_id = ep.minor_id) AND (ep.class = 1) AND (ep.name = 'MS_Description') ORDER BY c.ORDINAL_POSITION ASC";
            var cmd = db.GetSqlStringCommand(sql);
            var reader = db.ExecuteReader(cmd);
            try
            {
                while (reader.Read())
                {
                    // The trimmed parts rebuild the same "schema.table" form the callers used as
                    // dictionary keys, for example "dbo.Orders".
                    string key = reader["TABLE_SCHEMA"].ToString().Trim() + "." + reader["TABLE_NAME"].ToString().Trim();
                    if (!dictionary.ContainsKey(key))
                    {
                        continue;
                    }
                    TableSchema table = dictionary[key];
                    if (table != null)
                    {
                        ColumnSchema column = new SqlColumn();
                        column.ColumnName = (string)reader["COLUMN_NAME"];
                        column.DataType = (string)reader["DATA_TYPE"];
                        if (reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                        {
                            // Character and binary types report their declared size here; (max)
                            // types report -1, which is kept unchanged.
                            column.Length = (int) reader["CHARACTER_MAXIMUM_LENGTH"];
                        }
                        else
                        {
                            // Other types fall back to the system type size: an int column gets 4,
                            // a bit column 1, and a type name missing from the table gets 0.
                            column.Length = systemTypesLength.ContainsKey(column.DataType) ? (short)systemTypesLength[column.DataType] : 0;
                        }
                        // IS_NULLABLE holds "YES" or "NO", so any other value counts as not
                        // nullable.
                        column.AllowDBNull = reader["IS_NULLABLE"].ToString() == "YES";
                        column.AutoIncrement = (bool)reader["is_identity"];
                        // A missing description becomes empty and leaves Text and Comment unset;
                        // otherwise it is split on the first "--" the same way as table
                        // descriptions.
                        string comment = reader["Comment"] == DBNull.Value ? string.Empty : (string)reader["comment"];
                        if (!string.IsNullOrEmpty(comment))
                        {
                            string[] comments = comment.Split(new string[] { "--" }, 2, StringSplitOptions.RemoveEmptyEntries);
                            if (comments.Length > 0) column.Text = comments[0];
                            if (comments.Length > 1) column.Comment = comments[1];
                        }
                        
                        // The checks below switch off insert or update for bookkeeping columns by
                        // exact, case-sensitive name. CreatedOn and Jlcjsj are left out of both,
                        // CreatedBy and Jlcjr only of updates, and VersionNumber, ModifiedBy,
                        // Jlxgr, ModifiedOn and Jlxgsj only of inserts.
                        if (column.ColumnName == "VersionNumber")
                        {
                            column.Inserted = false;
                        }

                        if (column.ColumnName == "CreatedBy" || column.ColumnName == "Jlcjr")
                        {
                            column.Updated = false;
                        }

                        if (column.ColumnName == "CreatedOn" || column.ColumnName == "Jlcjsj")
                        {
                            column.Inserted = false;
                            column.Updated = false;
                        }

                        if (column.ColumnName == "ModifiedBy" || column.ColumnName == "Jlxgr")
                        {
                            column.Inserted = false;
                        }

                        if (column.ColumnName == "ModifiedOn" || column.ColumnName == "Jlxgsj")
                        {
                            column.Inserted = false;
                        }
                        // The column gets its back-reference to the owning table before it is
                        // appended.
                        column.Table = table;
                        table.Columns.Add(column);
                    }
                }
            }
            finally
            {
                if (reader != null) reader.Dispose();
            }
        }

        /// <summary>
        /// Asks sp_pkeys for one table's primary key by owner and name, flags each listed column as
        /// a key and appends it to Keys. Names not found in table.Columns are ignored, so columns
        /// must already be loaded.
        /// </summary>
        private void FillPKeys(TableSchema table)
        {
            var factory = new DatabaseProviderFactory();
            var database = factory.CreateDefault();
            var cmd = database.GetStoredProcCommand("sp_pkeys");
            database.AddInParameter(cmd, "table_name", System.Data.DbType.String, table.TableName);
            database.AddInParameter(cmd, "table_owner", System.Data.DbType.String, table.SchemaName);
            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    // Ordinal 3 of the sp_pkeys result is COLUMN_NAME. Rows arrive in key
                    // sequence, so Keys follows the column order of a composite key.
                    var columnName = reader.GetString(3).Trim();
                    var column = table.Columns[columnName];
                    if (column != null)
                    {
                        column.IsKey = true;
                        table.Keys.Add(column);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ChildRelations from sp_fkeys rows, each pairing one column of this table with
        /// the referencing column in another table. A row is dropped when the referencing table or
        /// either column cannot be found, so both tables need their columns loaded first.
        /// </summary>
        public void SetTableChildRelations(TableSchema tableSchema)
        {
            var database = DatabaseFactory.CreateDatabase();
            DbCommand command = database.GetStoredProcCommand("sp_fkeys");
            database.AddInParameter(command, "pktable_owner", DbType.String, tableSchema.SchemaName);
            database.AddInParameter(command, "pktable_name", DbType.String, tableSchema.TableName);
            // The list is cleared first, so repeated calls replace the relations instead of adding
            // to them.
            tableSchema.ChildRelations.Clear();
            using (IDataReader reader = database.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    string pTableName = tableSchema.TableName;
                    string pTableColumnName = reader.GetString(reader.GetOrdinal("PKCOLUMN_NAME")).Trim();
                    string fTableName = reader.GetString(reader.GetOrdinal("FKTABLE_NAME")).Trim();
                    string fTableColumnName = reader.GetString(reader.GetOrdinal("FKCOLUMN_NAME")).Trim();
                    // The referencing table is looked up by name alone in the owning
                    // DatabaseSchema's Tables, without its schema.
                    TableSchema fTableSchema = tableSchema.OwnerDatabase.Tables[fTableName];
                    if (fTableSchema != null)
                    {
                        // The name has the form child_parent, for example "OrderLines_Orders". A
                        // two-column foreign key produces two rows, and so two relations with that
                        // same name.
                        string fkName = fTableName + "_" + pTableName;
                        ColumnSchema pColumn = tableSchema.Columns[pTableColumnName];
                        ColumnSchema fColumn = fTableSchema.Columns[fTableColumnName];
                        if (pColumn != null && fColumn != null)
                        {
                            TableRelation relation = new TableRelation(fkName, pColumn, fColumn);
                            tableSchema.ChildRelations.Add(relation);
                        }
                    }
                }
            }
        }

        public void RefreshTableSchema(TableSchema tableSchema)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
