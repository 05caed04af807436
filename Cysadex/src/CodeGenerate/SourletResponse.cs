/*
 * Collects generated text in an IndentedTextWriter over a StringWriter; the Write helpers and
 * Output share that writer, and ToString returns everything written so far.
 */
using System.CodeDom.Compiler;
using System.IO;

namespace Cysadex.CodeGenerate
{
    public class SourletResponse
    {
        private IndentedTextWriter _output = new IndentedTextWriter(new StringWriter());
        public IndentedTextWriter Output
        {
            get { return _output; }
        }
        #region 方便输出
        public void Write(char ch)
        {
            _output.Write(ch);
        }
        public void Write(string s)
        {
            _output.Write(s);
        }
        public void WriteLine()
        {
            _output.WriteLine();
        }
        public void WriteLine(string s)
        {
            _output.WriteLine(s);
        }
        #endregion
        public override string ToString()
        {
            // Reads the inner StringWriter, since the IndentedTextWriter's own ToString does not
            // return the written text.
            return _output.InnerWriter.ToString();
        }
    }
}
