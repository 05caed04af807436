/*
 * Turns a parsed template into the C# source of a class named Class1 deriving from CSharpSourlet,
 * written to a StringWriter. Declaration and Script nodes are written first as class members.
 * Every other top-level node is then written in template order inside a generated Generate
 * override, which checks its arguments, stores them in the request and response fields and calls
 * BeginGenerate and EndGenerate around the body. GenerateVisitor produces the output for each
 * node, and Escape and Quote turn text into C# string and char literals.
 */
using System;
using System.IO;
using System.Text;

namespace Cysadex.CodeGenerate.Parse
{
    public class Generator
    {
        private Node _template;
        private StringWriter _out;
        private Generator(StringWriter writer)
        {
            _out = writer;
        }
        /// <summary>
        /// Replaces double quote, backslash, line feed and carriage return with their C# escapes
        /// and copies every other character, so the text a"b becomes a\"b. Null and empty input
        /// both give an empty string.
        /// </summary>
        public static string Escape(string str)
        {
            if (string.IsNullOrEmpty(str)) return "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; ++i)
            {
                char c = str[i];
                switch (c)
                {
                    case '"':
                        sb.Append('\\').Append('\"');
                        break;
                    case '\\':
                        sb.Append('\\').Append('\\');
                        break;
                    case '\n':
                        sb.Append('\\').Append('n');
                        break;
                    case '\r':
                        sb.Append('\\').Append('r');
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
        public static string Quote(string str)
        {

            // Null gives the bare word null rather than a quoted string, so the result is still a
            // valid C# expression.
            if (str == null) return "null";
            return '\"' + Escape(str) + '\"';
        }
        /// <summary>
        /// Escapes the single quote instead of the double quote, since the result is a char
        /// literal; a double quote stays as it is.
        /// </summary>
        public static string Quote(char ch)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append('\'');
            switch (ch)
            {
                case '\'':
                    sb.Append('\\').Append('\'');
                    break;
                case '\\':
                    sb.Append('\\').Append('\\');
                    break;
                case '\n':
                    sb.Append('\\').Append('n');
                    break;
                case '\r':
                    sb.Append('\\').Append('r');
                    break;
                default:
                    sb.Append(ch);
                    break;
            }
            sb.Append('\'');
            return sb.ToString();
        }
        public static void Generate(Node template, StringWriter writer)
        {
            Generator generator = new Generator(writer);

            generator._template = template;
            generator.Generate();
        }
        private void Generate()
        {
            _out.WriteLine("using System;");
            _out.WriteLine("using System.Collections;");
            _out.WriteLine("using System.Collections.Generic;");
            _out.WriteLine("using System.Text;");
            _out.WriteLine("using System.IO;");
            _out.WriteLine("using Cysadex.CodeGenerate.Parse;");
            _out.WriteLine("using Cysadex.Util;");
            _out.WriteLine("using Cysadex.Data;");
            _out.WriteLine();
            _out.WriteLine("namespace Cysadex.CodeGenerate");
            _out.WriteLine("{");
            // The class name must match the name CSharpCompiler creates by reflection.
            _out.WriteLine("  public partial class {0} : CSharpSourlet", "Class1");
            _out.WriteLine("  {");
            Visitor v = new GenerateVisitor(_out);
            // Only direct children of the template are visited; the parser adds every element to
            // the root, so this covers them all.
            foreach (Node n in _template.Nodes)
            {
                if (n is Declaration || n is Script)
                {
                    n.Accept(v);
                }
            }
            _out.WriteLine("    public override void Generate(SourletRequest request, SourletResponse response)");
            _out.WriteLine("    {");
            _out.WriteLine("        if(request == null)");
            _out.WriteLine("        {");
            _out.WriteLine("            throw new NullReferenceException();");
            _out.WriteLine("        }");
            _out.WriteLine("        if(response == null)");
            _out.WriteLine("        {");
            _out.WriteLine("            throw new NullReferenceException();");
            _out.WriteLine("        }");
            // Template code reads Request, Response, Table and the key texts through these fields,
            // so they are assigned before any template body code runs.
            _out.WriteLine("        this._request = request;");
            _out.WriteLine("        this._response = response;");
            _out.WriteLine("        this.BeginGenerate();");
            foreach (Node n in _template.Nodes)
            {
                if (!(n is Declaration || n is Script))
                {
                    n.Accept(v);
                }
            }
            // A template body that returns or throws skips this call.
            _out.WriteLine("        this.EndGenerate();");
            _out.WriteLine();
            _out.WriteLine();

            _out.WriteLine("     }");
            _out.WriteLine("  }");
            _out.WriteLine("}");
        }
    }
}
