/*
 * Holds the description of one database column for code and script generation: its name, alias,
 * label, comment, type, length, constraints, per-statement flags and five free-form data slots.
 * Setters store values as given, and the string getters trim on read and replace null or empty
 * with empty text or a fallback name, so callers never receive null from them. The type-mapping
 * properties return empty text here; SqlColumn and OracleColumn override them to translate
 * DataType. A column may point back to its owning TableSchema, which Ordinal uses to find its
 * position.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Cysadex.Util;

namespace Cysadex.Data
{
    public class ColumnSchema
    {
        /// <summary>
        /// Raw values as assigned; the property getters do the trimming and fallbacks, so read
        /// these fields only through their properties.
        /// </summary>
        private string _columnName;
        private string _aliasColumnName;
        private string _text;
        private string _comment;
        private string _dataType;
        private int _length;
        private bool _allowDBNull;
        private bool _autoIncrement;
        /// <summary>
        /// Seed and step default to 1 unless set; nothing in this class checks them against
        /// AutoIncrement.
        /// </summary>
        private long _autoIncrementSeed = 1;
        private long _autoIncrementStep = 1;
        private string _defaultValue;
        private bool _unique;
        private bool _isKey = false;

        /// <summary>
        /// Selected, Inserted and Updated start true and Queried starts false, so a new column is
        /// included in three of the four flags until changed.
        /// </summary>
        private bool _selected = true;
        private bool _inserted = true;
        private bool _updated = true;
        private bool _queried = false;

        /// <summary>
        /// The five custom slots start empty rather than null, and their getters still guard
        /// against a null assigned later.
        /// </summary>
        private string _data1 = string.Empty;
        private string _data2 = string.Empty;
        private string _data3 = string.Empty;
        private string _data4 = string.Empty;
        private string _data5 = string.Empty;

        /// <summary>
        /// Back-reference to the owning table; Table is XmlIgnore, so this stays null after XML
        /// deserialization until something assigns it.
        /// </summary>
        private TableSchema _table;

        public string ColumnName
        {
            get
            {
                // Null and empty both read as empty; otherwise surrounding whitespace is dropped,
                // so a stored " Id " reads as "Id".
                if (string.IsNullOrEmpty(this._columnName))
                {
                    return string.Empty;
                }
                return this._columnName.Trim();
            }
            set
            {
                this._columnName = value;
            }
        }

        public string AliasColumnName
        {
            get
            {
                // With no alias, the trimmed ColumnName is used, so setting only ColumnName to
                // "Id" makes AliasColumnName "Id" as well.
                if (string.IsNullOrEmpty(this._aliasColumnName))
                {
                    return this.ColumnName;
                }
                return this._aliasColumnName.Trim();
            }
            set
            {
                this._aliasColumnName = value;
            }
        }
        /// <summary>
        /// AliasName, aliasName and _aliasName all derive from AliasColumnName through the
        /// ToUpperFirstChar and ToLowerFirstChar extensions, and _aliasName puts an underscore
        /// before aliasName.
        /// </summary>
        public string AliasName
        {
            get
            {
                return this.AliasColumnName.ToUpperFirstChar();
            }
        }

        public string aliasName
        {
            get
            {
                return this.AliasColumnName.ToLowerFirstChar();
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
                // Text falls back to ColumnName rather than to empty, unlike Comment below.
                if (string.IsNullOrEmpty(this._text))
                {
                    return this.ColumnName;
                }
                return this._text.Trim();
            }
            set
            {
                this._text = value;
            }
        }

        public string Comment
        {
            get
            {
                // Comment has no fallback: an unset or empty comment reads as empty text.
                if (string.IsNullOrEmpty(this._comment))
                {
                    return string.Empty;
                }
                return this._comment.Trim();
            }
            set
            {
                this._comment = value;
            }
        }

        public string DataType
        {
            get
            {
                // The subclass mappings change the case of this trimmed value before switching on
                // it, so surrounding spaces or letter case in the stored type do not stop a match.
                if (string.IsNullOrEmpty(this._dataType))
                {
                    return string.Empty;
                }
                return this._dataType.Trim();
            }
            set
            {
                this._dataType = value;
            }
        }

        /// <summary>
        /// Length is stored unchanged and unchecked; the subclasses read it to pick a numeric type
        /// or to build a declaration such as "nvarchar(50)".
        /// </summary>
        public int Length
        {
            get
            {
                return this._length;
            }
            set
            {
                this._length = value;
            }
        }

        /// <summary>
        /// Category only groups these properties under one heading in a property grid; it has no
        /// effect on the stored values.
        /// </summary>
        [Category("控制")]
        public bool AllowDBNull
        {
            get
            {
                return this._allowDBNull;
            }
            set
            {
                this._allowDBNull = value;
            }
        }

        /// <summary>
        /// Read-only display form of AllowDBNull: a check mark when true, empty otherwise;
        /// Browsable(false) hides it from the property grid.
        /// </summary>
        [Browsable(false)]
        public string AllowDBNullText
        {
            get
            {
                return this._allowDBNull ? "√" : string.Empty;
            }
        }

        /// <summary>
        /// TableSchema.IdentityColumn returns the first column in Columns order with this flag set,
        /// so marking several means only the first is reported.
        /// </summary>
        [Category("控制")]
        public bool AutoIncrement
        {
            get
            {
                return this._autoIncrement;
            }
            set
            {
                this._autoIncrement = value;
            }
        }

        [Category("控制")]
        public long AutoIncrementSeed
        {
            get
            {
                return this._autoIncrementSeed;
            }
            set
            {
                this._autoIncrementSeed = value;
            }
        }
        [Category("控制")]
        public long AutoIncrementStep
        {
            get
            {
                return this._autoIncrementStep;
            }
            set
            {
                this._autoIncrementStep = value;
            }
        }
        public string DefaultValue
        {
            get
            {
                // Only null is replaced: unlike the other strings, DefaultValue is neither trimmed
                // nor checked for empty, so whitespace comes back exactly as stored.
                if (this._defaultValue == null)
                {
                    return string.Empty;
                }
                return this._defaultValue;
            }
            set
            {
                this._defaultValue = value;
            }
        }

        [Category("控制")]
        public bool Unique
        {
            get
            {
                return this._unique;
            }
            set
            {
                this._unique = value;
            }
        }

        [Category("控制")]
        public bool IsKey
        {
            get
            {
                return this._isKey;
            }
            set
            {
                this._isKey = value;
            }
        }

        /// <summary>
        /// Same check-mark display as AllowDBNullText, but driven by IsKey.
        /// </summary>
        [Browsable(false)]
        public string IsKeyText
        {
            get
            {
                return this.IsKey ? "√" : string.Empty;
            }
        }

        /// <summary>
        /// These four flags are stored per column; nothing in this class reads them.
        /// </summary>
        [Category("SQL脚本生成控制")]
        public bool Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                this._selected = value;
            }
        }
        [Category("SQL脚本生成控制")]
        public bool Inserted
        {
            get
            {
                return this._inserted;
            }
            set
            {
                this._inserted = value;
            }
        }
        [Category("SQL脚本生成控制")]
        public bool Updated
        {
            get
            {
                return this._updated;
            }
            set
            {
                this._updated = value;
            }
        }
        [Category("SQL脚本生成控制")]
        public bool Queried
        {
            get
            {
                return this._queried;
            }
            set
            {
                this._queried = value;
            }
        }

        [XmlIgnore]
        public TableSchema Table
        {
            get
            {
                return this._table;
            }
            set
            {
                this._table = value;
            }
        }
        public int Ordinal
        {
            get
            {
                // Without an owning table the position is -1; otherwise IndexOf on Table.Columns
                // gives the zero-based index, or -1 when this object is not in that list.
                // ColumnSchema does not override Equals, so IndexOf matches by reference and scans
                // the list on every read.
                if (this.Table == null)
                {
                    return -1;
                }
                return this.Table.Columns.IndexOf(this);
            }
        }

        #region 获取数据类型

        /// <summary>
        /// The base returns empty text for each mapping; a subclass that does not override one of
        /// them yields empty text for it.
        /// </summary>
        public virtual string CSDataType
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string DataSetDataType
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string EnterpriseLibraryDataType
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string DocDataType
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string JsDataType
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string DataTypeWithLength
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion 获取数据类型

        #region 自定义数据

        [Category("自定义数据")]
        public string Data1
        {
            get
            {
                // Each DataN getter treats null, empty and padded text the same way as ColumnName,
                // so a whitespace-only value reads as empty.
                if (string.IsNullOrEmpty(_data1))
                {
                    return string.Empty;
                }
                return _data1.Trim();
            }
            set
            {
                _data1 = value;
            }
        }

        [Category("自定义数据")]
        public string Data2
        {
            get
            {
                if (string.IsNullOrEmpty(_data2))
                {
                    return string.Empty;
                }
                return _data2.Trim();
            }
            set
            {
                _data2 = value;
            }
        }

        [Category("自定义数据")]
        public string Data3
        {
            get
            {
                if (string.IsNullOrEmpty(_data3))
                {
                    return string.Empty;
                }
                return _data3.Trim();
            }
            set
            {
                _data3 = value;
            }
        }

        [Category("自定义数据")]
        public string Data4
        {
            get
            {
                if (string.IsNullOrEmpty(_data4))
                {
                    return string.Empty;
                }
                return _data4.Trim();
            }
            set
            {
                _data4 = value;
            }
        }

        [Category("自定义数据")]
        public string Data5
        {
            get
            {
                if (string.IsNullOrEmpty(_data5))
                {
                    return string.Empty;
                }
                return _data5.Trim();
            }
            set
            {
                _data5 = value;
            }
        }
        #endregion

        public override string ToString()
        {
            // Returns the trimmed ColumnName, so lists and grids that display the object show the
            // column name.
            return this.ColumnName;
        }
    }
}
