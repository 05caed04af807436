/*
 * Reads SQL Server schema metadata into DatabaseSchema, TableSchema and ColumnSchema objects,
 * using Enterprise Library's default Database. GetDatabaseSchema returns the base tables with
 * their descriptions but does not fill their columns, keys or views. RefreshTableSchema then loads
 * the columns and primary key of one table on demand. FillViews and FillColumns load views and
 * columns in bulk through a shared "schema.table" dictionary. SetTableChildRelations builds
 * foreign-key relations once the parent and child tables both have columns.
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
    public class SqlSchemaDAO2012 : ISchemaDAO
    {
        #region ISchemaDAO 成员

        /// <summary>
        /// The connection is created only to read its Database property and is disposed without
        /// being opened, so the result is the catalog set in the configured connection settings.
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
        /// This overload takes the catalog name from the default connection, so the DatabaseSchema
        /// label matches the database that is queried.
        /// </summary>
        public DatabaseSchema GetDatabaseSchema()
        {
            string strDatabaseName = GetDefaultDatabaseName();
            return GetDatabaseSchema(strDatabaseName);
        }

        /// <summary>
        /// Only base tables and their descriptions are read here. The databaseName argument only
        /// labels the result, because the query always uses the default connection.
        /// </summary>
        public DatabaseSchema GetDatabaseSchema(string databaseName)
        {
            Dictionary<string, TableSchema> dictionary = new Dictionary<string, TableSchema>();
            DatabaseSchema database = new DatabaseSchema(databaseName);
            // The left join keeps tables without a description; minor_id = 0 with class = 1 selects
            // the description (MS_Description) of the object itself rather than of a column.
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
                    if (!string.IsNullOrEmpty(comment))
                    {
                        // Only the first "--" splits: "Order header--Created by sales--draft"
                        // gives Text "Order header" and Comment "Created by sales--draft". Text
                        // alone is set when no "--" occurs.
                        string[] comments = comment.Split(new string[] { "--" }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (comments.Length > 0) schema.Text = comments[0];
                        if (comments.Length > 1) schema.Comment = comments[1];
                    }
                    // Every row is added to Tables, even when its key repeats below.
                    database.Tables.Add(schema);

                    string key = schema.SchemaName + "." + schema.TableName;
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary.Add(key, schema);
                    }
                }
            }

            // Nothing here fills Columns or Keys; RefreshTableSchema does that one table at a
            // time.
            return database;
        }

        /// <summary>
        /// Lists the views of every schema and adds each one to databaseSchema.Views under a
        /// "schema.name" key. It then hands the dictionary to FillColumns, which attaches the view
        /// columns; views get no key columns.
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
                    // Add throws ArgumentException if a key repeats, since this dictionary is not
                    // guarded like the table one.
                    dictionary.Add(key, schema);
                }
            }

            FillColumns(databaseSchema, dictionary);
        }

        /// <summary>
        /// Loads one table's columns with a filtered query and applies the same rules as
        /// FillColumns for length, nullability, identity, description and the bookkeeping flags. It
        /// then marks the primary key with FillPKeys. SchemaName and TableName must be set on
        /// tableSchema before the call.
        /// </summary>
        public void RefreshTableSchema(TableSchema tableSchema)
        {
            // Rows with xtype 243 are excluded from the length table built from this query.
            string sql = "SELECT name, length FROM sys.systypes where xtype != 243";
            // Maps type name to default byte length and is used only when a column has no
            // character length.
            var systemTypesLength = new Hashtable();
            var factory = new DatabaseProviderFactory();
            var database = factory.CreateDefault();
            var cmdTypes = database.GetSqlStringCommand(sql);
            var typeReader = database.ExecuteReader(cmdTypes);
            try
            {
                while (typeReader.Read())
                {
                    // length is smallint in sys.systypes, hence the unbox to short; Add throws if
                    // a type name repeats.
                    systemTypesLength.Add(typeReader["name"].ToString().Trim(), (short)typeReader["length"]);
                }
            }
            finally
            {
                if (typeReader != null) typeReader.Dispose();
            }

            // Filters by schema and name through parameters; the inner join on sys.columns
            // supplies is_identity (names bracketed for object_id), and the left join keeps
            // columns without a description.
            sql = "select c.*, sc.is_identity, ep.value as comment from INFORMATION_SCHEMA.COLUMNS c inner join sys.columns sc ON (sc.object_id = object_id('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']') AND (sc.name = c.COLUMN_NAME)) left join sys.extended_properties ep ON (sc.object_id = ep.major_id) AND (sc.column_id = ep.minor_id) AND (ep.class = 1) AND (ep.name = 'MS_Description') WHERE TABLE_SCHEMA = @TableSchema AND TABLE_NAME = @TableName ORDER BY c.ORDINAL_POSITION ASC";
            var cmd = database.GetSqlStringCommand(sql);
            // The parameters bind this table's schema and name, so only its columns come back, in
            // ordinal order. A table that no longer exists yields no rows, and only FillPKeys
            // runs.
            database.AddInParameter(cmd, "TableSchema", DbType.String, tableSchema.SchemaName);
            database.AddInParameter(cmd, "TableName", DbType.String, tableSchema.TableName);
            var reader = database.ExecuteReader(cmd);
            try
            {
                while (reader.Read())
                {
                    if (tableSchema != null)
                    {
                        ColumnSchema column = new SqlColumn();
                        column.ColumnName = (string)reader["COLUMN_NAME"];
                        column.DataType = (string)reader["DATA_TYPE"];
                        if (reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                        {
                            // Character and binary types report their declared size here; (max)
                            // types report -1, which is kept unchanged.
                            column.Length = (int)reader["CHARACTER_MAXIMUM_LENGTH"];
                        }
                        else
                        {
                            // Other types fall back to the system type size: a bit column gets 1,
                            // datetime gets 8, and a type name missing from the table gets 0.
                            column.Length = systemTypesLength.ContainsKey(column.DataType) ? (short)systemTypesLength[column.DataType] : 0;
                        }
                        // IS_NULLABLE holds "YES" or "NO", so any other value counts as not
                        // nullable.
                        column.AllowDBNull = reader["IS_NULLABLE"].ToString() == "YES";
                        // is_identity comes from sys.columns; the inner join already drops any
                        // column with no sys.columns row.
                        column.AutoIncrement = (bool)reader["is_identity"];
                        // A missing description becomes empty and leaves Text and Comment unset;
                        // otherwise the text before the first "--" becomes Text and the rest
                        // becomes Comment.
                        string comment = reader["Comment"] == DBNull.Value ? string.Empty : (string)reader["comment"];
                        if (!string.IsNullOrEmpty(comment))
                        {
                            string[] comments = comment.Split(new string[] { "--" }, 2, StringSplitOptions.RemoveEmptyEntries);
                            if (comments.Length > 0) column.Text = comments[0];
                            if (comments.Length > 1) column.Comment = comments[1];
                        }

                        // The checks below switch off insert or update by exact, case-sensitive
                        // column name. CreatedOn and Jlcjsj are excluded from both, CreatedBy and
                        // Jlcjr only from updates, and VersionNumber, ModifiedBy, Jlxgr,
                        // ModifiedOn and Jlxgsj only from inserts.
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
                        // The column gets its back-reference before it is appended, so it can
                        // reach its owning table.
                        column.Table = tableSchema;
                        tableSchema.Columns.Add(column);
                    }
                }
            }
            finally
            {
                if (reader != null) reader.Dispose();
            }

            // This runs after the columns are appended because FillPKeys matches sp_pkeys rows by
            // name against tableSchema.Columns; any earlier call would find no columns to flag.
            FillPKeys(tableSchema);
        }

        /// <summary>
        /// Builds the type-length table, then streams every column in the database and keeps only
        /// rows whose "schema.table" key is in dictionary. Rows for other objects are skipped, so
        /// one pass serves whichever tables or views the dictionary holds.
        /// </summary>
        private void FillColumns(DatabaseSchema database, IDictionary<string, TableSchema> dictionary)
        {
            string sql = "SELECT name, length FROM sys.systypes";
            // Maps type name to default byte length, for example int to 4, and is consulted only
            // when CHARACTER_MAXIMUM_LENGTH is NULL.
            var systemTypesLength = new Hashtable();
            var factory = new DatabaseProviderFactory();
            var db = factory.CreateDefault();
            var cmdTypes = db.GetSqlStringCommand(sql);
            var typeReader = db.ExecuteReader(cmdTypes);
            try
            {
                while (typeReader.Read())
                {
                    // length is smallint in sys.systypes, hence the unbox to short.
                    systemTypesLength.Add(typeReader["name"].ToString().Trim(), (short)typeReader["length"]);
                }
            }
            finally
            {
                if (typeReader != null) typeReader.Dispose();
            }

            // The query reads every column of every table and view, with is_identity from
            // sys.columns and the column's own MS_Description property. The ORDER BY makes columns
            // reach each table in definition order.
            sql = "select c.*, sc.is_identity, ep.value as comment from INFORMATION_SCHEMA.COLUMNS c inner join sys.columns sc ON (sc.object_id = object_id('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']') AND (sc.name = c.COLUMN_NAME)) left join sys.extended_properties ep ON (sc.object_id = ep.major_id) AND (sc.column_id = ep.minor_id) AND (ep.class = 1) AND (ep.name = 'MS_Description') ORDER BY c.ORDINAL_POSITION ASC";
            var cmd = db.GetSqlStringCommand(sql);
            var reader = db.ExecuteReader(cmd);
            try
            {
                while (reader.Read())
                {
                    // The trimmed parts rebuild the same key form the caller used, for example
                    // "dbo.Orders".
                    string key = reader["TABLE_SCHEMA"].ToString().Trim() + "." + reader["TABLE_NAME"].ToString().Trim();
                    // Columns of objects the caller did not put in the dictionary are skipped.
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
                            // (max) character and binary types report -1 here, and that value is
                            // kept unchanged.
                            column.Length = (int)reader["CHARACTER_MAXIMUM_LENGTH"];
                        }
                        else
                        {
                            // For types without a character length, the system type size is used,
                            // and 0 if the type name is not in the table.
                            column.Length = systemTypesLength.ContainsKey(column.DataType) ? (short)systemTypesLength[column.DataType] : 0;
                        }
                        column.AllowDBNull = reader["IS_NULLABLE"].ToString() == "YES";
                        column.AutoIncrement = (bool)reader["is_identity"];
                        // A NULL description leaves Text and Comment unset; otherwise the value is
                        // split on the first "--", the same way as in RefreshTableSchema.
                        string comment = reader["Comment"] == DBNull.Value ? string.Empty : (string)reader["comment"];
                        if (! string.IsNullOrEmpty (comment))
                        {
                            string[] comments = comment.Split(new string[] { "--" }, 2, StringSplitOptions.RemoveEmptyEntries);
                            if (comments.Length > 0) column.Text = comments[0];
                            if (comments.Length > 1) column.Comment = comments[1];
                        }

                        // These are the same name-based insert and update exclusions that
                        // RefreshTableSchema applies, so the two stay consistent only if they are
                        // changed together.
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
                        // The back-reference is set before the column joins its table's Columns.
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
        /// Calls sp_pkeys with the table's owner and name, flags each returned column as a key and
        /// appends it to Keys. Column names not present in table.Columns are skipped, so columns
        /// must be loaded before this runs.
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
                    // Ordinal 3 of the sp_pkeys result is COLUMN_NAME. Rows come in key sequence,
                    // so Keys keeps the column order of a composite key.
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
        /// Rebuilds ChildRelations from the sp_fkeys rows that reference this table. Each row pairs
        /// one parent column with one child column, and a row is dropped when the child table or
        /// either column cannot be found. Both tables therefore need their columns loaded, for
        /// example through RefreshTableSchema.
        /// </summary>
        public void SetTableChildRelations(TableSchema tableSchema)
        {
            var database = DatabaseFactory.CreateDatabase();
            DbCommand command = database.GetStoredProcCommand("sp_fkeys");
            database.AddInParameter(command, "pktable_owner", DbType.String, tableSchema.SchemaName);
            database.AddInParameter(command, "pktable_name", DbType.String, tableSchema.TableName);
            // The list is cleared before reading, so calling this again replaces the relations
            // rather than appending duplicates.
            tableSchema.ChildRelations.Clear();
            using (IDataReader reader = database.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    string pTableName = tableSchema.TableName;
                    string pTableColumnName = reader.GetString(reader.GetOrdinal("PKCOLUMN_NAME")).Trim();
                    string fTableName = reader.GetString(reader.GetOrdinal("FKTABLE_NAME")).Trim();
                    string fTableColumnName = reader.GetString(reader.GetOrdinal("FKCOLUMN_NAME")).Trim();
                    // The child table is found by name alone in the owning DatabaseSchema's
                    // Tables, so the schema from sp_fkeys plays no part in the match.
                    TableSchema fTableSchema = tableSchema.OwnerDatabase.Tables[fTableName];
                    if (fTableSchema != null)
                    {
                        // The name has the form child_parent, for example "OrderLines_Orders". A
                        // two-column foreign key returns two rows and so adds two relations with
                        // that name.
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

        #endregion
    }
}
