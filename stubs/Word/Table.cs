// 替身(stand-in): Word 对象模型中 WordHelper 用到的表格部分。不做任何渲染,
// 每个单元格的文字保存在内存中,可由 Cell(row, column).Range.Text 和 Rows.Count 读回。
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// 文档的表格集合,下标从1开始。
    /// </summary>
    public class Tables
    {
        private readonly Document _document;
        private readonly List<Table> _tables = new List<Table>();

        internal Tables(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// 在range所在段落之后插入一个表格;range不属于本文档的段落时加在文档末尾。
        /// </summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            // DefaultTableBehavior and AutoFitBehavior are ignored, and the table goes after the
            // range's paragraph, whereas Word puts it in place of the range, replacing a range
            // that is not collapsed.
            Table table = new Table(_document, NumRows, NumColumns);
            lock (_document.Items)
            {
                int index = _document.Items.FindIndex(item => item is Paragraph && ((Paragraph)item).Range == Range);
                _document.Items.Insert(index < 0 ? _document.Items.Count : index + 1, table);
                _tables.Add(table);
            }
            return table;
        }

        public int Count
        {
            get { lock (_document.Items) { return _tables.Count; } }
        }

        public Table this[int index]
        {
            get { lock (_document.Items) { return _tables[index - 1]; } }
        }
    }

    public class Table
    {
        private readonly Document _document;
        private readonly int _columnCount;
        private readonly List<Row> _rows = new List<Row>();
        private readonly Borders _borders = new Borders();
        private readonly Columns _columns;
        private readonly Rows _rowsCollection;

        internal Table(Document document, int rows, int columns)
        {
            _document = document;
            _columnCount = columns;
            _columns = new Columns(columns);
            _rowsCollection = new Rows(this);
            for (int i = 0; i < rows; i++)
            {
                AddRow();
            }
        }

        public Borders Borders
        {
            get { return _borders; }
        }

        public Columns Columns
        {
            get { return _columns; }
        }

        public Rows Rows
        {
            get { return _rowsCollection; }
        }

        /// <summary>
        /// 取得单元格,行号与列号从1开始。
        /// </summary>
        public Cell Cell(int Row, int Column)
        {
            lock (_document.Items)
            {
                return _rows[Row - 1].Cells[Column];
            }
        }

        internal Row AddRow()
        {
            Row row = new Row(_columnCount);
            lock (_document.Items)
            {
                _rows.Add(row);
            }
            return row;
        }

        internal int RowCount
        {
            get { lock (_document.Items) { return _rows.Count; } }
        }

        /// <summary>
        /// 每行的单元格文字以制表符分隔,行末为段落标记。调用方已持有文档的锁。
        /// </summary>
        internal void AppendText(StringBuilder sb)
        {
            foreach (Row row in _rows)
            {
                for (int i = 1; i <= _columnCount; i++)
                {
                    sb.Append(row.Cells[i].Range.Text).Append(i < _columnCount ? "\t" : "\r");
                }
            }
        }
    }

    public class Borders
    {
        public WdLineStyle OutsideLineStyle { get; set; }

        public WdLineStyle InsideLineStyle { get; set; }
    }

    /// <summary>
    /// 表格的列集合,下标从1开始。
    /// </summary>
    public class Columns
    {
        private readonly Column[] _columns;

        internal Columns(int count)
        {
            _columns = new Column[count];
            for (int i = 0; i < count; i++)
            {
                _columns[i] = new Column();
            }
        }

        public Column this[int index]
        {
            get { return _columns[index - 1]; }
        }
    }

    public class Column
    {
        public float PreferredWidth { get; set; }
    }

    /// <summary>
    /// 表格的行集合。
    /// </summary>
    public class Rows
    {
        private readonly Table _table;

        internal Rows(Table table)
        {
            _table = table;
        }

        /// <summary>
        /// 在表格末尾添加一行。
        /// </summary>
        public Row Add(ref object BeforeRow)
        {
            // BeforeRow is ignored and the row is always appended; Word inserts the new row before
            // that row when one is given.
            return _table.AddRow();
        }

        public int Count
        {
            get { return _table.RowCount; }
        }
    }

    public class Row
    {
        private readonly Range _range = new Range(null);
        private readonly Cells _cells;

        internal Row(int columns)
        {
            _cells = new Cells(columns);
        }

        public WdRowAlignment Alignment { get; set; }

        public Range Range
        {
            get { return _range; }
        }

        public Cells Cells
        {
            get { return _cells; }
        }
    }

    /// <summary>
    /// 一行的单元格集合,下标从1开始。
    /// </summary>
    public class Cells
    {
        private readonly Cell[] _cells;

        internal Cells(int count)
        {
            _cells = new Cell[count];
            for (int i = 0; i < count; i++)
            {
                _cells[i] = new Cell();
            }
        }

        public Cell this[int index]
        {
            get { return _cells[index - 1]; }
        }
    }

    public class Cell
    {
        /// <summary>
        /// Cell text reads back exactly as set; in Word, Cell.Range.Text ends with an end-of-cell
        /// mark, "\r\a".
        /// </summary>
        private readonly Range _range = new Range(null);

        public Range Range
        {
            get { return _range; }
        }

        public WdCellVerticalAlignment VerticalAlignment { get; set; }
    }

    public enum WdLineStyle
    {
        wdLineStyleSingle = 1
    }

    public enum WdRowAlignment
    {
        wdAlignRowLeft = 0
    }

    public enum WdCellVerticalAlignment
    {
        wdCellAlignVerticalCenter = 1
    }
}
