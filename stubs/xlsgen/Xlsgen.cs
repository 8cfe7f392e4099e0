// Stand-in for xlsgen, the native COM Excel writer: workbooks, sheets, cells and styles are kept in
// memory and IXlsWorkbook.Close() writes them as a real .xls file through NPOI's HSSF.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace xlsgen
{
    /// <summary>
    /// Workbook collects Worksheets, each a sparse dictionary of CellData keyed by 1-based (row,
    /// column), together with row heights, column widths, hidden columns and merges. HssfWriter
    /// receives all of this only when Close is called. Styles are flat dictionaries of prefixed
    /// keys. Style.Apply copies one into the sheet's current format, which each later set_Label,
    /// set_Float or set_Number overlays on the cell it writes. Range.Apply instead overlays its
    /// style on every cell in its area, creating the cells that do not exist yet. Ranges are parsed
    /// from A1 notation. A merge is ignored if it covers fewer than two cells, starts below index
    /// 1, or overlaps an earlier merge. HssfWriter converts to NPOI's 0-based indices and shares
    /// fonts and cell styles among cells with equal formats. It adds each distinct RGB value to the
    /// custom palette from index 8 up to 0x3F, and after that uses the nearest palette colour.
    /// AddWorksheet makes sheet names unique, ignoring case, by appending "(n)".
    /// </summary>
    public enum enumBorderStyle { enumBorderStyleNone = 0, enumBorderStyleThin = 1 }
    public enum enumHorizontalAlignment { enumHorizontalAlignLeft = 1, enumHorizontalAlignCenter = 2, enumHorizontalAlignRight = 3 }
    public enum enumVerticalAlignment { enumVerticalAlignTop = 1, enumVerticalAlignCenter = 2 }
    public enum enumPattern { enumPatternSolid = 1 }
    public enum enumUnderline { enumUnderlineSingle = 1 }
    public enum enumPageOrientation { enumLandscape = 2 }

    public interface IXlsEngine
    {
        IXlsWorkbook New(string filename);
    }

    public interface IXlsWorkbook
    {
        XlsProperties Properties { get; }
        IXlsWorksheet AddWorksheet(string name);
        void Close();
    }

    public interface IXlsWorksheet
    {
        IXlsStyle NewStyle();
        IXlsRange NewRange(string range);
        string get_CellToRangeAX(int row, int col);
        string get_AreaToRangeAXAX(int row1, int col1, int row2, int col2);
        void set_Label(int row, int col, string value);
        void set_Float(int row, int col, double value);
        void set_Number(int row, int col, int value);
        void set_RowHeight(int row, double height);
        void set_ColWidth(int col, double width);
        IXlsWorksheetColumns get_Columns(string range);
        int Zoom { get; set; }
        XlsPageSetup PageSetup { get; }
        XlsLockProperties LockProperties { get; }
    }

    public interface IXlsStyle
    {
        XlsFont Font { get; }
        XlsAlignment Alignment { get; }
        XlsPattern Pattern { get; }
        XlsBorders Borders { get; }
        void Apply();
    }

    public interface IXlsRange
    {
        IXlsStyle Style { get; }
        void Apply();
        IXlsMergedCells NewMergedCells();
    }

    public interface IXlsWorksheetColumns
    {
        int AutoFit { get; set; }
        int Hide { get; set; }
    }

    public interface IXlsMergedCells { }

    // The engine the callers start; xlsgen.dll's exported Start() has no managed counterpart.
    public class CoXlsEngine : IXlsEngine
    {
        public IXlsWorkbook New(string filename) { return new Workbook(filename); }
    }

    public class XlsProperties { public XlsSummaryProperties SummaryProperties { get; } = new XlsSummaryProperties(); }
    public class XlsSummaryProperties { public string ApplicationName { get; set; } public string Author { get; set; } public string DocumentTitle { get; set; } }
    public class XlsPageSetup { public string PaperSize { get; set; } public enumPageOrientation PageOrientation { get; set; } }
    public class XlsLockProperties { public int Content { get; set; } }

    // Every style property lives in one dictionary, so an unset property is simply absent and a range
    // style applies only what was set on it.
    public abstract class StylePart
    {
        internal readonly Dictionary<string, object> Props;
        internal readonly string Prefix;
        internal StylePart(Dictionary<string, object> props, string prefix) { Props = props; Prefix = prefix; }
        protected T Get<T>(string key, T def) { return Props.TryGetValue(Prefix + key, out object v) ? (T)v : def; }
        protected void Set(string key, object value) { Props[Prefix + key] = value; }
    }

    public class XlsFont : StylePart
    {
        internal XlsFont(Dictionary<string, object> p) : base(p, "Font.") { }
        public string Name { get { return Get("Name", "Arial"); } set { Set("Name", value); } }
        public int Size { get { return Get("Size", 10); } set { Set("Size", value); } }
        public int Bold { get { return Get("Bold", 0); } set { Set("Bold", value); } }
        public int Italic { get { return Get("Italic", 0); } set { Set("Italic", value); } }
        public int Color { get { return Get("Color", 0); } set { Set("Color", value); } }
        public enumUnderline Underlined { get { return Get("Underlined", (enumUnderline)0); } set { Set("Underlined", value); } }
    }

    public class XlsAlignment : StylePart
    {
        internal XlsAlignment(Dictionary<string, object> p) : base(p, "Alignment.") { }
        public enumHorizontalAlignment Horizontal { get { return Get("Horizontal", (enumHorizontalAlignment)0); } set { Set("Horizontal", value); } }
        public enumVerticalAlignment Vertical { get { return Get("Vertical", (enumVerticalAlignment)0); } set { Set("Vertical", value); } }
        public int Orientation { get { return Get("Orientation", 0); } set { Set("Orientation", value); } }
        public int Wrap { get { return Get("Wrap", 0); } set { Set("Wrap", value); } }
    }

    public class XlsPattern : StylePart
    {
        internal XlsPattern(Dictionary<string, object> p) : base(p, "Pattern.") { }
        public enumPattern Pattern { get { return Get("Pattern", (enumPattern)0); } set { Set("Pattern", value); } }
        public int BackgroundColor { get { return Get("BackgroundColor", 0xFFFFFF); } set { Set("BackgroundColor", value); } }
    }

    public class XlsBorder : StylePart
    {
        internal XlsBorder(Dictionary<string, object> p, string side) : base(p, "Border." + side + ".") { }
        public enumBorderStyle Style { get { return Get("Style", enumBorderStyle.enumBorderStyleNone); } set { Set("Style", value); } }
        public int Color { get { return Get("Color", 0); } set { Set("Color", value); } }
    }

    public class XlsBorders
    {
        internal XlsBorders(Dictionary<string, object> p)
        {
            Top = new XlsBorder(p, "Top"); Left = new XlsBorder(p, "Left");
            Right = new XlsBorder(p, "Right"); Bottom = new XlsBorder(p, "Bottom");
        }
        public XlsBorder Top { get; }
        public XlsBorder Left { get; }
        public XlsBorder Right { get; }
        public XlsBorder Bottom { get; }
    }

    internal class Style : IXlsStyle
    {
        internal readonly Dictionary<string, object> Props = new Dictionary<string, object>();
        private readonly Worksheet sheet;
        internal Style(Worksheet sheet)
        {
            this.sheet = sheet;
            Font = new XlsFont(Props); Alignment = new XlsAlignment(Props);
            Pattern = new XlsPattern(Props); Borders = new XlsBorders(Props);
        }
        public XlsFont Font { get; }
        public XlsAlignment Alignment { get; }
        public XlsPattern Pattern { get; }
        public XlsBorders Borders { get; }
        // Makes a copy of this style the sheet's current one: cells written afterwards take it.
        public void Apply() { sheet.Current = new Dictionary<string, object>(Props); }
    }

    internal class CellData
    {
        public object Value;
        public readonly Dictionary<string, object> Format = new Dictionary<string, object>();
        public void Overlay(Dictionary<string, object> props) { foreach (var kv in props) Format[kv.Key] = kv.Value; }
    }

    internal class Range : IXlsRange, IXlsMergedCells
    {
        private readonly Worksheet sheet;
        internal readonly int R1, C1, R2, C2;
        internal Range(Worksheet sheet, string range)
        {
            this.sheet = sheet;
            string[] parts = range.Split(':');
            Worksheet.ParseCell(parts[0], out R1, out C1);
            if (parts.Length > 1) Worksheet.ParseCell(parts[1], out R2, out C2); else { R2 = R1; C2 = C1; }
            Style = new Style(sheet);
        }
        public IXlsStyle Style { get; }
        internal IEnumerable<CellData> Cells()
        {
            for (int r = Math.Max(R1, 1); r <= R2; r++)
                for (int c = Math.Max(C1, 1); c <= C2; c++)
                    yield return sheet.Cell(r, c);
        }
        public void Apply() { foreach (CellData cell in Cells()) cell.Overlay(((Style)Style).Props); }
        public IXlsMergedCells NewMergedCells()
        {
            bool valid = R1 >= 1 && C1 >= 1 && R2 >= R1 && C2 >= C1 && (R2 > R1 || C2 > C1);
            if (valid && !sheet.Merges.Any(m => m.R1 <= R2 && R1 <= m.R2 && m.C1 <= C2 && C1 <= m.C2))
                sheet.Merges.Add(this);
            return this;
        }
    }

    internal class Columns : IXlsWorksheetColumns
    {
        private readonly Worksheet sheet;
        private readonly Range range;
        private int autoFit, hide;
        internal Columns(Worksheet sheet, Range range) { this.sheet = sheet; this.range = range; }
        // Fits each column to the longest unrotated text line in the range's rows, as they are now.
        public int AutoFit
        {
            get { return autoFit; }
            set
            {
                autoFit = value;
                if (value == 0) return;
                for (int c = Math.Max(range.C1, 1); c <= range.C2; c++)
                {
                    int longest = 0;
                    foreach (var kv in sheet.Cells.Where(k => k.Key.Item2 == c && k.Key.Item1 >= range.R1 && k.Key.Item1 <= range.R2))
                    {
                        if (kv.Value.Value == null || (kv.Value.Format.TryGetValue("Alignment.Orientation", out object o) && (int)o != 0)) continue;
                        string text = Convert.ToString(kv.Value.Value, CultureInfo.InvariantCulture);
                        longest = Math.Max(longest, text.Split('\n').Max(l => l.Length));
                    }
                    if (longest > 0) sheet.ColWidths[c] = Math.Min(longest + 2, 255);
                }
            }
        }
        public int Hide
        {
            get { return hide; }
            set
            {
                hide = value;
                for (int c = Math.Max(range.C1, 1); c <= range.C2; c++)
                    if (value != 0) sheet.Hidden.Add(c); else sheet.Hidden.Remove(c);
            }
        }
    }

    internal class Worksheet : IXlsWorksheet
    {
        internal readonly string Name;
        internal readonly Dictionary<Tuple<int, int>, CellData> Cells = new Dictionary<Tuple<int, int>, CellData>();
        internal readonly Dictionary<int, double> RowHeights = new Dictionary<int, double>();
        internal readonly Dictionary<int, double> ColWidths = new Dictionary<int, double>();
        internal readonly HashSet<int> Hidden = new HashSet<int>();
        internal readonly List<Range> Merges = new List<Range>();
        internal Dictionary<string, object> Current;
        internal Worksheet(string name) { Name = name; }

        internal CellData Cell(int row, int col)
        {
            var key = Tuple.Create(row, col);
            if (!Cells.TryGetValue(key, out CellData cell)) Cells[key] = cell = new CellData();
            return cell;
        }

        // Cell references in A1 form; a column below 1 has no letters, so the range it starts or ends is empty.
        internal static string ColumnLetters(int col)
        {
            string s = "";
            for (; col > 0; col = (col - 1) / 26) s = (char)('A' + (col - 1) % 26) + s;
            return s;
        }

        internal static void ParseCell(string a1, out int row, out int col)
        {
            int i = 0;
            col = 0;
            for (; i < a1.Length && char.IsLetter(a1[i]); i++) col = col * 26 + (char.ToUpperInvariant(a1[i]) - 'A' + 1);
            row = int.Parse(a1.Substring(i).Replace("$", ""), CultureInfo.InvariantCulture);
        }

        public string get_CellToRangeAX(int row, int col) { return ColumnLetters(col) + row; }
        public string get_AreaToRangeAXAX(int row1, int col1, int row2, int col2) { return get_CellToRangeAX(row1, col1) + ":" + get_CellToRangeAX(row2, col2); }
        public IXlsStyle NewStyle() { return new Style(this); }
        public IXlsRange NewRange(string range) { return new Range(this, range); }
        public IXlsWorksheetColumns get_Columns(string range) { return new Columns(this, new Range(this, range)); }

        private void Write(int row, int col, object value)
        {
            CellData cell = Cell(row, col);
            cell.Value = value;
            if (Current != null) cell.Overlay(Current);
        }
        public void set_Label(int row, int col, string value) { Write(row, col, value); }
        public void set_Float(int row, int col, double value) { Write(row, col, value); }
        public void set_Number(int row, int col, int value) { Write(row, col, (double)value); }
        public void set_RowHeight(int row, double height) { RowHeights[row] = height; }
        public void set_ColWidth(int col, double width) { ColWidths[col] = width; }
        public int Zoom { get; set; } = 100;
        public XlsPageSetup PageSetup { get; } = new XlsPageSetup();
        public XlsLockProperties LockProperties { get; } = new XlsLockProperties();
    }

    internal class Workbook : IXlsWorkbook
    {
        private readonly string filename;
        private readonly List<Worksheet> sheets = new List<Worksheet>();
        internal Workbook(string filename) { this.filename = filename; }
        public XlsProperties Properties { get; } = new XlsProperties();

        public IXlsWorksheet AddWorksheet(string name)
        {
            string safe = WorkbookUtil.CreateSafeSheetName(string.IsNullOrEmpty(name) ? "Sheet" + (sheets.Count + 1) : name);
            for (int n = 2; sheets.Any(s => string.Equals(s.Name, safe, StringComparison.OrdinalIgnoreCase)); n++)
                safe = WorkbookUtil.CreateSafeSheetName(safe.Substring(0, Math.Min(safe.Length, 27)) + "(" + n + ")");
            var sheet = new Worksheet(safe);
            sheets.Add(sheet);
            return sheet;
        }

        public void Close() { new HssfWriter().Write(this.sheets, Properties.SummaryProperties, filename); }
    }

    // Turns the in-memory sheets into an HSSF workbook; fonts, colours and cell styles are shared by value.
    internal class HssfWriter
    {
        private HSSFWorkbook wb;
        private short nextColor = 8;
        private readonly Dictionary<int, short> colors = new Dictionary<int, short>();
        private readonly Dictionary<string, IFont> fonts = new Dictionary<string, IFont>();
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

        internal void Write(List<Worksheet> sheets, XlsSummaryProperties props, string filename)
        {
            wb = new HSSFWorkbook();
            wb.CreateInformationProperties();
            wb.SummaryInformation.ApplicationName = props.ApplicationName;
            wb.SummaryInformation.Author = props.Author;
            wb.SummaryInformation.Title = props.DocumentTitle;
            foreach (Worksheet ws in sheets) WriteSheet(ws);
            if (sheets.Count == 0) wb.CreateSheet();
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write)) wb.Write(fs);
            wb.Close();
        }

        private void WriteSheet(Worksheet ws)
        {
            ISheet sheet = wb.CreateSheet(ws.Name);
            foreach (var kv in ws.Cells)
            {
                IRow row = sheet.GetRow(kv.Key.Item1 - 1) ?? sheet.CreateRow(kv.Key.Item1 - 1);
                ICell cell = row.CreateCell(kv.Key.Item2 - 1);
                if (kv.Value.Value is string s) cell.SetCellValue(s);
                else if (kv.Value.Value is double d) cell.SetCellValue(d);
                if (kv.Value.Format.Count > 0) cell.CellStyle = CellStyle(kv.Value.Format);
            }
            foreach (var kv in ws.RowHeights)
                (sheet.GetRow(kv.Key - 1) ?? sheet.CreateRow(kv.Key - 1)).HeightInPoints = (float)kv.Value;
            foreach (var kv in ws.ColWidths) sheet.SetColumnWidth(kv.Key - 1, (int)(Math.Min(kv.Value, 255) * 256));
            foreach (int c in ws.Hidden) sheet.SetColumnHidden(c - 1, true);
            foreach (Range m in ws.Merges) sheet.AddMergedRegion(new CellRangeAddress(m.R1 - 1, m.R2 - 1, m.C1 - 1, m.C2 - 1));
            if (ws.Zoom != 100) sheet.SetZoom(ws.Zoom);
            if (ws.PageSetup.PaperSize == "A4") sheet.PrintSetup.PaperSize = 9;
            else if (short.TryParse(ws.PageSetup.PaperSize, out short paper)) sheet.PrintSetup.PaperSize = paper;
            sheet.PrintSetup.Landscape = ws.PageSetup.PageOrientation == enumPageOrientation.enumLandscape;
            if (ws.LockProperties.Content != 0) sheet.ProtectSheet("");
        }

        private short Color(int rgb)
        {
            if (colors.TryGetValue(rgb, out short index)) return index;
            byte r = (byte)(rgb >> 16), g = (byte)(rgb >> 8), b = (byte)rgb;
            HSSFPalette palette = wb.GetCustomPalette();
            if (nextColor <= 0x3F) palette.SetColorAtIndex(index = nextColor++, r, g, b);
            else index = palette.FindSimilarColor(r, g, b).Indexed;
            return colors[rgb] = index;
        }

        private T Get<T>(Dictionary<string, object> f, string key, T def) { return f.TryGetValue(key, out object v) ? (T)v : def; }

        private ICellStyle CellStyle(Dictionary<string, object> f)
        {
            string key = string.Join(";", f.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + "=" + kv.Value));
            if (styles.TryGetValue(key, out ICellStyle style)) return style;
            style = wb.CreateCellStyle();
            style.SetFont(Font(f));
            switch (Get(f, "Alignment.Horizontal", (enumHorizontalAlignment)0))
            {
                case enumHorizontalAlignment.enumHorizontalAlignLeft: style.Alignment = HorizontalAlignment.Left; break;
                case enumHorizontalAlignment.enumHorizontalAlignCenter: style.Alignment = HorizontalAlignment.Center; break;
                case enumHorizontalAlignment.enumHorizontalAlignRight: style.Alignment = HorizontalAlignment.Right; break;
            }
            switch (Get(f, "Alignment.Vertical", (enumVerticalAlignment)0))
            {
                case enumVerticalAlignment.enumVerticalAlignTop: style.VerticalAlignment = VerticalAlignment.Top; break;
                case enumVerticalAlignment.enumVerticalAlignCenter: style.VerticalAlignment = VerticalAlignment.Center; break;
            }
            style.Rotation = (short)Math.Max(-90, Math.Min(90, Get(f, "Alignment.Orientation", 0)));
            style.WrapText = Get(f, "Alignment.Wrap", 0) != 0;
            if (f.ContainsKey("Pattern.BackgroundColor") || f.ContainsKey("Pattern.Pattern"))
            {
                style.FillPattern = FillPattern.SolidForeground;
                style.FillForegroundColor = Color(Get(f, "Pattern.BackgroundColor", 0xFFFFFF));
            }
            foreach (string side in new[] { "Top", "Left", "Right", "Bottom" })
            {
                BorderStyle bs = Get(f, "Border." + side + ".Style", enumBorderStyle.enumBorderStyleNone) == enumBorderStyle.enumBorderStyleThin ? BorderStyle.Thin : BorderStyle.None;
                short bc = Color(Get(f, "Border." + side + ".Color", 0));
                switch (side)
                {
                    case "Top": style.BorderTop = bs; style.TopBorderColor = bc; break;
                    case "Left": style.BorderLeft = bs; style.LeftBorderColor = bc; break;
                    case "Right": style.BorderRight = bs; style.RightBorderColor = bc; break;
                    default: style.BorderBottom = bs; style.BottomBorderColor = bc; break;
                }
            }
            return styles[key] = style;
        }

        private IFont Font(Dictionary<string, object> f)
        {
            string name = Get(f, "Font.Name", "Arial");
            int size = Get(f, "Font.Size", 10), bold = Get(f, "Font.Bold", 0), italic = Get(f, "Font.Italic", 0), color = Get(f, "Font.Color", 0);
            bool underline = f.ContainsKey("Font.Underlined");
            string key = name + "|" + size + "|" + bold + "|" + italic + "|" + color + "|" + underline;
            if (fonts.TryGetValue(key, out IFont font)) return font;
            font = wb.CreateFont();
            font.FontName = name;
            font.FontHeightInPoints = size;
            font.IsBold = bold != 0;
            font.IsItalic = italic != 0;
            font.Color = Color(color);
            if (underline) font.Underline = FontUnderlineType.Single;
            return fonts[key] = font;
        }
    }
}
