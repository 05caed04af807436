namespace Cysadex.Query
{
	/// <summary>
	/// 描述用于Sql语句构造的条件等表达式
	/// </summary>
	public interface IExpression
	{
		// Methods

		/// <summary>
		/// 返回表达式对应的Sql表达式
		/// </summary>
		/// <returns>表达式对应的Sql表达式</returns>
		string ToSqlString();
	}
}
