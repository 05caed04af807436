/*
 * On Load the form reads the schema once into _database and fills the tree with the database name
 * as root and one branch each for tables and views. Selecting a table node loads columns and child
 * relations and stores the table in _table, which six of the eight toolbar commands act on, while
 * the other two use all of _database. Every command and selection runs through Run, so an
 * exception becomes a message box and the window stays usable. Results go to three tabs, and each
 * command switches to its tab by index.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Cysadex.BusinessFacade;
using Cysadex.CodeGenerate;
using Cysadex.CodeGenerate.Compile;
using Cysadex.CodeGenerate.Parse;
using Cysadex.Data;
using Cysadex.Query;
using Cysadex.Services;

namespace Cysadex.WinUI
{
	/// <summary>
	/// 主窗口:列出数据库的表,显示所选表或列的属性,并执行文档、数据、SQL语句和代码生成等命令。
	/// </summary>
	public class MainForm : Form
	{
		private readonly SchemaService _service = new SchemaService();
		private DatabaseSchema _database;
		/// <summary>
		/// Last table node selected; selecting a column, the root or a group node afterwards leaves
		/// it unchanged, so table commands still act on that table.
		/// </summary>
		private TableSchema _table;

		private readonly TreeView _tree = new TreeView();
		private readonly PropertyGrid _propertyGrid = new PropertyGrid();
		private readonly TabControl _tabs = new TabControl();
		private readonly DataGridView _grid = new DataGridView();
		/// <summary>
		/// Built by a static method because field initializers cannot call instance members.
		/// </summary>
		private readonly TextBox _sqlText = CreateTextBox();
		private readonly TextBox _codeText = CreateTextBox();

		#region 构造

		public MainForm()
		{
			Text = "Cysadex 数据库架构工具";
			Width = 1100;
			Height = 700;

			ToolStrip toolStrip = new ToolStrip();
			toolStrip.Items.Add("表清单文档", null, delegate { Run(() => WordHelper.CreateTableListDoc(_database)); });
			toolStrip.Items.Add("数据库结构文档", null, delegate { Run(CreateDatabaseDoc); });
			toolStrip.Items.Add("表结构文档", null, delegate { RunOnTable(WordHelper.GenerateDoc); });
			toolStrip.Items.Add("输入项列表", null, delegate { RunOnTable(WordHelper.GenerateTableDoc); });
			toolStrip.Items.Add("查看数据", null, delegate { RunOnTable(ShowData); });
			toolStrip.Items.Add("SQL语句", null, delegate { RunOnTable(table => ShowSql(table.SqlBuilder)); });
			toolStrip.Items.Add("数据集SQL语句", null, delegate { RunOnTable(table => ShowSql(new DataSetSqlBuilder(table))); });
			toolStrip.Items.Add("生成代码", null, delegate { RunOnTable(ShowCode); });

			_grid.Dock = DockStyle.Fill;
			_grid.ReadOnly = true;
			// The order of the AddTab calls fixes the indexes 0, 1 and 2 that ShowData, ShowSql
			// and ShowCode select.
			AddTab("数据", _grid);
			AddTab("SQL语句", _sqlText);
			AddTab("生成代码", _codeText);

			SplitContainer right = new SplitContainer();
			right.Dock = DockStyle.Fill;
			right.Panel1.Controls.Add(_propertyGrid);
			right.Panel2.Controls.Add(_tabs);
			_propertyGrid.Dock = DockStyle.Fill;
			_tabs.Dock = DockStyle.Fill;

			SplitContainer main = new SplitContainer();
			main.Dock = DockStyle.Fill;
			main.Panel1.Controls.Add(_tree);
			main.Panel2.Controls.Add(right);
			_tree.Dock = DockStyle.Fill;
			_tree.HideSelection = false;
			_tree.AfterSelect += delegate(object sender, TreeViewEventArgs e) { Run(() => SelectNode(e.Node)); };

			// main is added before the toolbar so docking lays out the toolbar at the top first
			// and the filled split container takes only the space left.
			Controls.Add(main);
			Controls.Add(toolStrip);
			// Loading inside Run during Load means a connection failure is shown in a message box
			// over the window and leaves the tree empty.
			Load += delegate { Run(LoadDatabase); };
		}

		#endregion

		#region 代码生成

		/// <summary>
		/// 用模板文件为数据表生成代码:读取并解析模板,生成中间代码,编译后运行,返回生成的文本。
		/// </summary>
		/// <param name="table">数据表架构</param>
		/// <param name="templateFile">模板文件路径</param>
		/// <returns>生成的代码</returns>
		public static string GenerateCode(TableSchema table, string templateFile)
		{
			TemplateReader reader = new TemplateReader(templateFile);
			Template template = new ParserController(reader).Parse();
			StringWriter source = new StringWriter();
			Generator.Generate(template, source);

			CSharpCompiler compiler = new CSharpCompiler();
			compiler.Source = source.ToString();
			SourletRequest request = new SourletRequest();
			request.Table = table;
			request.Template = template;
			// Only the table and the parsed template come from the caller; the config is a new
			// default on every call.
			request.Config = new SourletConfig();
			SourletResponse response = new SourletResponse();
			compiler.GenerateCode(request, response);
			return response.ToString();
		}

		#endregion

		#region 命令

		private void LoadDatabase()
		{
			_database = _service.GetDatabaseSchema();
			TreeNode root = _tree.Nodes.Add(_database.DatabaseName);
			AddTableNodes(root.Nodes.Add("数据表"), _database.Tables);
			AddTableNodes(root.Nodes.Add("视图"), _database.Views);
			root.ExpandAll();
		}

		/// <summary>
		/// 选中表时加载其列(尚未加载时)和子关系,并列出各列;选中表或列时在属性表中显示它。
		/// </summary>
		private void SelectNode(TreeNode node)
		{
			TableSchema table = node.Tag as TableSchema;
			if (table != null)
			{
				_table = table;
				// 子关系按名称查找子表的列,所以先加载所有表的列
				LoadColumns();
				_service.SetTableChildRelations(table);
				// Columns are listed under the node only the first time, so reselecting a table
				// adds no duplicates; relations are still set again on each selection.
				if (node.Nodes.Count == 0)
				{
					foreach (ColumnSchema column in table.Columns)
					{
						node.Nodes.Add(column.ColumnName).Tag = column;
					}
				}
				node.Expand();
			}
			// The root and the two group nodes carry no Tag, so selecting them clears the property
			// grid.
			_propertyGrid.SelectedObject = node.Tag;
		}

		private void CreateDatabaseDoc()
		{
			// Same order as SelectNode: columns of all tables first, then every table's relations,
			// before the document is written.
			LoadColumns();
			foreach (TableSchema table in _database.Tables)
			{
				_service.SetTableChildRelations(table);
			}
			WordHelper.CreateTableDoc(_database);
		}

		private void ShowData(TableSchema table)
		{
			// Schema "dbo" and table "orders" give "dbo.orders"; an empty or null schema gives
			// just "orders".
			_grid.DataSource = new CysadexFacade().GetData(string.IsNullOrEmpty(table.SchemaName) ? table.TableName : table.SchemaName + "." + table.TableName);
			_tabs.SelectedIndex = 0;
		}

		private void ShowSql(ISqlBuilder builder)
		{
			// Five statements, each under a "--" label line, separated by one blank line.
			_sqlText.Text = string.Join(Environment.NewLine + Environment.NewLine, new string[]
			{
				"-- 查询" + Environment.NewLine + builder.GetSelectCommandText(),
				"-- 按主键查询" + Environment.NewLine + builder.GetSelectCommandTextByPrimaryKey(),
				"-- 插入" + Environment.NewLine + builder.GetInsertCommandText(),
				"-- 更新" + Environment.NewLine + builder.GetUpdateCommandText(),
				"-- 删除" + Environment.NewLine + builder.GetDeleteCommandText()
			});
			_tabs.SelectedIndex = 1;
		}

		private void ShowCode(TableSchema table)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "选择模板文件";
				// Cancelling returns before any change, leaving the code text and the selected tab
				// as they were.
				if (dialog.ShowDialog(this) != DialogResult.OK) return;
				_codeText.Text = GenerateCode(table, dialog.FileName);
			}
			_tabs.SelectedIndex = 2;
		}

		#endregion

		#region 辅助方法

		/// <summary>
		/// 加载所有尚无列的表的列。
		/// </summary>
		private void LoadColumns()
		{
			foreach (TableSchema table in _database.Tables)
			{
				// An empty column list is taken as not yet loaded, so a table with no columns is
				// read again on every call.
				if (table.Columns.Count == 0)
				{
					_service.RefreshTableSchema(table);
				}
			}
		}

		/// <summary>
		/// 执行一个命令,出错时提示用户,窗口保持可用。
		/// </summary>
		private void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.GetBaseException().Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void RunOnTable(Action<TableSchema> action)
		{
			// Checked before Run so a missing selection gives an information prompt rather than an
			// error box.
			if (_table == null)
			{
				MessageBox.Show(this, "请先选择一个数据表。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			Run(() => action(_table));
		}

		private static void AddTableNodes(TreeNode parent, TableSchemaCollection tables)
		{
			foreach (TableSchema table in tables)
			{
				// Schema, dot, table name, space, Text: "dbo", "orders" and "Orders" give
				// "dbo.orders Orders".
				parent.Nodes.Add(table.SchemaName + "." + table.TableName + " " + table.Text).Tag = table;
			}
		}

		private void AddTab(string text, Control control)
		{
			TabPage page = new TabPage(text);
			page.Controls.Add(control);
			_tabs.TabPages.Add(page);
		}

		private static TextBox CreateTextBox()
		{
			TextBox textBox = new TextBox();
			textBox.Multiline = true;
			textBox.ReadOnly = true;
			textBox.ScrollBars = ScrollBars.Both;
			textBox.WordWrap = false;
			textBox.Dock = DockStyle.Fill;
			return textBox;
		}

		#endregion
	}
}
