// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): a small RTF reader and
// writer. The reader keeps paragraphs with their style names (from the style sheet), text, tabs and
// breaks, bold, italic, underline, font size, alignment, indents, list text (bullets), tables,
// PNG/JPEG/EMF pictures and HYPERLINK fields; other formatting is dropped. The writer writes
// paragraph styles, text, pictures and hyperlinks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    internal static class RtfFile
    {
        private enum Dest { Text, Skip, StyleSheet, StyleEntry, FieldInstruction, Picture }

        private class Field { public readonly StringBuilder Instruction = new StringBuilder(); }

        private class Picture
        {
            public string Type;
            public readonly StringBuilder Hex = new StringBuilder();
            public int Width, Height, GoalWidth, GoalHeight, ScaleX = 100, ScaleY = 100;
        }

        private class State
        {
            public Dest Dest = Dest.Text;
            public int Style, UnicodeSkip = 1;
            public Field Field;
            public Hyperlink Link;
            public Picture Picture;
            public Format Format = new Format();
            public bool ListText;
            public State Clone() => (State)MemberwiseClone();
        }

        /// <summary>
        /// Footnotes, headers, footers and annotations are skipped with all their text, unlike
        /// Word, which keeps them; list tables are skipped too, so bullets come in only as text,
        /// not as Word list formatting.
        /// </summary>
        private static readonly HashSet<string> Skipped = new HashSet<string> {
            "fonttbl", "colortbl", "info", "header", "headerl", "headerr", "headerf", "footer", "footerl", "footerr",
            "footerf", "footnote", "annotation", "object", "nonshppict", "listtable", "listoverridetable", "rsidtbl",
            "generator", "themedata", "colorschememapping", "datastore", "latentstyles", "xmlnstbl", "pgdsctbl",
            "revtbl", "filetbl", "mmathPr", "pntxta", "pntxtb" };

        private static readonly Dictionary<string, string> Symbols = new Dictionary<string, string> {
            { "tab", "\t" }, { "line", "\v" }, { "page", "\f" }, { "emdash", "\u2014" }, { "endash", "\u2013" },
            { "lquote", "\u2018" }, { "rquote", "\u2019" }, { "ldblquote", "\u201C" }, { "rdblquote", "\u201D" },
            { "bullet", "\u2022" }, { "emspace", " " }, { "enspace", " " } };

        internal static Fragment Read(string rtf)
        {
            var text = new StoryBuilder();
            var styles = new Dictionary<int, string>();
            var stack = new Stack<State>();
            var state = new State();
            var entry = new StringBuilder();
            int entryStyle = 0, skip = 0;
            bool ignorable = false, borders = false;
            var cells = new List<int>();
            Format lastCell = null;
            Encoding encoding = Encoding.GetEncoding(1252);
            string StyleName(int s) => styles.TryGetValue(s, out string n) ? n : Story.Normal;

            void Put(char c)
            {
                if (skip > 0) { skip--; return; }
                switch (state.Dest)
                {
                    // A list's bullet is \'b7 in the Symbol font.
                    case Dest.Text: text.Add(state.ListText && c == '\u00B7' ? '\u2022' : c, state.Link, state.Format); break;
                    case Dest.StyleEntry: entry.Append(c); break;
                    case Dest.FieldInstruction: state.Field?.Instruction.Append(c); break;
                    case Dest.Picture: if (Uri.IsHexDigit(c)) state.Picture.Hex.Append(c); break;
                }
            }

            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    stack.Push(state);
                    state = state.Clone();
                    if (state.Dest == Dest.StyleSheet)
                    {
                        state.Dest = Dest.StyleEntry;
                        entry.Clear();
                        entryStyle = 0;
                    }
                    skip = 0;
                }
                else if (c == '}')
                {
                    if (state.Dest == Dest.StyleEntry && stack.Count > 0 && stack.Peek().Dest == Dest.StyleSheet && entryStyle >= 0)
                        styles[entryStyle] = NormalName(entry.ToString().Trim().TrimEnd(';').Trim());
                    if (state.Dest == Dest.Picture && (stack.Count == 0 || stack.Peek().Dest != Dest.Picture))
                        AddPicture(text, state.Picture);
                    if (stack.Count <= 1) break;
                    state = stack.Pop();
                    skip = 0;
                }
                else if (c == '\\' && i + 1 < rtf.Length)
                {
                    char n = rtf[++i];
                    // A non-breaking hyphen (\_) becomes a plain hyphen here, where Word keeps it
                    // as a character of its own.
                    if (n == '\\' || n == '{' || n == '}') Put(n);
                    else if (n == '~') Put('\u00A0');
                    else if (n == '_') Put('-');
                    else if (n == '*') ignorable = true;
                    else if (n == '\'' && i + 2 < rtf.Length)
                    {
                        byte b = byte.Parse(rtf.Substring(i + 1, 2), NumberStyles.HexNumber);
                        i += 2;
                        Put(encoding.GetString(new[] { b })[0]);
                    }
                    else if (n == '\r' || n == '\n')
                        EndParagraph(false);
                    else if (char.IsLetter(n))
                    {
                        int s = i;
                        while (i < rtf.Length && char.IsLetter(rtf[i])) i++;
                        string word = rtf.Substring(s, i - s);
                        int p = i;
                        if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i]))) i++;
                        while (i < rtf.Length && char.IsDigit(rtf[i])) i++;
                        bool hasNumber = i > p;
                        int.TryParse(rtf.Substring(p, i - p), out int number);
                        if (i >= rtf.Length || rtf[i] != ' ') i--;
                        if (word == "bin" && hasNumber) { i += number; continue; }
                        bool wasIgnorable = ignorable;
                        ignorable = false;
                        if (state.Dest == Dest.Skip) continue;
                        if (wasIgnorable && (state.Dest == Dest.StyleEntry || state.Dest == Dest.Picture))
                        {
                            state.Dest = Dest.Skip;
                            continue;
                        }
                        if (state.Dest == Dest.StyleEntry)
                        {
                            // Character, section and table styles (cs, ds, ts) are not recorded,
                            // unlike Word, which keeps every style of the style sheet.
                            if (word == "s") entryStyle = number;
                            else if (word == "cs" || word == "ds" || word == "ts") entryStyle = -1;
                            continue;
                        }
                        if (state.Dest == Dest.Picture)
                        {
                            PictureControl(state.Picture, word, number);
                            continue;
                        }
                        Control(word, number, hasNumber, wasIgnorable);
                    }
                    else
                        ignorable = false;
                }
                else if (c != '\r' && c != '\n')
                    Put(c);
            }
            return text.ToFragment(StyleName(state.Style), state.Format.Clone());

            // A paragraph mark gets its own copy of the format; a cell's last one is in a table.
            void EndParagraph(bool cell)
            {
                if (state.Dest != Dest.Text) return;
                Format f = state.Format.Clone();
                if (cell) { f.InTable = f.CellEnd = true; lastCell = f; }
                text.EndParagraph(StyleName(state.Style), f);
            }

            // A changed format is a new object, so the marks already read keep theirs.
            bool Formatting(string word, bool on, int number)
            {
                Format f = state.Format.Clone();
                switch (word)
                {
                    case "plain": f.Bold = f.Italic = f.Underline = false; f.Size = 0; break;
                    case "pard": f.Align = null; f.Left = f.Right = f.FirstLine = 0; f.InTable = false; state.Style = 0; break;
                    case "b": f.Bold = on; break;
                    case "i": f.Italic = on; break;
                    case "ul": f.Underline = on; break;
                    case "ulnone": f.Underline = false; break;
                    case "fs": f.Size = number; break;
                    case "ql": f.Align = null; break;
                    case "qc": f.Align = "center"; break;
                    case "qr": f.Align = "right"; break;
                    case "qj": f.Align = "both"; break;
                    case "li": f.Left = number; break;
                    case "ri": f.Right = number; break;
                    case "fi": f.FirstLine = number; break;
                    case "intbl": f.InTable = true; break;
                    default: return false;
                }
                state.Format = f;
                return true;
            }

            void Control(string word, int number, bool hasNumber, bool wasIgnorable)
            {
                if (Formatting(word, !hasNumber || number != 0, number)) return;
                // \sect matches no branch here, so section breaks are lost, unlike Word, which
                // keeps each section.
                if (word == "par") EndParagraph(false);
                else if (word == "cell") EndParagraph(true);
                else if (word == "row" && lastCell != null) { lastCell.RowCells = cells.ToArray(); lastCell.Borders = borders; lastCell = null; }
                else if (word == "trowd") { cells.Clear(); borders = false; }
                else if (word == "cellx") cells.Add(number);
                else if (word.StartsWith("clbrdr") || word.StartsWith("trbrdr")) borders = true;
                else if (word == "pntext" || word == "listtext") state.ListText = true;
                else if (word == "s") state.Style = number;
                else if (word == "uc") state.UnicodeSkip = number;
                else if (word == "u") { Put((char)(number < 0 ? number + 65536 : number)); skip = state.UnicodeSkip; }
                else if (word == "ansicpg") { try { encoding = Encoding.GetEncoding(number); } catch (Exception) { } }
                else if (Symbols.TryGetValue(word, out string symbol)) { foreach (char ch in symbol) Put(ch); }
                else if (word == "stylesheet") state.Dest = Dest.StyleSheet;
                else if (word == "field") state.Field = new Field();
                else if (word == "fldinst") state.Dest = Dest.FieldInstruction;
                else if (word == "fldrslt") state.Link = LinkOf(state.Field) ?? state.Link;
                else if (word == "pict") { state.Dest = Dest.Picture; state.Picture = new Picture(); }
                else if (word == "shppict") { }
                else if (Skipped.Contains(word) || wasIgnorable) state.Dest = Dest.Skip;
            }
        }

        private static string NormalName(string name) =>
            name.StartsWith("heading ", StringComparison.OrdinalIgnoreCase) ? "Heading " + name.Substring(8)
            : string.Equals(name, "normal", StringComparison.OrdinalIgnoreCase) ? Story.Normal : name;

        private static Hyperlink LinkOf(Field field)
        {
            string instruction = field?.Instruction.ToString().Trim();
            if (instruction == null || !instruction.StartsWith("HYPERLINK")) return null;
            // Switches are not read: in HYPERLINK \l "name" the bookmark name becomes the address,
            // where Word links to that bookmark in the document.
            string[] parts = instruction.Split('"');
            return new Hyperlink(parts.Length > 1 ? parts[1] : instruction.Substring(9).Trim());
        }

        private static void PictureControl(Picture picture, string word, int number)
        {
            switch (word)
            {
                case "pngblip": picture.Type = "image/png"; break;
                case "jpegblip": picture.Type = "image/jpeg"; break;
                case "emfblip": picture.Type = "image/x-emf"; break;
                case "picw": picture.Width = number; break;
                case "pich": picture.Height = number; break;
                case "picwgoal": picture.GoalWidth = number; break;
                case "pichgoal": picture.GoalHeight = number; break;
                case "picscalex": picture.ScaleX = number; break;
                case "picscaley": picture.ScaleY = number; break;
            }
        }

        private static void AddPicture(StoryBuilder text, Picture picture)
        {
            if (picture?.Type == null || picture.Hex.Length < 2) return;
            string hex = picture.Hex.ToString();
            var data = new byte[hex.Length / 2];
            for (int k = 0; k < data.Length; k++)
                data[k] = byte.Parse(hex.Substring(2 * k, 2), NumberStyles.HexNumber);
            float width = picture.GoalWidth > 0 ? picture.GoalWidth / 20f : picture.Width * 0.75f;
            float height = picture.GoalHeight > 0 ? picture.GoalHeight / 20f : picture.Height * 0.75f;
            text.Add('\x01', new InlineShape(data, picture.Type,
                Math.Max(1, width * picture.ScaleX / 100), Math.Max(1, height * picture.ScaleY / 100)));
        }

        internal static string Write(Fragment content)
        {
            var names = new List<string> { Story.Normal };
            for (int i = 0; i < content.Text.Length; i++)
                if (content.Text[i] == '\r' && !names.Contains(content.Marks[i].Style ?? Story.Normal))
                    names.Add(content.Marks[i].Style);
            var rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\froman Times New Roman;}}" + "\r\n{\\stylesheet");
            for (int s = 0; s < names.Count; s++)
                rtf.Append(@"{\s" + s + Format(names[s]) + (s > 0 ? @"\sbasedon0" : "") + " " + Escape(DocxName(names[s])) + ";}");
            rtf.Append("}\r\n");

            string text = content.Text;
            Hyperlink link = null;
            int last = text.Length - 1, paragraph = 0;
            for (int i = 0; i <= last; i++)
            {
                if (i == paragraph)
                {
                    int style = names.IndexOf(content.Marks[text.IndexOf('\r', i)].Style ?? Story.Normal);
                    rtf.Append(@"\pard\plain\s" + style + Format(names[style]) + " ");
                }
                object item = text[i] == '\r' ? null : content.Marks[i].Item;
                if (link != null && item != link)
                {
                    rtf.Append("}}");
                    link = null;
                }
                if (item is Hyperlink h && h != link)
                {
                    link = h;
                    rtf.Append(@"{\field{\*\fldinst HYPERLINK """ + Escape(h.Address) + @"""}{\fldrslt ");
                }
                char c = text[i];
                if (c == '\r')
                {
                    if (i < last) rtf.Append("\\par\r\n");
                    paragraph = i + 1;
                }
                else if (c == '\x01' && item is InlineShape shape) rtf.Append(PictureRtf(shape));
                else if (c == '\t') rtf.Append(@"\tab ");
                else if (c == '\v') rtf.Append(@"\line ");
                else if (c == '\f') rtf.Append(@"\page ");
                else rtf.Append(Escape(c.ToString()));
            }
            if (link != null) rtf.Append("}}");
            return rtf.Append("}").ToString();
        }

        // Word's own names: "heading 1" for the built-in headings.
        internal static string DocxName(string name) =>
            Style.OutlineLevelOf(name) != WdOutlineLevel.wdOutlineLevelBodyText ? name.ToLowerInvariant() : name;

        private static string Format(string style)
        {
            var level = Style.OutlineLevelOf(style);
            if (level == WdOutlineLevel.wdOutlineLevelBodyText) return "";
            return @"\outlinelevel" + ((int)level - 1) + @"\b\fs" + Math.Max(22, 34 - 2 * (int)level);
        }

        private static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c > 127 || c < 32) sb.Append(@"\u" + (short)c + "?");
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static string PictureRtf(InlineShape shape)
        {
            string blip = shape.ContentType == "image/png" ? @"\pngblip" : shape.ContentType == "image/jpeg" ? @"\jpegblip"
                : shape.ContentType == "image/x-emf" ? @"\emfblip" : null;
            if (blip == null) return "";
            var sb = new StringBuilder(@"{\pict" + blip + @"\picw" + (int)(shape.Width / 0.75f) + @"\pich" + (int)(shape.Height / 0.75f)
                + @"\picwgoal" + (int)(shape.Width * 20) + @"\pichgoal" + (int)(shape.Height * 20) + "\r\n");
            for (int k = 0; k < shape.Data.Length; k++)
            {
                sb.Append(shape.Data[k].ToString("x2"));
                if (k % 64 == 63) sb.Append("\r\n");
            }
            return sb.Append("}").ToString();
        }
    }
}
