/*
 * Splits template text into nodes under a single Template root. Parse loops while input remains,
 * and ParseElements picks the element kind by the opening token at the current position. Each tag
 * parser then reads up to its closing token and adds a node holding only the text between the two
 * tokens. Everything else becomes TemplateText, read up to the next '<'. An unclosed tag throws an
 * Exception.
 */
using System.Text;
using System;

namespace Cysadex.CodeGenerate.Parse
{
    public class Parser
    {
        private ParserController _parserController;
        private TemplateReader _reader;
        private Mark _start;


        public Parser(ParserController controller, TemplateReader reader)
        {
            _parserController = controller;
            _reader = reader;
        }
        private void ParseComment(Node parent)
        {// <%-- --%>  should parse end.
            // Matches has already consumed the opening token, so this mark is just after it.
            // SkipUntil returns the mark just before the closing token and leaves the reader after
            // it.
            _start = new Mark(_reader.Current);
            Mark stop = _reader.SkipUntil("--%>");
            if (stop == null)
            {
                throw new Exception("&lt;%--");
            }
            new Comment(_reader.GetText(this._start, stop), _start, parent);
        }
        private void ParseDirective(Node parent)
        {
            // <%@ <%@	
            _start = new Mark(_reader.Current);
            Mark stop = _reader.SkipUntil("%>");
            if (stop == null)
            {
                throw new Exception("&lt;@");
            }

            new TemplateDirective(_reader.GetText(_start, stop), _start, parent);
        }
        private void ParseDeclaration(Node parent)
        {// <%! %> should parse end.
            _start = new Mark(_reader.Current);
            Mark stop = _reader.SkipUntil("%>");
            if (stop == null)
            {
                throw new Exception("&lt;%");
            }
            new Declaration(_reader.GetText(_start, stop), _start, parent);
        }
        private void ParseExpression(Node parent)
        {// <%= %> should parse end.
            _start = new Mark(_reader.Current);
            Mark stop = _reader.SkipUntil("%>");
            if (stop == null)
            {
                throw new Exception("&lt;%");
            }
            // For example, <%= Name %> gives an Expression whose text is " Name " with both
            // spaces.
            new Expression(_reader.GetText(_start, stop), _start, parent);
        }
        /// <summary>
        /// <% %> should parse end.
        /// </summary>
        /// <param name="parent"></param>
        private void ParseScriptlet(Node parent)
        {
            _start = new Mark(_reader.Current);
            Mark stop = _reader.SkipUntil("%>");
            if (stop == null)
            {
                throw new Exception("&lt;%");
            }
            new Scriptlet(_reader.GetText(_start, stop), _start, parent);
        }
        /// <summary>
        /// <script> </script> should parse end.
        /// </summary>
        /// <param name="parent"></param>
        private void ParseScript(Node parent)
        {
            _start = new Mark(_reader.Current);
            Mark stop = _reader.SkipUntil("</script>");
            if (stop == null)
            {
                throw new Exception("script");
            }
            new Script(_reader.GetText(_start, stop), _start, parent);
        }
        private void ParseTemplateText(Node parent)
        {
            if (!_reader.HasMoreInput()) return;
            StringBuilder sb = new StringBuilder();
            // The first character is taken without checking for '<', so a '<' that starts no tag
            // still becomes text and the parse moves on past it. For example, in a<b> the first
            // call reads a; the next call finds no tag at <b> and reads <b> as text.
            int ch = _reader.ReadChar();
            sb.Append((char)ch);
            while (_reader.HasMoreInput())
            {
                ch = _reader.ReadChar();
                if (ch == '<')
                {
                    // Stepping back only fixes index and column, which is enough because the
                    // pushed character is always '<', never a newline.
                    _reader.PushChar();
                    break;
                }
                sb.Append((char)ch);
            }
            // The start mark is the one ParseElements saved before the text.
            new TemplateText(sb.ToString(), _start, parent);
        }

        private void ParseElements(Node parent)
        {
            _start = new Mark(_reader.Current);
            // Prefixes are tried longest first, because <% also matches the start of <%--, <%@,
            // <%! and <%=. A failed Matches leaves the reader where it was.
            if (_reader.Matches("<%--"))
            {
                ParseComment(parent);
            }
            else if (_reader.Matches("<%@"))
            {// <%@ : directive
                ParseDirective(parent);
            }
            else if (_reader.Matches("<%!"))
            {//<%!
                ParseDeclaration(parent);
            }
            else if (_reader.Matches("<%="))
            {//<%=
                ParseExpression(parent);
            }
            else if (_reader.Matches("<%"))
            {
                ParseScriptlet(parent);
            }
            else if (_reader.Matches("<script>"))
            {
                ParseScript(parent);
            }
            else
            {
                ParseTemplateText(parent);
            }
        }
        public static Template Parse(ParserController controller, TemplateReader reader)
        {
            Parser parser = new Parser(controller, reader);
            Template root = new Template(reader.Current);
            // Each element consumes at least one character, so the loop always ends.
            while (reader.HasMoreInput())
            {
                parser.ParseElements(root);
            }
            return root;
        }
    }
}
