/*
 * Links parent columns in one table to child columns in another, optionally under a name, to
 * describe relations between TableSchema objects. The column constructors record one column on
 * each side and take each side's table from that column's Table at the moment of construction.
 */
using System;

namespace Cysadex.Data
{
    public class TableRelation
    {
        private string _relationName;

        public TableRelation()
        { }

        public TableRelation(ColumnSchema parentColumn, ColumnSchema childColumn)
        {
            // The collection fields are initialised before this body runs, so Add works here; a
            // null column is added and then throws NullReferenceException when its Table is read.
            _parentColumns.Add(parentColumn);
            _parentTable=parentColumn.Table;
            _childColumns.Add(childColumn);
            _childTable = childColumn.Table;
        }

        /// <summary>
        /// Runs the two-column constructor first, so both tables are set before the name is stored.
        /// </summary>
        public TableRelation(string relationName, ColumnSchema parentColumn, ColumnSchema childColumn):this(parentColumn,childColumn)
        {
            _relationName = relationName;
        }

        public string RelationName
        {
            get
            {
                if (string.IsNullOrEmpty(_relationName))
                {
                    return string.Empty;
                }
                return _relationName.Trim();
            }
            set
            {
                _relationName = value;
            }
        }

        private ColumnSchemaCollection _childColumns = new ColumnSchemaCollection();
        public ColumnSchemaCollection ChildColumns
        {
            get
            {
                return _childColumns;
            }
        }

        private TableSchema _childTable = null;
        public TableSchema ChildTable
        {
            get
            {
                return _childTable;
            }
        }

        private ColumnSchemaCollection _parentColumns = new ColumnSchemaCollection();
        public ColumnSchemaCollection ParentColumns
        {
            get
            {
                return _parentColumns;
            }
        }

        /// <summary>
        /// ParentTable and ChildTable have no setters and are fixed by the constructor, so columns
        /// added to ParentColumns or ChildColumns later do not change them, and the parameterless
        /// constructor leaves both null.
        /// </summary>
        private TableSchema _parentTable = null;
        public TableSchema ParentTable
        {
            get
            {
                return _parentTable;
            }
        }

    }
}
