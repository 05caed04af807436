/*
 * Keeps TableRelation items in insertion order and adds lookup by relation name, with
 * Contains(string) reporting whether that lookup finds anything.
 */
using System;
using System.Collections.ObjectModel;

namespace Cysadex.Data
{
    public class TableRelationCollection : Collection<TableRelation>
    {
        public TableRelation this[string name]
        {
            get
            {
                if (String.IsNullOrEmpty(name))
                    return null;
                TableRelation result = null;
                for (int i = 0; i < this.Count; i++)
                {
                    // The trimmed query is compared ordinally with each RelationName and the first
                    // match wins; since unnamed relations report empty text, a whitespace-only
                    // query such as " " matches the first of them.
                    if (String.Equals(name.Trim(), this[i].RelationName))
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
