// Stand-in for the TX Text Control .NET library: ButtonBar (font and paragraph buttons) and
// RulerBar (indent ruler), plain controls that work on the TextControl they are attached to.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TXTextControl
{
    public enum ButtonBarBorderStyle { FixedSingle }
    public enum ButtonStyle { FlatExtented }
    public enum RulerBarBorderStyle { OutlookStyle }

    public class ButtonBar : ToolStrip
    {
        private static readonly string[] Sizes = { "8", "9", "10", "11", "12", "14", "16", "18", "20", "24", "28", "36", "48", "72" };
        private readonly ToolStripComboBox fontName = new ToolStripComboBox { AutoSize = false, Width = 150 };
        private readonly ToolStripComboBox fontSize = new ToolStripComboBox { AutoSize = false, Width = 50 };
        private readonly ToolStripButton bold, italic, underline, left, center, right, bullets;
        private TextControl tc;
        private bool refreshing;
        private int[] buttonOffsets = new int[0];

        public ButtonBar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            fontName.Items.AddRange(FontFamily.Families.Select(f => (object)f.Name).ToArray());
            fontSize.Items.AddRange(Sizes);
            fontName.SelectedIndexChanged += (s, e) => Apply(f => new Font(fontName.Text, f.Size, f.Style));
            fontSize.SelectedIndexChanged += (s, e) => Apply(f => float.TryParse(fontSize.Text, out float size) && size > 0 ? new Font(f.FontFamily, size, f.Style) : f);
            fontSize.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Apply(f => float.TryParse(fontSize.Text, out float size) && size > 0 ? new Font(f.FontFamily, size, f.Style) : f); };
            bold = StyleButton("B", "Bold", FontStyle.Bold);
            italic = StyleButton("I", "Italic", FontStyle.Italic);
            underline = StyleButton("U", "Underline", FontStyle.Underline);
            left = AlignButton("Left", "Align left", System.Windows.Forms.HorizontalAlignment.Left);
            center = AlignButton("Center", "Center", System.Windows.Forms.HorizontalAlignment.Center);
            right = AlignButton("Right", "Align right", System.Windows.Forms.HorizontalAlignment.Right);
            bullets = new ToolStripButton("Bullets") { ToolTipText = "Bulleted list" };
            bullets.Click += (s, e) => { if (tc != null) { tc.SelectionBullet = !tc.SelectionBullet; tc.ContentChanged(); } };
            Items.AddRange(new ToolStripItem[] { fontName, fontSize, new ToolStripSeparator(), bold, italic, underline, new ToolStripSeparator(), left, center, right, new ToolStripSeparator(), bullets });
        }

        public ButtonBarBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// ButtonStyle is stored but never read here, so the buttons always look the same; in the
        /// library it sets how the buttons are drawn.
        /// </summary>
        public ButtonStyle ButtonStyle { get; set; }

        // Extra space in pixels before each item, in item order.
        public int[] ButtonOffsets
        {
            get { return buttonOffsets; }
            set
            {
                buttonOffsets = value ?? new int[0];
                for (int i = 0; i < Items.Count; i++)
                    Items[i].Margin = new Padding(i < buttonOffsets.Length ? buttonOffsets[i] : 0, 1, 0, 2);
            }
        }

        internal void Attach(TextControl control)
        {
            if (tc == control) return;
            tc = control;
            tc.InputPositionChanged += (s, e) => RefreshState();
            tc.Changed += (s, e) => RefreshState();
            RefreshState();
        }

        private ToolStripButton StyleButton(string text, string tip, FontStyle style)
        {
            var button = new ToolStripButton(text) { ToolTipText = tip, Font = new Font(Font, style) };
            button.Click += (s, e) => Apply(f => new Font(f, f.Style ^ style));
            return button;
        }

        private ToolStripButton AlignButton(string text, string tip, System.Windows.Forms.HorizontalAlignment alignment)
        {
            var button = new ToolStripButton(text) { ToolTipText = tip };
            button.Click += (s, e) => { if (tc != null) { tc.SelectionAlignment = alignment; tc.ContentChanged(); } };
            return button;
        }

        private void Apply(Func<Font, Font> change)
        {
            if (tc != null && !refreshing) tc.ChangeFont(change);
        }

        private void RefreshState()
        {
            refreshing = true;
            try { ShowState(); } finally { refreshing = false; }
        }

        private void ShowState()
        {
            Font font = tc.CaretFont;
            fontName.Text = font?.Name ?? "";
            fontSize.Text = font == null ? "" : font.SizeInPoints.ToString("0.#");
            bold.Checked = font != null && font.Bold;
            italic.Checked = font != null && font.Italic;
            underline.Checked = font != null && font.Underline;
            left.Checked = tc.SelectionAlignment == System.Windows.Forms.HorizontalAlignment.Left;
            center.Checked = tc.SelectionAlignment == System.Windows.Forms.HorizontalAlignment.Center;
            right.Checked = tc.SelectionAlignment == System.Windows.Forms.HorizontalAlignment.Right;
            bullets.Checked = tc.SelectionBullet;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle == ButtonBarBorderStyle.FixedSingle)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    // Shows inches (ticks every eighth), the left indent (a click moves it) and the right indent.
    public class RulerBar : Control
    {
        private TextControl tc;

        public RulerBar()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false); // a click leaves the focus in the text
        }

        public RulerBarBorderStyle BorderStyle { get; set; }

        internal void Attach(TextControl control)
        {
            if (tc == control) return;
            tc = control;
            tc.InputPositionChanged += (s, e) => Invalidate();
            Invalidate();
        }

        private int Origin => tc == null ? 0 : PointToClient(tc.PointToScreen(Point.Empty)).X + 1;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int origin = Origin, end = tc == null ? Width : origin + tc.ClientSize.Width - 2;
            int top = 4, bottom = Height - 5;
            g.FillRectangle(SystemBrushes.Window, origin, top, Math.Max(0, end - origin), bottom - top);
            for (int i = 1; origin + i * 12 < end; i++)
            {
                int x = origin + i * 12;
                if (i % 8 == 0) TextRenderer.DrawText(g, (i / 8).ToString(), Font, new Point(x - 4, top), SystemColors.ControlText);
                else g.DrawLine(SystemPens.ControlDark, x, bottom - (i % 4 == 0 ? 6 : 3), x, bottom);
            }
            if (BorderStyle == RulerBarBorderStyle.OutlookStyle) g.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
            if (tc == null) return;
            Marker(g, origin + tc.SelectionIndent, bottom, true);
            Marker(g, end - tc.SelectionRightIndent, bottom, false);
        }

        private static void Marker(Graphics g, int x, int bottom, bool up)
        {
            int tip = up ? bottom - 6 : bottom;
            int foot = up ? bottom : bottom - 6;
            g.FillPolygon(SystemBrushes.ControlDarkDark, new[] { new Point(x - 4, foot), new Point(x + 4, foot), new Point(x, tip) });
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A left click only moves the left indent; the library's ruler also lets the indent
            // markers be dragged and tab stops be set, which this stub does not.
            if (tc == null || e.Button != MouseButtons.Left) return;
            tc.SelectionIndent = Math.Max(0, e.X - Origin);
            tc.ContentChanged();
            Invalidate();
        }
    }
}
