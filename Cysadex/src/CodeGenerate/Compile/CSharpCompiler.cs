/*
 * Compiles a template's generated C# source into an in-memory assembly once, then creates its
 * Class1 by reflection and invokes its Generate method with the given request and response.
 */
using System;
using System.Reflection;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using Cysadex.CodeGenerate;

namespace Cysadex.CodeGenerate.Compile
{
    public class CSharpCompiler : Compiler
    {
        /// <summary>
        /// 编译
        /// </summary>
        protected override void Compile()
        {
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();
            CompilerParameters options = new CompilerParameters();
            options.ReferencedAssemblies.Add(@"System.dll");
            // Referencing the assembly that holds this compiler lets the generated source use the
            // types defined there.
            options.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
            options.GenerateExecutable = false;
            options.GenerateInMemory = true;
            Results = codeProvider.CompileAssemblyFromSource(options, new string[] { Source });
            
            // Errors also holds warnings, so any warning makes this throw as well; Results is
            // already set by this point.
            if (Results.Errors.Count > 0)
            {
                throw new Exception("通过当前模板生成的中间代码编译失败!");
            }
        }
        /// <summary>
        /// 生成代码
        /// </summary>
        /// <param name="request">输入请求</param>
        /// <param name="response">返回结果</param>
        public override void GenerateCode(SourletRequest request, SourletResponse response)
        {
            //生成代码。
            if (null == Results)//如果没有编译，则编译.
                this.Compile();
            //通过反射调用 Generate 方法。
            Assembly asm = Results.CompiledAssembly;
            //假定Class1类是继承自Sourlet的,通过反射，生成的临时代码必须使用这个类名。
            object obj = asm.CreateInstance("Cysadex.CodeGenerate.Class1");
            //调用Generate方法。
            MethodInfo mi = obj.GetType().GetMethod("Generate");
            // Exceptions thrown inside the generated Generate reach the caller wrapped in a
            // TargetInvocationException.
            mi.Invoke(obj, new object[] { request, response });
        }
    }
}
