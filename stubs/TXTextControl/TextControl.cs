// Stand-in for the TX Text Control .NET library: TextControl, a rich-text editor built on the framework's RichTextBox.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TXTextControl
{
    public enum ViewMode { Normal }
    public enum StringStreamType { RichTextFormat }

    // Lengths in the TX API are twips; RichTextBox works in pixels (96 dpi assumed: 15 twips a pixel).
    // What RichTextBox cannot hold is kept beside it (see RtfDocument): one Paragraph a line of Text
    // and the pictures, one a ▣ in Text; both follow each change of Text.
    public partial class TextControl : RichTextBox
    {
        internal const int TwipsPerPixel = 15;
        internal const char ObjectChar = '\u25A3';
        private string loadedRtf, lastText = "";
        private bool quiet;
        private int version, loadedVersion = -1;
        private ButtonBar buttonBar;
        private RulerBar rulerBar;
        internal List<Paragraph> Paragraphs = new List<Paragraph> { new Paragraph() };
        internal List<string> Pictures = new List<string>();
        private readonly List<string> removedPictures = new List<string>();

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

        // Paragraph formatting of the selected lines (indents in pixels, as RichTextBox has them).
        public new int SelectionIndent { get => Paragraphs[CaretLine].Left / TwipsPerPixel; set => Format(p => p.Left = value * TwipsPerPixel); }
        public new int SelectionRightIndent { get => Paragraphs[CaretLine].Right / TwipsPerPixel; set => Format(p => p.Right = value * TwipsPerPixel); }
        public new int SelectionHangingIndent { get => Paragraphs[CaretLine].Hanging / TwipsPerPixel; set => Format(p => p.Hanging = value * TwipsPerPixel); }
        public new bool SelectionBullet { get => Paragraphs[CaretLine].Bullet; set => Format(p => p.Bullet = value); }

        internal List<Paragraph> SelectedParagraphs()
        {
            string text = Text;
            int last = CountOf(text, '\n', 0, Math.Max(SelectionStart, SelectionStart + SelectionLength - 1));
            return Paragraphs.GetRange(CaretLine, last - CaretLine + 1);
        }

        // RichTextBox draws indents only as it reads RTF: the text is saved and loaded again, the selection kept.
        internal void Format(Action<Paragraph> change)
        {
            SelectedParagraphs().ForEach(change);
            int start = SelectionStart, length = SelectionLength;
            version++;
            Save(out string rtf, StringStreamType.RichTextFormat);
            Quietly(() => Select(0, 0)); // as when a document is opened: RichTextBox keeps no selection through new RTF
            Load(rtf, StringStreamType.RichTextFormat);
            Select(start, length);
        }

        public void Load(string text, StringStreamType streamType)
        {
            bool isRtf = text.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
            var paragraphs = new List<Paragraph>();
            var pictures = new List<string>();
            string engineRtf = isRtf ? RtfDocument.ToEngine(text, paragraphs, pictures) : null;
            Quietly(() => { if (isRtf) Rtf = engineRtf; else Text = text; });
            // RichTextBox adds a line after the last paragraph's \par (see RtfDocument.ToEngine): a Ctrl+BackSpace at its
            // start joins it to the paragraph, which keeps its indent (after a deletion through SelectedText RichTextBox
            // would lay the last line out at no indent).
            if (paragraphs.Count > 0 && paragraphs[paragraphs.Count - 1].Row == null && CountOf(Text, '\n', 0, TextLength) == paragraphs.Count)
                Quietly(() => { Select(TextLength, 0); Message key = Message.Create(Handle, 0x0102, (IntPtr)0x7F, IntPtr.Zero); base.WndProc(ref key); });
            ClearUndo(); // RichTextBox keeps its undo actions through new text, where they would change other text
            lastText = Text;
            int lines = CountOf(lastText, '\n', 0, lastText.Length) + 1;
            while (paragraphs.Count < lines) paragraphs.Add(new Paragraph());
            Paragraphs = paragraphs.GetRange(0, lines);
            Pictures = pictures;
            loadedRtf = isRtf ? text : null;
            ContentChanged();
            loadedVersion = version;
        }

        // Unchanged content is handed back exactly as it was loaded, so a document is not rewritten
        // just by opening and saving it.
        public void Save(out string text, StringStreamType streamType)
        {
            if (loadedRtf != null && version == loadedVersion) { text = loadedRtf; return; }
            var alignments = new List<System.Windows.Forms.HorizontalAlignment>();
            int start = SelectionStart, length = SelectionLength;
            string now = Text;
            Quietly(() =>
            {
                for (int line = 0; line < Paragraphs.Count; line++)
                {
                    Select(LineStart(now, line), 0);
                    alignments.Add(SelectionAlignment);
                }
                Select(start, length);
            });
            text = RtfDocument.FromEngine(Rtf, Paragraphs, alignments, Pictures);
        }

        // Brings the paragraphs and pictures up to a change of Text: the change is taken to end at
        // the caret. A paragraph's format goes with the line break that ends it; a line break typed
        // into a paragraph starts a new one formatted alike.
        private void Track()
        {
            string was = lastText, now = Text;
            if (was == now) return;
            lastText = now;
            int caret = Math.Min(SelectionStart, now.Length), max = Math.Min(was.Length, now.Length), s = 0, p = 0;
            while (s < max && s < now.Length - caret && was[was.Length - 1 - s] == now[now.Length - 1 - s]) s++;
            while (p < max - s && was[p] == now[p]) p++;
            int line = CountOf(was, '\n', 0, p);
            Paragraphs.RemoveRange(line, CountOf(was, '\n', p, was.Length - s));
            int breaks = CountOf(now, '\n', p, now.Length - s);
            for (int i = breaks; i > 0; i--) Paragraphs.Insert(line, Paragraphs[line].Copy());
            int picture = CountOf(was, ObjectChar, 0, p), removed = CountOf(was, ObjectChar, p, was.Length - s);
            removedPictures.AddRange(Pictures.GetRange(picture, removed));
            Pictures.RemoveRange(picture, removed);
            for (int i = CountOf(now, ObjectChar, p, now.Length - s); i > 0; i--)
            {
                int last = removedPictures.Count - 1;
                Pictures.Insert(picture, last < 0 ? null : removedPictures[last]);
                if (last >= 0) removedPictures.RemoveAt(last);
            }
            // RichTextBox draws a new line without the indent it inherits, and the last line without its own once
            // text in it is deleted: both are drawn again as a format change draws them.
            if (!quiet && (Paragraphs[line].Left != 0 || Paragraphs[line].Bullet) && (breaks > 0 || p < was.Length - s && line == Paragraphs.Count - 1))
                Format(_ => { });
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Track();
            base.OnTextChanged(e);
            if (!quiet) ContentChanged();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            Track();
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

        // RichTextBox draws neither tables nor bullets: the cells of rows with borders get lines around
        // them, a bulleted paragraph a bullet in the space RtfDocument.BulletIndent gives it.
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != 0x000F || !Paragraphs.Exists(p => p.Bullet || p.Row != null && p.Row.HasBorders)) return;
            string text = Text;
            using (Graphics g = CreateGraphics())
                for (int line = 0, start = 0; line < Paragraphs.Count; line++, start = LineStart(text, line))
                {
                    Point at = GetPositionFromCharIndex(start);
                    if (Paragraphs[line].Bullet) TextRenderer.DrawText(g, "\u2022", Font, new Point(at.X - RtfDocument.BulletIndent / TwipsPerPixel, at.Y), ForeColor);
                    RtfRow row = Paragraphs[line].Row;
                    if (row == null || !row.HasBorders) continue;
                    int end = LineEnd(text, line);
                    Point top = GetPositionFromCharIndex(start);
                    int bottom = end < text.Length ? GetPositionFromCharIndex(end + 1).Y : top.Y + Font.Height + 2;
                    int right = Math.Max(top.X + row.Widths().Sum() / TwipsPerPixel, GetPositionFromCharIndex(end).X + 8);
                    g.DrawRectangle(SystemPens.ControlDark, top.X - 1, top.Y, right - top.X, bottom - top.Y);
                    for (int i = text.IndexOf('\t', start, end - start); i >= 0; i = text.IndexOf('\t', i + 1, end - i - 1))
                    {
                        int x = GetPositionFromCharIndex(i + 1).X - 2;
                        g.DrawLine(SystemPens.ControlDark, x, top.Y, x, bottom);
                    }
                }
        }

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

        // Mono's SelectionFont getter can throw while RichTextBox splits a line: no font then.
        internal Font CaretFont
        {
            get { try { return SelectionFont; } catch (NullReferenceException) { return null; } }
        }

        internal void ChangeFont(Func<Font, Font> change)
        {
            SelectionFont = change(CaretFont ?? Font);
            ContentChanged();
        }

        // Replaces text (table operations) without telling of each step; the caret goes to the start of 'caretLine'.
        internal void Edit(Action edit, int caretLine)
        {
            Quietly(edit);
            Select(LineStart(Text, caretLine), 0);
            Invalidate();
            ContentChanged();
            InputPositionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void Replace(int start, int length, string text)
        {
            Select(start, length);
            SelectedText = text;
        }

        // Puts lines above or below a line; each gets the paragraph format 'format' gives, left-aligned.
        internal void InsertLines(int line, bool below, string[] lines, Func<Paragraph> format)
        {
            string text = Text, insert = string.Join("\n", lines);
            int first = line + (below ? 1 : 0);
            Replace(below ? LineEnd(text, line) : LineStart(text, line), 0, below ? "\n" + insert : insert + "\n");
            for (int i = 0; i < lines.Length; i++) Paragraphs[first + i] = format();
            SelectLines(first, first + lines.Length - 1);
            SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        }

        // Removes whole lines; removing the last ones leaves an empty plain line.
        internal void DeleteLines(int first, int last)
        {
            string text = Text;
            int start = LineStart(text, first), end = LineStart(text, last + 1);
            Replace(start, end - start, "");
            if (end == text.Length) Paragraphs[first] = new Paragraph();
        }

        // Where the text of a cell of a table row starts and ends.
        internal void CellBounds(int line, int cell, out int start, out int end)
        {
            string text = Text;
            start = LineStart(text, line);
            int lineEnd = LineEnd(text, line);
            for (int c = 0; c < cell; c++)
            {
                int tab = text.IndexOf('\t', start, lineEnd - start);
                if (tab < 0) { start = lineEnd; break; }
                start = tab + 1;
            }
            int next = text.IndexOf('\t', start, lineEnd - start);
            end = next < 0 ? lineEnd : next;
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
