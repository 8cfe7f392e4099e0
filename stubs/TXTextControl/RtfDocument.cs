// Stand-in for the TX Text Control .NET library: the RTF in and out of a TextControl. Mono's
// RichTextBox keeps the text and character formatting but neither holds nor writes tables, pictures,
// indents and bullets, nor writes alignment. So RTF being loaded is split into paragraphs and table
// rows; the control gets the text (a row as one line, its cells separated by tabs, a picture as the
// character ▣, which RichTextBox shows, unlike U+FFFC) and the paragraphs, row definitions and
// pictures go into a side model; RTF being saved is the RichTextBox's RTF with the side model
// written back into it.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Alignment = System.Windows.Forms.HorizontalAlignment;

namespace TXTextControl
{
    // The paragraph formatting of one line of the control's Text; Row is set on a table row.
    internal class Paragraph
    {
        public int Left, Right, Hanging;
        public bool Bullet;
        public RtfRow Row;

        public Paragraph Copy() => new Paragraph { Left = Left, Right = Right, Hanging = Hanging, Bullet = Bullet, Row = Row?.Copy() };
    }

    internal static class RtfDocument
    {
        private const string Picture = @"\u9635?";
        public const int BulletIndent = 360;
        private static readonly Regex Pard = new Regex(@"^\s*\\pard\b ?");

        // Reads one control word or symbol at s[i] == '\\' and moves i past it (and its space delimiter).
        public static string ReadControl(string s, ref int i, out int? param)
        {
            param = null;
            i++;
            if (i >= s.Length) return "";
            if (!char.IsLetter(s[i]))
            {
                char symbol = s[i];
                i += symbol == '\'' ? 3 : 1;
                return symbol.ToString();
            }
            int start = i;
            while (i < s.Length && char.IsLetter(s[i])) i++;
            string name = s.Substring(start, i - start);
            int digits = i;
            if (i < s.Length && s[i] == '-') i++;
            while (i < s.Length && char.IsDigit(s[i])) i++;
            if (i > digits && int.TryParse(s.Substring(digits, i - digits), out int value)) param = value;
            if (i < s.Length && s[i] == ' ') i++;
            return name;
        }

        // Splits the document body into paragraphs and table rows (each one line of the control's Text).
        private static List<string> Blocks(string rtf, out string head, out string tail)
        {
            var blocks = new List<string>();
            int end = rtf.LastIndexOf('}');
            head = rtf; tail = "";
            if (end < 0) return blocks;
            int depth = 0, blockStart = -1, first = -1, i = 0;
            bool inRow = false, rowEndPending = false;
            void Close(int at)
            {
                blocks.Add(rtf.Substring(blockStart, at - blockStart));
                blockStart = at;
                inRow = rowEndPending = false;
            }
            while (i < end)
            {
                char c = rtf[i];
                if (c == '{') { depth++; i++; continue; }
                if (c == '}') { depth--; i++; if (depth == 1 && rowEndPending) Close(i); continue; }
                if (c != '\\')
                {
                    if (depth == 1 && blockStart < 0 && !char.IsWhiteSpace(c)) first = blockStart = i;
                    i++;
                    continue;
                }
                int at = i;
                string word = ReadControl(rtf, ref i, out _);
                if (depth != 1) { if (word == "row" && blockStart >= 0) rowEndPending = true; continue; }
                if (blockStart < 0)
                {
                    if (word != "pard" && word != "trowd") continue;
                    first = blockStart = at;
                }
                if (word == "trowd" || word == "intbl") inRow = true;
                else if (word == "row") Close(i);
                else if ((word == "par" || word == "line" || word == "page" || word == "sect") && !inRow) Close(i);
            }
            if (first < 0) { head = rtf.Substring(0, end); tail = rtf.Substring(end); return blocks; }
            if (blockStart < end) blocks.Add(rtf.Substring(blockStart, end - blockStart));
            head = rtf.Substring(0, first);
            tail = rtf.Substring(end);
            return blocks;
        }

