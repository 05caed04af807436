/*
 * Keeps TableSchema items in insertion order and adds read and replace by table name;
 * DatabaseSchema uses it for its table and view lists and TableSchema for Details.
 */
using System;
using System.Collections.ObjectModel;

namespace Cysadex.Data
{
    public class TableSchemaCollection : Collection<TableSchema>
    {
        public TableSchema this[string name]
        {
            get
            {
                // Reads compare the trimmed query ordinally with each TableName and return the
                // first match, or null when there is none.
                if (String.IsNullOrEmpty(name))
                    return null;
                TableSchema result = null;
                for (int i = 0; i < this.Count; i++)
                {
                    if (String.Equals(name.Trim(), this[i].TableName))
                    {
                        result = this[i];
                        break;
                    }
                }
                return result;
            }
            set
            {
                // Assigning by name replaces only the first table whose TableName matches, in
                // place; a null or empty name, or a name with no match, is ignored rather than
                // added, so this setter never grows the collection.
                if (String.IsNullOrEmpty(name))
                    return;
                for (int i = 0; i < this.Count; i++)
                {
                    if (String.Equals(name.Trim(), this[i].TableName))
                    {
                        this[i] = value;
                        return;
                    }
                }
            }
        }

        public bool Contains(string name)
        {
            return (this[name] != null);
        }
    }
}
