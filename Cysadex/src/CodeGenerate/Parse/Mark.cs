/*
 * Records a position in a template's character array: an index, a line and a column, plus the
 * owning reader, file name and encoding. Copies made with the copy constructor share the same
 * array and reader. This lets the reader save a position and later restore it or compare against
 * it.
 */
using System.Text;

namespace Cysadex.CodeGenerate.Parse
{
    public class Mark
    {
        private char[] _stream = null;
        public Mark(TemplateReader reader, char[] stream)
        {
            this._reader = reader;
            this._stream = stream;
            _line = 1;
            _col = 1;
            _cursor = 0;
        }
        /// <summary>
        /// Leaves the reader null, so this Mark never equals one made by a TemplateReader.
        /// </summary>
        public Mark(char[] stream)
        {
            this._stream = stream;
            _line = 1;
            _col = 1;
            _cursor = 0;
        }
        public Mark(Mark other)
        {
            this._encoding = other.Encoding;
            this._cursor = other.Cursor;
            this._line = other.Line;
            this._col = other.Col;
            this._stream = other.Stream;
            this._fileName = other.FileName;
            this._reader = other.Reader;
        }

        private string _fileName;

        /// <summary>
        /// Gets or sets the File.
        /// </summary>
        /// <value>The File.</value>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        private string _encoding;

        /// <summary>
        /// Gets or sets the Encoding.
        /// </summary>
        /// <value>The Encoding.</value>
        public string Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        private int _cursor;

        public int Cursor
        {
            get { return _cursor; }
            set { _cursor = value; }
        }
        private int _line;
        public int Line
        {
            get { return _line; }
            set { _line = value; }
        }
        private int _col;
        public int Col
        {
            get { return _col; }
            set { _col = value; }
        }

        /// <summary>
        /// Gets or sets the Stream.
        /// </summary>
        /// <value>The Stream.</value>
        public char[] Stream
        {
            get { return _stream; }
            set
            {
                // Assigning a new array also resets the position to its start.
                _stream = value;
                _cursor = 0;
                _line = 1;
                _col = 1;
            }
        }
        private TemplateReader _reader;
        public TemplateReader Reader
        {
            get { return _reader; }
            set { _reader = value; }
        }

        /// <summary>
        /// Two marks are equal when they share the same reader object and the same index, line and
        /// column; file name, encoding and array are not compared. GetText relies on this to stop
        /// at a saved mark.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Mark)
            {
                Mark mark = (Mark)obj;
                return (_reader == mark._reader && _cursor == mark._cursor && _line == mark._line && _col == mark._col);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsGreater(Mark other)
        {
            bool greater = false;
            if (Line > other.Line)
            {
                greater = true;
            }
            else
                if (Line == other.Line)
                {
                    if (Col > other.Col)
                    {
                        greater = true;
                    }
                }
            return greater;
        }

    }
}
