/*
 * Translates an Oracle type name held in DataType into a C# type name, a DbType member name, a
 * documentation label and a type-with-length string for generated code. Each property upper-cases
 * the trimmed DataType and switches on it, so "varchar2" and "VARCHAR2" map the same. NUMBER
 * columns are told apart by Length, and AllowDBNull decides whether a value type gets a "?"
 * suffix. DataSetDataType and JsDataType are not overridden, so they return empty text for Oracle
 * columns.
 */
using System;
using System.Xml.Serialization;

namespace Cysadex.Data
{
    public class OracleColumn : ColumnSchema
    {
        public override string CSDataType
        {
            get
            {
                string strResult = string.Empty;
                // Character types and CLOB map to string whatever AllowDBNull says.
                switch (this.DataType.ToUpper())
                {
                    case "CHAR":
                    case "NCHAR":
                    case "VARCHAR2":
                    case "NVARCHAR":
                    case "NVARCHAR2":
                    case "CLOB":
                        strResult = "string";
                        break;
                    case "NUMBER":
                        // For NUMBER the Length picks the type: 2 gives bool, 3 byte, 5 Int16, 10
                        // int, 19 long, and any other value decimal; for example Length 10 with
                        // AllowDBNull true yields "int?", while Length 4 yields "decimal" or
                        // "decimal?".
                        switch (this.Length)
                        {
                            case 2:
                                strResult = this.AllowDBNull ? "bool?" : "bool";
                                break;
                            case 3:
                                strResult = this.AllowDBNull ? "byte?" : "byte";
                                break;
                            case 5:
                                strResult = this.AllowDBNull ? "Int16?" : "Int16";
                                break;
                            case 10:
                                strResult = this.AllowDBNull ? "int?" : "int";
                                break;
                            case 19:
                                strResult = this.AllowDBNull ? "long?" : "long";
                                break;
                            default:
                                strResult = this.AllowDBNull ? "decimal?" : "decimal";
                                break;
                        }
                        break;
                    case "DATE":
                        strResult = this.AllowDBNull ? "DateTime?" : "DateTime";
                        break;
                    case "BINARY_DOUBLE":
                        strResult = this.AllowDBNull ? "double?" : "double";
                        break;
                    // RAW and BLOB become byte[]. Strings and arrays are reference types, so they
                    // never get a "?".
                    case "RAW":
                    case "BLOB":
                        strResult = "byte[]";
                        break;
                    // Any type name not listed, such as TIMESTAMP, yields empty text.
                    default:
                        strResult = string.Empty;
                        break;
                }
                return strResult;
            }
        }

        /// <summary>
        /// Uses the same cases as CSDataType, including the NUMBER Length table, but returns DbType
        /// member names as text and ignores AllowDBNull.
        /// </summary>
        public override string EnterpriseLibraryDataType
        {
            get
            {
                string strResult = string.Empty;
                switch (this.DataType.ToUpper())
                {
                    case "CHAR":
                    case "NCHAR":
                    case "VARCHAR2":
                    case "NVARCHAR":
                    case "NVARCHAR2":
                    case "CLOB":
                        strResult = "DbType.String";
                        break;
                    case "NUMBER":
                        // These Length cases match those in CSDataType, so a NUMBER column of
                        // Length 10 reads as int there and DbType.Int32 here; changing one table
                        // without the other would make generated types and parameter types
                        // disagree.
                        switch (this.Length)
                        {
                            case 2:
                                strResult = "DbType.Boolean";
                                break;
                            case 3:
                                strResult = "DbType.Byte";
                                break;
                            case 5:
                                strResult = "DbType.Int16";
                                break;
                            case 10:
                                strResult = "DbType.Int32";
                                break;
                            case 19:
                                strResult = "DbType.Int64";
                                break;
                            default:
                                strResult = "DbType.Decimal";
                                break;
                        }
                        break;
                    case "DATE":
                        strResult = "DbType.DateTime";
                        break;
                    case "BINARY_DOUBLE":
                        strResult = "DbType.Double";
                        break;
                    case "RAW":
                    case "BLOB":
                        strResult = "DbType.Binary";
                        break;
                    default:
                        strResult = string.Empty;
                        break;
                }
                return strResult;
            }
        }

        public override string DocDataType
        {
            get
            {
                string strResult = string.Empty;
                // The switch has no default, so BINARY_DOUBLE and unlisted types return empty
                // text, and NUMBER gets one label whatever its Length.
                switch (this.DataType.ToUpper())
                {
                    case "NUMBER":
                        strResult = "数值";
                        break;
                    case "CHAR":
                    case "NCHAR":
                    case "VARCHAR2":
                    case "NVARCHAR":
                    case "NVARCHAR2":
                    case "CLOB":
                        strResult = "文本";
                        break;
                    case "DATE":
                        strResult = "日期";
                        break;
                    case "RAW":
                    case "BLOB":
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
                // Only the character types get a length suffix, built from the trimmed DataType as
                // stored rather than upper-cased: a "varchar2" column of Length 50 yields
                // "varchar2(50)". CLOB and all other types return DataType alone.
                switch (this.DataType.ToUpper())
                {
                    case "CHAR":
                    case "NCHAR":
                    case "VARCHAR2":
                    case "NVARCHAR":
                    case "NVARCHAR2":
                        strResult = this.DataType + "(" + this.Length.ToString() + ")";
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
