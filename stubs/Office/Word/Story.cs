// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): the text store behind
// documents, headers and footers. A story is Word-like text where '\r' ends a paragraph and the last
// character is always a paragraph mark; each character carries a mark holding the paragraph style
// (on '\r') or an inline item (a Hyperlink over text, an InlineShape on '\x01'), and the direct
// formatting read from RTF. Ranges on a story follow its edits the way Word's ranges do.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    internal struct Mark
    {
        public string Style;
        public object Item;
        public Format Format;
        public Mark(string style, object item, Format format = null) { Style = style; Item = item; Format = format; }
    }

    // Direct formatting: of a character (bold, italic, underline, size in half-points) or of a
    // paragraph mark (alignment, indents in twips, table cell). A paragraph that ends a table cell
    // has CellEnd; the last cell of a row holds the row's cell right edges (twips) and borders.
    internal class Format
    {
        public bool Bold, Italic, Underline, InTable, CellEnd, Borders;
        public int Size, Left, Right, FirstLine;
        public string Align;
        public int[] RowCells;
        public Format Clone() => (Format)MemberwiseClone();
    }

    internal class Fragment
    {
        public readonly string Text;
        public readonly Mark[] Marks;
        public Fragment(string text, Mark[] marks = null) { Text = text; Marks = marks ?? new Mark[text.Length]; }
    }

    internal class Story
    {
        internal const string Normal = "Normal";
        // The "clipboard" of Range.Copy/Paste; it stays inside the stand-in.
        internal static Fragment Clipboard;

        internal readonly Document Document;
        internal readonly StringBuilder Text = new StringBuilder();
        internal readonly List<Mark> Marks = new List<Mark>();
        private readonly List<WeakReference<Range>> ranges = new List<WeakReference<Range>>();

        internal Story(Document document, Fragment content)
        {
            Document = document;
            Text.Append(content.Text);
            Marks.AddRange(content.Marks);
            if (Text.Length == 0 || Text[Text.Length - 1] != '\r')
            {
                Text.Append('\r');
                Marks.Add(new Mark(Normal, null));
            }
        }

        internal int Length => Text.Length;

        internal void Track(Range r) => ranges.Add(new WeakReference<Range>(r));

        internal Fragment Copy(int start, int end) =>
            new Fragment(Text.ToString(start, end - start), Marks.GetRange(start, end - start).ToArray());

        internal Fragment All() => Copy(0, Length);

        // Replaces [start, end) by the fragment and returns where it went. The last paragraph mark
        // stays. Other ranges keep positions up to start, move positions from end on, and positions
        // inside the replaced text go to its start (range starts) or its end (range ends).
        internal int Replace(int start, int end, Fragment f)
        {
            end = Math.Max(0, Math.Min(end, Length - 1));
            start = Math.Max(0, Math.Min(start, end));
            Fragment old = Copy(start, end);
            string style = ParagraphStyle(end);
            Mark[] marks = (Mark[])f.Marks.Clone();
            for (int i = 0; i < marks.Length; i++)
                if (f.Text[i] == '\r' && marks[i].Style == null)
                    marks[i].Style = style;
            Text.Remove(start, end - start).Insert(start, f.Text);
            Marks.RemoveRange(start, end - start);
            Marks.InsertRange(start, marks);
            int n = f.Text.Length;
            ranges.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in ranges)
                if (w.TryGetTarget(out Range r))
                {
                    r.start = Shift(r.start, start, end, n, start);
                    r.end = Shift(r.end, start, end, n, start + n);
                }
            Document.RecordUndo(() => Replace(start, start + n, old));
            return start;
        }

        private static int Shift(int x, int start, int end, int n, int inside)
        {
            if (x <= start) return x;
            if (x >= end) return x + n - (end - start);
            return inside;
        }

        internal void SetMark(int index, Mark mark)
        {
            Mark old = Marks[index];
            Marks[index] = mark;
            Document.RecordUndo(() => Marks[index] = old);
        }

        internal int ParagraphStart(int pos)
        {
            pos = Math.Min(pos, Length - 1);
            for (int i = pos - 1; i >= 0; i--)
                if (Text[i] == '\r') return i + 1;
            return 0;
        }

        // Index just past the paragraph mark of the paragraph holding pos.
        internal int ParagraphEnd(int pos)
        {
            for (int i = Math.Min(pos, Length - 1); i < Length; i++)
                if (Text[i] == '\r') return i + 1;
            return Length;
        }

        internal string ParagraphStyle(int pos) => Marks[ParagraphEnd(pos) - 1].Style ?? Normal;

        // (start, end) of each paragraph touching [start, end]; a collapsed range touches one.
        internal List<KeyValuePair<int, int>> ParagraphsIn(int start, int end)
        {
            var list = new List<KeyValuePair<int, int>>();
            int p = ParagraphStart(start);
            do
            {
                int e = ParagraphEnd(p);
                list.Add(new KeyValuePair<int, int>(p, e));
                p = e;
            } while (p < end && p < Length);
            return list;
        }
    }

    // Builds story text paragraph by paragraph for the file readers.
    internal class StoryBuilder
    {
        private readonly StringBuilder text = new StringBuilder();
        private readonly List<Mark> marks = new List<Mark>();
        private bool open;

        internal void Add(char c, object item = null, Format format = null)
        {
            text.Append(c);
            marks.Add(new Mark(null, item, format));
            open = true;
        }

        internal void Add(string s, object item = null)
        {
            foreach (char c in s) Add(c, item);
        }

        internal void EndParagraph(string style, Format format = null)
        {
            text.Append('\r');
            marks.Add(new Mark(style ?? Story.Normal, null, format));
            open = false;
        }

        internal Fragment ToFragment(string lastStyle, Format lastFormat = null)
        {
            // A story does not end in a table: a paragraph follows it. An open last paragraph keeps its format.
            if (open || text.Length == 0 || marks[marks.Count - 1].Format?.InTable == true) EndParagraph(lastStyle, open ? lastFormat : null);
            return new Fragment(text.ToString(), marks.ToArray());
        }
    }

    // COM-style optional arguments: Missing (or null) means "use the default".
    internal static class Arg
    {
        internal static bool IsMissing(object o) => o == null || o is Missing || o is DBNull;

        internal static T Get<T>(object o, T def)
        {
            if (IsMissing(o)) return def;
            if (o is T t) return t;
            if (typeof(T).IsEnum) return (T)Enum.ToObject(typeof(T), Convert.ToInt32(o));
            return (T)Convert.ChangeType(o, typeof(T));
        }
    }
}
