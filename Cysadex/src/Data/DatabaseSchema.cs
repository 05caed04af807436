/*
 * Represents one database as a name plus two separate TableSchemaCollection lists, one for tables
 * and one for views, both created with the object and never replaced. Adding a table to either
 * list does not set its OwnerDatabase.
 */
using System;

namespace Cysadex.Data
{
    public class DatabaseSchema
    {
        private string _databaseName;

        public DatabaseSchema()
        {
        }

        public DatabaseSchema(string databaseName)
        {
            _databaseName = databaseName;
        }

        public string DatabaseName
        {
            get
            {
                // Only null is mapped to empty; any other value, whitespace-only included, is
                // returned trimmed.
                if (_databaseName == null)
                {
                    return string.Empty;
                }
                return _databaseName.Trim();
            }
            set
            {
                _databaseName = value;
            }
        }

        private TableSchemaCollection _tables = new TableSchemaCollection();
        public TableSchemaCollection Tables
        {
            get
            {
                return _tables;
            }
        }

        private TableSchemaCollection _views = new TableSchemaCollection();
        public TableSchemaCollection Views
        {
            get
            {
                return _views;
            }
        }

        public override string ToString()
        {
            return this.DatabaseName;
        }
    }
}
