/*
 * Checks the SQL text built from a TableSchema's column flags. Selected, Inserted, Updated and
 * AutoIncrement decide which columns go into each clause, and the keys form every WHERE clause.
 * CreateTable builds an in-memory dbo.orders table, so no database is involved. When a statement
 * cannot be formed, the builders give an empty string. DataSetSqlBuilder becomes the table's
 * SqlBuilder and appends a SELECT that reads the affected row back.
 */
using System;
using Cysadex.Data;
using Cysadex.Query;
using Xunit;

namespace Cysadex.Tests
{
    /// <summary>
    /// The statements that table.SqlBuilder and DataSetSqlBuilder build, following the column flags.
    /// </summary>
    public class SqlBuilderTests
    {
        /// <summary>
        /// Every column is int, id and code are keys and only id is AutoIncrement, so each test
        /// varies the column list to see how keys and identity shape the statements.
        /// </summary>
        private static TableSchema CreateTable(params string[] columnNames)
        {
            TableSchema table = new TableSchema("orders") { SchemaName = "dbo" };
            foreach (string name in columnNames)
            {
                ColumnSchema column = new SqlColumn { ColumnName = name, DataType = "int", Table = table };
                column.IsKey = name == "id" || name == "code";
                column.AutoIncrement = name == "id";
                table.Columns.Add(column);
                // Keys are added to table.Keys as well as flagged with IsKey, keeping the two in
                // agreement.
                if (column.IsKey) table.Keys.Add(column);
            }
            return table;
        }

        private static TableSchema CreateOrders()
        {
            return CreateTable("id", "code", "name", "VersionNumber", "ModifiedOn");
        }

        [Fact]
        public void SelectListsSelectedColumnsFromTheViewAndFiltersByKeys()
        {
            TableSchema table = CreateOrders();
            table.Columns["name"].Selected = false;
            // FromTableOrView redirects the FROM of both SELECT forms to the view, and the dbo
            // prefix stays.
            table.FromTableOrView = "orders_view";

            Assert.Equal("SELECT id, code, VersionNumber, ModifiedOn FROM dbo.orders_view", table.SqlBuilder.GetSelectCommandText());
            // The by-key form adds a WHERE that joins each key as column = @column with AND, in
            // key order.
            Assert.Equal("SELECT id, code, VersionNumber, ModifiedOn FROM dbo.orders_view WHERE id = @id AND code = @code", table.SqlBuilder.GetSelectCommandTextByPrimaryKey());
        }

        [Fact]
        public void NoSelectedColumnGivesNoSelectAndNoKeyGivesNoUpdateOrDelete()
        {
            TableSchema table = CreateTable("name");
            // With no key, the by-key select has no WHERE and equals the plain select, while
            // update and delete give empty strings.
            Assert.Equal("SELECT name FROM dbo.orders", table.SqlBuilder.GetSelectCommandTextByPrimaryKey());
            Assert.Equal(string.Empty, table.SqlBuilder.GetUpdateCommandText());
            Assert.Equal(string.Empty, table.SqlBuilder.GetDeleteCommandText());

            table.Columns["name"].Selected = false;
            // With no Selected column, both selects give an empty string rather than a SELECT with
            // an empty list.
            Assert.Equal(string.Empty, table.SqlBuilder.GetSelectCommandText());
            Assert.Equal(string.Empty, table.SqlBuilder.GetSelectCommandTextByPrimaryKey());
        }

