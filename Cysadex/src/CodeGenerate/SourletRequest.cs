/*
 * Carries the inputs of one generation run into a sourlet's Generate: the table schema, the parsed
 * template, the config and named string parameters. The indexer reads Params, where a missing key
 * gives null and repeated keys come back comma-joined.
 */
using System.Collections.Specialized;
using Cysadex.Data;
using Cysadex.CodeGenerate.Parse;

namespace Cysadex.CodeGenerate
{
    public class SourletRequest
    {
        private TableSchema _table;
        private Template _template;
        private SourletConfig _config;
        public TableSchema Table
        {
            get { return this._table; }
            set { this._table = value; }
        }
        public Template Template
        {
            get { return this._template; }
            set { this._template = value; }
        }
        private NameValueCollection _params = new NameValueCollection();
        public NameValueCollection Params
        {
            get { return _params; }
        }
        public SourletConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }
        public string this[string key]
        {
            get { return _params == null ? string.Empty : _params[key]; }
        }
    }
}
