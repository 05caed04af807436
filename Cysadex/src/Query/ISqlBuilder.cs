using Cysadex.Data;

namespace Cysadex.Query
{
    /// <summary>
    /// SQL语句生成的默认接口
    /// </summary>
    public interface ISqlBuilder
    {
        /// <summary>
        /// 表的架构信息
        /// </summary>
        TableSchema Table
        {
            // GenericSqlBuiler reads this on every call, and each of its generators throws
            // NullReferenceException when it is null.
            get;
            set;
        }

        /// <summary>
        /// 依据主键约束条件生成SQL查询语句
        /// </summary>
        /// <returns>生成的SQL查询语句</returns>
        string GetSelectCommandTextByPrimaryKey();

        /// <summary>
        /// 生成SQL查询语句
        /// </summary>
        /// <returns>生成的SQL查询语句</returns>
        string GetSelectCommandText();

        /// <summary>
        /// 生成SQL插入语句
        /// </summary>
        /// <returns>生成的SQL插入语语句</returns>
        string GetInsertCommandText();

        /// <summary>
        /// 生成SQL插入语句
        /// </summary>
        /// <returns>生成的SQL插入语语句</returns>
        string GetInsertCommandText(bool finishIdentity);

        /// <summary>
        /// 生成SQL更新语句
        /// </summary>
        /// <returns>生成的SQL更新语句</returns>
        string GetUpdateCommandText();

        /// <summary>
        /// 生成SQL删除语句
        /// </summary>
        /// <returns>生成的SQL删除语句</returns>
        string GetDeleteCommandText();
    }
}
