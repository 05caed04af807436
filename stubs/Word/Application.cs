// 替身(stand-in): Word 对象模型中 WordHelper 用到的 Application 与 Documents。本机无法运行 Word,
// 这里不做任何渲染、不写文件,只把每个文档的段落和表格按顺序保存在内存中,供调用方读回。
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// 一个Word应用程序实例。进程中启动过的实例都记录在Started中,以便调用方找回其文档。
    /// </summary>
    public class Application
    {
        private static readonly List<Application> _started = new List<Application>();
        private readonly Documents _documents;

        public Application()
        {
            _documents = new Documents(this);
            lock (_started)
            {
                _started.Add(this);
            }
        }

        /// <summary>
        /// 进程中已启动的全部实例(按启动顺序的副本)。
        /// </summary>
        public static IList<Application> Started
        {
            get
            {
                lock (_started)
                {
                    return _started.ToArray();
                }
            }
        }

        public Documents Documents
        {
            get { return _documents; }
        }

        public bool Visible { get; set; }

        /// <summary>
        /// 最近添加的文档。
        /// </summary>
        public Document ActiveDocument { get; internal set; }
    }

    /// <summary>
    /// 应用程序的文档集合。
    /// </summary>
    public class Documents
    {
        private readonly Application _application;

        internal Documents(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Every argument is ignored and the document starts empty; Word would base it on Template
        /// and honour NewTemplate, DocumentType and Visible.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            Document document = new Document();
            _application.ActiveDocument = document;
            return document;
        }
    }
}
