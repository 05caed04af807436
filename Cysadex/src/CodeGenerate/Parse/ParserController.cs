namespace Cysadex.CodeGenerate.Parse
{
    /// <summary>
    /// Drives the parsing of a page.
    /// </summary>
    public class ParserController
    {
        private TemplateReader _reader;
        public ParserController(TemplateReader reader)
        {
            _reader = reader;
        }


        /// <summary>
        /// Parses the whole file the reader was built on.
        /// </summary>
        public Template Parse()
        {
            return Parser.Parse(this, _reader);
        }
    }
}
