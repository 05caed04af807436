using System.Xml.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Resources;
using System.ComponentModel.Design;

namespace Cysadex.CodeGenerate
{
    /// <summary>
    /// 定义所有源码生成器必须运行的方法和属性。
    /// </summary>
    public interface Sourlet
    {
        /// <summary>
        /// 实现初始化调用程序。
        /// </summary>
        void Init(SourletConfig config);

        /// <summary>
        /// 实现生成源码的方法。
        /// </summary>
        void Generate(SourletRequest request, SourletResponse response);

        /// <summary>
        /// 返回有关源码的信息。
        /// </summary>
        SourletConfig Config {get;}
        /// <summary>
        /// 请求源码生成对象。此对象封装了客户端请求。
        /// </summary>
        SourletRequest Request { get; }
        /// <summary>
        /// 响应源码生成对象。此对象封装了发回响应。
        /// </summary>
        SourletResponse Response { get; }
    }
}
