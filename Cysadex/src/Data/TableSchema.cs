/*
 * Describes one table or view for code generation: its names and display text, its columns, keys,
 * selected columns, relations to other tables, owning database and an arbitrary Tag. String
 * getters trim on read and fall back along a chain, so an object with only TableName set still
 * reports that name as alias, text, comment and source. Relations, keys, selected and identity
 * columns, the SQL builder, Details and the owner are marked XmlIgnore. A SQL builder is created
 * for the table on first use, and Details is filled from ChildRelations when read.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Cysadex.Util;

namespace Cysadex.Data
{
    [XmlRoot("TableSchema")]
    public class TableSchema
    {
        private string _schemaName;
        private string _tableName;
        private string _fromTableOrView;
        private string _aliasTableName;
        private string _text;
        private string _comment;

        private Cysadex.Query.ISqlBuilder _sqlBuilder;     // SQL生成器

        #region 成员

        /// <summary>
        /// _keys and _selectedColumns are separate lists; nothing in this class fills them from the
        /// IsKey or Selected flags of Columns.
        /// </summary>
        private ColumnSchemaCollection _keys = new ColumnSchemaCollection();

        private ColumnSchemaCollection _columns = new ColumnSchemaCollection();

        private ColumnSchemaCollection _selectedColumns = new ColumnSchemaCollection();

        private TableRelationCollection _childRelations = new TableRelationCollection();

        private TableRelationCollection _parentRelations = new TableRelationCollection();

        /// <summary>
        /// Left null until the first read of Details creates it.
        /// </summary>
        private TableSchemaCollection _details = null;

        private DatabaseSchema _database;
        #endregion

        #region 构造

        public TableSchema()
        { }

        public TableSchema(string tableName)
        {
            _tableName = tableName;
        }

        #endregion

        #region 属性

        /// <summary>
        /// ReadOnly(true) only stops editing in a property grid; code can still assign through the
        /// setter.
        /// </summary>
        [ReadOnly(true)]
        public string SchemaName
        {
            get
            {
                if (string.IsNullOrEmpty(_schemaName))
                {
                    return string.Empty;
                }
                return _schemaName.Trim();
            }
            set
            {
                _schemaName = value;
            }
        }

        [ReadOnly(true)]
        public string TableName
        {
            get
            {
                if (string.IsNullOrEmpty(_tableName))
                {
                    return string.Empty;
                }
                return _tableName.Trim();
            }
            set
            {
                _tableName = value;
            }
        }

        public string FromTableOrView
        {
            get
            {
                // An unset or empty source reads as TableName, so a table with no explicit source
                // names itself.
                if (string.IsNullOrEmpty(_fromTableOrView))
                {
                    return this.TableName;
                }
                return _fromTableOrView.Trim();
            }
            set
            {
                _fromTableOrView = value;
            }
        }

        public string AliasTableName
        {
            get
            {
                // Falls back to the raw _tableName rather than TableName; both give the trimmed
                // name, and a null table name gives empty text.
                if (!string.IsNullOrEmpty(_aliasTableName))
                {
                    return _aliasTableName.Trim();
                }
                else if (_tableName != null)
                {
                    return _tableName.Trim();
                }
                return string.Empty;
            }
            set
            {
                _aliasTableName = value;
            }
        }

        /// <summary>
        /// AliasName, aliasName and _aliasName derive from AliasTableName in the same way
        /// ColumnSchema's do from AliasColumnName.
        /// </summary>
        public string AliasName
        {
            get
            {
                return this.AliasTableName.ToUpperFirstChar();
            }
        }

        public string aliasName
        {
            get
            {
                return this.AliasTableName.ToLowerFirstChar();
            }
        }
        public string _aliasName
        {
            get
            {
                return "_" + this.aliasName;
            }
        }

        public string Text
        {
            get
            {
                if (string.IsNullOrEmpty(_text))
                {
                    return this.TableName;
                }
                return _text.Trim();
            }
            set
            {
                _text = value;
            }
        }

        public string Comment
        {
            get
            {
                // Comment falls back to Text, which falls back to TableName, so a table with only
                // TableName "Orders" reports "Orders" for both; ColumnSchema.Comment instead falls
                // back to empty.
                if (string.IsNullOrEmpty(_comment))
                {
                    return this.Text;
                }
                return _comment.Trim();
            }
            set
            {
                _comment = value;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Cysadex.Query.ISqlBuilder SqlBuilder
        {
            get
            {
                // The builder is created on first read with this table and then reused; assigning
                // null makes the next read create a fresh GenericSqlBuiler.
                if (_sqlBuilder == null)
                {
                    _sqlBuilder = new Cysadex.Query.GenericSqlBuiler(this);
                }
                return _sqlBuilder;
            }
            set
            {
                _sqlBuilder = value;
            }
        }

        /// <summary>
        /// The XmlArrayItem types let XmlSerializer round-trip base, SQL Server and Oracle columns;
        /// XmlSerializer rejects derived types it is not told about.
        /// </summary>
        [XmlArrayItem(Type = typeof(ColumnSchema))]
        [XmlArrayItem(Type = typeof(SqlColumn))]
        [XmlArrayItem(Type = typeof(OracleColumn))]
        [Browsable(false)]
        public ColumnSchemaCollection Columns
        {
            // Get-only, so XmlSerializer adds deserialized columns to this existing instance;
            // their Table stays null because it is XmlIgnore, and their Ordinal reads -1 until it
            // is set.
            get
            {
                return _columns;
            }
        }

        /// <summary>
        /// Unlike Columns, Keys can be replaced wholesale through its setter.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ColumnSchemaCollection Keys
        {
            get
            {
                return _keys;
            }
            set
            {
                _keys = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ColumnSchema IdentityColumn
        {
            get
            {
                // Returns the first AutoIncrement column in Columns order, scanning on every read,
                // or null when none is marked.
                foreach (ColumnSchema column in this.Columns)
                {
                    if (column.AutoIncrement)
                    {
                        return column;
                    }
                }
                return null;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ColumnSchemaCollection SelectedColumns
        {
            get
            {
                return _selectedColumns;
            }
        }

        [XmlIgnore]
        public TableRelationCollection ChildRelations
        {
            get
            {
                return _childRelations;
            }
        }

        [XmlIgnore]
        public TableRelationCollection ParentRelations
        {
            get
            {
                return _parentRelations;
            }
        }

        [XmlIgnore]
        public TableSchemaCollection Details
        {
            get
            {
                // Created on first read, then filled from each ChildRelations entry's ChildTable
                // only while empty, so relations added after a non-empty read are not reflected
                // until the list is cleared; an empty ChildRelations leaves it empty and it is
                // checked again next time. A relation built with the parameterless constructor
                // contributes a null entry.
                if (_details == null)
                {
                    _details = new TableSchemaCollection();
                }
                if (_details.Count == 0)
                {
                    foreach (TableRelation relation in this.ChildRelations)
                    {
                        _details.Add(relation.ChildTable);
                    }
                }
                return _details;
            }

        }

        [Browsable(false)]
        [XmlIgnore]
        public DatabaseSchema OwnerDatabase
        {
            get
            {
                return _database;
            }
            set
            {
                _database = value;
            }
        }

        /// <summary>
        /// Tag holds any caller object and is not read anywhere in this class.
        /// </summary>
        private object _tag;
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
        #endregion

        public override string ToString()
        {
            // Shows the alias, which falls back to the table name.
            return this.AliasTableName;
        }
    }
}
