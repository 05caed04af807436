/*
 * Tests the template engine in two layers. ParserController with TemplateReader splits template
 * text into typed nodes, and MainForm.GenerateCode runs a template file against a TableSchema to
 * produce source text. Both take a file path, so each template is first written to a temporary
 * file. The output checks cover helper members such as KeyParamsText and GetInParameterString, and
 * the failure cases cover a missing file and a template whose intermediate code does not compile.
 */
using System;
using System.IO;
using System.Linq;
using Cysadex.CodeGenerate.Parse;
using Cysadex.Data;
using Cysadex.WinUI;
using Xunit;

namespace Cysadex.Tests
{
    /// <summary>
    /// The template engine: the parser's rules and the chain that MainForm.GenerateCode joins.
    /// </summary>
    public class TemplateTests
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty, uniquely named file, and the text then replaces
        /// its content.
        /// </summary>
        private static string WriteTemplate(string text)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }

        private static Template Parse(string text)
        {
            return new ParserController(new TemplateReader(WriteTemplate(text))).Parse();
        }

        /// <summary>
        /// id and code are non-null keys and note allows null, so the helpers get both a required
        /// and an optional column.
        /// </summary>
        private static TableSchema CreateTable()
        {
            TableSchema table = new TableSchema("orders");
            foreach (string[] definition in new[] { new[] { "id", "int" }, new[] { "code", "varchar" }, new[] { "note", "varchar" } })
            {
                ColumnSchema column = new SqlColumn { ColumnName = definition[0], DataType = definition[1], Table = table };
                column.AllowDBNull = column.ColumnName == "note";
                column.IsKey = !column.AllowDBNull;
                table.Columns.Add(column);
                if (column.IsKey) table.Keys.Add(column);
            }
            return table;
        }

        [Fact]
        public void ParserMakesANodeOfEachKind()
        {
            // One tag of each kind in sequence: comment, directive, declaration, expression,
            // scriptlet, script block, then plain text.
            Template template = Parse("<%-- c --%><%@ d %><%! int x; %><%= x %><% x++; %><script> void F() {} </script>text");

            Assert.Equal(new[] { typeof(Comment), typeof(TemplateDirective), typeof(Declaration), typeof(Expression), typeof(Scriptlet), typeof(Script), typeof(TemplateText) },
                template.Nodes.Select(node => node.GetType()));
            // Each node's Text is the content between its delimiters, with the surrounding spaces
            // kept.
            Assert.Equal(new[] { " c ", " d ", " int x; ", " x ", " x++; ", " void F() {} ", "text" }, template.Nodes.Select(node => node.Text));
        }

        [Fact]
        public void ClosingTagIsFoundAfterAPartialMatchAndAMissingOneFails()
        {
            // A lone % in code and --% inside a comment partly match the closing tags, and
            // scanning must go on past them to the real close.
            Template template = Parse("<% int a = 5 % 3; %><%-- a --% b --%>");

            Assert.Equal(" int a = 5 % 3; ", template.Nodes[0].Text);
            Assert.Equal(" a --% b ", template.Nodes[1].Text);
            // An unclosed tag throws exactly Exception, because Assert.Throws requires the exact
            // type.
            Assert.Throws<Exception>(() => Parse("<% never closed"));
        }

        [Fact]
        public void TemplateUsesTheSourletHelpers()
        {
            string file = WriteTemplate("<%= KeyParamsText %>|<%= KeyParamsValueText %>|<%= TableName %>\n"
                + "<%= GetInParameterString(Table.Columns[1]) %>\n<%= GetInParameterString(Table.Columns[2]) %>\n<%= GetFillValueString(Table.Columns[0]) %>");

            TableSchema table = CreateTable();
            // With the alias, parameters use OrderCode and method arguments use orderCode, as the
            // lines below show.
            table.Columns["code"].AliasColumnName = "OrderCode";
            string[] lines = MainForm.GenerateCode(table, file).Split('\n');

            // The key columns id and code give a typed parameter list and a value list; note is
            // not a key and does not appear.
            Assert.Equal("int id,string orderCode|id, orderCode|orders", lines[0]);
            Assert.Equal("db.AddInParameter(command, \"OrderCode\", DbType.String, orders.OrderCode);", lines[1]);
            // Because note allows null, a null or empty value is sent as DBNull.Value.
            Assert.Equal("db.AddInParameter(command, \"note\", DbType.String, string.IsNullOrEmpty(orders.note) ? DBNull.Value : (object)orders.note);", lines[2]);
            // Reading a value casts dr with the column name to the column's C# type, here int.
            Assert.Equal("orders.id = (int)dr[\"id\"];", lines[3]);
        }

        [Fact]
        public void BackslashesInTextAndCommentsReachTheOutput()
        {
            string file = WriteTemplate("path C:\\temp \"\\n\"\n<%-- C:\\dir --%>");

            // Backslashes and quotes in text come through unchanged, the newline is written as
            // Environment.NewLine, and a template comment becomes a // line.
            Assert.Equal("path C:\\temp \"\\n\"" + Environment.NewLine + "// C:\\dir ", MainForm.GenerateCode(CreateTable(), file));
        }

        [Fact]
        public void MissingOrUncompilableTemplateFails()
        {
            Assert.Throws<FileNotFoundException>(() => MainForm.GenerateCode(CreateTable(), Path.Combine(Path.GetTempPath(), "no-such-template.cst")));
            // An unknown member makes the generated code fail to compile, which is reported as a
            // plain Exception carrying this message.
            Exception error = Assert.Throws<Exception>(() => MainForm.GenerateCode(CreateTable(), WriteTemplate("<%= NoSuchMember %>")));
            Assert.Equal("通过当前模板生成的中间代码编译失败!", error.Message);
        }
    }
}
