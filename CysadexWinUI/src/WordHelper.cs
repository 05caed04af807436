/*
 * Builds Word documents that describe a database schema, driving an installed Word through COM
 * interop and leaving each finished document open and visible to the user. Two static entry points
 * take a DatabaseSchema and hand it to a new WordHelper, whose BackgroundWorker runs the
 * generation on a worker thread; any exception that escapes becomes an error box when the worker
 * completes. The other two public methods take a single TableSchema and run synchronously on the
 * caller's thread, so their exceptions reach the caller. The per-table sections come from shared
 * static writers that always append at the end of the document, so the order of calls alone
 * decides the layout.
 */
using System;
using System.ComponentModel;

using Microsoft.Office.Interop.Word;
using Cysadex.Data;

namespace Cysadex.WinUI
{
	/// <summary>
	/// 用于操作Word的工具集,使用前提条件,目标机器上必须安装Office环境
	/// </summary>
	public class WordHelper
	{
		/// <summary>
		/// Only the static entry points construct a helper. Each helper gets its own worker with
		/// the completion handler wired here, while the caller attaches the DoWork handler, so one
		/// instance serves one run.
		/// </summary>
		private WordHelper()
		{
			backgroundWorker = new BackgroundWorker();
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
		}

		/// <summary>
		/// Because every entry point builds a new helper, two document runs can be in progress at
		/// once without hitting BackgroundWorker's busy check, and each run opens its own Word
		/// instance.
		/// </summary>
		BackgroundWorker backgroundWorker;

