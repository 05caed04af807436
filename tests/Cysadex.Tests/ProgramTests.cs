/*
 * Each test loads the schema from the database DatabaseFixture prepares, runs one WordHelper job
 * or MainForm.GenerateCode on the sample tables, and checks the output. Word output is read from
 * the Word stub: WriteDocument finds the Application the job started and polls its active document
 * until a test-given condition holds. Document text is compared as the stub builds it, with cells
 * joined by tabs and each paragraph and table row ended by a carriage return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cysadex.Data;
using Cysadex.Services;
using Cysadex.WinUI;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace Cysadex.Tests
{
    /// <summary>
    /// The program's jobs: the four Word documents, read back from the Word stand-in, and code
    /// generated from a template, on a schema loaded from the database stand-in.
    /// </summary>
    [Collection("database")]
    public class ProgramTests
    {
        /// <summary>
        /// Loads the schema as the main window does for the whole-database document: every table's
        /// columns, then every table's child relations.
        /// </summary>
        private static DatabaseSchema LoadDatabase()
        {
            SchemaService service = new SchemaService();
            DatabaseSchema database = service.GetDatabaseSchema();
            // Every table's columns are loaded before any relations, as in CreateDatabaseDoc;
            // unlike MainForm, tables are refreshed without checking whether columns already
            // exist.
            foreach (TableSchema table in database.Tables)
            {
                service.RefreshTableSchema(table);
            }
            foreach (TableSchema table in database.Tables)
            {
                service.SetTableChildRelations(table);
            }
            return database;
        }

        /// <summary>
        /// Runs a document job and waits until the document it writes, on whatever thread, is done.
        /// </summary>
        private static Document WriteDocument(System.Action job, Func<Document, bool> done)
        {
            // Counting first gives the index of the instance the job starts: with two started
            // earlier, the job's is Started[2]. Tests in the "database" collection run one at a
            // time, so none of them adds one meanwhile.
            int started = Microsoft.Office.Interop.Word.Application.Started.Count;
            job();
            for (DateTime until = DateTime.Now.AddSeconds(30); DateTime.Now < until; Thread.Sleep(50))
            {
                IList<Microsoft.Office.Interop.Word.Application> applications = Microsoft.Office.Interop.Word.Application.Started;
                Document document = applications.Count > started ? applications[started].ActiveDocument : null;
                // ActiveDocument stays null until Documents.Add, and the done check lets a job
                // that writes on another thread finish before assertions run.
                if (document != null && done(document)) return document;
            }
            throw new TimeoutException("Word文档没有生成。");
        }

        [Fact]
        public void TableListDocumentListsEveryTable()
        {
            DatabaseSchema database = LoadDatabase();
            // Waits for one Word table with a header row plus a row per schema table, three rows
            // for two tables, and for the sample_order row's text.
            Document document = WriteDocument(() => WordHelper.CreateTableListDoc(database),
                d => d.Tables.Count == 1 && d.Tables[1].Rows.Count == database.Tables.Count + 1 && d.Content.Text.Contains("\tsample_order\t订单\r"));

            Table table = document.Tables[1];
            // Rebuilds the header row the way the stub joins cells: a tab between them, a carriage
            // return after the last.
            Assert.Equal("序号\t表名\t中文表名\r", string.Concat(Enumerable.Range(1, 3).Select(i => table.Cell(1, i).Range.Text + (i < 3 ? "\t" : "\r"))));
            // Row 1 is the header and rows are 1-based, so the table at index 0 sits in row 2 and
            // its number cell reads "1".
            int row = database.Tables.IndexOf(database.Tables["sample_customer"]) + 2;
            Assert.Equal((row - 1).ToString(), table.Cell(row, 1).Range.Text);
            Assert.Equal("客户", table.Cell(row, 3).Range.Text);
        }

        [Fact]
        public void DatabaseDocumentDescribesEveryTableWithItsRelations()
        {
            DatabaseSchema database = LoadDatabase();
            Document document = WriteDocument(() => WordHelper.CreateTableDoc(database),
                d => d.Tables.Count >= database.Tables.Count && d.Content.Text.Contains("amount\t数值"));

            string text = document.Content.Text;
            // Headings number tables from 1 in database.Tables order.
            int number = database.Tables.IndexOf(database.Tables["sample_customer"]) + 1;
            Assert.Contains(number + " sample_customer 客户\r数据项定义\r", text);
            Assert.Contains("名称\t文本\t50\t\t\t\t客户名称\r", text);
            Assert.Contains("被参照定义\r参照表名\t列名\t外键列\r订单\tcustomer_id\tid\r", text);
        }

        [Fact]
        public void TableDocumentDescribesOneTable()
        {
            TableSchema customer = LoadDatabase().Tables["sample_customer"];
            // done accepts the first document found, so this test does not wait for content to be
            // written.
            Document document = WriteDocument(() => WordHelper.GenerateDoc(customer), d => true);

            Assert.StartsWith("\r\nsample_customer 客户", document.Content.Text);
            Assert.Equal(2, document.Tables.Count);
            Table columns = document.Tables[1];
            Assert.Equal(customer.Columns.Count + 1, columns.Rows.Count);
            // Row 3 holds the table's second column, since row 1 is the header.
            Assert.Equal(new[] { "名称", "文本", "50", "", "", "", "客户名称" }, Enumerable.Range(1, 7).Select(i => columns.Cell(3, i).Range.Text));
            Assert.Equal("√", columns.Cell(4, 5).Range.Text);
            Assert.Equal("订单", document.Tables[2].Cell(2, 1).Range.Text);
        }

        [Fact]
        public void InputItemListMarksSystemFilledColumns()
        {
            TableSchema customer = LoadDatabase().Tables["sample_customer"];
            Document document = WriteDocument(() => WordHelper.GenerateTableDoc(customer), d => true);

            Assert.StartsWith("输入数据项列表\r", document.Content.Text);
            // Range(2, 7) gives rows 2 to 8, reading the third cell of each of seven rows.
            Assert.Equal(new[] { "系统自动填充", "用户输入", "系统自动填充", "系统自动填充", "系统自动填充", "系统自动填充", "用户输入" },
                Enumerable.Range(2, 7).Select(row => document.Tables[1].Cell(row, 3).Range.Text));
            Assert.True(document.Saved);
        }

        [Fact]
        public void GenerateCodeWritesAnEntityFromATemplate()
        {
            TableSchema customer = LoadDatabase().Tables["sample_customer"];

            // The template is read from Templates/Entity.cst under the test output folder.
            string code = MainForm.GenerateCode(customer, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Entity.cst"));

            Assert.Contains("// 实体类模板", code);
            Assert.Contains("// Cysadex", code);
            Assert.Contains("public class Sample_customer", code);
            Assert.Contains("    public int Id { get; set; }", code);
            Assert.Contains("    public string Name { get; set; }", code);
            Assert.Contains("    public DateTime? CreatedOn { get; set; }", code);
        }
    }
}
