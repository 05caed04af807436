/*
 * Translates a SQL Server type name held in DataType into the strings that generated code needs: a
 * C# type, a JavaScript-side type name, a DataSet column type, a DbType member name, a
 * documentation label and a declaration with length. Each property lower-cases the trimmed
 * DataType and switches on it, and names with an " identity" suffix, such as "int identity", map
 * like their base type. Only CSDataType consults AllowDBNull. Unlisted names give empty text,
 * except in DataSetDataType, which falls back to "string".
 */
using System;
using System.Xml.Serialization;

namespace Cysadex.Data
{
    public class SqlColumn : ColumnSchema
    {
        public override string CSDataType
        {
            get
            {
                string strResult = string.Empty;
                // Only some switches include "date", so the same DataType can map in one switch
                // and fall to the default in another.
                switch (this.DataType.ToLower())
                {
                    // Value types take a "?" suffix when AllowDBNull is true: a nullable "bigint
                    // identity" column reads as "long?", a non-null one as "long".
                    case "bigint":
                    case "bigint identity":
                        strResult = this.AllowDBNull ? "long?" : "long";
                        break;
                    // binary, image, timestamp and varbinary all become byte[] regardless of
                    // AllowDBNull.
                    case "binary":
                        strResult = "byte[]";
                        break;
                    case "bit":
                        strResult = this.AllowDBNull ? "bool?" : "bool";
                        break;
                    // Character and long-text names, memo among them, all map to plain string.
                    case "varchar":
                    case "nvarchar":
                    case "char":
                    case "nchar":
                    case "memo":
                    case "ntext":
                        strResult = "string";
                        break;
                    // Both datetime and date map to DateTime here; smalldatetime is handled
                    // separately below with the same result.
                    case "datetime":
                    case "date":
                        strResult = this.AllowDBNull ? "DateTime?" : "DateTime";
                        break;
                    // decimal, numeric, money and smallmoney all map to decimal, while float maps
                    // to double and real to float.
                    case "decimal":
                    case "decimal identity":
                        strResult = this.AllowDBNull ? "decimal?" : "decimal";
                        break;
                    case "float":
                        strResult = this.AllowDBNull ? "double?" : "double";
                        break;
                    case "image":
                        strResult = "byte[]";
                        break;
                    case "int":
                    case "int identity":
                        strResult = this.AllowDBNull ? "int?" : "int";
                        break;
                    case "money":
                        strResult = this.AllowDBNull ? "decimal?" : "decimal";
                        break;
                    case "numeric":
                    case "numeric identity":
                        strResult = this.AllowDBNull ? "decimal?" : "decimal";
                        break;
                    case "real":
                        strResult = this.AllowDBNull ? "float?" : "float";
                        break;
                    case "smalldatetime":
                        strResult = this.AllowDBNull ? "DateTime?" : "DateTime";
                        break;
                    case "smallint":
                    case "smallint identity":
                        strResult = this.AllowDBNull ? "Int16?" : "Int16";
                        break;
                    case "smallmoney":
                        strResult = this.AllowDBNull ? "decimal?" : "decimal";
                        break;
                    // sql_variant maps to System.Object, which as a reference type gets no "?".
                    case "sql_variant":
                        strResult = "System.Object";
                        break;
                    case "sysname":
                        strResult = "string";
                        break;
                    // text and sysname sit apart from the other character types but map
                    // identically to string.
                    case "text":
                        strResult = "string";
                        break;
                    case "timestamp":
                        strResult = "byte[]";
                        break;
                    case "tinyint":
                    case "tinyint identity":
                        strResult = this.AllowDBNull ? "byte?" : "byte";
                        break;
                    // uniqueidentifier is written with its namespace, giving "System.Guid?" when
                    // nullable and "System.Guid" otherwise.
                    case "uniqueidentifier":
                        strResult = this.AllowDBNull ? "System.Guid?" : "System.Guid";
                        break;
                    case "varbinary":
                        strResult = "byte[]";
                        break;
                    // Any other name yields empty text, which callers receive as an unmapped type.
                    default:
                        strResult = string.Empty;
                        break;
                }
                return strResult;
            }
        }

