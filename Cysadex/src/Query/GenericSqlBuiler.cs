/*
 * Builds parameterized SELECT, INSERT, UPDATE and DELETE text for one table schema, held in a
 * settable property. Each generator checks the table and its name. Most generators then filter the
 * schema's columns by a per-column flag and join the names with commas, writing the last item
 * outside the loop so no separator trails. Parameters are named @ plus the column name, and WHERE
 * clauses AND together every key column. An empty string means no statement could be built, and
 * subclasses override the virtual methods to extend the text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cysadex.Data;
using Cysadex.DataAccess;


namespace Cysadex.Query
{
    /// <summary>
    /// 默认的SQL语句生成类
    /// </summary>
    public class GenericSqlBuiler : ISqlBuilder
    {
        /// <summary>
        /// This is the only state. Every generator reads it through the Table property, except the
        /// identity step in GetInsertCommandText(bool), which reads this field directly.
        /// </summary>
        private TableSchema _table;

        /// <summary>
        /// A null table is accepted here; the generators throw only when they are called.
        /// </summary>
        public GenericSqlBuiler(TableSchema table)
        {
            _table = table;
        }

        #region ISqlBuilder 成员

        /// <summary>
        /// Can be reassigned after construction, so one builder can produce statements for another
        /// table.
        /// </summary>
        public TableSchema Table
        {
            get { return _table; }
            set { _table = value; }
        }

        /// <summary>
        /// 依据主键约束条件生成SQL查询语句
        /// </summary>
        /// <returns>生成的SQL查询语句</returns>
        public virtual string GetSelectCommandTextByPrimaryKey()
        {
            // NullReferenceException is thrown explicitly, with a message, before any schema
            // member is read.
            if (Table == null)
            {
                throw new NullReferenceException("生成更新Sql语句的数据表对象为空!");
            }

            if (string.IsNullOrEmpty(Table.TableName))
            {
                throw new NullReferenceException("生成更新数据记录的Sql数据表对象表名为空!");
            }

            //选择要查询的列字段
            IList<ColumnSchema> columnsList = new List<ColumnSchema>();
            // Only columns whose Selected flag is set enter the list; the key columns used in the
            // WHERE clause need not be selected.
            foreach (ColumnSchema column in this.Table.Columns)
            {
                if (!column.Selected)
                {
                    continue;
                }

                columnsList.Add(column);
            }
            //生成SQL查询语句
            if (columnsList.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("SELECT ");

                // Every column but the last is written with a trailing comma, and the last is
                // appended alone, so columns Id and Name give SELECT Id, Name.
                for (int i = 0; i < columnsList.Count - 1; i++)
                {
                    strSql.AppendFormat("{0}, ", columnsList[i].ColumnName);
                }

                strSql.AppendFormat("{0}", columnsList[columnsList.Count - 1].ColumnName);
                // The FROM source is FromTableOrView rather than TableName, although the guard
                // above checks TableName.
                strSql.Append(" FROM ").Append(this.Table.SchemaName).Append(".").Append(this.Table.FromTableOrView);

                //添加条件,只使用主键约束作为条件
                if (Table.Keys.Count > 0)
                {
                    // Without keys no WHERE is added and the statement selects every row, whereas
                    // UPDATE and DELETE return empty in that case.
                    strSql.Append(" WHERE ");

                    //有主键时设置主键约束条件
                    for (int i = 0; i < Table.Keys.Count - 1; i++)
                    {
                        // Each key becomes a parameter of its own name, so keys Id and Lang give
                        // Id = @Id AND Lang = @Lang.
                        strSql.AppendFormat("{0} = @{0} AND ", Table.Keys[i].ColumnName);
                    }
                    strSql.AppendFormat("{0} = @{0}", Table.Keys[Table.Keys.Count - 1].ColumnName);
                }

                return strSql.ToString();
            }

            // Empty when no column is Selected, whatever the keys are.
            return string.Empty;
        }

        /// <summary>
        /// 生成SQL查询语句
        /// </summary>
        /// <returns>生成的SQL查询语句</returns>
        public virtual string GetSelectCommandText()
        {
            if (Table == null)
            {
                throw new NullReferenceException("生成更新Sql语句的数据表对象为空!");
            }

            if (string.IsNullOrEmpty(Table.TableName))
            {
                throw new NullReferenceException("生成更新数据记录的Sql数据表对象表名为空!");
            }

            //选择要查询的列字段
            IList<ColumnSchema> columnsList = new List<ColumnSchema>();
            foreach (ColumnSchema column in this.Table.Columns)
            {
                if (!column.Selected)
                {
                    continue;
                }

                columnsList.Add(column);
            }
            //生成SQL查询语句
            if (columnsList.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("SELECT ");

                for (int i = 0; i < columnsList.Count - 1; i++)
                {
                    strSql.AppendFormat("{0}, ", columnsList[i].ColumnName);
                }

                strSql.AppendFormat("{0}", columnsList[columnsList.Count - 1].ColumnName);
                strSql.Append(" FROM ").Append(this.Table.SchemaName).Append(".").Append(this.Table.FromTableOrView);
                // Uses the same column filter and list format as GetSelectCommandTextByPrimaryKey,
                // but the text ends after FROM with no WHERE, which lets DataSetSqlBuilder append
                // its own identity condition.
                return strSql.ToString();
            }

            return string.Empty;
        }

        public virtual string GetInsertCommandText()
        {
            // The parameterless form never appends the identity read-back, and DataSetSqlBuilder
            // overrides this overload only.
            return GetInsertCommandText(false);
        }
        /// <summary>
        /// 生成SQL插入语句
        /// </summary>
        /// <returns>生成的SQL插入语语句</returns>
        public virtual string GetInsertCommandText(bool finishIdentity)
        {
            if (Table == null)
            {
                throw new NullReferenceException("生成更新Sql语句的数据表对象为空!");
            }

            if (string.IsNullOrEmpty(Table.TableName))
            {
                throw new NullReferenceException("生成更新数据记录的Sql数据表对象表名为空!");
            }

            //选择要插入的列字段
            IList<ColumnSchema> columnsList = new List<ColumnSchema>();
            foreach (ColumnSchema column in this.Table.Columns)
            {
                // Auto-increment columns are skipped even when flagged Inserted, since the
                // database supplies their value.
                if (column.AutoIncrement)
                {
                    continue;
                }
                else
                {
                    // A column not flagged Inserted is left out, so the database fills it with its
                    // default or NULL.
                    if (!column.Inserted)
                    {
                        continue;
                    }

                    columnsList.Add(column);
                }
            }
            //生成SQL语句
            string insertString = string.Empty;
            if (columnsList.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                // INSERT targets TableName, not FromTableOrView as the selects do.
                strSql.Append("INSERT INTO ").Append(this.Table.SchemaName).Append(".").Append(this.Table.TableName).Append("(");

                for (int i = 0; i < columnsList.Count - 1; i++)
                {
                    strSql.AppendFormat("{0}, ", columnsList[i].ColumnName);
                }

                strSql.AppendFormat("{0}", columnsList[columnsList.Count - 1].ColumnName);
                strSql.Append(") VALUES(");

                // The VALUES list repeats the column order above with an @ prefix, so Name and
                // Code give VALUES(@Name, @Code).
                for (int i = 0; i < columnsList.Count - 1; i++)
                {
                    strSql.AppendFormat("@{0}, ", columnsList[i].ColumnName);
                }

                strSql.AppendFormat("@{0})", columnsList[columnsList.Count - 1].ColumnName);

                insertString = strSql.ToString();
            }

            // The output parameter is named after the identity column's AliasName, not its
            // ColumnName. The caller must declare @AliasName to receive SCOPE_IDENTITY(). When no
            // column is insertable there is no INSERT, and so no identity to read back.
            if (finishIdentity)
            {
                if (_table.IdentityColumn != null && !string.IsNullOrEmpty(insertString))
                {
                    insertString = insertString + "; SELECT @" + _table.IdentityColumn.AliasName + " = SCOPE_IDENTITY()";
                }
            }

            return insertString;
        }

        /// <summary>
        /// 生成SQL更新语句
        /// </summary>
        /// <returns>生成的SQL更新语句</returns>
        public virtual string GetUpdateCommandText()
        {
            if (Table == null)
            {
                throw new NullReferenceException("生成更新Sql语句的数据表对象为空!");
            }

            if (string.IsNullOrEmpty(Table.TableName))
            {
                throw new NullReferenceException("生成更新数据记录的Sql数据表对象表名为空!");
            }

            //选择要排除的主键列以及判断是否跳过不需要更新的列--将不需要更新的列从列集合中排除
            IList<ColumnSchema> columnsList = new List<ColumnSchema>();
            foreach (ColumnSchema column in this.Table.Columns)
            {
                // Exclusion tests each column's IsKey flag, while the WHERE clause below is built
                // from Table.Keys.
                if (column.IsKey)
                {
                    //主键作为约束条件不需要被更新
                    continue;
                }
                else
                {
                    if (!column.Updated)
                    {
                        continue;
                    }
                }

                columnsList.Add(column);
            }

            //生成SQL语句
            if (columnsList.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("UPDATE ").Append(this.Table.SchemaName).Append(".").Append(this.Table.TableName).Append(" SET ");
                for (int i = 0; i < columnsList.Count - 1; i++)
                {
                    // Two column names get fixed expressions instead of parameters: ModifiedOn is
                    // set to server time by GETDATE(), and VersionNumber is incremented in place,
                    // so callers supply no value for either.
                    switch (columnsList[i].ColumnName)
                    {
                        case "ModifiedOn":
                            strSql.Append("ModifiedOn = GETDATE(), ");
                            break;
                        case "VersionNumber":
                            strSql.Append("VersionNumber =VersionNumber + 1, ");
                            break;
                        default:
                            strSql.AppendFormat("{0} = @{0}, ", columnsList[i].ColumnName);
                            break;
                    }

                }

                // The last column repeats the same switch without the comma. Its trailing space
                // sits before " WHERE ", giving two spaces there, which SQL ignores.
                switch (columnsList[columnsList.Count - 1].ColumnName)
                {
                    case "ModifiedOn":
                        strSql.Append("ModifiedOn = GETDATE() ");
                        break;
                    case "VersionNumber":
                        strSql.Append("VersionNumber =VersionNumber + 1 ");
                        break;
                    default:
                        strSql.AppendFormat("{0} = @{0} ", columnsList[columnsList.Count - 1].ColumnName);
                        break;
                }

                //添加条件
                if (Table.Keys.Count > 0)
                {
                    strSql.Append(" WHERE ");

                    //有主键时设置主键约束条件
                    for (int i = 0; i < Table.Keys.Count - 1; i++)
                    {
                        strSql.AppendFormat("{0} = @{0} AND ", Table.Keys[i].ColumnName);
                    }
                    // With keys Id and Lang and columns Name and ModifiedOn, the result is UPDATE
                    // s.T SET Name = @Name, ModifiedOn = GETDATE()  WHERE Id = @Id AND Lang =
                    // @Lang.
                    strSql.AppendFormat("{0} = @{0}", Table.Keys[Table.Keys.Count - 1].ColumnName);
                }
                else
                {
                    //没有主键时不生成语句,以免更新全表
                    return string.Empty;
                }

                return strSql.ToString();
            }

            // An empty string is returned when no non-key column is flagged Updated, even if the
            // table has keys, and when the table has no keys.
            return string.Empty;
        }

        /// <summary>
        /// 生成SQL删除语句
        /// </summary>
        /// <returns>生成的SQL删除语句</returns>
        public virtual string GetDeleteCommandText()
        {
            if (Table == null)
            {
                throw new NullReferenceException("生成删除Sql语句的数据表对象为空!");
            }

            if (string.IsNullOrEmpty(Table.TableName))
            {
                throw new NullReferenceException("生成删除Sql语句的数据表对象表名为空!");
            }

            //生成SQL语句
            StringBuilder strSql = new StringBuilder();
            // Unlike the other generators, this one does not depend on column flags. It returns a
            // statement whenever the table has keys.
            strSql.Append("DELETE FROM ").Append(this.Table.SchemaName).Append(".").Append(this.Table.TableName);

            //添加条件
            if (Table.Keys.Count > 0)
            {
                // Key parameters follow the same @ColumnName pattern as UPDATE, so a caller can
                // bind the same key values to either statement.
                strSql.Append(" WHERE ");

                //有主键时设置主键约束条件
                for (int i = 0; i < Table.Keys.Count - 1; i++)
                {
                    strSql.AppendFormat("{0} = @{0} AND ", Table.Keys[i].ColumnName);
                }
                strSql.AppendFormat("{0} = @{0}", Table.Keys[Table.Keys.Count - 1].ColumnName);
            }
            else
            {
                //没有主键时不生成语句,以免删除全表
                return string.Empty;
            }

            return strSql.ToString();
        }
        #endregion

    }
}