        // The RTF for the RichTextBox; fills the paragraphs (one a line) and the pictures (in text order).
        public static string ToEngine(string rtf, List<Paragraph> paragraphs, List<string> pictures)
        {
            rtf = rtf.Replace(@"{\*\shppict", "{");
            for (int n; (n = rtf.IndexOf(@"{\nonshppict", System.StringComparison.Ordinal)) >= 0;) rtf = rtf.Remove(n, GroupEnd(rtf, n) - n);
            var sb = new StringBuilder();
            int i = 0, at;
            while ((at = rtf.IndexOf(@"{\pict", i, System.StringComparison.Ordinal)) >= 0)
            {
                int end = GroupEnd(rtf, at);
                sb.Append(rtf, i, at - i).Append(Picture);
                pictures.Add(rtf.Substring(at, end - at));
                i = end;
            }
            rtf = sb.Append(rtf, i, rtf.Length - i).ToString();
            sb.Clear();
            var paragraph = new Paragraph();
            List<string> blocks = Blocks(rtf, out string head, out string tail);
            foreach (string block in blocks)
            {
                paragraph = paragraph.Row == null ? paragraph.Copy() : new Paragraph();
                int depth = 0;
                for (int k = 0; k < block.Length;)
                {
                    if (block[k] != '\\') { depth += block[k] == '{' ? 1 : block[k] == '}' ? -1 : 0; k++; continue; }
                    string word = ReadControl(block, ref k, out int? value);
                    if (word == "pnlvlblt" || word == "ls") paragraph.Bullet = true;
                    else if (depth > 0) continue;
                    else if (word == "pard") paragraph = new Paragraph();
                    else if (word == "li") paragraph.Left = value ?? 0;
                    else if (word == "ri") paragraph.Right = value ?? 0;
                    else if (word == "fi") paragraph.Hanging = -(value ?? 0);
                    else if (word == "trowd") break;
                }
                // A bulleted paragraph's text goes right by BulletIndent, where the control draws the bullet.
                string text = paragraph.Bullet ? Regex.Replace(block, @"(\\par\b\s*)?$", @"\li" + (paragraph.Left + BulletIndent) + " $1") : block;
                if (block.Contains(@"\intbl") || block.Contains(@"\trowd"))
                {
                    var cells = new List<string>();
                    paragraph = new Paragraph { Row = RtfRow.Parse(block, cells) };
                    text = string.Join(@"\tab ", cells) + "\\par\r\n";
                }
                paragraphs.Add(paragraph);
                sb.Append(text);
            }
            // RichTextBox keeps no format for a last paragraph that no \par ends: it gets one, and TextControl.Load
            // takes away the line RichTextBox then adds. After a last paragraph ended already that line stays, plain.
            if (paragraph.Row == null && blocks.Count > 0)
            {
                if (Regex.IsMatch(blocks[blocks.Count - 1], @"\\(par|line|page|sect)\b\s*$")) paragraphs.Add(new Paragraph());
                else sb.Append(@"\par ");
            }
            return head + sb + tail;
        }

        // The RichTextBox's RTF with the paragraphs (their alignment taken from the RichTextBox),
        // table rows and pictures written into it.
        public static string FromEngine(string rtf, List<Paragraph> paragraphs, List<Alignment> alignments, List<string> pictures)
        {
            List<string> blocks = Blocks(rtf, out string head, out string tail);
            var sb = new StringBuilder(head);
            for (int i = 0; i < blocks.Count; i++)
            {
                if (i >= paragraphs.Count) { sb.Append(blocks[i]); continue; }
                Paragraph p = paragraphs[i];
                string body = Pard.Replace(blocks[i], "");
                if (p.Row != null)
                {
                    int par = body.LastIndexOf(@"\par");
                    body = (par < 0 ? body + @"\cell\row " : body.Substring(0, par) + @"\cell\row" + body.Substring(par + 4)).Replace("\t", @"\cell ");
                    sb.Append(p.Row).Append(@"\pard\intbl ").Append(body);
                    continue;
                }
                // RichTextBox ends the last line with \par too, which would add a line on each reload.
                int end = body.LastIndexOf(@"\par");
                if (i == paragraphs.Count - 1 && end >= 0) body = body.Remove(end, 4);
                sb.Append(@"\pard");
                if (p.Bullet) sb.Append(@"{\*\pn\pnlvlblt\pnindent0{\pntxtb\'B7}}{\pntext\'B7\tab}");
                sb.Append(alignments[i] == Alignment.Center ? @"\qc" : alignments[i] == Alignment.Right ? @"\qr" : @"\ql");
                if (p.Left != 0) sb.Append(@"\li").Append(p.Left);
                if (p.Right != 0) sb.Append(@"\ri").Append(p.Right);
                if (p.Hanging != 0) sb.Append(@"\fi").Append(-p.Hanging);
                sb.Append(' ').Append(body);
            }
            int next = 0;
            return Regex.Replace(sb.Append(tail).ToString(), @"\\'25a3", m => next < pictures.Count ? pictures[next++] ?? "" : m.Value, RegexOptions.IgnoreCase);
        }