        /// <summary>
        /// A coarser mapping than CSDataType: every integer width becomes "int", every decimal,
        /// money or floating type becomes "float", and AllowDBNull is ignored; for example a bigint
        /// column reads as "long" in CSDataType but "int" here.
        /// </summary>
        public override string JsDataType
        {
            get
            {
                string strResult = string.Empty;
                switch (this.DataType.ToLower())
                {
                    case "bigint":
                    case "bigint identity":
                    case "int":
                    case "int identity":
                    case "smallint":
                    case "smallint identity":
                    case "tinyint":
                    case "tinyint identity":
                        strResult = "int";
                        break;
                    case "binary":
                        strResult = "byte[]";
                        break;
                    case "bit":
                        strResult = "bool";
                        break;
                    case "varchar":
                    case "nvarchar":
                    case "char":
                    case "nchar":
                    case "memo":
                    case "ntext":
                    case "sysname":
                    // uniqueidentifier is treated as text here, unlike CSDataType where it maps to
                    // System.Guid.
                    case "uniqueidentifier":
                    case "text":
                        strResult = "string";
                        break;
                    // Only datetime and smalldatetime give "date"; a column typed plain date falls
                    // to the default and reads as empty.
                    case "datetime":
                    case "smalldatetime":
                        strResult = "date";
                        break;
                    case "decimal":
                    case "decimal identity":
                    case "float":
                    case "money":
                    case "numeric":
                    case "numeric identity":
                    case "real":
                    case "smallmoney":
                        strResult = "float";
                        break;
                    case "image":
                        strResult = "byte[]";
                        break;
                    // sql_variant and the binary types produce the same text as in CSDataType.
                    case "sql_variant":
                        strResult = "System.Object";
                        break;
                    case "timestamp":
                        strResult = "byte[]";
                        break;
                    case "varbinary":
                        strResult = "byte[]";
                        break;
                    default:
                        strResult = string.Empty;
                        break;
                }
                return strResult;
            }
        }

        /// <summary>
        /// Covers the same families as CSDataType but never adds "?", so a nullable int column
        /// still yields "int"; date, datetime and smalldatetime all give DateTime here.
        /// </summary>
        public override string DataSetDataType
        {
            get
            {
                string strResult = string.Empty;
                switch (this.DataType.ToLower())
                {
                    case "bigint":
                    case "bigint identity":
                        strResult = "long";
                        break;
                    case "bit":
                        strResult = "bool";
                        break;
                    case "varchar":
                    case "nvarchar":
                    case "char":
                    case "nchar":
                    case "memo":
                    case "ntext":
                    case "sysname":
                    case "text":
                        strResult = "string";
                        break;
                    case "uniqueidentifier":
                        strResult = "System.Guid";
                        break;
                    case "datetime":
                    case "date":
                    case "smalldatetime":
                        strResult = "DateTime";
                        break;
                    case "decimal":
                    case "decimal identity":
                        strResult = "decimal";
                        break;
                    case "float":
                        strResult = "double";
                        break;
                    case "image":
                        strResult = "byte[]";
                        break;
                    case "int":
                    case "int identity":
                        strResult = "int";
                        break;
                    case "money":
                        strResult = "decimal";
                        break;
                    case "numeric":
                    case "numeric identity":
                        strResult = "decimal";
                        break;
                    case "real":
                        strResult = "float";
                        break;
                    case "smallint":
                    case "smallint identity":
                        strResult = "Int16";
                        break;
                    case "smallmoney":
                        strResult = "decimal";
                        break;
                    case "sql_variant":
                        strResult = "System.Object";
                        break;
                    case "tinyint":
                    case "tinyint identity":
                        strResult = "byte";
                        break;
                    case "binary":
                    case "timestamp":
                    case "varbinary":
                        strResult = "byte[]";
                        break;
                    // Unlike the other mappings, an unrecognised name falls back to "string"
                    // instead of empty text, and every listed case is non-empty, so this property
                    // never returns empty text.
                    default:
                        strResult = "string";
                        break;
                }
                return strResult;
            }
        }

