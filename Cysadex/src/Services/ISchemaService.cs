using Cysadex.Data;

namespace Cysadex.Services
{
	/// <summary>
	/// 数据库架构相关服务类
	/// </summary>
	public interface ISchemaService
	{
        /// <summary>
        /// 依据相关参数获取数据库架构
        /// </summary>
        /// <returns>数据库架构信息对象</returns>
        DatabaseSchema GetDatabaseSchema();

        /// <summary>
        /// The implementation clears the schema's columns and reloads them in place.
        /// </summary>
        void RefreshTableSchema(TableSchema tableSchema);

        /// <summary>
        /// 重新加载数据表的子关系;子表的列要先加载,因为它们按名称查找。
        /// </summary>
        void SetTableChildRelations(TableSchema tableSchema);
	}
}
