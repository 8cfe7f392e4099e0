// Stand-in for Keyoti RapidSpell Desktop .NET: the adapter that connects the as-you-type checker
// to a TX TextControl. It passes on text changes, draws the underlines over the control after
// each paint, and lets the checker add its items to the default context menu.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TXTextControl;

namespace Keyoti.RapidSpell
{
    public class TXTextControlAdapter : Component
    {
        private TextControl textControl;
        private ContextMenuStrip menu;
        private Painter painter;
        private int rightClickIndex = -1;
        internal RapidSpellAsYouType Checker;

        public TXTextControlAdapter(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// ContextMenuDefault, HeaderFooter, IgnoreAllFields, IgnoreReadOnlyFields,
        /// IgnoreTextChanged, TextFrame and WorkWithCurrentlyActiveElementOnly are stored but never
        /// read in this stub. As a result, every Changed event reschedules a check and the whole of
        /// TextControl.Text is checked, unlike RapidSpell's adapter, where these settings take
        /// effect.
        /// </summary>
        public ContextMenu ContextMenuDefault { get; set; }
        public object HeaderFooter { get; set; }
        public bool IgnoreAllFields { get; set; }
        public bool IgnoreReadOnlyFields { get; set; }
        public bool IgnoreTextChanged { get; set; }
        public TextFrame TextFrame { get; set; }
        public int UnderlineYOffset { get; set; }
        public bool WorkWithCurrentlyActiveElementOnly { get; set; }

        public ContextMenuStrip ContextMenuStripDefault
        {
            get { return menu; }
            set
            {
                if (menu != null) menu.Opening -= MenuOpening;
                menu = value;
                if (menu != null) menu.Opening += MenuOpening;
                if (textControl != null && textControl.ContextMenuStrip == null) textControl.ContextMenuStrip = menu;
            }
        }

        public TextControl TextControl
        {
            get { return textControl; }
            set
            {
                if (textControl != null)
                {
                    textControl.Changed -= TextChanged;
                    textControl.MouseDown -= MouseDown;
                    textControl.HandleCreated -= HandleCreated;
                    textControl.HandleDestroyed -= HandleDestroyed;
                    painter?.ReleaseHandle();
                }
                textControl = value;
                if (textControl == null) return;
                textControl.Changed += TextChanged;
                textControl.MouseDown += MouseDown;
                textControl.HandleCreated += HandleCreated;
                textControl.HandleDestroyed += HandleDestroyed;
                if (textControl.IsHandleCreated) HandleCreated(textControl, EventArgs.Empty);
                if (textControl.ContextMenuStrip == null) textControl.ContextMenuStrip = menu;
            }
        }

        private void TextChanged(object sender, EventArgs e) => Checker?.Schedule();

        private void MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) rightClickIndex = textControl.GetCharIndexFromPosition(e.Location);
        }

        private void HandleCreated(object sender, EventArgs e)
        {
            painter?.ReleaseHandle();
            painter = new Painter(this);
            painter.AssignHandle(textControl.Handle);
            Checker?.Schedule();
        }

        private void HandleDestroyed(object sender, EventArgs e) => painter?.ReleaseHandle();

        // A right click offers the word under the mouse; the keyboard opens the menu at the caret.
        private void MenuOpening(object sender, CancelEventArgs e)
        {
            if (Checker == null || textControl == null || menu.SourceControl != textControl) return;
            int index = rightClickIndex >= 0 ? rightClickIndex : textControl.SelectionStart;
            rightClickIndex = -1;
            Checker.FillMenu(menu, index);
        }

        private void DrawUnderlines()
        {
            if (Checker == null || Checker.Errors.Count == 0) return;
            TextControl tc = textControl;
            int height = tc.ClientSize.Height, length = tc.TextLength;
            using (Graphics g = tc.CreateGraphics())
            using (var pen = new Pen(Checker.UnderlineColor) { DashStyle = DashStyle.DashDot }) // UnderlineStyle.DotDash, the only style
            {
                foreach (SpellError error in Checker.Errors)
                {
                    if (error.Start + error.Length > length) break;
                    Point start = tc.GetPositionFromCharIndex(error.Start);
                    if (start.Y > height) break;
                    int next = tc.GetFirstCharIndexFromLine(tc.GetLineFromCharIndex(error.Start) + 1);
                    int y = (next > 0 ? tc.GetPositionFromCharIndex(next).Y - 2 : start.Y + tc.Font.Height) + UnderlineYOffset;
                    if (y < 0) continue;
                    Point after = tc.GetPositionFromCharIndex(error.Start + error.Length);
                    int x = after.Y == start.Y && after.X > start.X
                        ? after.X
                        : start.X + TextRenderer.MeasureText(error.Word, tc.Font, Size.Empty, TextFormatFlags.NoPadding).Width;
                    g.DrawLine(pen, start.X, y, x, y);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) TextControl = null;
            base.Dispose(disposing);
        }

        private class Painter : NativeWindow
        {
            private const int WM_PAINT = 0x000F;
            private readonly TXTextControlAdapter adapter;

            public Painter(TXTextControlAdapter adapter)
            {
                this.adapter = adapter;
            }

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                if (m.Msg == WM_PAINT) adapter.DrawUnderlines();
            }
        }
    }
}
