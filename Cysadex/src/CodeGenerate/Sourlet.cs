using System.Xml.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Resources;
using System.ComponentModel.Design;

namespace Cysadex.CodeGenerate
{
    // Summary:
    //     定义所有源码生成器必须运行的方法和属性。
    public interface Sourlet
    {
        // Summary:
        //     实现初始化调用程序。
        void Init(SourletConfig config);

        // Summary:
        //     实现生成源码的方法。
        void Generate(SourletRequest request, SourletResponse response);

        //
        // Summary:
        //     返回有关源码的信息。
        SourletConfig Config {get;}
        //
        // Summary:
        //     请求源码生成对象。此对象封装了客户端请求。
        SourletRequest Request { get; }
        //
        // Summary:
        //     响应源码生成对象。此对象封装了发回响应。
        SourletResponse Response { get; }
    }
}
