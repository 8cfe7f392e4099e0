// Stand-in for the TX Text Control .NET library: TextControl, a rich-text editor built on the framework's RichTextBox.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
    public enum ViewMode { Normal }
    public enum StringStreamType { RichTextFormat }

    // Lengths in the TX API are twips; RichTextBox works in pixels (96 dpi assumed: 15 twips a pixel).
    public partial class TextControl : RichTextBox
    {
        internal const int TwipsPerPixel = 15;
        private string loadedRtf, engineRtfAfterLoad;
        private bool quiet;
        private int version, parsedVersion = -1;
        private RtfDocument parsed;
        private ButtonBar buttonBar;
        private RulerBar rulerBar;

        public TextControl()
        {
            Selection = new Selection(this);
            Tables = new TableCollection(this);
            Images = new ImageCollection(this);
            TextFrames = new TextFrameCollection();
            HideSelection = false;
            AcceptsTab = true;
        }

        public event EventHandler Changed;
        public event EventHandler InputPositionChanged;
        public event ImageEventHandler ImageRightClicked;

        public Selection Selection { get; }
        public TableCollection Tables { get; }
        public ImageCollection Images { get; }
        public TextFrameCollection TextFrames { get; }
        public ViewMode ViewMode { get; set; }

        public ButtonBar ButtonBar
        {
            get { return buttonBar; }
            set { buttonBar = value; if (value != null) value.Attach(this); }
        }

        public RulerBar RulerBar
        {
            get { return rulerBar; }
            set { rulerBar = value; if (value != null) value.Attach(this); }
        }

        public bool CanCopy => SelectionLength > 0;

        public new bool CanPaste =>
            !ReadOnly && (Clipboard.ContainsText() || Clipboard.ContainsData(DataFormats.Rtf) || Clipboard.ContainsImage());

        public void Load(string text, StringStreamType streamType)
        {
            bool isRtf = text.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
            Quietly(() => { if (isRtf) Rtf = text; else Text = text; });
            loadedRtf = isRtf ? text : null;
            engineRtfAfterLoad = Rtf;
            ContentChanged();
        }

        // Unchanged content is handed back exactly as it was loaded, so a document is not rewritten
        // by RichTextBox (which drops what it does not understand) just by opening and saving it.
        public void Save(out string text, StringStreamType streamType)
        {
            string now = Rtf;
            text = loadedRtf != null && now == engineRtfAfterLoad ? loadedRtf : now;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!quiet) ContentChanged();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!quiet) InputPositionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                int index = GetCharIndexFromPosition(e.Location);
                if (index < TextLength && Text[index] == ObjectChar)
                {
                    Select(index, 1);
                    ImageRightClicked?.Invoke(this, new ImageEventArgs());
                }
            }
            base.OnMouseDown(e);
        }

        internal const char ObjectChar = '\uFFFC';

        internal void ContentChanged()
        {
            version++;
            Changed?.Invoke(this, EventArgs.Empty);
            rulerBar?.Invalidate();
        }

        internal void Quietly(Action action)
        {
            bool was = quiet;
            quiet = true;
            try { action(); } finally { quiet = was; }
        }

        internal void ChangeFont(Func<Font, Font> change)
        {
            SelectionFont = change(SelectionFont ?? Font);
            ContentChanged();
        }

        // The document split into paragraphs and table rows; parsed again only after a change.
        internal RtfDocument Document
        {
            get
            {
                if (parsedVersion != version) { parsed = RtfDocument.Parse(Rtf); parsedVersion = version; }
                return parsed;
            }
        }

        // Rewrites the whole document (table operations) and puts the caret at the start of a line.
        internal void EditDocument(Action<RtfDocument> edit, int caretLine)
        {
            RtfDocument doc = RtfDocument.Parse(Rtf);
            edit(doc);
            Quietly(() =>
            {
                Rtf = doc.ToString();
                Select(LineStart(Text, caretLine), 0);
            });
            ContentChanged();
            InputPositionChanged?.Invoke(this, EventArgs.Empty);
        }

        // Paragraph (and table row) numbers: RichTextBox ends each with '\n' in Text.
        internal int CaretLine => CountOf(Text, '\n', 0, SelectionStart);

        internal int CaretColumn
        {
            get
            {
                string text = Text;
                int start = LineStart(text, CaretLine);
                return CountOf(text, '\t', start, SelectionStart);
            }
        }

        internal static int LineStart(string text, int line)
        {
            int pos = 0;
            for (int i = 0; i < line; i++)
            {
                int next = text.IndexOf('\n', pos);
                if (next < 0) return text.Length;
                pos = next + 1;
            }
            return pos;
        }

        internal static int LineEnd(string text, int line)
        {
            int start = LineStart(text, line);
            int end = text.IndexOf('\n', start);
            return end < 0 ? text.Length : end;
        }

        internal static int CountOf(string text, char c, int from, int to)
        {
            int n = 0;
            for (int i = from; i < to && i < text.Length; i++) if (text[i] == c) n++;
            return n;
        }

        internal void SelectLines(int first, int last)
        {
            string text = Text;
            int start = LineStart(text, first);
            Select(start, LineEnd(text, last) - start);
        }
    }
}