        [Fact]
        public void InsertLeavesOutTheIdentityAndUninsertedColumns()
        {
            TableSchema table = CreateOrders();
            table.Columns["VersionNumber"].Inserted = false;

            // id is left out as AutoIncrement and VersionNumber as not Inserted; the rest keep
            // table order with matching @ parameters.
            Assert.Equal("INSERT INTO dbo.orders(code, name, ModifiedOn) VALUES(@code, @name, @ModifiedOn)", table.SqlBuilder.GetInsertCommandText());
            // Passing true appends a second statement that assigns SCOPE_IDENTITY() to @Id.
            Assert.Equal("INSERT INTO dbo.orders(code, name, ModifiedOn) VALUES(@code, @name, @ModifiedOn); SELECT @Id = SCOPE_IDENTITY()", table.SqlBuilder.GetInsertCommandText(true));
            // A table whose only column is the identity has nothing to insert, so the result is
            // empty even when true is passed.
            Assert.Equal(string.Empty, CreateTable("id").SqlBuilder.GetInsertCommandText(true));
        }

        [Fact]
        public void UpdateSetsAuditColumnsOnTheServerAndKeepsKeysForTheWhere()
        {
            // Keys stay out of SET and form the WHERE; VersionNumber is incremented and ModifiedOn
            // set by GETDATE() on the server instead of coming from parameters. The double space
            // before WHERE is part of the expected text.
            Assert.Equal("UPDATE dbo.orders SET name = @name, VersionNumber =VersionNumber + 1, ModifiedOn = GETDATE()  WHERE id = @id AND code = @code",
                CreateOrders().SqlBuilder.GetUpdateCommandText());
            // SET follows column order, so here ModifiedOn comes before VersionNumber.
            Assert.Equal("UPDATE dbo.orders SET ModifiedOn = GETDATE(), VersionNumber =VersionNumber + 1  WHERE id = @id",
                CreateTable("id", "ModifiedOn", "VersionNumber").SqlBuilder.GetUpdateCommandText());

            TableSchema table = CreateTable("id", "name");
            table.Columns["name"].Updated = false;
            // When the only non-key column is not Updated, the SET list is empty and no UPDATE is
            // produced.
            Assert.Equal(string.Empty, table.SqlBuilder.GetUpdateCommandText());
        }

        [Fact]
        public void DeleteFiltersByKeys()
        {
            Assert.Equal("DELETE FROM dbo.orders WHERE id = @id AND code = @code", CreateOrders().SqlBuilder.GetDeleteCommandText());
        }

        [Fact]
        public void DataSetBuilderReadsTheRowBackAfterInsertAndUpdate()
        {
            TableSchema table = CreateOrders();
            DataSetSqlBuilder builder = new DataSetSqlBuilder(table);

            // Constructing the builder installs it as the table's SqlBuilder.
            Assert.Same(builder, table.SqlBuilder);
            // The insert keeps every Inserted non-identity column, and the appended SELECT finds
            // the new row by id = SCOPE_IDENTITY(), so all columns come back.
            Assert.Equal("INSERT INTO dbo.orders(code, name, VersionNumber, ModifiedOn) VALUES(@code, @name, @VersionNumber, @ModifiedOn); "
                + "SELECT id, code, name, VersionNumber, ModifiedOn FROM dbo.orders WHERE id = SCOPE_IDENTITY()", builder.GetInsertCommandText());
            // The trailing SELECT reuses the key WHERE, so the row is read back with the
            // VersionNumber and ModifiedOn that the server set.
            Assert.Equal("UPDATE dbo.orders SET name = @name, VersionNumber =VersionNumber + 1, ModifiedOn = GETDATE()  WHERE id = @id AND code = @code; "
                + "SELECT id, code, name, VersionNumber, ModifiedOn FROM dbo.orders WHERE id = @id AND code = @code", builder.GetUpdateCommandText());
        }

        [Fact]
        public void BuilderWithoutATableOrTableNameThrows()
        {
            // A null table, or a TableSchema created without a name, ends in
            // NullReferenceException when text is built.
            Assert.Throws<NullReferenceException>(() => new GenericSqlBuiler(null).GetSelectCommandText());
            Assert.Throws<NullReferenceException>(() => new GenericSqlBuiler(new TableSchema()).GetDeleteCommandText());
        }
    }
}
