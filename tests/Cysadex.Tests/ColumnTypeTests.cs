/*
 * Builds columns in memory from only a data type, a length and a nullability flag, and checks the
 * names each reports for C# properties, typed data sets, Enterprise Library DbType arguments and
 * Word documents. No database is touched, so the class needs no fixture.
 */
using Cysadex.Data;
using Xunit;

namespace Cysadex.Tests
{
    /// <summary>
    /// The type names that SqlColumn and OracleColumn give for generated code and documents.
    /// </summary>
    public class ColumnTypeTests
    {
        /// <summary>
        /// The new() constraint lets one helper build either SqlColumn or OracleColumn with the
        /// three inputs set.
        /// </summary>
        private static T Column<T>(string dataType, int length, bool allowDBNull) where T : ColumnSchema, new()
        {
            return new T { DataType = dataType, Length = length, AllowDBNull = allowDBNull };
        }

        [Fact]
        public void SqlColumnMapsSqlServerTypes()
        {
            // Nullability changes only the C# name: int? but plain int for data sets, and
            // DataTypeWithLength leaves INT bare rather than INT(4).
            SqlColumn nullableInt = Column<SqlColumn>("INT", 4, true);
            Assert.Equal("int?", nullableInt.CSDataType);
            Assert.Equal("int", nullableInt.DataSetDataType);
            Assert.Equal("DbType.Int32", nullableInt.EnterpriseLibraryDataType);
            Assert.Equal("数值", nullableInt.DocDataType);
            Assert.Equal("INT", nullableInt.DataTypeWithLength);

            SqlColumn varchar = Column<SqlColumn>("varchar", 50, false);
            Assert.Equal("string", varchar.CSDataType);
            Assert.Equal("文本", varchar.DocDataType);
            // Text types do carry the length: varchar with 50 gives varchar(50).
            Assert.Equal("varchar(50)", varchar.DataTypeWithLength);

            Assert.Equal("System.Guid?", Column<SqlColumn>("uniqueidentifier", 16, true).CSDataType);
            Assert.Equal("DateTime?", Column<SqlColumn>("datetime", 8, true).CSDataType);
            // xml has no C# type, an empty string, yet still maps to string for data sets.
            Assert.Equal(string.Empty, Column<SqlColumn>("xml", 0, false).CSDataType);
            Assert.Equal("string", Column<SqlColumn>("xml", 0, false).DataSetDataType);

            SqlColumn real = Column<SqlColumn>("real", 4, false);
            Assert.Equal(new[] { "float", "float", "DbType.Single" }, new[] { real.CSDataType, real.DataSetDataType, real.EnterpriseLibraryDataType });
            SqlColumn variant = Column<SqlColumn>("sql_variant", 0, false);
            Assert.Equal(new[] { "System.Object", "System.Object" }, new[] { variant.CSDataType, variant.DataSetDataType });
            // A type name with an identity suffix maps as its base type, tinyint to byte.
            SqlColumn tinyIdentity = Column<SqlColumn>("tinyint identity", 1, false);
            Assert.Equal(new[] { "byte", "byte" }, new[] { tinyIdentity.CSDataType, tinyIdentity.DataSetDataType });
            // SQL Server float maps to DbType.Double, while real above gave DbType.Single.
            Assert.Equal("DbType.Double", Column<SqlColumn>("float", 8, false).EnterpriseLibraryDataType);
        }

        [Fact]
        public void OracleColumnMapsNumberByLength()
        {
            // NUMBER is chosen by length: 10 gives int, 19 long and 38 decimal; the nullable 19
            // case gets long?.
            Assert.Equal("int", Column<OracleColumn>("NUMBER", 10, false).CSDataType);
            Assert.Equal("long?", Column<OracleColumn>("NUMBER", 19, true).CSDataType);
            Assert.Equal("decimal", Column<OracleColumn>("NUMBER", 38, false).CSDataType);
            Assert.Equal("DbType.Int32", Column<OracleColumn>("NUMBER", 10, false).EnterpriseLibraryDataType);

            OracleColumn varchar2 = Column<OracleColumn>("varchar2", 50, true);
            Assert.Equal("string", varchar2.CSDataType);
            Assert.Equal("DbType.String", varchar2.EnterpriseLibraryDataType);
            Assert.Equal("文本", varchar2.DocDataType);
            Assert.Equal("varchar2(50)", varchar2.DataTypeWithLength);

            Assert.Equal("DateTime?", Column<OracleColumn>("DATE", 7, true).CSDataType);
            Assert.Equal("byte[]", Column<OracleColumn>("BLOB", 0, true).CSDataType);
            Assert.Equal("DbType.Double", Column<OracleColumn>("BINARY_DOUBLE", 8, true).EnterpriseLibraryDataType);
            OracleColumn clob = Column<OracleColumn>("CLOB", 4000, true);
            Assert.Equal(new[] { "string", "DbType.String" }, new[] { clob.CSDataType, clob.EnterpriseLibraryDataType });
        }
    }
}
