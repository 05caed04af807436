// 替身(stand-in): Word 对象模型中 WordHelper 用到的 Document、段落与 Range。不做任何渲染,
// 段落和表格按写入顺序保存在内存中,Content.Text 读回整个文档的文字。
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// 内存中的文档:段落与表格按顺序排列。
    /// </summary>
    public class Document
    {
        internal readonly List<object> Items = new List<object>();
        private readonly Range _content;
        private readonly Tables _tables;

        internal Document()
        {
            _content = new Range(this);
            _tables = new Tables(this);
        }

        /// <summary>
        /// 整个文档的范围,其Text依次为各段落的文字和各表格的单元格文字。
        /// </summary>
        public Range Content
        {
            get { return _content; }
        }

        public Tables Tables
        {
            get { return _tables; }
        }

        public bool Saved { get; set; }

        internal string GetText()
        {
            StringBuilder sb = new StringBuilder();
            lock (Items)
            {
                foreach (object item in Items)
                {
                    Paragraph paragraph = item as Paragraph;
                    if (paragraph != null)
                    {
                        sb.Append(paragraph.Range.Text);
                    }
                    else
                    {
                        ((Table)item).AppendText(sb);
                    }
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 文档的段落集合。
    /// </summary>
    public class Paragraphs
    {
        private readonly Document _document;

        internal Paragraphs(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// 在文档末尾添加一个空段落。
        /// </summary>
        public Paragraph Add(ref object Range)
        {
            // The Range argument is ignored and the paragraph always goes to the end; Word adds it
            // before the given range.
            Paragraph paragraph = new Paragraph();
            lock (_document.Items)
            {
                _document.Items.Add(paragraph);
            }
            return paragraph;
        }
    }

    public class Paragraph
    {
        private readonly Range _range = new Range(null);
        private readonly ParagraphFormat _format = new ParagraphFormat();

        public Range Range
        {
            get { return _range; }
        }

        public ParagraphFormat Format
        {
            get { return _format; }
        }
    }

    /// <summary>
    /// 一段文字及其格式;文档的Content范围读回整个文档。
    /// </summary>
    public class Range
    {
        private readonly Document _document;
        private string _text = string.Empty;
        private readonly Font _font = new Font();
        private readonly ParagraphFormat _paragraphFormat = new ParagraphFormat();

        internal Range(Document document)
        {
            _document = document;
        }

        public string Text
        {
            get { return _document == null ? _text : _document.GetText(); }
            // On the document's Content the stored value is never read back, since the getter
            // rebuilds the text from the items; in Word, setting it replaces the whole document.
            set { _text = value ?? string.Empty; }
        }

        public int Bold { get; set; }

        public Font Font
        {
            get { return _font; }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return _paragraphFormat; }
        }

        public Paragraphs Paragraphs
        {
            get { return new Paragraphs(_document); }
        }

        /// <summary>
        /// 在范围末尾加一个段落标记。
        /// </summary>
        public void InsertParagraphAfter()
        {
            _text += "\r";
        }
    }

    public class Font
    {
        public string Name { get; set; }

        public float Size { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }

        public float SpaceBefore { get; set; }

        public float SpaceAfter { get; set; }
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1
    }
}
