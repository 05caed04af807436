/*
 * Keeps ColumnSchema items in insertion order and adds lookup by column name, with
 * Contains(string) reporting whether that lookup finds anything.
 */
using System;
using System.Collections.ObjectModel;

namespace Cysadex.Data
{
    public class ColumnSchemaCollection : Collection<ColumnSchema>
    {
        public ColumnSchema this[string name]
        {
            get
            {
                // The query is trimmed and compared ordinally, so case-sensitively, with each
                // trimmed ColumnName; the first match wins, and null or empty input returns null
                // without scanning.
                if (String.IsNullOrEmpty(name))
                    return null;
                ColumnSchema result = null;
                for (int i = 0; i < this.Count; i++)
                {
                    if (String.Equals(name.Trim(), this[i].ColumnName))
                    {
                        result = this[i];
                        break;
                    }
                }
                return result;
            }
        }

        public bool Contains(string name)
        {
            return (this[name] != null);
        }
    }
}
