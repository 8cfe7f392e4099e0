// Stand-in for the TX Text Control .NET library: Selection and ParagraphFormat of a TextControl.
using System;
using System.Collections.Generic;

namespace TXTextControl
{
    public class Selection
    {
        private readonly TextControl tc;

        internal Selection(TextControl tc)
        {
            this.tc = tc;
            ParagraphFormat = new ParagraphFormat(tc);
        }

        public string Text
        {
            get { return tc.SelectedText; }
            set { tc.SelectedText = value; }
        }

        public ParagraphFormat ParagraphFormat { get; }

        // LeftIndent is the only attribute: true when every paragraph in the selection has the same indent.
        public bool IsCommonValueSelected(ParagraphFormat.Attribute attribute)
        {
            int start = tc.SelectionStart, length = tc.SelectionLength;
            int first = tc.GetLineFromCharIndex(start), last = tc.GetLineFromCharIndex(start + Math.Max(0, length - 1));
            if (first == last) return true;
            var indents = new HashSet<int>();
            tc.Quietly(() =>
            {
                for (int line = first; line <= last; line++)
                {
                    tc.Select(tc.GetFirstCharIndexFromLine(line), 0);
                    indents.Add(tc.SelectionIndent);
                }
                tc.Select(start, length);
            });
            return indents.Count == 1;
        }
    }

    public class ParagraphFormat
    {
        public enum Attribute { LeftIndent }

        private readonly TextControl tc;

        internal ParagraphFormat(TextControl tc)
        {
            this.tc = tc;
        }

        public int LeftIndent
        {
            get { return tc.SelectionIndent * TextControl.TwipsPerPixel; }
            set
            {
                tc.SelectionIndent = Math.Max(0, (int)Math.Round(value / (double)TextControl.TwipsPerPixel));
                tc.ContentChanged();
            }
        }
    }
}
