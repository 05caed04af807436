/*
 * Exercises schema reading end to end. SchemaService builds a DatabaseSchema whose tables carry
 * only names and descriptions, and a table gets its columns, keys and identity only when
 * RefreshTableSchema runs on it, which LoadTable wraps. Child relations depend on that order,
 * because they are matched only against tables whose columns are already loaded. SqlSchemaDAO2005
 * and OracleSchemaDAO are checked separately, since each fills tables, columns, keys and views or
 * relations in a single call. The last facts run CysadexFacade.GetData on a qualified name, on
 * blank names and on malformed text. The class is in the "database" xUnit collection, so it does
 * not run in parallel with other classes in that collection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Cysadex.BusinessFacade;
using Cysadex.Data;
using Cysadex.DataAccess;
using Cysadex.Services;
using Xunit;

namespace Cysadex.Tests
{
    /// <summary>
    /// The schema readers and CysadexFacade against the database stand-in.
    /// </summary>
    [Collection("database")]
    public class SchemaTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each fact, so each test gets its own service and
        /// no loaded schema carries over between tests.
        /// </summary>
        private readonly SchemaService _service = new SchemaService();

        /// <summary>
        /// Fills in the named table's columns and keys in place and returns that same object, so
        /// callers can compare references with Assert.Same.
        /// </summary>
        private TableSchema LoadTable(DatabaseSchema database, string tableName)
        {
            TableSchema table = database.Tables[tableName];
            _service.RefreshTableSchema(table);
            return table;
        }

        [Fact]
        public void GetDatabaseSchemaListsTablesWithTheirDescriptions()
        {
            DatabaseSchema database = _service.GetDatabaseSchema();

            Assert.Equal("cysadex", database.DatabaseName);
            TableSchema customer = database.Tables["sample_customer"];
            Assert.Equal("public", customer.SchemaName);
            Assert.Equal("客户", customer.Text);
            Assert.Equal("客户信息", customer.Comment);
            Assert.Equal("订单", database.Tables["sample_order"].Comment);
            // GetDatabaseSchema reads table-level data only; the column list stays empty until
            // RefreshTableSchema is called.
            Assert.Empty(customer.Columns);
            // Views are not listed among Tables by this reader.
            Assert.False(database.Tables.Contains("sample_customer_view"));
        }

        [Fact]
        public void RefreshTableSchemaLoadsColumnsKeysAndTheIdentityOnce()
        {
            DatabaseSchema database = _service.GetDatabaseSchema();
            TableSchema customer = LoadTable(database, "sample_customer");
            // A second refresh on the same table must not append again: the column and key lists
            // below would be doubled if it did.
            _service.RefreshTableSchema(customer);

            Assert.Equal(new[] { "id", "name", "CreatedBy", "CreatedOn", "ModifiedBy", "ModifiedOn", "VersionNumber" }, customer.Columns.Select(c => c.ColumnName));
            Assert.Equal(new[] { "id" }, customer.Keys.Select(c => c.ColumnName));
            Assert.Same(customer.Columns["id"], customer.IdentityColumn);
            // The int identity reports Length 4, while the varchar name column below reports its
            // declared 50.
            Assert.Equal(4, customer.Columns["id"].Length);
            ColumnSchema name = customer.Columns["name"];
            // Comparing the five properties as one array makes a failure show every value at once.
            Assert.Equal(new object[] { "varchar", 50, false, "名称", "客户名称" }, new object[] { name.DataType, name.Length, name.AllowDBNull, name.Text, name.Comment });
            Assert.True(LoadTable(database, "sample_order").Columns["id"].AutoIncrement);
        }

        [Fact]
        public void AuditColumnsAreLeftOutOfInsertOrUpdate()
        {
            TableSchema customer = LoadTable(_service.GetDatabaseSchema(), "sample_customer");

            // AutoIncrement removes id from this filter, and of the remaining columns only name
            // and CreatedBy are flagged Inserted.
            Assert.Equal(new[] { "name", "CreatedBy" }, customer.Columns.Where(c => c.Inserted && !c.AutoIncrement).Select(c => c.ColumnName));
            // Updated leaves out only CreatedBy and CreatedOn; the key id stays flagged.
            Assert.Equal(new[] { "id", "name", "ModifiedBy", "ModifiedOn", "VersionNumber" }, customer.Columns.Where(c => c.Updated).Select(c => c.ColumnName));
        }

        [Fact]
        public void ChildRelationsAreFoundOnceTheChildColumnsAreLoaded()
        {
            DatabaseSchema database = _service.GetDatabaseSchema();
            TableSchema customer = LoadTable(database, "sample_customer");
            // sample_order has not been refreshed yet, so it has no columns to match and the
            // customer gets no child relations.
            _service.SetTableChildRelations(customer);
            Assert.Empty(customer.ChildRelations);

            TableSchema order = LoadTable(database, "sample_order");
            // Two calls in a row must still leave exactly one relation, so repeated calls do not
            // add duplicates.
            _service.SetTableChildRelations(customer);
            _service.SetTableChildRelations(customer);

            TableRelation relation = Assert.Single(customer.ChildRelations);
            // The name joins the child and parent table names with an underscore, child first.
            Assert.Equal("sample_order_sample_customer", relation.RelationName);
            Assert.Same(order, relation.ChildTable);
            // ChildColumns and ParentColumns hold the same ColumnSchema objects as the loaded
            // tables, not separate ones.
            Assert.Same(order.Columns["customer_id"], relation.ChildColumns[0]);
            Assert.Same(customer.Columns["id"], relation.ParentColumns[0]);
        }

        [Fact]
        public void SqlSchemaDAO2005LoadsTablesColumnsKeysAndViewsAtOnce()
        {
            // Unlike SchemaService, this DAO returns tables already filled with columns, keys and
            // identity flags, plus views with their columns.
            DatabaseSchema database = new SqlSchemaDAO2005().GetDatabaseSchema();

            TableSchema customer = database.Tables["sample_customer"];
            Assert.Equal(7, customer.Columns.Count);
            Assert.Equal("客户名称", customer.Columns["name"].Comment);
            Assert.Same(customer.Columns["id"], Assert.Single(customer.Keys));
            Assert.True(customer.Columns["id"].AutoIncrement);
            Assert.Equal(new[] { "id", "name" }, database.Views["sample_customer_view"].Columns.Select(c => c.ColumnName));
            // A key containing a dot is looked up as it stands and still has its two columns
            // loaded.
            Assert.Equal(2, database.Tables["sample.line"].Columns.Count);
        }

        [Fact]
        public void OracleSchemaDAOLoadsRelationsBothWays()
        {
            // One call fills ParentRelations on the child table and ChildRelations on the parent
            // table.
            DatabaseSchema database = new OracleSchemaDAO().GetDatabaseSchema();

            TableSchema customer = database.Tables["sample_customer"];
            TableSchema order = database.Tables["sample_order"];
            Assert.Equal("客户", customer.Text);
            Assert.Equal("int", customer.Columns["id"].CSDataType);
            Assert.Same(customer.Columns["id"], Assert.Single(customer.Keys));
            TableRelation parent = Assert.Single(order.ParentRelations);
            // This reader joins child and parent names with "2" rather than the underscore that
            // SchemaService uses.
            Assert.Equal("sample_order2sample_customer", parent.RelationName);
            Assert.Same(customer, parent.ParentTable);
            TableRelation child = Assert.Single(customer.ChildRelations);
            Assert.Same(order.Columns["customer_id"], child.ChildColumns[0]);
            Assert.Same(customer.Columns["id"], child.ParentColumns[0]);
            // sample_line_note has two single-column parent relations, order_id first, then
            // line_no, each pairing a child column with the parent column of the same name.
            Assert.Equal(new[] { "order_id=order_id", "line_no=line_no" },
                database.Tables["sample_line_note"].ParentRelations.Select(r => r.ChildColumns[0].ColumnName + "=" + r.ParentColumns[0].ColumnName));
        }

        [Fact]
        public void OracleSchemaDAOReadsOneTable()
        {
            // GetTableSchema reads one table directly, with no DatabaseSchema around it.
            TableSchema customer = new OracleSchemaDAO().GetTableSchema("sample_customer");

            Assert.Equal(7, customer.Columns.Count);
            ColumnSchema name = customer.Columns["name"];
            // DataType keeps the raw VARCHAR2 type name, while CSDataType maps it to string.
            Assert.Equal(new object[] { "VARCHAR2", 50, false, "string" }, new object[] { name.DataType, name.Length, name.AllowDBNull, name.CSDataType });
            Assert.Equal(new[] { "id" }, customer.Keys.Select(c => c.ColumnName));
            // An unknown table gives a schema with no columns rather than null or an exception.
            Assert.Empty(new OracleSchemaDAO().GetTableSchema("no_such_table").Columns);
            // Serialization must not throw, so a TableSchema loaded this way stays usable with
            // XmlSerializer.
            new XmlSerializer(typeof(TableSchema)).Serialize(new StringWriter(), customer);
        }

        [Fact]
        public void GetDataReadsTheRowsOfATable()
        {
            // The schema-qualified name is passed as is and becomes the DataTable's TableName
            // unchanged.
            DataTable data = new CysadexFacade().GetData("public.sample_customer");

            Assert.Equal("public.sample_customer", data.TableName);
            // sample_customer holds exactly one row, and its name value is checked.
            Assert.Equal("张三", Assert.Single(data.Rows.Cast<DataRow>())["name"]);
        }

        [Fact]
        public void GetDataGivesNullForABlankNameAndRefusesOtherText()
        {
            // Empty and whitespace-only names both return null rather than throwing.
            Assert.Null(new CysadexFacade().GetData(""));
            Assert.Null(new CysadexFacade().GetData("  "));
            // A name followed by a semicolon and a second statement is refused with
            // ArgumentException instead of being run.
            Assert.Throws<ArgumentException>(() => new CysadexFacade().GetData("sample_customer; DROP TABLE sample_order"));
        }
    }
}
