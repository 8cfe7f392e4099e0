// Stand-in for the TX Text Control .NET library: a small RTF splitter behind the table support.
// It splits the control's RTF into paragraphs and table rows (one each per line of Text) and
// takes a table row apart into cell definitions and cell contents.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TXTextControl
{
    internal class RtfBlock
    {
        public string Rtf;
        public bool IsRow;

        public RtfBlock(string rtf, bool isRow)
        {
            Rtf = rtf;
            IsRow = isRow;
        }
    }

    internal class RtfDocument
    {
        public string Head = "", Tail = "";
        public readonly List<RtfBlock> Blocks = new List<RtfBlock>();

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

        public static RtfDocument Parse(string rtf)
        {
            var doc = new RtfDocument();
            int end = rtf.LastIndexOf('}');
            if (end < 0) { doc.Head = rtf; return doc; }
            int depth = 0, blockStart = -1, first = -1, i = 0;
            bool inRow = false, rowEndPending = false;
            void Close(int at, bool isRow)
            {
                doc.Blocks.Add(new RtfBlock(rtf.Substring(blockStart, at - blockStart), isRow));
                blockStart = at;
                inRow = rowEndPending = false;
            }
            while (i < end)
            {
                char c = rtf[i];
                if (c == '{') { depth++; i++; continue; }
                if (c == '}') { depth--; i++; if (depth == 1 && rowEndPending) Close(i, true); continue; }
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
                else if (word == "row") Close(i, true);
                else if (word == "par" && !inRow) Close(i, false);
            }
            if (first < 0) { doc.Head = rtf.Substring(0, end); doc.Tail = rtf.Substring(end); return doc; }
            if (blockStart < end) doc.Blocks.Add(new RtfBlock(rtf.Substring(blockStart, end - blockStart), false));
            doc.Head = rtf.Substring(0, first);
            doc.Tail = rtf.Substring(end);
            return doc;
        }

        public override string ToString()
        {
            var sb = new StringBuilder(Head);
            foreach (RtfBlock block in Blocks) sb.Append(block.Rtf);
            return sb.Append(Tail).ToString();
        }
    }

    internal class RtfRow
    {
        public const string Borders = @"\clbrdrt\brdrs\brdrw10 \clbrdrl\brdrs\brdrw10 \clbrdrb\brdrs\brdrw10 \clbrdrr\brdrs\brdrw10 ";
        private static readonly Regex CellX = new Regex(@"\\cellx-?\d+ ?$");
        private static readonly Regex CellBorder = new Regex(@"\\clbrdr[tlbr] ?(\\br(dr[a-z]*|sp)-?\d* ?)*");
        private static readonly Regex ParagraphStart = new Regex(@"^\s*\\pard\b.*?\\intbl ?", RegexOptions.Singleline);

        public string Prefix = "", Suffix = "";
        public int Left;
        public readonly List<string> Defs = new List<string>();
        public readonly List<string> Cells = new List<string>();

        public static RtfRow Parse(string rtf)
        {
            var row = new RtfRow();
            int depth = 0, i = 0, defStart = -1, contentStart = -1;
            var rights = new List<int>();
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
                    row.Cells.Add(rtf.Substring(contentStart, at - contentStart));
                    contentStart = i;
                }
            }
            row.Suffix = contentStart < 0 ? "" : rtf.Substring(contentStart);
            while (row.Cells.Count < row.Defs.Count) row.Cells.Add("");
            return row;
        }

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
            if (at == 0 && Cells.Count > 0)
            {
                string start = ParagraphStart.Match(Cells[0]).Value;
                Cells[0] = Cells[0].Substring(start.Length);
                Cells.Insert(0, start);
            }
            else Cells.Insert(at, "");
            SetWidths(widths);
        }

        public void RemoveColumn(int at)
        {
            List<int> widths = Widths();
            if (at == 0 && Cells.Count > 1) Cells[1] = ParagraphStart.Match(Cells[0]).Value + Cells[1];
            widths.RemoveAt(at);
            Defs.RemoveAt(at);
            Cells.RemoveAt(at);
            SetWidths(widths);
        }

        public string EmptyCopy()
        {
            var sb = new StringBuilder(Prefix);
            foreach (string def in Defs) sb.Append(def);
            sb.Append(@"\pard\intbl ");
            foreach (string def in Defs) sb.Append(@"\cell ");
            return sb.Append("\\row\r\n").ToString();
        }

        public override string ToString()
        {
            var sb = new StringBuilder(Prefix);
            foreach (string def in Defs) sb.Append(def);
            foreach (string cell in Cells) sb.Append(cell).Append(@"\cell ");
            return sb.Append(Suffix).ToString();
        }
    }
}
