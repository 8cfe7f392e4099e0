// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): Find and Replacement of a
// Range. The first Execute searches the range itself; a hit moves the range onto the found (or
// replaced) text, and later Executes go on from there to the end of the first search area.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Find
    {
        private readonly Range owner;
        private Range scope;

        internal Find(Range owner) { this.owner = owner; }

        public object Style { get; set; }
        public Replacement Replacement { get; } = new Replacement();

        public void ClearFormatting() => Style = null;

        /// <summary>
        /// Only FindText, MatchCase, ReplaceWith and Replace are read; whole-word, wildcard,
        /// direction and wrap arguments are ignored here, unlike Word, which honours them.
        /// </summary>
        public bool Execute([Optional] ref object FindText, [Optional] ref object MatchCase, [Optional] ref object MatchWholeWord,
            [Optional] ref object MatchWildcards, [Optional] ref object MatchSoundsLike, [Optional] ref object MatchAllWordForms,
            [Optional] ref object Forward, [Optional] ref object Wrap, [Optional] ref object Format, [Optional] ref object ReplaceWith,
            [Optional] ref object Replace, [Optional] ref object MatchKashida, [Optional] ref object MatchDiacritics,
            [Optional] ref object MatchAlefHamza, [Optional] ref object MatchControl)
        {
            string text = Arg.Get(FindText, (string)null);
            string with = Arg.Get(ReplaceWith, (string)null) ?? "";
            WdReplace mode = Arg.Get(Replace, WdReplace.wdReplaceNone);
            StringComparison comparison = Arg.Get(MatchCase, false) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // An empty FindText fails here, while Word, given an empty text, can still search for
            // the Style that is set.
            if (string.IsNullOrEmpty(text)) return false;

            int from = owner.start;
            if (scope == null)
                scope = owner.start == owner.end ? new Range(owner.story, owner.start, owner.story.Length) : owner.Duplicate;
            else
                from = owner.end;
            bool found = false;
            while (true)
            {
                int at = Search(text, from, comparison);
                if (at < 0) return found;
                found = true;
                owner.start = at;
                owner.end = at + text.Length;
                if (mode == WdReplace.wdReplaceNone) return true;
                owner.Text = with;
                if (mode == WdReplace.wdReplaceOne) return true;
                from = owner.end;
            }
        }

        private int Search(string text, int from, StringComparison comparison)
        {
            Story story = owner.story;
            string styleName = Style == null ? null : Word.Style.NameOf(Style);
            string all = story.Text.ToString();
            for (int at = from; at <= scope.end - text.Length; at++)
            {
                at = all.IndexOf(text, at, scope.end - at, comparison);
                if (at < 0) return -1;
                if (styleName == null || story.ParagraphStyle(at) == styleName) return at;
            }
            return -1;
        }
    }

    public class Replacement
    {
        /// <summary>
        /// Execute never applies this style, unlike Word, which can give the replaced text this
        /// style.
        /// </summary>
        public object Style { get; set; }
        public void ClearFormatting() => Style = null;
    }
}
