// Stand-in for the TX Text Control .NET library: the TextControl's built-in dialogs, as plain
// WinForms dialogs working on the selection.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TXTextControl
{
    public partial class TextControl
    {
        private static decimal Cm(int pixels) => Math.Round(pixels * TwipsPerPixel / 567m, 2);
        private static int Pixels(decimal cm) => (int)Math.Round(cm * 567 / TwipsPerPixel);

        public void FontDialog()
        {
            // The standard Windows Forms font dialog stands in for the library's own font dialog
            // and sets only the font and color.
            using (var dialog = new System.Windows.Forms.FontDialog { Font = SelectionFont ?? Font, ShowColor = true, Color = SelectionColor })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                SelectionFont = dialog.Font;
                SelectionColor = dialog.Color;
                ContentChanged();
            }
        }

        public void ParagraphFormatDialog()
        {
            // Only the alignment and the three indents are offered; the library's paragraph dialog
            // also sets line spacing and spacing above and below.
            using (var dialog = new FieldDialog("Paragraph"))
            {
                // Order of System.Windows.Forms.HorizontalAlignment: Left, Right, Center.
                ComboBox alignment = dialog.Choice("Alignment", new[] { "Left", "Right", "Center" }, (int)SelectionAlignment);
                NumericUpDown left = dialog.Number("Left indent (cm)", Cm(SelectionIndent), 0, 50, 2);
                NumericUpDown right = dialog.Number("Right indent (cm)", Cm(SelectionRightIndent), 0, 50, 2);
                NumericUpDown hanging = dialog.Number("Hanging indent (cm)", Cm(SelectionHangingIndent), -50, 50, 2);
                if (!dialog.Ask(this)) return;
                SelectionAlignment = (System.Windows.Forms.HorizontalAlignment)alignment.SelectedIndex;
                SelectionIndent = Pixels(left.Value);
                SelectionRightIndent = Pixels(right.Value);
                SelectionHangingIndent = Pixels(hanging.Value);
                ContentChanged();
            }
        }

        public void ListFormatDialog()
        {
            // Only bullets are offered; the library's dialog also makes numbered lists.
            using (var dialog = new FieldDialog("Bullets and Numbering"))
            {
                ComboBox kind = dialog.Choice("List", new[] { "None", "Bullets" }, SelectionBullet ? 1 : 0);
                NumericUpDown indent = dialog.Number("Bullet indent (cm)", Cm(SelectionHangingIndent), 0, 20, 2);
                if (!dialog.Ask(this)) return;
                SelectionBullet = kind.SelectedIndex == 1;
                SelectionHangingIndent = Pixels(indent.Value);
                ContentChanged();
            }
        }

        public void TableFormatDialog()
        {
            Table table = Tables.GetItem();
            if (table == null) return;
            RtfRow row = table.CaretRow;
            int column = Math.Min(CaretColumn, row.Defs.Count - 1);
            if (column < 0) return;
            using (var dialog = new FieldDialog("Table Properties"))
            {
                NumericUpDown width = dialog.Number("Column width (cm)", Math.Round(row.Widths()[column] / 567m, 2), 0.2m, 50, 2);
                CheckBox borders = dialog.Check("Cell borders", row.HasBorders);
                if (!dialog.Ask(this)) return;
                table.Format(column, (int)Math.Round(width.Value * 567), borders.Checked);
            }
        }

        private static readonly (string Name, float Size, FontStyle Style)[] Styles =
        {
            ("Normal", 0, FontStyle.Regular), ("Heading 1", 16, FontStyle.Bold),
            ("Heading 2", 14, FontStyle.Bold), ("Heading 3", 12, FontStyle.Bold | FontStyle.Italic),
        };

        // Applies a paragraph style (font size and style) to the paragraphs of the selection.
        public void FormattingStylesDialog()
        {
            // The four fixed entries of Styles are the only choices; the library's dialog works on
            // the document's own formatting styles.
            using (var dialog = new FieldDialog("Styles"))
            {
                ComboBox style = dialog.Choice("Style", Array.ConvertAll(Styles, s => s.Name), 0);
                if (!dialog.Ask(this)) return;
                var chosen = Styles[style.SelectedIndex];
                string text = Text;
                int start = SelectionStart > 0 ? text.LastIndexOf('\n', SelectionStart - 1) + 1 : 0;
                int end = text.IndexOf('\n', SelectionStart + SelectionLength);
                Select(start, (end < 0 ? text.Length : end) - start);
                FontFamily family = (SelectionFont ?? Font).FontFamily;
                SelectionFont = new Font(family, chosen.Size > 0 ? chosen.Size : Font.Size, chosen.Style);
                ContentChanged();
            }
        }

        // Scales the image at the input position.
        public void ImageAttributesDialog()
        {
            Image image = Images.GetItem();
            if (image == null) return;
            int index = CountOf(Text, ObjectChar, 0, image.Position);
            string rtf = Pictures[index] ?? "";
            Match scale = Regex.Match(rtf, @"\\picscalex(\d+)");
            // Only a scale percentage, applied to both axes, is offered; the library's dialog also
            // sets the image's size and placement.
            using (var dialog = new FieldDialog("Image"))
            {
                NumericUpDown percent = dialog.Number("Scale (%)", scale.Success ? int.Parse(scale.Groups[1].Value) : 100, 1, 1000, 0);
                if (!dialog.Ask(this)) return;
                string value = ((int)percent.Value).ToString();
                rtf = Regex.Replace(rtf, @"\\picscale[xy]\d+ ?", "");
                rtf = Regex.Replace(rtf, @"\\pict\b", @"\pict\picscalex" + value + @"\picscaley" + value);
                Pictures[index] = rtf;
                ContentChanged();
            }
        }
    }

    internal class FieldDialog : Form
    {
        private readonly TableLayoutPanel grid = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };

        public FieldDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(grid);
        }

        public NumericUpDown Number(string label, decimal value, decimal min, decimal max, int decimals)
        {
            var number = new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Increment = decimals > 0 ? 0.1m : 1 };
            number.Value = Math.Max(min, Math.Min(max, value));
            Add(label, number);
            return number;
        }

        public ComboBox Choice(string label, string[] items, int index)
        {
            var choice = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            choice.Items.AddRange(items);
            choice.SelectedIndex = Math.Max(0, Math.Min(items.Length - 1, index));
            Add(label, choice);
            return choice;
        }

        public CheckBox Check(string label, bool value)
        {
            var check = new CheckBox { Checked = value, AutoSize = true };
            Add(label, check);
            return check;
        }

        private void Add(string label, Control control)
        {
            grid.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            grid.Controls.Add(control);
        }

        public bool Ask(IWin32Window owner)
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            grid.Controls.Add(new Label { AutoSize = true });
            grid.Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            return ShowDialog(owner) == DialogResult.OK;
        }
    }
}
