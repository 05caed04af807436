/*
 * Visitor gives every node type a Visit overload that by default passes the node to an empty
 * DoVisit, so unhandled kinds produce nothing. GenerateVisitor turns nodes into code for the
 * generated class. Expressions become Response.Output.Write calls, and scriptlets, scripts and
 * declarations are copied verbatim as code. Template text and comments become string literals
 * written to the response. Directives and the Template itself fall through to DoVisit and emit
 * nothing.
 */
using System.Text;

namespace Cysadex.CodeGenerate.Parse
{
    public class Visitor
    {
        protected virtual void DoVisit(Node node)
        {

        }
        public virtual void Visit(TemplateDirective directive)
        {
            DoVisit(directive);
        }
        public virtual void Visit(Expression expression)
        {
            DoVisit(expression);
        }
        public virtual void Visit(Scriptlet script)
        {
            DoVisit(script);
        }
        public virtual void Visit(Script script)
        {
            DoVisit(script);
        }
        public virtual void Visit(Comment comment)
        {
            DoVisit(comment);
        }
        public virtual void Visit(Declaration declaration)
        {
            DoVisit(declaration);
        }
        public virtual void Visit(TemplateText templateText)
        {
            DoVisit(templateText);
        }
        public virtual void Visit(Template template)
        {
            DoVisit(template);
        }
    }
    public class GenerateVisitor : Visitor
    {
        System.IO.StringWriter _out;
        public GenerateVisitor(System.IO.StringWriter writer)
        {
            _out = writer;
        }
        public override void Visit(Expression expression)
        {
            string text = expression.Text;
            if (text.Length == 0) return;
            // The expression text is pasted unchanged inside the call, so <%= Name %> becomes
            // Response.Output.Write( Name );.
            _out.WriteLine("        Response.Output.Write(" + text + ");");
        }
        public override void Visit(Scriptlet script)
        {
            string text = script.Text;
            if (text.Length == 0) return;
            // Written without a trailing newline, so the scriptlet's own text decides the line
            // breaks around it.
            _out.Write(text);
        }
        public override void Visit(Script script)
        {
            string text = script.Text;
            if (text.Length == 0) return;
            _out.Write(text);
        }
        public override void Visit(Declaration declaration)
        {
            string text = declaration.Text;
            if (text.Length == 0) return;
            _out.Write(text);
        }
        /// <summary>
        /// Comments are written to the output as // lines.
        /// </summary>
        public override void Visit(Comment comment)
        {
            // Quotes and backslashes are escaped for the string literal and carriage returns are
            // dropped. Each line feed flushes the line so far as a WriteLine call.
            string text = comment.Text;
            int n = text.Length;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < n; i++)
            {
                switch (text[i])
                {
                    case '\'':
                        sb.Append('\\').Append('\'');
                        break;
                    case '\"':
                        sb.Append('\\').Append('\"');
                        break;
                    case '\\':
                        sb.Append('\\').Append('\\');
                        break;
                    case '\r':
                        break;
                    case '\n':
                        _out.WriteLine("        Response.Output.WriteLine(\"//" + sb.ToString() + "\");");
                        sb = new StringBuilder();
                        break;
                    default:
                        sb.Append(text[i]);
                        break;
                }
            }
            // A last line without a line feed is written with Write, so nothing follows it; empty
            // comment text writes nothing at all.
            if (sb.Length > 0)
            {
                _out.WriteLine("        Response.Output.Write(\"//" + sb.ToString() + "\");");
            }
        }
        /// <summary>
        /// Writes the text line by line as string literals. For a"b, CR LF, c it emits a WriteLine
        /// of a\"b and then a Write of c, so the output keeps the template's line breaks as plain
        /// line feeds.
        /// </summary>
        public override void Visit(TemplateText templateText)
        {
            string text = templateText.Text;
            int n = text.Length;
            if (n == 0) return;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < n; i++)
            {
                switch (text[i])
                {
                    case '\'':
                        sb.Append('\\').Append('\'');
                        break;
                    case '\"':
                        sb.Append('\\').Append('\"');
                        break;
                    case '\\':
                        sb.Append('\\').Append('\\');
                        break;
                    case '\r':
                        break;
                    case '\n':
                        // A line feed ends the current line even when it is empty, so blank
                        // template lines become WriteLine calls with an empty string.
                        _out.WriteLine("        Response.Output.WriteLine(\"" + sb.ToString() + "\");");
                        sb = new StringBuilder();
                        break;
                    default:
                        sb.Append(text[i]);
                        break;
                }
            }
            if (sb.Length > 0)
            {
                _out.WriteLine("        Response.Output.Write(\"" + sb.ToString() + "\");");
            }

        }
        public override void Visit(Template template)
        {

            DoVisit(template);
        }
    }
}
