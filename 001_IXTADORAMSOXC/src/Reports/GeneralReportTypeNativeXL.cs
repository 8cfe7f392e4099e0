/*
 * Builds Excel workbooks for process-model reports through the xlsgen engine and serves as a base
 * that report types extend. The constructor starts an engine and derives an output path from the
 * selected object. It then creates the workbook and a first landscape A4 sheet, and builds a set
 * of shared cell styles. Report code writes through the cell and row helpers, which all act on the
 * current worksheet and share one row counter. Nested sheets are handled by pushing the current
 * sheet, selected object, row and column count onto a stack and popping them back. Close acts only
 * when that stack is empty, then closes the workbook, opens the file and releases the engine.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;

using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Views.ExplorerView;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Runtime;

using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;

using Microsoft.Win32;

using IXTADOR.AM.GUI.Editors;
using Path = System.IO.Path;

namespace IXTADOR.AM.SOXC.Reports {
    /// <summary>
    /// Holds one workbook, its current worksheet and a name-to-sheet table. Every cell helper
    /// writes to whichever sheet Worksheet currently points at, so switching sheets changes where
    /// all later calls land.
    /// </summary>
    public class GeneralReportTypeNativeXL : IReportType {
		private const string ExcelPreferencesSection = "IXTADOR.AM.SOXC.Preferences";

		/// <summary>
		/// Cap on the row counter, applied by CreateEmptyRow only when the manager's ProcessColor
		/// is not Color.Green.
		/// </summary>
		private const int rowLimit=16;
		/// <summary>
		/// Creates a new xlsgen engine object; the constructor calls it once, and Close releases
		/// and clears it.
		/// </summary>
		private static xlsgen.IXlsEngine Start() { return new xlsgen.CoXlsEngine(); }

		/// <summary>
		/// Writes the workbook's summary properties, so the workbook must already exist. The
		/// constructor calls it right after engine.New, with the plugin name as both application
		/// name and author and an empty title.
		/// </summary>
		public void SetProperties(string Appname,string author,string title) {
			book.Properties.SummaryProperties.ApplicationName=Appname;
			book.Properties.SummaryProperties.Author=author;
			book.Properties.SummaryProperties.DocumentTitle=title;
		}

		public string OutputFileName {
			get { return outputFileName;}
			set { outputFileName=value;} 
		}

		/// <summary>
		/// These style accessors return null until CreateDefaultStyles has run. The constructor
		/// runs it last, so they are only usable once construction is finished.
		/// </summary>
		public xlsgen.IXlsStyle DefaultStyle {
			get { return defaultStyle; }
		}

		public xlsgen.IXlsStyle MsgBoxStyle {
			get { return msgBoxStyle; }
		}
		
		public xlsgen.IXlsStyle HeaderVerticalStyle {
			get { return headerVerticalStyle; }
		}
		
		public xlsgen.IXlsStyle HyperlinkStyle {
			get { return hyperlinkStyle;}
		}
		
		public xlsgen.IXlsStyle AltStyle {
			get { return altStyle; }
		}

		public xlsgen.IXlsStyle LaneBreakStyle {
			get { return laneStyle; }
		}
		
		public xlsgen.IXlsStyle PoolBreakStyle {
			get { return poolStyle; }
		}

		public xlsgen.IXlsStyle HeaderStyle {
			get { return headerStyle; }
		}

		public xlsgen.IXlsStyle TotalsStyle {
			get { return totalsStyle; }
		}

		public xlsgen.IXlsStyle SubtotalsStyle {
			get { return subtotalsStyle; }
		}

		public xlsgen.IXlsStyle DiagramBreakStyle {
			get { return diagramStyle; }
		}
		public xlsgen.IXlsStyle NumberStyle {
			get { return numberStyle; }
		}
		public xlsgen.IXlsStyle DefaultRightStyle {
			get { return defaultRightStyle; }
		}

		/// <summary>
		/// Gives the style a thin border on all four sides, each in the same colour packed by RGB.
		/// </summary>
		public void InitBorders(xlsgen.IXlsStyle style,Color color) {
			int bc=RGB(color);
			style.Borders.Top.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			style.Borders.Top.Color=bc;

			style.Borders.Left.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			style.Borders.Left.Color=bc;

			style.Borders.Right.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			style.Borders.Right.Color=bc;

			style.Borders.Bottom.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			style.Borders.Bottom.Color=bc;
		}

		/// <summary>
		/// Copies font name, size, bold and colour, the four alignment settings, the background
		/// colour and all four borders from ss onto ds. Italic, underline and the fill pattern kind
		/// are not copied, so ds keeps its own values for them. That is why the derived styles
		/// below copy first and then override single settings.
		/// </summary>
		public void CopyStyle(xlsgen.IXlsStyle ds,xlsgen.IXlsStyle ss) {
			ds.Font.Name=ss.Font.Name;
			ds.Font.Size=ss.Font.Size;
			ds.Font.Bold=ss.Font.Bold;
			ds.Font.Color=ss.Font.Color;
			
			ds.Alignment.Horizontal=ss.Alignment.Horizontal;
			ds.Alignment.Vertical=ss.Alignment.Vertical;
			ds.Alignment.Orientation=ss.Alignment.Orientation;
			ds.Alignment.Wrap=ss.Alignment.Wrap;

			ds.Pattern.BackgroundColor=ss.Pattern.BackgroundColor;

			ds.Borders.Top.Style=ss.Borders.Top.Style;
			ds.Borders.Top.Color=ss.Borders.Top.Color;

			ds.Borders.Left.Style=ss.Borders.Left.Style;
			ds.Borders.Left.Color=ss.Borders.Left.Color;

			ds.Borders.Bottom.Style=ss.Borders.Bottom.Style;
			ds.Borders.Bottom.Color=ss.Borders.Bottom.Color;

			ds.Borders.Right.Style=ss.Borders.Right.Style;
			ds.Borders.Right.Color=ss.Borders.Right.Color;
		}
		/// <summary>
		/// Colours and fonts read by CreateDefaultStyles. An override of GetDefaultSettings can
		/// change them, because the constructor calls it before the styles are built.
		/// </summary>
		protected Color lanecolor=Color.Wheat;
		protected Color headingcolor=Color.Gray;
		protected Color poolcolor=Color.LightCyan;
		protected Color diagramcolor=Color.LightSteelBlue;

		protected Font normalfont=new Font("Microsoft Sans Serif",8.25F);
		protected Font headingfont=new Font("Microsoft Sans Serif",8.25F);

		protected Color headingfontcolor=Color.White;
		protected Color normalfontcolor=Color.Black;

		protected Color totalscolor=Color.LightSeaGreen;
		protected Color subtotalscolor=Color.LightYellow;
	
		protected Color totalsfontcolor=Color.Black;
		protected Color subtotalsfontcolor=Color.Black;

		protected Font totalsfont=new Font("Microsoft Sans Serif",8.25F);
		protected Font subtotalsfont=new Font("Microsoft Sans Serif",8.25F);

		protected int nBulletedCount=35;

		protected bool bBorders=true;
		protected int HeaderRowHeight=35;
		protected bool WrapHeaderCellText=true;


		protected IXTADOR.AM.Core.Runtime.IProgressMonitor progressmonitor=null;
		/// <summary>
		/// Builds every shared style on the current worksheet, so a sheet must already exist. Order
		/// matters: hyperlinkStyle copies defaultStyle, headerVerticalStyle copies headerStyle and
		/// msgBoxStyle copies laneStyle, so each source must be complete before its copy is made.
		/// Font sizes pass through Convert.ToInt32, so the 8.25 point fonts become size 8.
		/// </summary>
		public virtual void CreateDefaultStyles() {
			defaultStyle=Worksheet.NewStyle();
			defaultStyle.Font.Name=normalfont.Name;
			defaultStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			defaultStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			defaultStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			defaultStyle.Font.Color=RGB(normalfontcolor);
			
			defaultStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			defaultStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			defaultStyle.Alignment.Wrap=0;

			defaultStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			defaultStyle.Pattern.BackgroundColor=RGB(Color.White);

			InitBorders(defaultStyle,Color.Black);

			// Same look as the default cell, plus a single underline and blue text.
			hyperlinkStyle=Worksheet.NewStyle();
			CopyStyle(hyperlinkStyle,defaultStyle);
			hyperlinkStyle.Font.Underlined=xlsgen.enumUnderline.enumUnderlineSingle;
			hyperlinkStyle.Font.Color=RGB(Color.Blue);

			laneStyle=Worksheet.NewStyle();
			laneStyle.Font.Name=normalfont.Name;
			laneStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			laneStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			laneStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			laneStyle.Font.Color=RGB(normalfontcolor);

			laneStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			laneStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			laneStyle.Alignment.Wrap=0;

			laneStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			laneStyle.Pattern.BackgroundColor=RGB(lanecolor);

			InitBorders(laneStyle,Color.Black);

			poolStyle=Worksheet.NewStyle();
			poolStyle.Font.Name=normalfont.Name;
			poolStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			poolStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			poolStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			poolStyle.Font.Color=RGB(normalfontcolor);

			poolStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			poolStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			poolStyle.Alignment.Wrap=0;

			poolStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			poolStyle.Pattern.BackgroundColor=RGB(poolcolor);

			InitBorders(poolStyle,Color.Black);

			headerStyle=Worksheet.NewStyle();
			headerStyle.Font.Name=headingfont.Name;
			headerStyle.Font.Size=Convert.ToInt32(headingfont.Size);
			headerStyle.Font.Bold=Convert.ToInt32(headingfont.Bold);
			headerStyle.Font.Italic=Convert.ToInt32(headingfont.Italic);
			headerStyle.Font.Color=RGB(headingfontcolor);

			headerStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			headerStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			headerStyle.Alignment.Wrap=0;

			headerStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			headerStyle.Pattern.BackgroundColor=RGB(headingcolor);

			InitBorders(headerStyle,Color.Black);

			// Header text turned 90 degrees, wrapped and centred, based on the finished header
			// style.
			headerVerticalStyle=Worksheet.NewStyle();
			CopyStyle(headerVerticalStyle,headerStyle);
			headerVerticalStyle.Alignment.Orientation=90;
			headerVerticalStyle.Alignment.Wrap=1;
			headerVerticalStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignCenter;
	
			altStyle=Worksheet.NewStyle();
			// Takes its font name from headingfont but its size, weight and colour from
			// normalfont, on a light yellow fill.
			altStyle.Font.Name=headingfont.Name;
			altStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			altStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			altStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			altStyle.Font.Color=RGB(normalfontcolor);

			altStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			altStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			altStyle.Alignment.Wrap=0;

			altStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			altStyle.Pattern.BackgroundColor=RGB(Color.LightYellow);

			InitBorders(altStyle,Color.Black);

			totalsStyle=Worksheet.NewStyle();
			totalsStyle.Font.Name=totalsfont.Name;
			totalsStyle.Font.Size=Convert.ToInt32(totalsfont.Size);
			totalsStyle.Font.Bold=Convert.ToInt32(totalsfont.Bold);
			totalsStyle.Font.Italic=Convert.ToInt32(totalsfont.Italic);
			totalsStyle.Font.Color=RGB(totalsfontcolor);

			// Totals and subtotals are right-aligned, unlike the left-aligned body, lane, pool and
			// diagram styles.
			totalsStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignRight;
			totalsStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			totalsStyle.Alignment.Wrap=0;

			totalsStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			totalsStyle.Pattern.BackgroundColor=RGB(totalscolor);

			InitBorders(totalsStyle,Color.Black);

			subtotalsStyle=Worksheet.NewStyle();
			subtotalsStyle.Font.Name=subtotalsfont.Name;
			subtotalsStyle.Font.Size=Convert.ToInt32(subtotalsfont.Size);
			subtotalsStyle.Font.Bold=Convert.ToInt32(subtotalsfont.Bold);
			subtotalsStyle.Font.Italic=Convert.ToInt32(subtotalsfont.Italic);
			subtotalsStyle.Font.Color=RGB(subtotalsfontcolor);

			subtotalsStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignRight;
			subtotalsStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			subtotalsStyle.Alignment.Wrap=0;

			subtotalsStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			subtotalsStyle.Pattern.BackgroundColor=RGB(subtotalscolor);

			InitBorders(subtotalsStyle,Color.Black);

			diagramStyle=Worksheet.NewStyle();
			diagramStyle.Font.Name=normalfont.Name;
			diagramStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			diagramStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			diagramStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			diagramStyle.Font.Color=RGB(normalfontcolor);

			diagramStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			diagramStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			diagramStyle.Alignment.Wrap=0;

			diagramStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			diagramStyle.Pattern.BackgroundColor=RGB(diagramcolor);

			InitBorders(diagramStyle,Color.Black);

			// defaultRightStyle and numberStyle get the same settings: right-aligned, white fill,
			// the subtotals font name with the normal font's size and weight.
			defaultRightStyle=Worksheet.NewStyle();
			defaultRightStyle.Font.Name=subtotalsfont.Name;
			defaultRightStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			defaultRightStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			defaultRightStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			defaultRightStyle.Font.Color=RGB(normalfontcolor);

			defaultRightStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignRight;
			defaultRightStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			defaultRightStyle.Alignment.Wrap=0;

			defaultRightStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			defaultRightStyle.Pattern.BackgroundColor=RGB(Color.White);

			InitBorders(defaultRightStyle,Color.Black);

			numberStyle=Worksheet.NewStyle();
			numberStyle.Font.Name=subtotalsfont.Name;
			numberStyle.Font.Size=Convert.ToInt32(normalfont.Size);
			numberStyle.Font.Bold=Convert.ToInt32(normalfont.Bold);
			numberStyle.Font.Italic=Convert.ToInt32(normalfont.Italic);
			numberStyle.Font.Color=RGB(normalfontcolor);

			numberStyle.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignRight;
			numberStyle.Alignment.Vertical=xlsgen.enumVerticalAlignment.enumVerticalAlignCenter;
			numberStyle.Alignment.Wrap=0;

			numberStyle.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			numberStyle.Pattern.BackgroundColor=RGB(Color.White);

			InitBorders(numberStyle,Color.Black);

			// Starts from the lane style, then becomes bold white wrapped text on a red fill;
			// CreateEmptyRow writes its notice with it.
			msgBoxStyle=Worksheet.NewStyle();
			CopyStyle(msgBoxStyle,laneStyle);
			msgBoxStyle.Pattern.BackgroundColor=RGB(Color.Red);
			msgBoxStyle.Font.Bold=1;
			msgBoxStyle.Alignment.Wrap=1;
			msgBoxStyle.Font.Color=RGB(Color.White);
		}

 		/// <summary>
 		/// Builds the full .xls path for the report. The base name is the Name of a BPObject,
 		/// otherwise the object's ToString. The folder is the project's root URI, or the user's
 		/// Personal folder when no project is found. Example: object "Order Entry" in model file
 		/// "Sales" with report name "Controls" gives Sales_Order_Entry_Controls.xls in that
 		/// project's root. reportname must be set before the call, as the constructor does.
 		/// </summary>
 		public string MakeFileName(object selectedObject) {
 			string 
 			sProposed ="";
 
 
 			//suggested filename..
 			//Check for Unsupported characters
 			if (selectedObject is BPObject) 
 				sProposed = SafeFileName((selectedObject as BPObject).Name);
 			else//It should be a string in this case..
 				sProposed = SafeFileName(selectedObject.ToString());
 
 			//path
 			IProject project=null;
 
 			// An IProjectNode gives its project directly, and no file-name prefix is added in that
 			// case.
 			if (selectedObject is IProjectNode)
 				project=(selectedObject as IProjectNode).Project;
 			else if (selectedObject is BPObject)
 			{
 				BPMNTree tree = (selectedObject as BPObject).Tree as BPMNTree;
 				// A missing tree or file leaves project null, which falls through to the Personal
 				// folder and skips the prefix.
 				IFile file = tree != null ? ModelFileManager.GetFile(tree) : null;
 				project = file != null ? (file as IProjectNode).Project : null;
 				if (project != null)
 				{
 					sProposed =  (file as IWorkspaceNode).Name+"_"+sProposed;
 				}
 			}
 			string sPath="";
 			if (project == null) {
 				sPath=Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
 			} else
 			{
 				sPath=project.RootFolder.URI;
 			}
 			string sFilePath="";
 			// SafeName turns spaces into underscores and drops hyphens and leading punctuation.
 			// The Replace calls then strip slashes, backslashes, colons and question marks, so the
 			// result is one file name rather than a path.
 			sFilePath=SafeName(sProposed).Replace("/","").Replace("\\","").Replace(":","").Replace("?","")+"_"+reportname+".xls";
 			// SafeFileName runs once more on the finished name before it is joined to the folder.
 			return Path.Combine(sPath,SafeFileName(sFilePath));
 		} 
 		private string outputFileName=null;

		private xlsgen.IXlsStyle	defaultStyle=null;

		private xlsgen.IXlsStyle	laneStyle=null;
		private xlsgen.IXlsStyle	poolStyle=null;
		private xlsgen.IXlsStyle	headerStyle=null;
		private xlsgen.IXlsStyle	totalsStyle=null;
		private xlsgen.IXlsStyle	subtotalsStyle=null;
		private xlsgen.IXlsStyle	diagramStyle=null;
		private xlsgen.IXlsStyle	altStyle=null;
		private xlsgen.IXlsStyle	defaultRightStyle=null;
		private xlsgen.IXlsStyle	numberStyle=null;
		private xlsgen.IXlsStyle	hyperlinkStyle=null;
		private xlsgen.IXlsStyle	headerVerticalStyle=null;
		private xlsgen.IXlsStyle	msgBoxStyle=null;
		private xlsgen.IXlsStyle	riskStyle=null;
		private xlsgen.IXlsStyle	controlpointStyle=null;

		/// <summary>
		/// Holds frames of four entries each, pushed by Push and taken back by Pop; Close acts only
		/// when it is empty.
		/// </summary>
		private Stack SheetStack=null;
		/// <summary>
		/// Sheet name after SafeName; it is also the suffix of the output file name.
		/// </summary>
		private string reportname=null;
		/// <summary>
		/// The order of steps is required. reportname comes before MakeFileName, and
		/// GetDefaultSettings before CreateDefaultStyles so that overrides take effect. The
		/// workbook comes before SetProperties and NewSheet, and the first sheet before
		/// CreateDefaultStyles, because styles are created through Worksheet.
		/// </summary>
		public GeneralReportTypeNativeXL(object selectedObject,string sheetname) {
			SelectedObject=selectedObject;
			if (engine == null) engine=Start();
			// 400 is only the starting capacity; the stack grows past it.
			SheetStack=new Stack(400);
			sheets=new Hashtable();
			reportname=SafeName(sheetname);
			GetDefaultSettings();
			OutputFileName=MakeFileName(selectedObject);
			book=engine.New(OutputFileName);
			SetProperties(SOXPlugin.Instance.GetResourceString("Plugin.Name"),SOXPlugin.Instance.GetResourceString("Plugin.Name"),"");
			NewSheet(SafeName(sheetname));
			CreateDefaultStyles();
		}


		/// <summary>
		/// Adds the sheet and makes it current, so later writes go there; push the previous sheet
		/// first to return to it. The name is a Hashtable key, so reusing a name throws
		/// ArgumentException. FindExistingSheet looks names up through SafeName, so sheets meant to
		/// be found that way should be added under SafeName too.
		/// </summary>
		public xlsgen.IXlsWorksheet NewSheet(string sheetname) {
			wksht=book.AddWorksheet(sheetname);
			sheets.Add(sheetname,wksht);
			Worksheet.PageSetup.PaperSize="A4";
			Worksheet.PageSetup.PageOrientation=xlsgen.enumPageOrientation.enumLandscape;
			return Worksheet;
		}

		public bool SheetStackEmpty() {
			return (SheetStack.Count==0);
		}
		/// <summary>
		/// Pushes four values in a fixed order, and Pop must take them back in exactly the reverse
		/// order. LastColumn is not saved.
		/// </summary>
		public void Push(xlsgen.IXlsWorksheet sheet) {
			SheetStack.Push(sheet);
			SheetStack.Push(SelectedObject);
			SheetStack.Push(CurrentRow);
			SheetStack.Push(ColumnCount);
		}

		/// <summary>
		/// Unboxes the two ints first, then restores the object and the sheet, mirroring Push. On
		/// an empty stack it throws InvalidOperationException, so check SheetStackEmpty when
		/// unsure.
		/// </summary>
		public xlsgen.IXlsWorksheet Pop() {
			ColumnCount=(int)SheetStack.Pop();
			CurrentRow=(int)SheetStack.Pop();
			SelectedObject=SheetStack.Pop();
			Worksheet=SheetStack.Pop() as xlsgen.IXlsWorksheet;
			return Worksheet;
		}
		public xlsgen.IXlsWorkbook Workbook {
			get { return book; }
		}
		/// <summary>
		/// Only the outermost report finishes the workbook. While any nested frame is still pushed,
		/// the call does nothing, so nested reports can call Close freely. Once the workbook is
		/// closed, the file is opened with its associated application through the host shell (a
		/// failure to open it is ignored), and the engine is released if it is a COM object, then
		/// cleared.
		/// </summary>
		public void Close() {
			if (SheetStackEmpty()) {
				Workbook.Close();
				IXTADOR.AM.Util.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", OutputFileName, string.Empty, string.Empty, 1);
				if (Marshal.IsComObject(engine)) Marshal.ReleaseComObject(engine);
				engine=null;
			}
		}
		/// <summary>
		/// Both accessors throw a plain Exception while no workbook exists; the setter is how Pop
		/// restores the saved sheet.
		/// </summary>
		public xlsgen.IXlsWorksheet Worksheet {
			get {
				if (book == null) throw new Exception("No workbook");
				return wksht; 
			}
			set { 
				if (book == null) throw new Exception("No workbook");
				wksht=value;
			}
		}

		/// <summary>
		/// Returns null when no sheet was added under the object's name after SafeName.
		/// </summary>
		protected xlsgen.IXlsWorksheet FindExistingSheet(BPObject obj) {
			xlsgen.IXlsWorksheet sheet=sheets[SafeName(obj.Name)] as xlsgen.IXlsWorksheet;
			return sheet;
		}

		public int ColumnCount {
			get { return nColumnCount; }
			set { nColumnCount=value; } 
		}

		/// <summary>
		/// CurrentRow and LastRow read and write the same field, so moving one moves the other.
		/// </summary>
		public int CurrentRow {
			get { return lastrow; }
			set { lastrow=value; }
		}

		public int LastRow {
			get { return lastrow; }
			set { lastrow=value; }			
		}

		public int LastColumn {
			get { return lastcol; }
			set { lastcol=value; }			
		}
		private int Offset() {
			return 0;
		} 
		protected void Freeze() {}
		protected void UnFreeze() {}

		public Object Control {
			get { return null; }
		}
		/// <summary>
		/// Moves the shared row counter down by one. When the manager's ProcessColor is anything
		/// but green and the counter passes rowLimit, it is held at 16, and the notice is written
		/// two rows lower in column 3 with row height 64. Example: at row 16 a call makes it 17, it
		/// is reset to 16, and the message goes to row 18.
		/// </summary>
		protected void CreateEmptyRow() {
			lastrow++;
			if (SOXPlugin.Manager.ProcessColor!=Color.Green && lastrow > rowLimit)
			{
				lastrow=rowLimit;
				string msg="TRIAL MODE";
				Worksheet.set_RowHeight(lastrow+2,64);
				SetCellText(lastrow+2,3,msg,MsgBoxStyle);
			}
		}

		public virtual void Print() {}

		/// <summary>
		/// Fits the column over rows 1 to LastRow. The other overload uses CurrentRow, which is the
		/// same value. The fit is skipped when the range yields no columns object.
		/// </summary>
		public void AutoFitColumn(int col) {
			string arearange=Worksheet.get_AreaToRangeAXAX(1,col,LastRow,col);
			xlsgen.IXlsWorksheetColumns oCols=Worksheet.get_Columns(arearange);
			if (oCols != null) 
				oCols.AutoFit=1;
		}

		public void AutoFitColumn(int startcol,int endcol) {
			string arearange=Worksheet.get_AreaToRangeAXAX(1,startcol,CurrentRow,endcol);
			xlsgen.IXlsWorksheetColumns oCols=Worksheet.get_Columns(arearange);
			if (oCols != null) 
				oCols.AutoFit=1;
		}

		public void HideColumn(int column,bool hideshow) {
			string arearange=Worksheet.get_AreaToRangeAXAX(1,column,1,column);
			xlsgen.IXlsWorksheetColumns oCols=Worksheet.get_Columns(arearange);
			// Convert.ToInt32 maps true to 1, hiding the column, and false to 0, showing it.
			oCols.Hide=Convert.ToInt32(hideshow);
		}

		public void SetColumnWidth(int col,int width) {
			Worksheet.set_ColWidth(col,Convert.ToDouble(width));
		}

		/// <summary>
		/// Applies the normal font, its colour and a white solid fill before writing the text; no
		/// borders are set here. A null text becomes an empty label.
		/// </summary>
		public void SetCellText(int row,int column,string text) {
			if (text == null) text="";
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));

			oRange.Style.Font.Name=normalfont.Name;
			oRange.Style.Font.Size=(int)normalfont.Size;
			oRange.Style.Font.Bold=Convert.ToInt32(normalfont.Bold);
			oRange.Style.Font.Color=RGB(normalfontcolor);

			oRange.Style.Pattern.Pattern=xlsgen.enumPattern.enumPatternSolid;
			oRange.Style.Pattern.BackgroundColor=RGB(Color.White);

			oRange.Apply();
			wksht.set_Label(row,column,text);
		}

		/// <summary>
		/// Writes the label, then copies the given style onto the cell through CopyStyle, so only
		/// the properties CopyStyle carries take effect.
		/// </summary>
		public void SetCellText(int row,int column,string text,xlsgen.IXlsStyle style) {
			if (text == null) text="";
			wksht.set_Label(row,column,text);
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			CopyStyle(oRange.Style,style);
			oRange.Apply();
		}

		public void SetCellFloat(int row,int column,string text,xlsgen.IXlsStyle style) {
			if (text == null) text="0";
			double n=Convert.ToDouble(text);
			wksht.set_Float(row,column,n);
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			CopyStyle(oRange.Style,style);
			oRange.Apply();
		}

		/// <summary>
		/// Convert.ToInt32 accepts whole numbers only: "12" writes 12, while "12.5" or an empty
		/// string throws FormatException. Null becomes 0.
		/// </summary>
		public void SetCellInt(int row,int column,string text,xlsgen.IXlsStyle style) {
			if (text == null) text="0";
				
			int n=Convert.ToInt32(text);
			wksht.set_Number(row,column,n);
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			CopyStyle(oRange.Style,style);
			oRange.Apply();
		}

		/// <summary>
		/// The size is cast to int, so 8.25 becomes 8. These overloads set only the font, and
		/// optionally the fill and wrap, and leave alignment and borders as the range has them.
		/// </summary>
		public void SetCellText(int row,int column,string txt,string name,float size,bool bold,Color color) {
			if (txt == null) txt="";
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Font.Name=name;
			oRange.Style.Font.Size=(int)size;
			oRange.Style.Font.Bold=Convert.ToInt32(bold);
			oRange.Style.Font.Color=RGB(color);
			wksht.set_Label(row,column,txt);
			oRange.Apply();
		}

		public void SetCellText(int row,int column,string txt,string name,float size,bool bold,Color color,Color cellColor) {
			if (txt == null) txt="";
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Font.Name=name;
			oRange.Style.Font.Size=(int)size;
			oRange.Style.Font.Bold=Convert.ToInt32(bold);
			oRange.Style.Font.Color=RGB(color);
			
			oRange.Style.Pattern.BackgroundColor=RGB(cellColor);
			wksht.set_Label(row,column,txt);
			oRange.Apply();
		}

		public void SetCellText(int row,int column,string txt,string name,float size,bool bold,Color color,Color cellColor,bool wrap) {
			if (txt == null) txt="";
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Font.Name=name;
			oRange.Style.Font.Size=(int)size;
			oRange.Style.Font.Bold=Convert.ToInt32(bold);
			oRange.Style.Font.Color=RGB(color);
			
			oRange.Style.Pattern.BackgroundColor=RGB(cellColor);
			oRange.Style.Alignment.Wrap=Convert.ToInt32(wrap);
			wksht.set_Label(row,column,txt);
			oRange.Apply();
		}
		public void SetCellFont(int row,int column,string name,Color color,int size,bool bold,bool italic,bool underline) {
			xlsgen.IXlsRange oRange=wksht.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Font.Name=name;
			oRange.Style.Font.Size=size;
			oRange.Style.Font.Bold=Convert.ToInt32(bold);
			oRange.Style.Font.Italic=Convert.ToInt32(italic);
			oRange.Style.Font.Color=RGB(color);
			oRange.Apply();
		}

		public void SetRowFont(int row,string name,Color color,int size,bool bold,bool italic) {
			// The range covers the row from column 1 to ColumnCount.
			string arearange=Worksheet.get_AreaToRangeAXAX(row,1,row,ColumnCount);
			xlsgen.IXlsRange oRange=Worksheet.NewRange(arearange);
			oRange.Style.Font.Name=name;
			oRange.Style.Font.Color=RGB(color);
			oRange.Style.Font.Size=size;
			oRange.Style.Font.Bold=Convert.ToInt32(bold);
			oRange.Style.Font.Italic=Convert.ToInt32(italic);
			oRange.Apply();
		}
		
		public void SetTextWrap(int row,int column) {
			xlsgen.IXlsRange oRange=Worksheet.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Alignment.Wrap=1;
			oRange.Style.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			oRange.Apply();
		}

		/// <summary>
		/// Styles each cell separately, from start up to but not including end; ColorFill below
		/// includes end. Example: start 2, end 5 fills columns 2, 3 and 4 here, but columns 2 to 5
		/// in ColorFill. Without borders, every side is set to none.
		/// </summary>
		public void ColorFillEach(int row,int start,int end,Color color,bool borders) {
			for (int i=start;i<end;i++)
			{
				xlsgen.IXlsRange oRange=Worksheet.NewRange(wksht.get_CellToRangeAX(row,i));
				oRange.Style.Pattern.BackgroundColor=RGB(color);
				if (borders)
				{
					oRange.Style.Borders.Top.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
					oRange.Style.Borders.Top.Color=RGB(Color.Black);

					oRange.Style.Borders.Left.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
					oRange.Style.Borders.Left.Color=RGB(Color.Black);

					oRange.Style.Borders.Right.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
					oRange.Style.Borders.Right.Color=RGB(Color.Black);

					oRange.Style.Borders.Bottom.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
					oRange.Style.Borders.Bottom.Color=RGB(Color.Black);
				}
				else
				{
					oRange.Style.Borders.Top.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
					oRange.Style.Borders.Left.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
					oRange.Style.Borders.Right.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
					oRange.Style.Borders.Bottom.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
				}
				oRange.Apply();

			}
		}

		/// <summary>
		/// Styles the whole range from start to end inclusive in one Apply.
		/// </summary>
		public void ColorFill(int row,int start,int end,Color color,bool borders) {
			string arearange=Worksheet.get_AreaToRangeAXAX(row,start,row,end);
			xlsgen.IXlsRange oRange=Worksheet.NewRange(arearange);
			oRange.Style.Pattern.BackgroundColor=RGB(color);
			if (borders) {
				oRange.Style.Borders.Top.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
				oRange.Style.Borders.Top.Color=RGB(Color.Black);

				oRange.Style.Borders.Left.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
				oRange.Style.Borders.Left.Color=RGB(Color.Black);

				oRange.Style.Borders.Right.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
				oRange.Style.Borders.Right.Color=RGB(Color.Black);

				oRange.Style.Borders.Bottom.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
				oRange.Style.Borders.Bottom.Color=RGB(Color.Black);
			}
			else {
				oRange.Style.Borders.Top.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
				oRange.Style.Borders.Left.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
				oRange.Style.Borders.Right.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
				oRange.Style.Borders.Bottom.Style=xlsgen.enumBorderStyle.enumBorderStyleNone;
			}
			oRange.Apply();
		}

		/// <summary>
		/// An unnamed Color's Name is its ARGB hex, so one starting with "ff" is fully opaque. Such
		/// a colour is rebuilt through ColorTranslator.FromHtml with a "#" in front. Named colours
		/// and other alpha values are returned unchanged.
		/// </summary>
		public Color Munge(Color c) {
			if (c.Name.StartsWith("ff"))
				return ColorTranslator.FromHtml("#"+c.Name);
			else
				return c;
		}

		public void SetOrientation(int row,int column,int orientation) {
			xlsgen.IXlsRange oRange=Worksheet.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Alignment.Orientation=orientation;
			oRange.Apply();
		}

		/// <summary>
		/// Writes the text through the font overload, then rotates the cell 90 degrees.
		/// </summary>
		public void SetVerticalCellText(int row,int column,string txt,string name,float size,bool bold,Color color) {
			if (txt == null) txt="";
			SetCellText(row,column,txt,name,size,bold,color);
			SetOrientation(row,column,90); 
		}

		public void Zoom(int scale) {
			Worksheet.Zoom=scale;
		}
		public void SetWatermark(string mark,float top,float left) {
			}
		public void Borders(int startrow,int startcol,int endrow,int endcol) {
			string arearange=Worksheet.get_AreaToRangeAXAX(startrow,startcol,endrow,endcol);
			xlsgen.IXlsRange oRange=Worksheet.NewRange(arearange);
			oRange.Style.Borders.Top.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			oRange.Style.Borders.Top.Color=RGB(Color.Black);
			
			oRange.Style.Borders.Left.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			oRange.Style.Borders.Left.Color=RGB(Color.Black);
			
			oRange.Style.Borders.Right.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			oRange.Style.Borders.Right.Color=RGB(Color.Black);
			
			oRange.Style.Borders.Bottom.Style=xlsgen.enumBorderStyle.enumBorderStyleThin;
			oRange.Style.Borders.Bottom.Color=RGB(Color.Black);

			oRange.Apply();
		}

		/// <summary>
		/// The text goes into startcol before the merged range is created, so it shows in the
		/// merged block. The font and left alignment are applied across the whole range.
		/// </summary>
		public void SetCoveredCells(int row,int startcol,int endcol,string txt,string name,float size,bool bold,Color color) {
			if (txt == null) txt="";
			string arearange=Worksheet.get_AreaToRangeAXAX(row,startcol,row,endcol);
			Worksheet.set_Label(row,startcol,txt);
			xlsgen.IXlsRange oRange=Worksheet.NewRange(arearange);
			xlsgen.IXlsMergedCells oMerged=oRange.NewMergedCells();
			oRange.Style.Font.Size=Convert.ToInt32(size);
			oRange.Style.Font.Bold=Convert.ToInt32(bold);
			oRange.Style.Font.Name=name;
			oRange.Style.Font.Color=RGB(color);
			oRange.Style.Alignment.Horizontal=xlsgen.enumHorizontalAlignment.enumHorizontalAlignLeft;
			oRange.Apply();
		}

		public void SetCellColor(int row,int column,Color color) {
			xlsgen.IXlsRange oRange=Worksheet.NewRange(wksht.get_CellToRangeAX(row,column));
			oRange.Style.Pattern.BackgroundColor=RGB(color);
			oRange.Apply();
		}
		/// <summary>
		/// The row helpers span column 1 to ColumnCount, so set ColumnCount before using them.
		/// </summary>
		public void SetRowColor(int row,Color color) {
			string arearange=Worksheet.get_AreaToRangeAXAX(row,1,row,ColumnCount);
			xlsgen.IXlsRange oRange=Worksheet.NewRange(arearange);
			oRange.Style.Pattern.BackgroundColor=RGB(color);
			oRange.Apply();
		}
		/// <summary>
		/// Applies wrap and both alignments across the row, then sets the row height through
		/// set_RowHeight as a separate step.
		/// </summary>
		public void SetRowAlignment(int row,xlsgen.enumVerticalAlignment v,xlsgen.enumHorizontalAlignment h,int height,bool wraptext){
			string arearange=Worksheet.get_AreaToRangeAXAX(row,1,row,ColumnCount);
			xlsgen.IXlsRange oRange=Worksheet.NewRange(arearange);
			oRange.Style.Alignment.Wrap=Convert.ToInt32(wraptext);
			oRange.Style.Alignment.Vertical=v;
			oRange.Style.Alignment.Horizontal=h;
			oRange.Apply();
			Worksheet.set_RowHeight(row,Convert.ToDouble(height));
		}
		public void ProtectContents(bool protect){
			// Sets the sheet's content lock flag: true gives 1, false gives 0.
			Worksheet.LockProperties.Content=Convert.ToInt32(protect);
		}

		protected object selectedObject=null;

		public object SelectedObject {
			get { return selectedObject; }
			set { selectedObject=value; }
		}
		/// <summary>
		/// Packs the colour with red in the high byte, then green, then blue; alpha is dropped.
		/// Example: Color.Red (255, 0, 0) gives 0xFF0000, that is 16711680, and Color.Blue gives
		/// 255.
		/// </summary>
		public int RGB (Color col) {
			int color=0;
			color=col.R; color <<= 8;
			color|=col.G; color <<= 8;
			color|=col.B;
			return color;
		}
		public object Table {
			get  { return Worksheet;}
		}

		/// <summary>
		/// Removes &lt;, &gt;, |, = and each Environment.NewLine sequence; all other characters
		/// stay. A null argument throws NullReferenceException.
		/// </summary>
		public string SafeFileName(string proposed) {
			string safe=proposed;
			safe=safe.Replace("<","");
			safe=safe.Replace(">","");
			safe=safe.Replace("|","");
			safe=safe.Replace("=","");
			safe=safe.Replace(System.Environment.NewLine,"");
			return safe;
		}		
		/// <summary>
		/// TrimStart strips the listed characters only from the start of the string. After that,
		/// spaces become underscores, hyphens are dropped and full-width brackets are removed
		/// anywhere. Example: "(Order-Entry) Step" becomes "OrderEntry)_Step", since the closing
		/// parenthesis is not at the start.
		/// </summary>
		public string SafeName(string proposed) {
			string safe="";
			char [] trimChars={'\u3BFF'
								  ,'\u3DFF'
								  ,'='
								  ,'('
								  ,')'
								  ,']'
								  ,'.'
								  ,'?'
								  ,'!'
								  ,'*'
								  ,'['
								  ,'/'
								  ,']'
								  ,'['
								  ,']'
								  ,'\\'
								  ,'\'' };
		
			safe=proposed.TrimStart(trimChars);
			safe=safe.Replace(" ","_");
			safe=safe.Replace("-","");
			char [] t1={'［'};
			char [] t2={'］'};
			safe=safe.Replace(t1[0].ToString(),"");
			safe=safe.Replace(t2[0].ToString(),"");
			System.Text.StringBuilder s=new System.Text.StringBuilder();
			char [] t3=safe.ToCharArray();
			foreach (char c in t3) {
				if (c == t1[0]  || c == t2[0]) continue;
				s.Append(c);
			}
			
			return s.ToString();
		}
		/// <summary>
		/// Counts entries that are BPD_Task or derive from it. Null entries and other objects are
		/// skipped, and an empty list gives 0.
		/// </summary>
		public int TaskCount(ArrayList list) {
			int tasks=0;
			foreach (object o in list) {
				if (o is BPD_Task)
					tasks++;
			}
			return tasks;
		}
		int lastrow=1,lastcol=1;
		/// <summary>
		/// Hook for subclasses to change colours, fonts and other settings; the constructor runs it
		/// before the file name and the styles are made.
		/// </summary>
		protected virtual void GetDefaultSettings() {}
		protected int nColumnCount=0;
		private xlsgen.IXlsEngine engine=null;
		private xlsgen.IXlsWorkbook book=null;
		private xlsgen.IXlsWorksheet wksht=null;
		private Hashtable sheets=null;
		/// <summary>
		/// The base writes nothing; a report type fills the sheet in its override.
		/// </summary>
		public virtual void Do(IXTADOR.AM.Core.Runtime.IProgressMonitor monitor) {}
		protected ArrayList rowvalues=null;
	}
}