        private static int GroupEnd(string rtf, int start)
        {
            int depth = 0;
            for (int i = start; i < rtf.Length; i++)
            {
                if (rtf[i] == '\\') i++;
                else if (rtf[i] == '{') depth++;
                else if (rtf[i] == '}' && --depth == 0) return i + 1;
            }
            return rtf.Length;
        }
    }

    // A table row's definition: the row properties and one cell definition (borders, \cellx) per cell.
    internal class RtfRow
    {
        public const string Borders = @"\clbrdrt\brdrs\brdrw10 \clbrdrl\brdrs\brdrw10 \clbrdrb\brdrs\brdrw10 \clbrdrr\brdrs\brdrw10 ";
        private static readonly Regex CellX = new Regex(@"\\cellx-?\d+ ?$");
        private static readonly Regex CellBorder = new Regex(@"\\clbrdr[tlbr] ?(\\br(dr[a-z]*|sp)-?\d* ?)*");

        public string Prefix = @"\trowd\trgaph108 ";
        public int Left;
        public List<string> Defs = new List<string>();

        public static RtfRow New(int columns, int width, bool borders)
        {
            var row = new RtfRow();
            for (int c = 1; c <= columns; c++) row.Defs.Add((borders ? Borders : "") + @"\cellx" + c * width + " ");
            return row;
        }

        // Reads a row's definition from its RTF, and the RTF of its cells' contents into 'cells'.
        public static RtfRow Parse(string rtf, List<string> cells)
        {
            var row = new RtfRow();
            int depth = 0, i = 0, defStart = -1, contentStart = -1;
            while (i < rtf.Length)
            {
                char c = rtf[i];
                if (c == '{' || c == '}') { depth += c == '{' ? 1 : -1; i++; continue; }
                if (c != '\\' || depth != 0) { if (c != '\\') i++; else RtfDocument.ReadControl(rtf, ref i, out _); continue; }
                int at = i;
                string word = RtfDocument.ReadControl(rtf, ref i, out int? param);
                if (word == "trleft" && contentStart < 0) row.Left = param ?? 0;
                if (contentStart < 0 && (word.StartsWith("cl") || word.StartsWith("br") || word == "cellx"))
                {
                    if (defStart < 0) { row.Prefix = rtf.Substring(0, at); defStart = at; }
                    if (word == "cellx") { row.Defs.Add(rtf.Substring(defStart, i - defStart)); defStart = i; }
                }
                else if (contentStart < 0 && row.Defs.Count > 0 && (word == "pard" || word == "intbl" || word == "plain"))
                {
                    contentStart = defStart;
                }
                else if (word == "cell")
                {
                    if (contentStart < 0) contentStart = defStart < 0 ? 0 : defStart;
                    cells.Add(rtf.Substring(contentStart, at - contentStart));
                    contentStart = i;
                }
            }
            return row;
        }

        public RtfRow Copy() => new RtfRow { Prefix = Prefix, Left = Left, Defs = new List<string>(Defs) };

        public List<int> Widths()
        {
            var widths = new List<int>();
            int previous = Left;
            foreach (string def in Defs)
            {
                int right = int.Parse(Regex.Match(def, @"\\cellx(-?\d+)").Groups[1].Value);
                widths.Add(right - previous);
                previous = right;
            }
            return widths;
        }

        public void SetWidths(List<int> widths)
        {
            int x = Left;
            for (int i = 0; i < Defs.Count; i++)
            {
                x += widths[i];
                Defs[i] = CellX.Replace(Defs[i], @"\cellx" + x + " ");
            }
        }

        public bool HasBorders => Defs.Exists(d => d.Contains(@"\clbrdr"));

        public void SetBorders(bool on)
        {
            for (int i = 0; i < Defs.Count; i++)
                Defs[i] = (on ? Borders : "") + CellBorder.Replace(Defs[i], "");
        }

        // A new cell at index 'at', as wide as the cell 'like'.
        public void InsertColumn(int at, int like)
        {
            List<int> widths = Widths();
            widths.Insert(at, widths[like]);
            Defs.Insert(at, Defs[like]);
            SetWidths(widths);
        }

        public void RemoveColumn(int at)
        {
            List<int> widths = Widths();
            widths.RemoveAt(at);
            Defs.RemoveAt(at);
            SetWidths(widths);
        }

        public override string ToString() => Prefix + string.Concat(Defs);
    }
}
