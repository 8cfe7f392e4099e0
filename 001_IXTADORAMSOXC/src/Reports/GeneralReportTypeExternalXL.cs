/*
 * Builds reports directly in a running Excel instance through COM interop. The Excel application
 * and the current workbook are held in static fields. One Excel process is therefore shared, and
 * each new report replaces the workbook that every instance writes to. Subclasses fill the sheet
 * with the cell, row, font, color, border and protection helpers, which all reach their target
 * through the Worksheet property. They use LastRow, LastColumn and ColumnCount as their own
 * position counters. Excel events pass through private handlers to virtual hooks; closing the
 * report's workbook detaches them and quits Excel, and TakeDown quits Excel directly.
 */
using IXTADOR.AM.GUI;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using IXTADOR.AM.Core.Runtime;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel;
using Microsoft.VisualBasic;
using System.Drawing;
using Microsoft.Office.Interop.Excel;

namespace IXTADOR.AM.SOXC.Reports
{
    public class GeneralReportTypeExternalXL : IReportType
    {
        /// <summary>
        /// Shared by every instance. The first constructor creates it, and it is cleared when the
        /// report's workbook closes or TakeDown runs; after that, the next constructor starts a new
        /// Excel.
        /// </summary>
        protected static Excel.Application application = null;
        /// <summary>
        /// Also static, so the most recent constructor call decides which workbook Workbook,
        /// Worksheet and BeforeBookClose refer to for all instances.
        /// </summary>
        protected static Excel.Workbook book = null;
        protected object selectedObject;

        /// <summary>
        /// The delegates are kept in fields so that BeforeBookClose can detach these same delegate
        /// instances with -=.
        /// </summary>
        private Excel.AppEvents_WorkbookBeforeCloseEventHandler EventDel_BeforeBookClose;
        private Excel.DocEvents_ChangeEventHandler EventDel_CellsChange;
        private Excel.AppEvents_SheetBeforeDoubleClickEventHandler Event_SheetBeforeDoubleClick;
        private Excel.AppEvents_SheetSelectionChangeEventHandler Event_SelectionChange;

        /// <summary>
        /// Starts Excel on first use, opens a new workbook for this report and hooks the
        /// application events to the handlers below; BeforeBookClose unhooks them again.
        /// </summary>
        public GeneralReportTypeExternalXL(object selectedObject)
        {
            this.selectedObject = selectedObject;
            if (application == null)
                application = new Excel.Application();
            // Passing Type.Missing makes Excel create a workbook with its default sheets rather
            // than one based on a template.
            book = application.Workbooks.Add(Type.Missing);

            EventDel_BeforeBookClose = new Excel.AppEvents_WorkbookBeforeCloseEventHandler(BeforeBookClose);
            Event_SheetBeforeDoubleClick = new Excel.AppEvents_SheetBeforeDoubleClickEventHandler(DoSheetBeforeDoubleClick);
            Event_SelectionChange = new Excel.AppEvents_SheetSelectionChangeEventHandler(DocEvents_SelectionChange);
            // The handlers are attached to the application, not to the workbook, so double-click
            // and selection events arrive from any open workbook. Only the close handler checks
            // which workbook is involved.
            application.WorkbookBeforeClose += EventDel_BeforeBookClose;
            application.SheetBeforeDoubleClick += Event_SheetBeforeDoubleClick;
            application.SheetSelectionChange += Event_SelectionChange;
        }