        public override string EnterpriseLibraryDataType
        {
            get
            {
                string strResult = string.Empty;
                // Types not listed yield an empty string, so the generated parameter would have no
                // DbType.
                switch (this.DataType.ToLower())
                {
                    // Each identity variant shares its base type's DbType, so "bigint identity"
                    // gives DbType.Int64 just as "bigint" does.
                    case "bigint":
                    case "bigint identity":
                        strResult = "DbType.Int64";
                        break;
                    case "binary":
                        strResult = "DbType.Binary";
                        break;
                    case "bit":
                        strResult = "DbType.Boolean";
                        break;
                    case "char":
                        strResult = "DbType.String";
                        break;
                    // datetime and smalldatetime give DbType.DateTime, but date gives DbType.Date.
                    case "datetime":
                        strResult = "DbType.DateTime";
                        break;
                    case "date":
                        strResult = "DbType.Date";
                        break;
                    case "decimal":
                    case "decimal identity":
                        strResult = "DbType.Decimal";
                        break;
                    case "float":
                        strResult = "DbType.Double";
                        break;
                    case "image":
                        strResult = "DbType.Binary";
                        break;
                    case "int":
                    case "int identity":
                        strResult = "DbType.Int32";
                        break;
                    // money and smallmoney map to DbType.Currency here, while CSDataType gives
                    // them decimal.
                    case "money":
                        strResult = "DbType.Currency";
                        break;
                    case "nchar":
                        strResult = "DbType.String";
                        break;
                    case "ntext":
                        strResult = "DbType.String";
                        break;
                    case "numeric":
                    case "numeric identity":
                        strResult = "DbType.Decimal";
                        break;
                    case "nvarchar":
                        strResult = "DbType.String";
                        break;
                    // real maps to DbType.Single and float to DbType.Double, in line with the
                    // float and double chosen in CSDataType.
                    case "real":
                        strResult = "DbType.Single";
                        break;
                    case "smalldatetime":
                        strResult = "DbType.DateTime";
                        break;
                    case "smallint":
                    case "smallint identity":
                        strResult = "DbType.Int16";
                        break;
                    case "smallmoney":
                        strResult = "DbType.Currency";
                        break;
                    // sql_variant is passed as DbType.String here, whereas CSDataType gives it
                    // System.Object.
                    case "sql_variant":
                        strResult = "DbType.String";
                        break;
                    case "text":
                        strResult = "DbType.String";
                        break;
                    case "timestamp":
                        strResult = "DbType.Binary";
                        break;
                    case "tinyint":
                    case "tinyint identity":
                        strResult = "DbType.Byte";
                        break;
                    case "uniqueidentifier":
                        strResult = "DbType.Guid";
                        break;
                    case "varbinary":
                        strResult = "DbType.Binary";
                        break;
                    case "varchar":
                        strResult = "DbType.String";
                        break;
                }
                return strResult;
            }
        }

        /// <summary>
        /// Sorts types under five fixed labels for documentation: numeric types, text-like types
        /// including uniqueidentifier and sql_variant, datetime and smalldatetime, bit on its own,
        /// and binary types; the switch has no default, so date and unlisted names return empty
        /// text.
        /// </summary>
        public override string DocDataType
        {
            get
            {
                string strResult = string.Empty;
                switch (this.DataType.ToLower())
                {
                    case "bigint":
                    case "bigint identity":
                    case "decimal":
                    case "decimal identity":
                    case "float":
                    case "int":
                    case "int identity":
                    case "money":
                    case "numeric":
                    case "numeric identity":
                    case "real":
                    case "smallint":
                    case "smallint identity":
                    case "smallmoney":
                    case "tinyint":
                    case "tinyint identity":
                        strResult = "数值";
                        break;
                    case "char":
                    case "text":
                    case "uniqueidentifier":
                    case "nvarchar":
                    case "varchar":
                    case "ntext":
                    case "sql_variant":
                    case "nchar":
                        strResult = "文本";
                        break;
                    case "datetime":
                    case "smalldatetime":
                        strResult = "日期";
                        break;
                    case "bit":
                        strResult = "判断";
                        break;
                    case "binary":
                    case "timestamp":
                    case "varbinary":
                    case "image":
                        strResult = "二进制";
                        break;
                }
                return strResult;
            }
        }

        public override string DataTypeWithLength
        {
            get
            {
                string strResult = string.Empty;
                // Only the four character types get a length: an nvarchar column of Length 50
                // yields "nvarchar(50)", using DataType as stored rather than lower-cased; binary,
                // varbinary and decimal types return DataType alone.
                switch (this.DataType.ToLower())
                {
                    case "varchar":
                    case "nvarchar":
                    case "char":
                    case "nchar":
                        strResult = string.Format("{0}({1})", this.DataType, this.Length);
                        break;
                    default:
                        strResult = this.DataType;
                        break;
                }
                return strResult;
            }
        }
    }
}
