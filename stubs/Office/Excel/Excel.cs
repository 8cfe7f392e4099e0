// Stand-in for the Microsoft Excel interop (Microsoft.Office.Interop.Excel): the members the SOX
// report classes call, over an in-memory grid. Nothing is shown or written to a file.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlOrientation { xlDownward = -4170 }
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131 }
    public enum XlVAlign { xlVAlignCenter = -4108 }
    public enum XlLineStyle { xlContinuous = 1 }
    public enum XlBorderWeight { xlThin = 2 }
    public enum XlColorIndex { xlColorIndexAutomatic = -4105 }
    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop, xlEdgeBottom, xlEdgeRight, xlInsideVertical, xlInsideHorizontal }

    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void DocEvents_ChangeEventHandler(Range Target);
    public delegate void AppEvents_SheetBeforeDoubleClickEventHandler(object Sh, Range Target, ref bool Cancel);
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);

    public class Application
    {
        public Application() { Workbooks = new Workbooks(this); }
        public Workbooks Workbooks { get; }
        public bool ScreenUpdating { get; set; } = true;
        public Window ActiveWindow { get; } = new Window();
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_SheetBeforeDoubleClickEventHandler SheetBeforeDoubleClick;
        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public void Quit() { }
    }

    public class Window
    {
        public object Zoom { get; set; } = 100;
    }

    public class Workbooks
    {
        private readonly Application application;
        private readonly List<Workbook> books = new List<Workbook>();
        internal Workbooks(Application application) { this.application = application; }

        public Workbook Add(object Template = null)
        {
            var book = new Workbook(application, "Book" + (books.Count + 1));
            books.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        internal Workbook(Application application, string name)
        {
            Name = name;
            ActiveSheet = new Worksheet(application);
        }

        public string Name { get; }
        public object ActiveSheet { get; }
    }

    // Formatting of one cell, or of a whole row or column.
    internal class CellFormat
    {
        public object Value, FontColor, FontName, FontSize, FontBold, FontItalic, InteriorColor, ColumnWidth, RowHeight,
            MergeCells, HorizontalAlignment, VerticalAlignment, WrapText, Orientation;
        public readonly Dictionary<XlBordersIndex, object> Borders = new Dictionary<XlBordersIndex, object>();
    }

    public class Worksheet
    {
        internal readonly Dictionary<long, CellFormat> CellFormats = new Dictionary<long, CellFormat>();
        internal readonly Dictionary<int, CellFormat> RowFormats = new Dictionary<int, CellFormat>();
        internal readonly Dictionary<int, CellFormat> ColumnFormats = new Dictionary<int, CellFormat>();

        internal Worksheet(Application application)
        {
            Application = application;
            Cells = new Range(this, 1, 1, int.MaxValue, int.MaxValue, Range.Kind.Cells);
            Rows = new Range(this, 1, 1, int.MaxValue, int.MaxValue, Range.Kind.Rows);
            Columns = new Range(this, 1, 1, int.MaxValue, int.MaxValue, Range.Kind.Columns);
        }

        public Application Application { get; }
        public Range Cells { get; }
        public Range Rows { get; }
        public Range Columns { get; }
        public Shapes Shapes { get; } = new Shapes();

        public Range get_Range(object Cell1, object Cell2)
        {
            var a = (Range)Cell1;
            var b = Cell2 as Range ?? a;
            return new Range(this, Math.Min(a.Row1, b.Row1), Math.Min(a.Column1, b.Column1),
                Math.Max(a.Row2, b.Row2), Math.Max(a.Column2, b.Column2), Range.Kind.Cells);
        }

        public void Protect(object Password, object DrawingObjects, object Contents, object Scenarios, object UserInterfaceOnly,
            object AllowFormattingCells, object AllowFormattingColumns, object AllowFormattingRows, object AllowInsertingColumns,
            object AllowInsertingRows, object AllowInsertingHyperlinks, object AllowDeletingColumns, object AllowDeletingRows,
            object AllowSorting, object AllowFiltering, object AllowUsingPivotTables)
        {
        }
    }

    public class Range
    {
        internal enum Kind { Cells, Rows, Columns }
        private readonly Worksheet sheet;
        private readonly Kind kind;
        internal readonly int Row1, Column1, Row2, Column2;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2, Kind kind)
        {
            this.sheet = sheet;
            Row1 = row1; Column1 = column1; Row2 = row2; Column2 = column2;
            this.kind = kind;
        }

        // Indexes are relative to the range: a cell, or a whole row or column of Rows/Columns.
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = Convert.ToInt32(RowIndex is System.Reflection.Missing ? 1 : RowIndex);
                if (kind == Kind.Columns) return new Range(sheet, 1, Column1 + r - 1, int.MaxValue, Column1 + r - 1, Kind.Columns);
                if (kind == Kind.Rows) return new Range(sheet, Row1 + r - 1, 1, Row1 + r - 1, int.MaxValue, Kind.Rows);
                int c = Convert.ToInt32(ColumnIndex);
                return new Range(sheet, Row1 + r - 1, Column1 + c - 1, Row1 + r - 1, Column1 + c - 1, Kind.Cells);
            }
        }

        public Range EntireRow => new Range(sheet, Row1, 1, Row2, int.MaxValue, Kind.Rows);
        public Range EntireColumn => new Range(sheet, 1, Column1, int.MaxValue, Column2, Kind.Columns);

        // The cells (or row/column formats) a setting goes to.
        private IEnumerable<CellFormat> Targets()
        {
            if (kind == Kind.Rows)
                for (int r = Row1; r <= Row2; r++) yield return Format(sheet.RowFormats, r);
            else if (kind == Kind.Columns)
                for (int c = Column1; c <= Column2; c++) yield return Format(sheet.ColumnFormats, c);
            else
                for (int r = Row1; r <= Row2; r++)
                    for (int c = Column1; c <= Column2; c++) yield return Format(sheet.CellFormats, ((long)r << 32) | (uint)c);
        }

        private static CellFormat Format<TKey>(Dictionary<TKey, CellFormat> formats, TKey key)
        {
            if (!formats.TryGetValue(key, out CellFormat format)) formats[key] = format = new CellFormat();
            return format;
        }

        internal object Get(Func<CellFormat, object> get)
        {
            foreach (var target in Targets()) return get(target);
            return null;
        }

        internal void Set(Action<CellFormat> set)
        {
            foreach (var target in Targets()) set(target);
        }

        public object Value2 { get => Get(f => f.Value); set => Set(f => f.Value = value); }
        public object ColumnWidth { get => Get(f => f.ColumnWidth); set => Set(f => f.ColumnWidth = value); }
        public object RowHeight { get => Get(f => f.RowHeight); set => Set(f => f.RowHeight = value); }
        public object MergeCells { get => Get(f => f.MergeCells); set => Set(f => f.MergeCells = value); }
        public object HorizontalAlignment { get => Get(f => f.HorizontalAlignment); set => Set(f => f.HorizontalAlignment = value); }
        public object VerticalAlignment { get => Get(f => f.VerticalAlignment); set => Set(f => f.VerticalAlignment = value); }
        public object WrapText { get => Get(f => f.WrapText); set => Set(f => f.WrapText = value); }
        public object Orientation { get => Get(f => f.Orientation); set => Set(f => f.Orientation = value); }
        public Font Font => new Font(this);
        public Interior Interior => new Interior(this);
        public Borders Borders => new Borders(this);

        public object AutoFit() => true;

        public object BorderAround(object LineStyle, XlBorderWeight Weight, XlColorIndex ColorIndex, object Color)
        {
            foreach (var edge in new[] { XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlEdgeRight })
                Borders[edge].LineStyle = LineStyle;
            return true;
        }
    }

    public class Font
    {
        private readonly Range range;
        internal Font(Range range) { this.range = range; }
        public object Color { get => range.Get(f => f.FontColor); set => range.Set(f => f.FontColor = value); }
        public object Name { get => range.Get(f => f.FontName); set => range.Set(f => f.FontName = value); }
        public object Size { get => range.Get(f => f.FontSize); set => range.Set(f => f.FontSize = value); }
        public object Bold { get => range.Get(f => f.FontBold); set => range.Set(f => f.FontBold = value); }
        public object Italic { get => range.Get(f => f.FontItalic); set => range.Set(f => f.FontItalic = value); }
    }

    public class Interior
    {
        private readonly Range range;
        internal Interior(Range range) { this.range = range; }
        public object Color { get => range.Get(f => f.InteriorColor); set => range.Set(f => f.InteriorColor = value); }
    }

    public class Borders
    {
        private readonly Range range;
        internal Borders(Range range) { this.range = range; }
        public Border this[XlBordersIndex Index] => new Border(range, Index);
    }

    public class Border
    {
        private readonly Range range;
        private readonly XlBordersIndex index;
        internal Border(Range range, XlBordersIndex index) { this.range = range; this.index = index; }
        public object LineStyle
        {
            get => range.Get(f => f.Borders.TryGetValue(index, out object style) ? style : null);
            set => range.Set(f => f.Borders[index] = value);
        }
    }

    public class Shapes
    {
        public Shape AddTextEffect(MsoPresetTextEffect PresetTextEffect, string Text, string FontName, float FontSize,
            MsoTriState FontBold, MsoTriState FontItalic, float Left, float Top)
        {
            return new Shape();
        }
    }

    public class Shape
    {
        public FillFormat Fill { get; } = new FillFormat();
        public LineFormat Line { get; } = new LineFormat();
        public bool Locked { get; set; }
    }

    public class FillFormat
    {
        public float Transparency { get; set; }
        public ColorFormat ForeColor { get; } = new ColorFormat();
    }

    public class LineFormat
    {
        public float Transparency { get; set; }
    }

    public class ColorFormat
    {
        public int SchemeColor { get; set; }
    }
}
