/*
 * Serves as the base class that templates compile into: Generator writes a Class1 deriving from
 * it, and CSharpCompiler creates that class and calls its Generate override. The constructor runs
 * the BeginInit, InitClass and EndInit hooks in that order, and Init stores the config afterwards.
 * The generated Generate sets the protected request and response fields, then calls BeginGenerate
 * and EndGenerate around the template body. Table, TableName and the key-text properties all read
 * through the request, so they only have values inside Generate. The remaining helpers each build
 * one line of C# source text for Enterprise Library data access code that templates emit.
 */
using System;
using System.Text;
using Cysadex.Data;

namespace Cysadex.CodeGenerate
{
    /// <summary>
    /// 用CSharp代码实现的一个sourlet。
    /// </summary>
    public abstract class CSharpSourlet:Sourlet
    {
        /// <summary>
        /// Stays null until Init is called; nothing in this class calls Init itself.
        /// </summary>
        private SourletConfig _config = null;
        /// <summary>
        /// Set only by the Generate override that Generator writes, so Request, Response and Table
        /// return null before Generate runs.
        /// </summary>
        protected SourletRequest _request;
        protected SourletResponse _response;
        /// <summary>
        /// 生成代码的方法。
        /// 生成的代码实现此类的这个方法。
        /// </summary>
        /// <param name="request">输入请求。</param>
        /// <param name="response">输出结果。</param>
        public abstract void Generate(SourletRequest request, SourletResponse response);
        /// <summary>
        /// 任何实现此类的子类都要在编译时根据模板生成的代码调用以下方法。
        /// </summary>
        public CSharpSourlet() {
            // These virtual hooks run from the base constructor, so an override sees the
            // subclass's field initializers but not its constructor body. Config is still null
            // here, since Init can only be called on a finished object.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        #region 非抽象方法
        /// <summary>
        /// 配置文件。
        /// </summary>
        public SourletConfig Config {
            get { return _config; }
        }
        /// <summary>
        /// 模板的请求。
        /// 内置类成员。
        /// </summary>
        public SourletRequest Request {
            get { return _request; }
        }
        /// <summary>
        /// 模板响应。
        /// 内置类成员。
        /// </summary>
        public SourletResponse Response {
            get { return _response; }
        }

        #endregion
        #region 模板中要用到的属性，主要是为了简化编码
        /// <summary>
        /// 获取和此模板相关的表信息。
        /// </summary>
        public TableSchema Table
        {
            get { return this._request == null ? null : this._request.Table; }
        }
        /// <summary>
        /// 获取和此模板相关的表名。
        /// </summary>
        public string TableName
        {
            // Falls back to an empty string rather than null when there is no request or no table.
            get { return Table == null ? string.Empty : Table.TableName; }
        }
        public string KeyParamsText
        {
            get { return GetKeyParamsText(this.Table); }
        }
        public string KeyParamsValueText
        {
            get { return GetKeyParamsValueText(this.Table); }
        }
        #endregion
        /// <summary>
        /// 开始在构造函数中初始化Sourlet之前的触发事件。
        /// </summary>
        public virtual void BeginInit() {
        }
        /// <summary>
        /// 初始化Sourlet子类的动作。
        /// </summary>
        public virtual void InitClass() {
        }
        /// <summary>
        /// 在构造函数中初始化Sourlet之后的触发事件。
        /// </summary>
        public virtual void EndInit() {
        }
        /// <summary>
        /// 开始生成前触发的事件。
        /// </summary>
        public virtual void BeginGenerate() {
        }
        /// <summary>
        /// 生成结束后触发的事件。
        /// </summary>
        public virtual void EndGenerate() {
        }
        /// <summary>
        /// 由排版引擎自动调用，用于初始化构造函数中会使用到的参数，此参数在Generate方法中要同样赋值一份。
        /// </summary>
        public void Init(SourletConfig config) {
            this._config = config;
        }
         /// <summary>
         /// Produces one AddInParameter call as text, named by the column alias and reading the
         /// value from the table alias object. A nullable DbType.String column Name on table alias
         /// user gives string.IsNullOrEmpty(user.Name) ? DBNull.Value : (object)user.Name. Nullable
         /// columns of any other type use .HasValue, so the generated property must be a Nullable
         /// value type. Non-nullable columns pass the value as is, and a null column yields an
         /// empty string.
         /// </summary>
         protected virtual string GetInParameterString(ColumnSchema column)
        {
            if (column == null) return string.Empty;
            string text = string.Empty;
            if (column.AllowDBNull)
            {
                // The match is on the exact text DbType.String; every other type text, including
                // other string DbType names, takes the HasValue form.
                switch (column.EnterpriseLibraryDataType)
                {
                    case "DbType.String":
                        text = string.Format("db.AddInParameter(command, \"{0}\", DbType.String, string.IsNullOrEmpty({1}.{0}) ? DBNull.Value : (object){1}.{0});", column.AliasColumnName, column.Table.aliasName);
                        break;
                    default:
                        text = string.Format("db.AddInParameter(command, \"{0}\", {1}, {2}.{0}.HasValue ? (object){2}.{0} : DBNull.Value);", column.AliasColumnName, column.EnterpriseLibraryDataType, column.Table.aliasName);
                        break;
                }
            }
            else
            {
                text = string.Format("db.AddInParameter(command, \"{0}\", {1}, {2}.{0});", column.AliasColumnName, column.EnterpriseLibraryDataType, column.Table.aliasName);
            }
            return text;
        }
        protected virtual string GetIdentityOutParameterString(ColumnSchema column)
        {
            if (column == null) return string.Empty;
            // Unlike the other helpers, this names the parameter by ColumnName rather than the
            // alias, and sizes it with sizeof over the C# type text; a CSDataType of int gives
            // sizeof(int).
            return string.Format("db.AddOutParameter(command, \"{0}\", {1}, sizeof({2}));", column.ColumnName, column.EnterpriseLibraryDataType, column.CSDataType);
        }
        protected virtual string GetFillValueString(ColumnSchema column)
        { 
            if(column == null) return string.Empty;
            string text = string.Empty;
            // Assigns a value from a DataRow named dr to the alias property. For nullable columns
            // DBNull becomes null, which compiles only if CSDataType is a nullable or reference
            // type; non-nullable columns are cast directly.
            if (column.AllowDBNull)
            {
                text = string.Format("{0}.{1} = dr[\"{1}\"] == DBNull.Value ? null : ({2})dr[\"{1}\"];", column.Table.aliasName, column.AliasColumnName, column.CSDataType);
            }
            else
            {
                text = string.Format("{0}.{1} = ({2})dr[\"{1}\"];", column.Table.aliasName, column.AliasColumnName, column.CSDataType);
            }
            return text;
        }
        public virtual string GetKeyParamsText(TableSchema table){
            StringBuilder sb = new StringBuilder();
            if (table != null && table.Keys.Count > 0)
            {
                // Writes every key but the last followed by a comma with no space, then the last
                // one alone, so keys (int id, string code) give "int id,string code". A null table
                // or an empty key list gives an empty string.
                for (int i = 0; i < table.Keys.Count - 1; i++)
                {
                    sb.AppendFormat("{0} {1},",table.Keys[i].CSDataType, table.Keys[i].aliasName);
                }
                sb.AppendFormat("{0} {1}", table.Keys[table.Keys.Count - 1].CSDataType, table.Keys[table.Keys.Count - 1].aliasName);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Same walk as GetKeyParamsText but with names only, separated by a comma and a space, so
        /// the same keys give "id, code".
        /// </summary>
        public virtual string GetKeyParamsValueText(TableSchema table){
           StringBuilder sb = new StringBuilder();
            if (table != null && table.Keys.Count > 0)
            {
                for (int i = 0; i < table.Keys.Count - 1; i++)
                {
                    sb.AppendFormat("{0}, ", table.Keys[i].aliasName);
                }
                sb.AppendFormat("{0}",table.Keys[table.Keys.Count - 1].aliasName);
            }
            return sb.ToString();
        }
    }
}
