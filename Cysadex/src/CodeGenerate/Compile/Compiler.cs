/*
 * Defines the shape shared by template compilers: callers set Source, a subclass's Compile fills
 * Results through the protected setter, and GenerateCode runs the compiled result. The base
 * GenerateCode does nothing.
 */
using System.CodeDom.Compiler;

namespace Cysadex.CodeGenerate.Compile
{
    public abstract class Compiler
    {
        private string _source;//源码
        private CompilerResults _results;//编译结果
        #region 抽象方法
        /// <summary>
        /// 编译
        /// </summary>
        protected abstract void Compile();
        #endregion
        #region 属性
        /// <summary>
        /// 源码
        /// </summary>
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }
        /// <summary>
        /// 编译结果
        /// </summary>
        public CompilerResults Results
        {
            get { return _results; }
            // Only subclasses can assign this, so outside code can read compile results but cannot
            // replace them.
            protected set { _results = value; }
        }
        #endregion
        /// <summary>
        /// 生成代码
        /// </summary>
        /// <param name="request">输入请求</param>
        /// <param name="response">返回结果</param>
        public virtual void GenerateCode(SourletRequest request, SourletResponse response)
        {
        }
    }
}
