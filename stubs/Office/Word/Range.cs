// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): Range and the pieces
// reached from it (characters, paragraphs, styles, outline levels), over a Story.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        internal readonly Story story;
        internal int start, end;
        private Find find;

        internal Range(Story story, int start, int end)
        {
            this.story = story;
            this.start = Clamp(start);
            this.end = Math.Max(this.start, Clamp(end));
            story.Track(this);
        }

        private int Clamp(int x) => Math.Max(0, Math.Min(x, story.Length));

        private void Set(int s, int length)
        {
            start = s;
            end = s + length;
        }

        public int Start
        {
            get { return start; }
            set { start = Clamp(value); if (end < start) end = start; }
        }

        public int End
        {
            get { return end; }
            set { end = Clamp(value); if (start > end) start = end; }
        }

        public string Text
        {
            get { return story.Text.ToString(start, end - start); }
            set { value = value ?? ""; Set(story.Replace(start, end, new Fragment(value)), value.Length); }
        }

        public Range Duplicate => new Range(story, start, end);
        public Document Document => story.Document;
        public Application Application => story.Document.Application;
        public Characters Characters => new Characters(this);
        public Paragraphs Paragraphs => new Paragraphs(story, start, end);
        public ParagraphFormat ParagraphFormat => new ParagraphFormat(story.ParagraphStyle(start));
        public ListFormat ListFormat => new ListFormat();
        public Find Find => find ?? (find = new Find(this));
        public InlineShapes InlineShapes => new InlineShapes(this);
        public Hyperlinks Hyperlinks => new Hyperlinks(this);

        // The style of the first paragraph; setting it restyles every paragraph the range touches.
        public object Style
        {
            get { return new Style(story.ParagraphStyle(start)); }
            // A character style such as Footnote Reference is applied here to whole paragraphs,
            // unlike Word, which applies a character style to the text of the range.
            set
            {
                string name = Word.Style.NameOf(value);
                foreach (var p in story.ParagraphsIn(start, end))
                    story.SetMark(p.Value - 1, new Mark(name, null, story.Marks[p.Value - 1].Format));
            }
        }

        public void Collapse(ref object Direction)
        {
            if (Arg.Get(Direction, WdCollapseDirection.wdCollapseStart) == WdCollapseDirection.wdCollapseEnd)
                start = end;
            else
                end = start;
        }

        /// <summary>
        /// Any unit other than a paragraph moves by characters here, unlike Word, which moves by
        /// words, sentences and other units.
        /// </summary>
        public int MoveEnd(ref object Unit, ref object Count)
        {
            int count = Arg.Get(Count, 1), old = end;
            if (Arg.Get(Unit, WdUnits.wdCharacter) == WdUnits.wdParagraph)
            {
                for (int i = 0; i < count && end < story.Length; i++)
                    end = story.ParagraphEnd(end);
                for (int i = 0; i > count && end > 0; i--)
                    end = story.ParagraphStart(end - 1);
            }
            else
                End = end + count;
            if (start > end) start = end;
            return end - old;
        }

        // Deletes the range, or Count characters after a collapsed range; returns how many went.
        public int Delete(ref object Unit, ref object Count)
        {
            // Unit is ignored, so a collapsed range loses Count characters even where Word would
            // count words or other units.
            if (start == end) end = Clamp(start + Arg.Get(Count, 1));
            int before = story.Length;
            Set(story.Replace(start, end, new Fragment("")), 0);
            return before - story.Length;
        }

        public void Copy()
        {
            Story.Clipboard = story.Copy(start, end);
        }

        public void Paste()
        {
            Fragment f = Story.Clipboard;
            if (f != null) Set(story.Replace(start, end, f), f.Text.Length);
        }

        /// <summary>
        /// Type is ignored and a plain Paste is done, unlike Word, which applies the chosen
        /// recovery type.
        /// </summary>
        public void PasteAndFormat(WdRecoveryType Type) => Paste();

        // Inserts the whole text of a Word, RTF or text file (with its last paragraph mark) in
        // place of the range, which is left collapsed before the inserted text.
        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            // The Range argument is ignored, so the whole file comes in, where Word inserts only
            // the part under the bookmark it names.
            Fragment f = Word.Document.Load(FileName).Body.All();
            int s = story.Replace(start, end, f);
            start = end = s;
        }

        public void InsertBreak(ref object Type)
        {
            WdBreakType type = Arg.Get(Type, WdBreakType.wdPageBreak);
            // A continuous section break comes in as a plain paragraph mark, not as the section
            // break Word inserts.
            string mark = type == WdBreakType.wdPageBreak ? "\f" : type == WdBreakType.wdLineBreak ? "\v" : "\r";
            int s = story.Replace(start, end, new Fragment(mark));
            start = end = s + 1;
        }

        public void InsertAfter(string Text)
        {
            int s = story.Replace(end, end, new Fragment(Text));
            end = Math.Max(end, s + Text.Length);
        }

        public void InsertParagraphAfter() => InsertAfter("\r");

        // Only headings are looked for: the start of the next heading paragraph, wrapping around
        // to the first one of the story; with no heading at all the range stays where it is.
        public Range GoToNext(WdGoToItem What)
        {
            var paragraphs = story.ParagraphsIn(0, story.Length);
            int current = story.ParagraphStart(start), first = -1;
            foreach (var p in paragraphs)
            {
                if (Word.Style.OutlineLevelOf(story.ParagraphStyle(p.Key)) == WdOutlineLevel.wdOutlineLevelBodyText)
                    continue;
                if (p.Key > current) return new Range(story, p.Key, p.Key);
                if (first < 0) first = p.Key;
            }
            return first < 0 ? new Range(story, start, start) : new Range(story, first, first);
        }
    }

    public class Characters
    {
        private readonly Range range;
        internal Characters(Range range) { this.range = range; }
        public int Count => range.end - range.start;
        public Range Last => new Range(range.story, Math.Max(range.start, range.end - 1), range.end);
    }

    public class Paragraphs : IEnumerable
    {
        private readonly List<Paragraph> items = new List<Paragraph>();

        internal Paragraphs(Story story, int start, int end)
        {
            foreach (var p in story.ParagraphsIn(start, end))
                items.Add(new Paragraph(new Range(story, p.Key, p.Value)));
        }

        public int Count => items.Count;
        public Paragraph this[int Index] => items[Index - 1];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Paragraph
    {
        internal Paragraph(Range range) { Range = range; }
        public Range Range { get; }
        public object Style
        {
            get { return Range.Style; }
            set { Range.Style = value; }
        }
    }

    public class ParagraphFormat
    {
        private readonly string style;
        internal ParagraphFormat(string style) { this.style = style; }
        /// <summary>
        /// The level comes only from the style name here; Word also keeps an outline level set on a
        /// paragraph or on a style itself.
        /// </summary>
        public WdOutlineLevel OutlineLevel => Word.Style.OutlineLevelOf(style);
    }

    public class Style
    {
        internal Style(string name) { NameLocal = name; }
        public string NameLocal { get; }

        // A style given as a name, a built-in style or a Style.
        internal static string NameOf(object style)
        {
            if (style is Style s) return s.NameLocal;
            if (style is string name) return name;
            var builtin = (WdBuiltinStyle)Convert.ToInt32(style);
            if (builtin <= WdBuiltinStyle.wdStyleHeading1 && builtin >= WdBuiltinStyle.wdStyleHeading9)
                return "Heading " + (WdBuiltinStyle.wdStyleHeading1 - builtin + 1);
            return builtin == WdBuiltinStyle.wdStyleFootnoteReference ? "Footnote Reference" : Story.Normal;
        }

        // "Heading 1".."Heading 9" are the outline levels 1..9; everything else is body text.
        internal static WdOutlineLevel OutlineLevelOf(string name)
        {
            if (name != null && name.StartsWith("Heading ", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(name.Substring(8), out int level) && level >= 1 && level <= 9)
                return (WdOutlineLevel)level;
            return WdOutlineLevel.wdOutlineLevelBodyText;
        }
    }

    // Declared by the plug-in's list bookkeeping only.
    /// <summary>List numbering is not modelled: no paragraph has a list template.</summary>
    public class ListFormat
    {
        public ListTemplate ListTemplate => null;
        public int ListLevelNumber { get; set; }
        public void ApplyListTemplate(ListTemplate ListTemplate, ref object ContinuePreviousList, ref object ApplyTo, ref object DefaultListBehavior) { }
    }

    public class ListTemplate
    {
    }
}