		/// <summary>
		/// 后台生成文档出错时提示用户。
		/// </summary>
		void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Error holds whatever exception escaped DoWork. A successful run leaves Error null
			// and shows nothing, since the open Word window is the result. When the worker was
			// started from the UI thread, this handler runs on that thread, which lets it show a
			// MessageBox.
			if(e.Error != null)
			{
				System.Windows.Forms.MessageBox.Show(e.Error.Message, "生成文档出错", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// This runs on the BackgroundWorker's thread, and the Word automation calls are made from
		/// that thread. An exception thrown here is shown to the user when the worker completes.
		/// </summary>
		void GenerateTableListDoc_DoWork(object sender, DoWorkEventArgs e)
		{
			// The cast expects the DatabaseSchema passed to RunWorkerAsync; CreateTableListDoc has
			// already returned early on null, so this argument is not null.
			DatabaseSchema database = (DatabaseSchema) e.Argument;
			GenerateTableListDoc(database);
		}

		public static void CreateTableListDoc(DatabaseSchema database)
		{
			// A null schema returns silently, without starting the worker or opening Word.
			if(database == null) return;
			WordHelper helper = new WordHelper();
			helper.backgroundWorker.DoWork += new DoWorkEventHandler(helper.GenerateTableListDoc_DoWork);
			// This call returns as soon as the worker starts. The document appears later, and
			// failures are reported only by the completion handler's message box, never to this
			// caller.
			helper.backgroundWorker.RunWorkerAsync(database);

		}
		/// <summary>
		/// Produces a three-column index of the database's tables: a running number, TableName and
		/// the table's Text. It runs on the worker thread through GenerateTableListDoc_DoWork.
		/// </summary>
		private void GenerateTableListDoc(DatabaseSchema database)
		{
			// Missing.Value is passed for each optional by-ref COM argument so that Word applies
			// its own defaults.
			object missing = System.Reflection.Missing.Value;

			Microsoft.Office.Interop.Word.Application wordApp=new Microsoft.Office.Interop.Word.Application();
			Microsoft.Office.Interop.Word.Document doc=wordApp.Documents.Add(ref missing,ref missing,ref missing,ref missing);

			// Word is made visible before any content is added, so the user watches the table fill
			// in. Nothing here quits the Word instance; it stays open for the user to save or
			// close.
			wordApp.Visible=true;
			Paragraph oPara;
			oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "\r\n";
			// The first paragraph holds a blank line. This second Paragraphs.Add appends the
			// paragraph whose range the table takes over.
			oPara = doc.Content.Paragraphs.Add(ref missing);

			// The table starts with only the header row. The loop appends one row per kept table,
			// so the final row count is 1 plus the number of tables not skipped.
			Microsoft.Office.Interop.Word.Table table = doc.Tables.Add(oPara.Range, 1, 3, ref missing, ref missing);
			table.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
			table.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

			Microsoft.Office.Interop.Word.Cell cellNo = table.Cell(1,1);
			cellNo.Range.Text = "序号";
			cellNo.Range.Bold=1;
			cellNo.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellNo.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellName = table.Cell(1,2);
			cellName.Range.Text = "表名";
			cellName.Range.Bold=1;
			cellName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellText = table.Cell(1,3);
			cellText.Range.Text = "中文表名";
			cellText.Range.Bold=1;
			cellText.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellText.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			// Preferred widths total 415 (55 + 180 + 180), giving the number column a narrow slot
			// and splitting the rest evenly between the two name columns.
			table.Columns[1].PreferredWidth= 55;
			table.Columns[2].PreferredWidth= 180;
			table.Columns[3].PreferredWidth= 180;

			// n counts only the rows actually written, so numbering stays consecutive across
			// skipped tables. For tables A, QUEST_X and B, the rows read 1 A and 2 B.
			int n = 0;
			foreach(TableSchema tableSchema in database.Tables)
			{
				// Tables whose name begins with QUEST_ are left out. StartsWith with a plain
				// string is case-sensitive, so a name starting with quest_ is still listed.
				if(tableSchema.TableName.StartsWith("QUEST_")) continue;
				// Rows.Add with no argument appends after the last row. Bold is reset on each new
				// row so data rows don't carry the header's bold formatting.
				Microsoft.Office.Interop.Word.Row row = table.Rows.Add(ref missing);
				row.Alignment = WdRowAlignment.wdAlignRowLeft;
				row.Range.Bold = 0;
				n++;

				row.Cells[1].Range.Text = n.ToString();
				row.Cells[1].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[2].Range.Text = tableSchema.TableName;
				row.Cells[2].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

				row.Cells[3].Range.Text = tableSchema.Text;
				row.Cells[3].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;
			}




		}

		public static void CreateTableDoc(DatabaseSchema database)
		{
			if(database == null) return;
			WordHelper helper = new WordHelper();
			helper.backgroundWorker.DoWork += new DoWorkEventHandler(helper.GenerateDatabaseTableDoc_DoWork);
			helper.backgroundWorker.RunWorkerAsync(database);
		}

		/// <summary>
		/// Runs on the worker thread. An exception that leaves GenerateTableDoc becomes e.Error for
		/// the completion handler.
		/// </summary>
		void GenerateDatabaseTableDoc_DoWork(object sender, DoWorkEventArgs e)
		{
			DatabaseSchema database = (DatabaseSchema) e.Argument;
			GenerateTableDoc(database);
		}

		/// <summary>
		/// Writes one section per kept table: a blank separator, the column table, and then the
		/// reference and referenced-by tables when the table has such relations.
		/// </summary>
		private void GenerateTableDoc(DatabaseSchema database)
		{
			if(database == null) return;

			object missing = System.Reflection.Missing.Value;

			Microsoft.Office.Interop.Word.Application wordApp=new Microsoft.Office.Interop.Word.Application();
			Microsoft.Office.Interop.Word.Document doc=wordApp.Documents.Add(ref missing,ref missing,ref missing,ref missing);

			wordApp.Visible=true;
			Paragraph oPara;
			oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "\r\n";

			// i numbers only the tables that are written. Both this method and
			// GenerateTableListDoc skip QUEST_ tables and walk database.Tables from the front, so
			// for the same database the section numbers match the list document's row numbers.
			int i = 0;
			
			for(int j=0;  j < database.Tables.Count ; j++)
			{
				TableSchema tableSchema = database.Tables[j];
				if(tableSchema.TableName.StartsWith("QUEST_")) continue;
				i++;
				// The number is stored on the schema object because WriteTableSchema reads Tag
				// back to prefix the heading; the third kept table gets a heading of "3 " followed
				// by its name and Text. Nothing here clears Tag, so the number stays on the
				// TableSchema after the run and also appears in later single-table documents built
				// from the same object.
				tableSchema.Tag = i;

				oPara = doc.Content.Paragraphs.Add(ref missing);
				oPara.Range.Text = "\r\n";

				WriteTableSchema(doc, tableSchema);
				// The reference and referenced-by sections are written only when the matching
				// relation collection is non-empty, and each is preceded by its own blank
				// paragraph.
				if(tableSchema.ParentRelations.Count > 0)
				{
					oPara = doc.Content.Paragraphs.Add(ref missing);
					oPara.Range.Text = "\r\n";
					WriteParentRelations(doc, tableSchema);
				}
				if(tableSchema.ChildRelations.Count > 0)
				{
					oPara = doc.Content.Paragraphs.Add(ref missing);
					oPara.Range.Text = "\r\n";
					WriteChildRelations(doc, tableSchema);
				}

			}
			// Adds a trailing blank paragraph after the last section.
			oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "\r\n";

		}
			/// <summary>
			/// Writes one table's section synchronously on the caller's thread, so Word exceptions
			/// propagate to the caller instead of reaching a message box. It writes its own heading
			/// of TableName and Text before calling WriteTableSchema, which then writes a second
			/// heading, prefixed with Tag when Tag is set.
			/// </summary>
			public static void GenerateDoc(TableSchema tableSchema)
		{
			if(tableSchema == null) return;


            object missing = System.Reflection.Missing.Value;

			Microsoft.Office.Interop.Word.Application wordApp=new Microsoft.Office.Interop.Word.Application();
            Microsoft.Office.Interop.Word.Document doc=wordApp.Documents.Add(ref missing,ref missing,ref missing,ref missing);

            wordApp.Visible=true;
            Paragraph oPara;
            oPara = doc.Content.Paragraphs.Add(ref missing);
            oPara.Range.Text = "\r\n";
            oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = tableSchema.TableName +" " + tableSchema.Text;
			WriteTableSchema(doc, tableSchema);
			if(tableSchema.ParentRelations.Count > 0)
			{
				oPara = doc.Content.Paragraphs.Add(ref missing);
				oPara.Range.Text = "\r\n";
				WriteParentRelations(doc, tableSchema);
			}
			if(tableSchema.ChildRelations.Count > 0)
			{
				oPara = doc.Content.Paragraphs.Add(ref missing);
				oPara.Range.Text = "\r\n";
				WriteChildRelations(doc, tableSchema);
			}
			oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "\r\n";



		}

		/// <summary>
		/// Appends a bold heading, the label 数据项定义 and a seven-column table with one row per
		/// column. It always adds at the document's end through Paragraphs.Add, so callers control
		/// placement only through the order of their calls.
		/// </summary>
		private static void WriteTableSchema(Microsoft.Office.Interop.Word.Document document, TableSchema tableSchema)
		{
			if(tableSchema == null) return;

			object missing = System.Reflection.Missing.Value;
			Paragraph oPara;
			oPara = document.Content.Paragraphs.Add(ref missing);
			// Tag stays null unless GenerateTableDoc has numbered this table. In that case the
			// heading starts with an empty label followed by a space.
			string labelNumber = tableSchema.Tag == null ? string.Empty : tableSchema.Tag.ToString();
			oPara.Range.Text = labelNumber + " " + tableSchema.TableName+" "+tableSchema.Text;
			oPara.Range.Font.Name = "宋体";
			oPara.Range.Font.Size = 12;

			// The paragraph's bold and spacing are captured before the heading formatting is
			// applied so they can be put back further down. New Word paragraphs take their
			// formatting from the one before, so without the restore the label and the table would
			// also be bold, with 15/8 spacing.
			int beforeBold = oPara.Range.Bold;
			float beforeSpaceBefore = oPara.Format.SpaceBefore;
			float beforeSpaceAfter = oPara.Format.SpaceAfter;
			oPara.Range.Bold = 1;
			oPara.Format.SpaceBefore = SPACEBEFORE;
			oPara.Format.SpaceAfter = SPACEAFTER;


			// InsertParagraphAfter ends the heading, so the following Paragraphs.Add starts a
			// separate paragraph. The label paragraph is ended the same way.
			oPara.Range.InsertParagraphAfter();
			oPara = document.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "数据项定义";
			oPara.Range.InsertParagraphAfter();

			// The restore is applied to the label paragraph, which inherited the heading's format.
			// The label and the content after it therefore get the captured bold and spacing, with
			// 宋体 at 10 points instead of 12.
			oPara.Range.Bold = beforeBold;
			oPara.Format.SpaceBefore = beforeSpaceBefore;
			oPara.Format.SpaceAfter = beforeSpaceAfter;


			oPara.Range.Font.Name = "宋体";
			oPara.Range.Font.Size = 10;


			oPara = document.Content.Paragraphs.Add(ref missing);

			// Widths total 409: 92 for the column's Text, 115 for the comment, and between 36 and
			// 50 for the narrow type, length, scale, null and default columns.
			Microsoft.Office.Interop.Word.Table table = document.Tables.Add(oPara.Range, 1, 7, ref missing, ref missing);
			table.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
			table.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

			Microsoft.Office.Interop.Word.Cell cellColumnName = table.Cell(1,1);
			cellColumnName.Range.Text = "数据项名称";
			cellColumnName.Range.Bold=1;
			cellColumnName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellColumnName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellDataType = table.Cell(1,2);
			cellDataType.Range.Text = "数据类型";
			cellDataType.Range.Bold=1;
			cellDataType.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellDataType.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellLength = table.Cell(1,3);
			cellLength.Range.Text = "长度";
			cellLength.Range.Bold=1;
			cellLength.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellLength.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellScale = table.Cell(1,4);
			cellScale.Range.Text = "小数";
			cellScale.Range.Bold=1;
			cellScale.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellScale.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellAllowNull = table.Cell(1,5);
			cellAllowNull.Range.Text = "允许为空";
			cellAllowNull.Range.Bold=1;
			cellAllowNull.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellAllowNull.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellDefault = table.Cell(1,6);
			cellDefault.Range.Text = "默认值";
			cellDefault.Range.Bold=1;
			cellDefault.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellDefault.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellComment = table.Cell(1,7);
			cellComment.Range.Text = "说明";
			cellComment.Range.Bold=1;
			cellComment.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellComment.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			table.Columns[1].PreferredWidth= 92;
			table.Columns[2].PreferredWidth= 40;
			table.Columns[3].PreferredWidth= 38;
			table.Columns[4].PreferredWidth= 36;
			table.Columns[5].PreferredWidth= 38;
			table.Columns[6].PreferredWidth= 50;
			table.Columns[7].PreferredWidth= 115;

			foreach(ColumnSchema column in tableSchema.Columns)
			{
				Microsoft.Office.Interop.Word.Row row = table.Rows.Add(ref missing);
				row.Alignment = WdRowAlignment.wdAlignRowLeft;
				row.Range.Bold = 0;

				// The first cell shows column.Text, not ColumnName, so the column's code name does
				// not appear in this table.
				row.Cells[1].Range.Text = column.Text;
				row.Cells[1].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;
				
				row.Cells[2].Range.Text = column.DocDataType;
				row.Cells[2].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[3].Range.Text = column.Length.ToString();
				row.Cells[3].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				// The scale column (小数) is left empty for every row; no scale value is read from
				// the column.
				row.Cells[4].Range.Text = string.Empty;
				row.Cells[4].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[5].Range.Text = column.AllowDBNullText;
				row.Cells[5].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[6].Range.Text = column.DefaultValue;
				row.Cells[6].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[7].Range.Text = column.Comment;
				row.Cells[7].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

			}


		}
		/// <summary>
		/// Paragraph spacing, in points, applied before and after each section heading by the three
		/// writers. Each writer restores the previously captured spacing on the paragraph that
		/// follows.
		/// </summary>
		private const float SPACEBEFORE = 15;
		private const float SPACEAFTER = 8;

		/// <summary>
		/// Appends the 参照定义 heading and a three-column table with one row per entry in
		/// ParentRelations. Because only index 0 of ChildColumns and ParentColumns is read, each
		/// relation needs at least one column in each, and only the first column pair of a
		/// composite relation is shown.
		/// </summary>
		private static void WriteParentRelations(Microsoft.Office.Interop.Word.Document document, TableSchema tableSchema)
		{
			if(tableSchema == null) return;

			object missing = System.Reflection.Missing.Value;

			Paragraph oPara;
			oPara = document.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "参照定义";

			oPara.Range.Font.Name = "宋体";
			oPara.Range.Font.Size = 12;

			// Uses the same capture-and-restore of bold and spacing as WriteTableSchema, but with
			// no label line, so the restored format goes straight onto the paragraph that hosts
			// the table.
			int beforeBold = oPara.Range.Bold;
			float beforeSpaceBefore = oPara.Format.SpaceBefore;
			float beforeSpaceAfter = oPara.Format.SpaceAfter;
			oPara.Range.Bold = 1;
			oPara.Format.SpaceBefore = SPACEBEFORE;
			oPara.Format.SpaceAfter = SPACEAFTER;

			oPara.Range.InsertParagraphAfter();
			oPara = document.Content.Paragraphs.Add(ref missing);

			oPara.Range.Bold = beforeBold;
			oPara.Format.SpaceBefore = beforeSpaceBefore;
			oPara.Format.SpaceAfter = beforeSpaceAfter;

			oPara.Range.Font.Name = "宋体";
			oPara.Range.Font.Size = 10;

			Microsoft.Office.Interop.Word.Table table = document.Tables.Add(oPara.Range, 1, 3, ref missing, ref missing);
			table.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
			table.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

			Microsoft.Office.Interop.Word.Cell cellColumnName = table.Cell(1,1);
			cellColumnName.Range.Text = "列名";
			cellColumnName.Range.Bold=1;
			cellColumnName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellColumnName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellRefTableName = table.Cell(1,2);
			cellRefTableName.Range.Text = "被参照表名";
			cellRefTableName.Range.Bold=1;
			cellRefTableName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellRefTableName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellRefColumnName = table.Cell(1,3);
			cellRefColumnName.Range.Text = "外键列";
			cellRefColumnName.Range.Bold=1;
			cellRefColumnName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellRefColumnName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			foreach(TableRelation relation in tableSchema.ParentRelations)
			{
				Microsoft.Office.Interop.Word.Row row = table.Rows.Add(ref missing);
				row.Alignment = WdRowAlignment.wdAlignRowLeft;
				row.Range.Bold = 0;

				// Each row is filled, in order, from ChildColumns[0], ParentTable and
				// ParentColumns[0], each written through its Text.
				row.Cells[1].Range.Text = relation.ChildColumns[0].Text;
				row.Cells[1].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;
				
				row.Cells[2].Range.Text = relation.ParentTable.Text;
				row.Cells[2].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

				row.Cells[3].Range.Text = relation.ParentColumns[0].Text;
				row.Cells[3].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

			}
		}

		/// <summary>
		/// Mirrors WriteParentRelations over ChildRelations, with the 被参照定义 heading. Each row holds
		/// ChildTable's Text, the first child column and the first parent column, so index 0 must
		/// exist on both column lists here too.
		/// </summary>
		private static void WriteChildRelations(Microsoft.Office.Interop.Word.Document document, TableSchema tableSchema)
		{
			if(tableSchema == null) return;
			object missing = System.Reflection.Missing.Value;

			Paragraph oPara;
			oPara = document.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "被参照定义";
			oPara.Range.Font.Name = "宋体";
			oPara.Range.Font.Size = 12;

			int beforeBold = oPara.Range.Bold;
			float beforeSpaceBefore = oPara.Format.SpaceBefore;
			float beforeSpaceAfter = oPara.Format.SpaceAfter;
			oPara.Range.Bold = 1;
			oPara.Format.SpaceBefore = SPACEBEFORE;
			oPara.Format.SpaceAfter = SPACEAFTER;

			oPara.Range.InsertParagraphAfter();
			oPara = document.Content.Paragraphs.Add(ref missing);

			oPara.Range.Bold = beforeBold;
			oPara.Format.SpaceBefore = beforeSpaceBefore;
			oPara.Format.SpaceAfter = beforeSpaceAfter;
			oPara.Range.Font.Name = "宋体";
			oPara.Range.Font.Size = 10;

			Microsoft.Office.Interop.Word.Table table = document.Tables.Add(oPara.Range, 1, 3, ref missing, ref missing);
			table.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
			table.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

			Microsoft.Office.Interop.Word.Cell cellTableName = table.Cell(1,1);
			cellTableName.Range.Text = "参照表名";
			cellTableName.Range.Bold=1;
			cellTableName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellTableName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellRefColumnName = table.Cell(1,2);
			cellRefColumnName.Range.Text = "列名";
			cellRefColumnName.Range.Bold=1;
			cellRefColumnName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellRefColumnName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellColumnName = table.Cell(1,3);
			cellColumnName.Range.Text = "外键列";
			cellColumnName.Range.Bold=1;
			cellColumnName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellColumnName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			foreach(TableRelation relation in tableSchema.ChildRelations)
			{
				Microsoft.Office.Interop.Word.Row row = table.Rows.Add(ref missing);
				row.Alignment = WdRowAlignment.wdAlignRowLeft;
				row.Range.Bold = 0;

				row.Cells[1].Range.Text = relation.ChildTable.Text;
				row.Cells[1].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;
				
				row.Cells[2].Range.Text = relation.ChildColumns[0].Text;
				row.Cells[2].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

				row.Cells[3].Range.Text = relation.ParentColumns[0].Text;
				row.Cells[3].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;
			}
		}
		/// <summary>
		/// Builds a standalone input-field list for one table, synchronously on the caller's
		/// thread. It writes a heading and then a seven-column table with one row per column;
		/// unlike the database overload, it writes no Tag-numbered heading and no relation tables.
		/// </summary>
		public static void GenerateTableDoc(TableSchema tableSchema)
		{
			object missing = System.Reflection.Missing.Value;

			Microsoft.Office.Interop.Word.Application wordApp=new Microsoft.Office.Interop.Word.Application();
			Microsoft.Office.Interop.Word.Document doc=wordApp.Documents.Add(ref missing,ref missing,ref missing,ref missing);

			wordApp.Visible=true;
			Paragraph oPara;
			oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "\r\n";
			  
			oPara.Range.Font.Name = "宋体";
			// The second Text assignment replaces the blank line written above with the heading.
			// InsertParagraphAfter then ends that paragraph, so the table goes into a new one.
			oPara.Range.Text = "输入数据项列表";
			oPara.Range.InsertParagraphAfter();

			oPara = doc.Content.Paragraphs.Add(ref missing);

			// The table starts with the header row only. Widths total 422, with the widest slots
			// (99 and 80) for the Text and ColumnName columns.
			Microsoft.Office.Interop.Word.Table table = doc.Tables.Add(oPara.Range, 1, 7, ref missing, ref missing);
			table.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
			table.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

			Microsoft.Office.Interop.Word.Cell cellText = table.Cell(1,1);
			cellText.Range.Text = "中文名称";
			cellText.Range.Bold=1;
			cellText.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellText.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellColumnName = table.Cell(1,2);
			cellColumnName.Range.Text = "编码名称";
			cellColumnName.Range.Bold=1;
			cellColumnName.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellColumnName.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellInputControl = table.Cell(1,3);
			cellInputControl.Range.Text = "输入控制";
			cellInputControl.Range.Bold=1;
			cellInputControl.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellInputControl.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellDataType = table.Cell(1,4);
			cellDataType.Range.Text = "数据类型";
			cellDataType.Range.Bold=1;
			cellDataType.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellDataType.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellLength = table.Cell(1,5);
			cellLength.Range.Text = "长度";
			cellLength.Range.Bold=1;
			cellLength.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellLength.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellAllowNull = table.Cell(1,6);
			cellAllowNull.Range.Text = "允许空";
			cellAllowNull.Range.Bold=1;
			cellAllowNull.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellAllowNull.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			Microsoft.Office.Interop.Word.Cell cellRemark = table.Cell(1,7);
			cellRemark.Range.Text = "说明";
			cellRemark.Range.Bold=1;
			cellRemark.Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;
			cellRemark.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

			table.Columns[1].PreferredWidth= 99;
			table.Columns[2].PreferredWidth= 80;
			table.Columns[3].PreferredWidth= 60;
			table.Columns[4].PreferredWidth= 35;
			table.Columns[5].PreferredWidth= 36;
			table.Columns[6].PreferredWidth= 32;
			table.Columns[7].PreferredWidth= 80;

			for(int i=0; i < tableSchema.Columns.Count; i++)
			{
				Microsoft.Office.Interop.Word.Row row = table.Rows.Add(ref missing);
				ColumnSchema column = tableSchema.Columns[i];
				// Key columns and the four exact names CreatedBy, CreatedOn, ModifiedBy and
				// ModifiedOn are marked 系统自动填充; every other column gets 用户输入. The name match is
				// case-sensitive, so a non-key column named createdOn falls into the second case.
				string inputControl = (column.IsKey || column.ColumnName == "CreatedBy" || column.ColumnName == "CreatedOn" 
				|| column.ColumnName == "ModifiedBy" || column.ColumnName == "ModifiedOn") ? "系统自动填充" : "用户输入";

				row.Alignment = WdRowAlignment.wdAlignRowLeft;
				row.Range.Bold = 0;

				row.Cells[1].Range.Text = column.Text;
				row.Cells[1].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;
				
				row.Cells[2].Range.Text = column.ColumnName;
				row.Cells[2].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

				row.Cells[3].Range.Text = inputControl;
				row.Cells[3].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

				row.Cells[4].Range.Text = column.DocDataType;
				row.Cells[4].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[5].Range.Text = column.Length.ToString();
				row.Cells[5].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[6].Range.Text = column.AllowDBNullText;
				row.Cells[6].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphCenter;

				row.Cells[7].Range.Text = column.Comment;
				row.Cells[7].Range.ParagraphFormat.Alignment=WdParagraphAlignment.wdAlignParagraphLeft;

			}

			// Adds a trailing blank paragraph after the table.
			oPara = doc.Content.Paragraphs.Add(ref missing);
			oPara.Range.Text = "\r\n";

			// Marking the active document as saved keeps Word from asking to save when the user
			// closes it. This method is the only one here that does so; documents from the other
			// generators are left marked as changed.
			wordApp.ActiveDocument.Saved=true;
		}
	}
}
