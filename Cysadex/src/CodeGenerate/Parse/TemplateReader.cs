/*
 * Loads a whole template file into a character array and walks it with a single current Mark.
 * ReadChar, PeekChar and PushChar move one character at a time, and Matches and SkipUntil test for
 * tokens. Mark, Reset and GetText save a position, restore it, or copy the text between two saved
 * positions. The parser drives this reader and stores the marks it hands out in nodes.
 */
using System;
using System.IO;
using System.Text;


namespace Cysadex.CodeGenerate.Parse
{
    public class TemplateReader
    {
        private string _fileName;
        public TemplateReader(string fileName)
        {

            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("指定的模板文件(" + fileName + ")没有找到!");
            }
            // The whole file is decoded with Encoding.Default and held in memory as one array for
            // the life of the reader.
            using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
            {
                _fileName = fileName;
                char[] data = sr.ReadToEnd().ToCharArray();
                sr.Close();
                _current = new Mark(this, data);
            }

        }
        public string FileName
        {
            get { return _fileName; }
        }

        private Mark _current;
        public Mark Current
        {
            get { return _current; }
            set { _current = value; }
        }
        public bool HasMoreInput()
        {
            return this.Current.Cursor < Current.Stream.Length;
        }
        /// <summary>
        /// Returns -1 at the end without moving. A line feed advances the line and sets the column
        /// to 0; every other character adds 1 to the column.
        /// </summary>
        public int ReadChar()
        {
            if (!HasMoreInput()) return -1;
            int ch = _current.Stream[_current.Cursor];
            _current.Cursor++;
            if (ch == '\n')
            {
                _current.Line++;
                _current.Col = 0;
            }
            else
            {
                _current.Col++;
            }
            return ch;
        }

        /// <summary>
        /// Steps back one character by index and column only, so it is correct only when the last
        /// character read was not a line feed.
        /// </summary>
        public void PushChar()
        {
            _current.Cursor--;
            _current.Col--;
        }
        /// <summary>
        /// read current char and not move next.
        /// </summary>
        /// <returns>if reach endof file return -1</returns>
        public int PeekChar()
        {
            if (!HasMoreInput()) return -1;
            return _current.Stream[_current.Cursor];
        }

        /// <summary>
        /// check white space.
        /// if white space return true else false
        /// </summary>
        /// <returns></returns>
        private bool IsSpace()
        {
            // Any code up to 32 counts, control characters included. At end of input PeekChar
            // gives -1, which also counts, so callers check HasMoreInput first.
            return PeekChar() <= 32;
        }

        private bool IsDelimiter()
        {
            if (IsSpace()) return true;

            int ch = PeekChar();
            switch (ch)
            {
                case '=':
                case '>':
                case '\'':
                case '\"':
                case '/':
                    return true;
                // A hyphen is a delimiter only when followed by > or ->; the reader position is
                // restored either way.
                case '-':
                    Mark marked = new Mark(Current);
                    ch = ReadChar();
                    if (ch == '>' || (ch == '-' && ReadChar() == '>'))
                    {
                        Current = new Mark(marked);
                        return true;
                    }
                    else
                    {
                        Current = new Mark(marked);
                        return false;
                    }
                default:
                    return false;
            }
        }
        /// <summary>
        /// skip white space. the count returned.
        /// move current point to next char of white space.
        /// if not any white space counter add 0,char not move.
        /// </summary>
        /// <returns></returns>
        public int SkipSpaces()
        {
            int i = 0;
            while (HasMoreInput() && IsSpace())
            {
                i++;
                ReadChar();
            }
            return i;
        }

        /// <summary>
        /// Searches forward for str and returns the mark just before its first character, leaving
        /// the reader just after it. If str is not found it returns null with the reader at the
        /// end. On a partial match the reader goes back to just after the first matched character
        /// and the outer loop starts again. So for %&gt; over a%b%&gt;, the first % is rejected
        /// because b follows, and the second is found.
        /// </summary>
        public Mark SkipUntil(string str)
        {
            Mark ret = null;
            int strlen = str.Length;
            while (true)
            {
                bool again = false;
                ret = new Mark(Current);
                for (int ch = ReadChar(); ch != -1; ch = ReadChar())
                {
                    if (ch == str[0])
                    {
                        // Potential match
                        Mark mark = new Mark(Current);
                        for (int i = 1; i < strlen; i++)
                        {
                            if (PeekChar() == str[i])
                                ReadChar();
                            else
                            {
                                Current = new Mark(mark);
                                again = true;
                                break;
                            }
                        }
                        if (again) break;
                        return ret;
                    }
                    // Keeps ret one step behind the reader, so it points at the next character
                    // before that character is read.
                    ret = new Mark(Current);
                }
                if (!again) return null;
            }
        }
        /// <summary>
        /// Consumes str and returns true on a full match, otherwise restores the position. str must
        /// not be empty, since its first character is compared before any length check.
        /// </summary>
        public bool Matches(string str)
        {

            Mark mark = new Mark(Current);
            int ch = 0;
            int idx = 0;
            char[] cs = str.ToCharArray();
            do
            {
                ch = ReadChar();
                if ((ushort)ch != cs[idx++])
                {
                    Current = new Mark(mark);
                    return false;
                }

            } while (idx < cs.Length);
            return true;
        }
        /// <summary>
        /// Rewinds to start, reads until the current position equals stop under Mark.Equals, then
        /// returns to where it was. stop must be a mark this reader reached after start.
        /// </summary>
        public string GetText(Mark start, Mark stop)
        {
            Mark current = Mark();
            Reset(start); //reset the reader to grab from the beginning
            TextWriter sw = new StringWriter();
            while (!stop.Equals(Mark()))
            {
                sw.Write((char)ReadChar());
            }
            sw.Close();
            Reset(current); //reset the reader to its position
            return sw.ToString();
        }
        public Mark Mark()
        {
            return new Mark(this._current);
        }
        public void Reset(Mark mark)
        {
            // Stores a copy, so later reads never change the caller's mark object.
            _current = new Mark(mark);
        }
        public string Text
        {
            get { return this.Current != null && this.Current.Stream != null ? new string(this.Current.Stream) : string.Empty; }
        }
    }
}
