// Stand-in for the TX Text Control .NET library: Selection and ParagraphFormat of a TextControl.
using System;
using System.Linq;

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
            return tc.SelectedParagraphs().Select(p => p.Left).Distinct().Count() == 1;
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
            get { return tc.Paragraphs[tc.CaretLine].Left; }
            set
            {
                tc.Format(p => p.Left = Math.Max(0, value));
                tc.ContentChanged();
            }
        }
    }
}
