/*
 * Extends the generic builder so that a non-empty INSERT or UPDATE is followed, in the same batch,
 * by a SELECT that reads the affected row back.
 */
using Cysadex.Data;
using Cysadex.Util;

namespace Cysadex.Query
{
	/// <summary>
	/// 面向数据集的SQL语句生成类,在插入和更新语句后追加回读记录的查询语句。
	/// </summary>
	public class DataSetSqlBuilder : GenericSqlBuiler
	{
        public DataSetSqlBuilder(TableSchema table)
            : base(table)
        {
            // Registers itself on the table, so code holding only the schema reaches this builder;
            // constructing another builder for the same table replaces this one.
            table.SqlBuilder = this;
        }

        public override string GetInsertCommandText()
        {
            string insertString = base.GetInsertCommandText();

            //添加自动编号或自动增长的标识SQL语句(没有插入语句时不添加)
            if (Table.IdentityColumn != null && !string.IsNullOrEmpty(insertString))
            {
                insertString += "; ";

                insertString += base.GetSelectCommandText();
                // The read-back filters the identity column against SCOPE_IDENTITY(), which has a
                // value only after the INSERT before the separator has run.
                insertString = insertString + " WHERE " + Table.IdentityColumn.ColumnName + " = SCOPE_IDENTITY()";
            }

            return insertString;
        }

        public override string GetUpdateCommandText()
        {
            string updateString = base.GetUpdateCommandText();

            // When there is an update, the separator is appended, followed by a select by primary
            // key that returns the updated row.
            if (!string.IsNullOrEmpty(updateString))
            {
                updateString += "; ";
                updateString += base.GetSelectCommandTextByPrimaryKey();
            }

            return updateString;
        }
	}
}