        /// <summary>
        /// Shuts down a workbook
        /// </summary>
        public static void TakeDown()
        {
            // Any exception, including a COM failure from Quit, is caught and ignored.
            try
            {
                if (application != null)
                {
                    if (book != null)
                        book = null;
                    // Quit ends the Excel process. Nulling the field makes the next constructor
                    // create a new Excel.Application.
                    application.Quit();
                    application = null;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the current Workbook
        /// </summary>
        public Excel.Workbook Workbook
        {
            get
            {
                return book;
            }
        }

        /// <summary>
        /// Returns the worksheet associated with this report
        /// </summary>
        public Excel.Worksheet Worksheet
        {
            get
            {
                if (book == null)
                    throw new Exception("No workbook");
                // Returns the active sheet of the shared workbook, or null when that sheet is a
                // chart rather than a worksheet.
                return book.ActiveSheet as Excel.Worksheet;
            }
        }

        protected int nColumnCount = 0;

        public int ColumnCount
        {
            get
            {
                return nColumnCount;
            }
            set
            {
                nColumnCount = value;
            }
        }

        /// <summary>
        /// Counters kept for subclasses; in this class only CreateEmptyRow changes lastrow.
        /// </summary>
        private int lastrow;
        public int LastRow
        {
            get
            {
                return lastrow;
            }
            set
            {
                lastrow = value;
            }
        }
        private int lastcol;
        public int LastColumn
        {
            get
            {
                return lastcol;
            }
            set
            {
                lastcol = value;
            }
        }

        private int Offset()
        {
            return 0;
        }

        protected void Freeze()
        {
            // Stops Excel redrawing while many cells change. Each call needs a matching UnFreeze,
            // or the Excel window stays unrefreshed.
            application.ScreenUpdating = false;
        }

        protected void UnFreeze()
        {
            application.ScreenUpdating = true;
        }

        public Excel.Application Control
        {
            get
            {
                return application;
            }
        }

        /// <summary>
        /// Increments the row count by 1.
        /// This is used so that subclasses can manage when new empty
        /// rows happen in the Excel Workbook/Worksheet
        /// </summary>
        protected void CreateEmptyRow()
        {
            lastrow++;

        }

        public virtual void Print()
        {

        }

        public void AutoFitColumn(int col)
        {

            try
            {
                Excel.Range r;
                // Column indexes are 1-based as in Excel, so col 1 is column A.
                r = (Excel.Range)Worksheet.Columns[col, Type.Missing];
                r.EntireColumn.AutoFit();
            }
            catch (Exception ex)
            {
                //don't show a dialog box.  It activates the macro and
                //causes an error that says can't autosize columns
            }
        }

        public void SetColumnWidth(int col, int width)
        {
            ((Excel.Range)Worksheet.Cells[1, col]).EntireColumn.ColumnWidth = width;
        }

        public void SetCellText(int row, int column, string text)
        {
            if (text == null)
                text = "";
            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;
            // Value2 stores the raw value, without Excel's currency or date conversion.
            range.Value2 = text;
        }

        public void SetWatermark(string mark, float top, float left)
        {
            try
            {
                // Adds WordArt text in 90-point Arial, bold and italic, placed at the given
                // position in points. Note that Excel takes left before top, the reverse of this
                // method's parameters.
                Excel.Shape shp = Worksheet.Shapes.AddTextEffect(Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect1,
                mark, "Arial", 90, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoTrue, left, top);
                shp.Fill.Transparency = 0.85F;
                shp.Line.Transparency = 0.85F;
                shp.Fill.ForeColor.SchemeColor = 22;
                // Locking the shape only takes effect once the sheet is protected, which
                // ProtectContents(true) does next. Any failure in the whole sequence is swallowed.
                shp.Locked = true;
                ProtectContents(true);
            }
            catch (Exception ex)
            {

            }
        }

        public void SetOrientation(int row, int column, Excel.XlOrientation orientation)
        {
            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;
            range.Orientation = orientation;
        }


        public void SetVerticalCellText(int row, int column, string txt,
            string name, float size, bool bold, Color color)
        {
            if (txt == null)
                txt = "";
            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;
            range.Value2 = txt;
            // Information.RGB packs red + green*256 + blue*65536, the byte order Excel's Color
            // properties expect. Color.Red (255,0,0) becomes 255 and Color.Blue becomes 16711680.
            range.Font.Color = Information.RGB(color.R, color.G, color.B);
            range.Font.Name = name;
            range.Font.Size = size;
            range.Font.Bold = bold;
            // Turns the text to read downward within the cell.
            SetOrientation(row, column, Excel.XlOrientation.xlDownward);
        }

        public void SetCoveredCells(int row, int startcol, int endcol, string txt,
          string name, float size, bool bold, Color color)
        {
            if (txt == null)
                txt = "";
            Excel.Range range = Worksheet.Cells[row, startcol] as Excel.Range;
            Excel.Range range1 = Worksheet.Cells[row, endcol] as Excel.Range;
            // get_Range spans the two corner cells. For example, row 1 from column 2 to 5 gives
            // B1:E1, which is merged into one cell holding the centered text.
            Excel.Range range2 = Worksheet.get_Range(range, range1);

            range2.MergeCells = true;
            range2.Value2 = txt;
            range2.Font.Color = Information.RGB(color.R, color.G, color.B);
            range2.Font.Name = name;
            range2.Font.Size = size;
            range2.Font.Bold = bold;
            range2.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
        }


        public void SetCellText(int row, int column, string txt,
            string name, float size, bool bold, Color color)
        {
            if (txt == null)
                txt = "";
            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;
            range.Value2 = txt;
            range.Font.Color = Information.RGB(color.R, color.G, color.B);
            range.Font.Name = name;
            range.Font.Size = size;
            range.Font.Bold = bold;
        }

        public void SetCellFont(int row, int column, string name, Color color, int size, bool bold, bool italic)
        {
            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;
            range.Font.Color = Information.RGB(color.R, color.G, color.B);
            range.Font.Name = name;
            range.Font.Bold = bold;
            range.Font.Italic = italic;
            range.Font.Size = size;
        }

        public void SetRowFont(int row, string name, Color color, int size, bool bold, bool italic)
        {
            // Rows[row, Type.Missing] selects the whole row, so the font applies to every cell in
            // it, including empty ones.
            Excel.Range range = (Excel.Range)Worksheet.Rows[row, Type.Missing];
            range.EntireRow.Font.Color = Information.RGB(color.R, color.G, color.B);
            range.EntireRow.Font.Name = name;
            range.EntireRow.Font.Bold = bold;
            range.EntireRow.Font.Italic = italic;
            range.EntireRow.Font.Size = size;
        }

        public void SetTextWrap(int row, int column)
        {
            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;
            // Left-aligns and wraps the text, so long text stays inside the cell instead of
            // spilling into neighbouring cells.
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            range.WrapText = true;

        }

        public void ColorFill(int row, int start, int end, Color color, bool border)
        {
            try
            {
                Excel.Range range = Worksheet.Cells[row, start] as Excel.Range;
                Excel.Range range1 = Worksheet.Cells[row, end] as Excel.Range;
                // The fill covers one row from column start to column end. When border is set, a
                // single thin outline is drawn round the whole block, not round each cell. Errors
                // are swallowed.
                Excel.Range range2 = Worksheet.get_Range(range, range1);
                range2.Interior.Color = Information.RGB(color.R, color.G, color.B);

                if (border)
                    range2.BorderAround(Excel.XlLineStyle.xlContinuous,
                        Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, null);
            }
            catch (Exception ex)
            {

            }
        }

        public void Borders(int startrow, int startcol, int endrow, int endcol)
        {
            Excel.Range range;

            Excel.Range range1 = Worksheet.Cells[endrow, endcol] as Excel.Range;
            range = Worksheet.Cells[startrow, startcol] as Excel.Range;

            // Setting the four outer edges plus the inside lines gives a full grid. For example,
            // (2,1,4,3) borders every cell of A2:C4.
            Excel.Range range2 = Worksheet.get_Range(range, range1);
            range2.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
            range2.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
            range2.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
            range2.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
            range2.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
            range2.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
        }

        public void SetCellColor(int row, int column, Color color)
        {

            Excel.Range range = Worksheet.Cells[row, column] as Excel.Range;

            // Same RGB packing as in SetVerticalCellText, here applied to the cell background.
            object RGB = Information.RGB(color.R, color.G, color.B);
            range.Interior.Color = RGB;
        }

        public void SetRowColor(int row, Color color)
        {
            Excel.Range range = (Excel.Range)Worksheet.Rows[row, Type.Missing];

            object RGB = Information.RGB(color.R, color.G, color.B);
            range.EntireRow.Interior.Color = RGB;
        }

        public void SetRowAlignment(int row, Excel.XlVAlign v, Excel.XlHAlign h, int height, bool wraptext)
        {
            Excel.Range range = (Excel.Range)Worksheet.Rows[row, Type.Missing];
            range.EntireRow.VerticalAlignment = v;
            range.EntireRow.HorizontalAlignment = h;
            // RowHeight is in points, and the alignment and wrap settings apply to every cell in
            // the row.
            range.EntireRow.RowHeight = height;
            range.EntireRow.WrapText = wraptext;
        }

        public Color Munge(Color c)
        {
            // A Color without a known name reports its ARGB value as an eight-digit lowercase hex
            // Name. A fully opaque one starts with "ff" and is reparsed through FromHtml with a
            // leading "#". Named colors such as Red do not match and come back unchanged.
            if (c.Name.StartsWith("ff"))
                return ColorTranslator.FromHtml("#" + c.Name);
            else
                return c;
        }
        public void Zoom(int scale)
        {
            // Zoom is a percentage, e.g. 75, and applies to whichever Excel window is active.
            Worksheet.Application.ActiveWindow.Zoom = scale;
        }

        public void ProtectContents(bool protect)
        {
            object missing = Type.Missing;
            object volvo = protect;
            // Only the third argument, Contents, takes the flag; every other Protect option stays
            // Type.Missing, so Excel uses its defaults.
            Worksheet.Protect(missing, missing, volvo, missing, missing, missing, missing, missing, missing, missing, missing, missing,
                missing, missing, missing, missing);

        }

        public object SelectedObject
        {
            set
            {
                this.selectedObject = value;
            }
            get
            {
                return this.selectedObject;
            }
        }
        /// <summary>
        /// Returns the worksheet because generic treetabledisplay requires a Table
        /// </summary>
        public Object Table
        {
            get
            {
                return Worksheet;
            }
        }

        /// <summary>
        /// Hook for subclasses. Setting cancel to true stops Excel's own double-click action, such
        /// as entering cell edit mode.
        /// </summary>
        public virtual void OnBeforeDoubleClick(Object sheet, Excel.Range target, ref bool cancel)
        {

        }

        public virtual void OnSelectionChange(Object sheet, Excel.Range target)
        {

        }

        /// <summary>
        /// Private event handler for selection. calls OnSelectionChanged
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="target"></param>
        private void DocEvents_SelectionChange(Object sheet, Excel.Range target)
        {
            // Forwards Excel's selection event to the overridable hook, so subclasses never handle
            // the delegate themselves.
            OnSelectionChange(sheet, target);
        }

        private void DoSheetBeforeDoubleClick(Object sheet, Excel.Range target, ref bool cancel)
        {
            OnBeforeDoubleClick(sheet, target, ref cancel);
        }

        public virtual void OnCellChange(Excel.Range Target)
        {
        }

        private void CellsChange(Excel.Range Target)
        {
            OnCellChange(Target);

        }

        /// <summary>
        /// Takes any actions when the workbook
        /// associated with this class is closed.
        /// If the user closes the workbook, this code will still be called only one time
        /// </summary>
        public void OnBeforeBookClose(Excel.Workbook Wb, ref bool Cancel)
        {
        }

        private void BeforeBookClose(Excel.Workbook Wb, ref bool Cancel)
        {
            // This handler fires for every workbook that closes in the shared Excel. Comparing
            // names limits the cleanup to this report's workbook.
            if (Wb.Name == book.Name)
            {
                OnBeforeBookClose(Wb, ref Cancel);
                // The handlers are detached using the stored delegates, after the hook has run and
                // could have set Cancel.
                application.WorkbookBeforeClose -= EventDel_BeforeBookClose;
                application.SheetBeforeDoubleClick -= Event_SheetBeforeDoubleClick;
                application.SheetSelectionChange -= Event_SelectionChange;

                // Clearing both statics makes the next constructor start a fresh Excel instance
                // and workbook.
                book = null;
                application.Quit();
                application = null;
            }
        }

        /// <summary>
        /// Entry point where subclasses build the report. The base version does nothing and ignores
        /// the monitor.
        /// </summary>
        public virtual void Do(IProgressMonitor monitor)
        {
        }
    }
}
