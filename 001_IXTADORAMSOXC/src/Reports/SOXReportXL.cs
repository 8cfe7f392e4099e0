/*
 * Builds an Excel worksheet, through the helpers of GeneralReportTypeExternalXL, that lists each
 * process-model object under the selected object carrying a "SOXcBag" property, together with its
 * risks, control points, tests and review dates. Do drives the work: CreateColumns reads the
 * preferences and writes three header rows, then the object tree is walked in collection order,
 * writing a coloured break row per container and a block of rows per bag. Every column index
 * passes through XlateColumn, which shifts logical columns by assertioncount and cosocount. Those
 * counts are set while the headers are built, so headers must be written before any data row.
 */
namespace IXTADOR.AM.SOXC.Reports
{
	using System;
	using System.Drawing;
	using System.Text;
	using System.Windows;
	using System.Xml.Serialization;
	using System.Windows.Forms;
	using System.Collections;
	using System.Resources;

	using IXTADOR.AM.Util;
	using IXTADOR.AM.SOXC;
	using IXTADOR.AM.SOXC.RiskControl;
	using IXTADOR.AM.Core.Runtime;

	using XPTable.Models;
	using XPTable.Editors;
	using IXTADOR.AM.GUI.Editors;
	using IXTADOR.AM.GUI.Editors.Property;

	using IXTADOR.AM.Core.Runtime.Preferences;
	using IXTADOR.AM.GUI.Plugin;
	using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
	using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
	using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
	using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;

	/// <summary>
	/// Summary description for SOXReport.
	/// </summary>
	public class SOXReportXL : GeneralReportTypeExternalXL
	{
		const int headerFontSize = 9;
		const int cellFontSize = 9;
		/// <summary>
		/// Defaults copied into headerrowheight and wraptext below; GetDefaultSettings replaces
		/// them with the "HeaderRowHeight" and "WrapHeaderCellText" preferences when those are set.
		/// </summary>
		const int headerRowHeight = 35;
		const bool WrapText = true;

		/// <summary>
		/// Preference section from which GetDefaultSettings reads every colour, font, row-height
		/// and wrap setting.
		/// </summary>
		const string SOXPreferencesSection = "IXTADOR.AM.SOXC.Preferences";

		/// <summary>
		/// Logical column order of the sheet. Values 1 to 11 are fixed sheet columns. Assertions
		/// and Cosos each mark the first column of a group whose width depends on how many criteria
		/// the manager holds. Later values are moved right by XlateColumn. xEndColumn is one past
		/// the last real column, so XlateColumn(xEndColumn) - 1 gives the last data column.
		/// </summary>
		public enum Cols
		{
			Diagram = 1,
			Pool,
			Lane,
			Activity_Definition, 
			Actual_Rating,
			Evaluation,
			Risk,
			RiskName,
			RiskKind,
			RiskImportance,
			RiskDescription,
			Assertions, 
			Cosos,
			CPName,
			CPCode,
			CPControlType,
			CPFrequency,
			CPDescription,
			Start_Workflow,
			TestName,
			TestCode,
			SubTestName,
			ControlPattern,
			CheckingMethod,
			NumberOfSamples,
			TestDescription,
			LastEvaluation,
			LastEvaluator,
			LastUpdate,
			LastUpdater,
			LastExternalReview,
			xEndColumn
		}

		/// <summary>
		/// Values match the row numbers CreateColumns writes: 1 for the group headings, 2 for the
		/// category labels and 3 for the vertical property names.
		/// </summary>
		public enum HeaderRows
		{
			Headings = 1,
			Categories = 2,
			Properties = 3
		}

		/// <summary>
		/// Maps a logical column to a sheet column. The Assertions group is assertioncount wide and
		/// the Cosos group is cosocount wide, so Cosos moves by assertioncount - 1 and everything
		/// after it moves by both widths minus 2. Example with 3 assertions and 2 cosos: the
		/// assertions occupy 12 to 14, Cosos maps to 13 + 3 - 1 = 15, and CPName maps to 14 + 3 + 2
		/// - 2 = 17. The counts are read at call time, so results past Assertions are only final
		/// after CreateAssertionColumns and CreateCOSOColumns have run.
		/// </summary>
		public int XlateColumn(SOXReportXL.Cols logicalColumn)
		{
			// Nothing before the assertion group varies in width, so these enum values are already
			// sheet columns.
			if(logicalColumn <= Cols.Assertions)	//these are original columns from 1.3
				return (int)logicalColumn;				//consts here match original consts above

			//if we insert columns, the first is the demarkation of RiskDescription
			//next assertions columns. push end by assertioncount - 1
			if(logicalColumn == Cols.Cosos)				// These are new consts opening up with assertions
				return (int)logicalColumn + assertioncount - 1; //  and offset by added assertion colummns

			//next, we want compliance cols over
			if(logicalColumn >= Cols.CPName)
				return (int)logicalColumn + assertioncount + cosocount - 2;

			return 0;			//error case
		}

		Color headingrowcolor = Color.Yellow;
		Color headingrowfontcolor = Color.Black;

		Color categoriesrowcolor = Color.Green;
		Color categoriesrowfontcolor = Color.Black;

		Color propertiesrowcolor = Color.MediumPurple;
		Color propertiesrowfontcolor = Color.Black;

		/// <summary>
		/// Fill colours for each column group. The initializers apply only when the matching
		/// preference read in GetDefaultSettings comes back null or empty.
		/// </summary>
		Color processmodelcolor = Color.Wheat;
		Color attributescolor = Color.Tan;
		Color cososcolor = Color.Tan;
		Color compliancecolor = Color.LightPink;
		Color riskcolor = Color.LightPink;
		Color controlpointcolor = Color.LightCyan;
		Color lanebreakcolor = Color.Wheat;
		Color headercellcolor = Color.Gray;
		Color poolbreakcolor = Color.LightCyan;
		Color diagrambreakcolor = Color.LightSteelBlue;
		/// <summary>
		/// Default fonts. They are replaced by the "HeaderFont" and "CellFont" preferences when
		/// those hold a font string.
		/// </summary>
		Font cellfont = new Font("Microsoft Sans Serif", 10);
		Font headerfont = new Font("Microsoft Sans Serif", 10);
		Color headerfontcolor = Color.White;
		Color cellfontcolor = Color.Black;
		int headerrowheight = headerRowHeight;
		bool wraptext = WrapText;
		/// <summary>
		/// Widths of the two variable column groups, read by XlateColumn. assertioncount is reset
		/// in CreateAssertionColumns. cosocount is only ever incremented and starts from this
		/// initializer.
		/// </summary>
		int assertioncount = 0;
		/// <summary>
		/// Number of bagged objects under the selection. Do uses it as the total work passed to the
		/// progress monitor.
		/// </summary>
		int soxcount = 0;
		public int cosocount = 0;

		/// <summary>
		/// The selected object is kept by the base class; Do reads it as selectedObject and walks
		/// the tree below it.
		/// </summary>
		public SOXReportXL(object selectedObject) : base(selectedObject) {}

        /// <summary>
        /// Called at the end of CreateColumns, before any data row exists. It gives the long text
        /// columns a fixed width of 20. SetColumnAttributes later auto-fits some of the same
        /// columns again, including CPDescription, TestName and TestDescription, once data is in
        /// place.
        /// </summary>
        public void PresetColumnAttributes()
        {
            SetColumnWidth(XlateColumn(Cols.Activity_Definition), 20);
            AutoFitColumn(29);
            AutoFitColumn(XlateColumn(Cols.Risk));
            AutoFitColumn(XlateColumn(Cols.Diagram));
            AutoFitColumn(XlateColumn(Cols.Pool));
            AutoFitColumn(XlateColumn(Cols.Lane));
            SetColumnWidth(XlateColumn(Cols.RiskName), 20);
            SetColumnWidth(XlateColumn(Cols.RiskDescription), 20);
            SetColumnWidth(XlateColumn(Cols.CPName), 20);
            SetColumnWidth(XlateColumn(Cols.CPDescription), 20);
            SetColumnWidth(XlateColumn(Cols.TestName), 20);
            SetColumnWidth(XlateColumn(Cols.TestDescription), 20);
        }

		/// <summary>
		/// Runs last in Do, after every data row has been written, so auto-fit measures real
		/// contents. All calls share one try block, so the first call that throws skips the rest,
		/// including the header row styling and the borders.
		/// </summary>
		public void SetColumnAttributes()
		{
            // attempt to grab the exceptions below and move on.
			try
			{
				AutoFitColumn(XlateColumn(Cols.Evaluation));
				AutoFitColumn(XlateColumn(Cols.CPDescription));
				AutoFitColumn(XlateColumn(Cols.CPFrequency));
				AutoFitColumn(XlateColumn(Cols.CPControlType));
				AutoFitColumn(XlateColumn(Cols.Start_Workflow));
				AutoFitColumn(XlateColumn(Cols.TestName));
				AutoFitColumn(XlateColumn(Cols.TestDescription));
				AutoFitColumn(XlateColumn(Cols.TestCode));
				AutoFitColumn(XlateColumn(Cols.SubTestName));

				SetRowFont(1, this.headerfont.Name, this.headingrowfontcolor, (int)this.headerfont.Size, true, false);
				SetRowAlignment(1, Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter, Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter, this.headerrowheight, this.wraptext);
				// Borders run from row 3, the property-name row, to the last written row, across
				// columns 1 to the last data column. Example with 3 assertions and 2 cosos: 32 + 3
				// + 2 - 2 - 1 = 34, the LastExternalReview column.
				Borders(3, 1, this.LastRow, XlateColumn(Cols.xEndColumn) - 1);
			}
			catch(Exception) {}			//allow this to fail
		}

		/// <summary>
		/// Reads each setting from the SOX preference section, passing a name as the third
		/// argument. A field is only replaced when the value is non-null and non-empty, otherwise
		/// its initializer stays. Colour names go through Color.FromName and then Munge. The method
		/// runs at the start of CreateColumns, so the header fills already use these values.
		/// </summary>
		void GetDefaultSettings()
		{
			string sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "DiagramBreakColor", "LightSteelBlue");

			if(sValue != null && sValue.Length > 0)				
				diagrambreakcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "HeaderCellColor", "Gray");

			if(sValue != null && sValue.Length > 0)
				headercellcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "PoolBreakColor", "LightCyan");

			if(sValue != null && sValue.Length > 0)
				poolbreakcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "LaneBreakColor", "Wheat");

			if(sValue != null && sValue.Length > 0)
				lanebreakcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "HeaderRowHeight", "35");

			// Convert.ToInt32 throws FormatException for non-numeric text. Nothing in this method
			// catches it, so it reaches the catch in Do, which logs it and ends the report there.
			if(sValue != null && sValue.Length > 0)
				headerrowheight = Convert.ToInt32(sValue);

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "WrapHeaderCellText", "true");

			// Convert.ToBoolean accepts only "true" or "false" (case-insensitive); any other text
			// throws the same way.
			if(sValue != null && sValue.Length > 0)
				wraptext = Convert.ToBoolean(sValue);

			// FontConverter parses a font description string into a Font. HeaderFont and CellFont
			// are read without a fallback, so an unset preference leaves the field initializer in
			// place.
			FontConverter fc = new FontConverter();
			
			sValue = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "HeaderFont");

			if(sValue != null && sValue.Length > 0)
                this.headerfont = (Font)fc.ConvertFromString(sValue);

			sValue = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "CellFont");

			if(sValue != null && sValue.Length > 0)
				this.cellfont = (Font)fc.ConvertFromString(sValue);
			
			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "HeaderFontColor", "White");

			if(sValue != null && sValue.Length > 0)
				headerfontcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "CellFontColor", "Black");

			if(sValue != null && sValue.Length > 0)
				cellfontcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "AssertionColor", "Yellow");

			if(sValue != null && sValue.Length > 0)
				attributescolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "ComplianceColor", "LightPink");

			if(sValue != null && sValue.Length > 0)
				compliancecolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "ControlPointColor", "LightSkyBlue");

			if(sValue != null && sValue.Length > 0)
				controlpointcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "RiskColor", "LightPink");

			if(sValue != null && sValue.Length > 0)
				riskcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "ProcessRelatedColor", "Gold");

			if(sValue != null && sValue.Length > 0)
				processmodelcolor = Munge(Color.FromName(sValue));

			sValue = GUIPlugin.Workbench.Preferences.GetValue(SOXReportXL.SOXPreferencesSection, "CosoColor", "Yellow");

			if(sValue != null && sValue.Length > 0)
				cososcolor = Munge(Color.FromName(sValue));
		}

		/// <summary>
		/// Appends one vertical header cell per criterion at ColumnCount + 1. CreateColumns leaves
		/// ColumnCount at 11 before calling this, so the first criterion lands on column 12, which
		/// is Cols.Assertions. EnumerateAssertions later walks the same list in the same order to
		/// place its marks under these headers. assertioncount is reset first so that XlateColumn
		/// sees only this pass.
		/// </summary>
		public void CreateAssertionColumns(int row)
		{
			assertioncount = 0;
			foreach(SOXAssertion a in SOXPlugin.Manager.Criteria.list)
			{
				this.ColumnCount = this.ColumnCount + 1;
				this.ColorFill(row, this.ColumnCount, this.ColumnCount, attributescolor, true);
				this.SetVerticalCellText(row, this.ColumnCount, a.Criteria, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
				AutoFitColumn(this.ColumnCount);
				assertioncount++;
			}

			string s = SOXPlugin.Message.GetString("Message.Assertions");
            // Merged category label on the row above, spanning the new columns. Example: with 3
            // assertions the span is 12 to 3 - 1 + 12 = 14.
            SetCoveredCells(row - 1, (int)Cols.Assertions, assertioncount - 1 + (int)Cols.Assertions, s, this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
            ColorFill(row - 1, (int)Cols.Assertions, assertioncount - 1 + (int)Cols.Assertions, attributescolor, true);
		}

		/// <summary>
		/// Continues from the ColumnCount left by CreateAssertionColumns, so the first coso header
		/// lands at 12 + assertioncount, the same column XlateColumn(Cols.Cosos) returns. It must
		/// run after CreateAssertionColumns because that value depends on assertioncount.
		/// </summary>
		public void CreateCOSOColumns(int row)
		{
			foreach(SOXAssertion a in SOXPlugin.Manager.Cosos.list)
			{
                ColumnCount = ColumnCount + 1;
                ColorFill(row, ColumnCount, ColumnCount, cososcolor, true);
                SetVerticalCellText(row, ColumnCount, a.Criteria, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor);
                AutoFitColumn(ColumnCount);
				cosocount++;
			}

			string s = SOXPlugin.Message.GetString("Message.COSO");
			// Example with 3 assertions and 2 cosos: XlateColumn(Cols.Cosos) is 15, so the label
			// spans 15 to 2 - 1 + 15 = 16.
			SetCoveredCells(row - 1, XlateColumn(Cols.Cosos), cosocount - 1 + XlateColumn(Cols.Cosos), s, this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
			ColorFill(row - 1, XlateColumn(Cols.Cosos), cosocount - 1 + XlateColumn(Cols.Cosos), cososcolor, true);
		}

		/// <summary>
		/// Writes the three header rows and sets both group widths. The first 11 columns use
		/// XlateColumn values that do not depend on the counts. The assertion and coso groups are
		/// created next, and only after that are the shifted columns from CPName onward used.
		/// ColumnCount is advanced once per header, so at the end it equals the last data column.
		/// </summary>
		public void CreateColumns()
		{
			GetDefaultSettings();
            
			CreateEmptyRow();

			// default
			string s = SOXPlugin.Message.GetString("Location.Name");
			// Category row 2. The location label spans Diagram to Lane; the Activity_Definition
			// cell gets the fill without a label.
			SetCoveredCells(2, XlateColumn(Cols.Diagram), XlateColumn(Cols.Lane), s, this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
			ColorFill(2, XlateColumn(Cols.Diagram), XlateColumn(Cols.Lane), processmodelcolor, true);
			ColorFill(2, XlateColumn(Cols.Activity_Definition), XlateColumn(Cols.Activity_Definition), processmodelcolor, false);

			s = SOXPlugin.Message.GetString("Message.Scoring");
			SetCoveredCells(2, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Evaluation), s, this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
			ColorFill(2, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Actual_Rating), riskcolor, true);

			s = SOXPlugin.Message.GetString("Message.Identification");
			SetCoveredCells(2, XlateColumn(Cols.Risk), XlateColumn(Cols.RiskName), "Identification", this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
			ColorFill(2, XlateColumn(Cols.Risk), XlateColumn(Cols.RiskDescription), riskcolor, true);
			CreateEmptyRow();

			// reset the actual column count here because creation
			// routines end with addcolumn.
			this.ColumnCount = 0;
			// Row 3 holds the property names. Each block writes a vertical label, fills that one
			// cell and advances ColumnCount. After RiskDescription, ColumnCount is 11.
			int rownum = 3;

			// set the property names on the header rows
			s = SOXPlugin.Message.GetString("Diagram.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.Diagram), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Diagram), XlateColumn(Cols.Diagram), processmodelcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Pool.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.Pool), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Pool), XlateColumn(Cols.Pool), processmodelcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Lane.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.Lane), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Lane), XlateColumn(Cols.Lane), processmodelcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("ProcessEntity.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.Activity_Definition), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Activity_Definition), XlateColumn(Cols.Activity_Definition), processmodelcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("PropertyNames.ActualComplianceRating");
			SetVerticalCellText(rownum, XlateColumn(Cols.Actual_Rating), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Actual_Rating), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("PropertyNames.Evaluation");
			SetVerticalCellText(rownum, XlateColumn(Cols.Evaluation), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Evaluation), XlateColumn(Cols.Evaluation), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("RiskNumber.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.Risk), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Risk), XlateColumn(Cols.Risk), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Risk.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.RiskName), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.RiskName), XlateColumn(Cols.RiskName), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Kind.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.RiskKind), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.RiskKind), XlateColumn(Cols.RiskKind), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Importance.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.RiskImportance), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.RiskImportance), XlateColumn(Cols.RiskImportance), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.Description");
			SetVerticalCellText(rownum, XlateColumn(Cols.RiskDescription), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.RiskDescription), XlateColumn(Cols.RiskDescription), riskcolor, true);
			ColumnCount = ColumnCount + 1;

			// create the assertion columns here
			CreateAssertionColumns(rownum);
			// After this call ColumnCount is 11 + assertioncount + cosocount, and XlateColumn
			// returns final positions for every column.
			CreateCOSOColumns(rownum);
			// end assertion
			s = SOXPlugin.Message.GetString("Message.ControlPoints");
			// Category labels for the control-point and test groups go on row 2, above the
			// property names, using the now-shifted columns.
			SetCoveredCells(rownum - 1, XlateColumn(Cols.CPName), XlateColumn(Cols.Start_Workflow), s, this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
			ColorFill(rownum - 1, XlateColumn(Cols.CPName), XlateColumn(Cols.Start_Workflow), controlpointcolor, true);

			s = SOXPlugin.Message.GetString("Message.TestPoints");
			SetCoveredCells(rownum - 1, XlateColumn(Cols.TestName), XlateColumn(Cols.TestDescription), s, this.headerfont.Name, this.headerfont.Size, true, this.categoriesrowfontcolor);
			ColorFill(rownum - 1, XlateColumn(Cols.TestName), XlateColumn(Cols.TestDescription), controlpointcolor, true);
			
			s = SOXPlugin.Message.GetString("Message.Name");
			SetVerticalCellText(rownum, XlateColumn(Cols.CPName), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.CPName), XlateColumn(Cols.CPName), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.IDCode");
			SetVerticalCellText(rownum, XlateColumn(Cols.CPCode), s, headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.CPCode), XlateColumn(Cols.CPCode), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("PropertyNames.ControlType");
			SetVerticalCellText(rownum, XlateColumn(Cols.CPControlType), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.CPControlType), XlateColumn(Cols.CPControlType), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;
			
			s = SOXPlugin.Message.GetString("PropertyNames.Frequency");
			SetVerticalCellText(rownum, XlateColumn(Cols.CPFrequency), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.CPFrequency), XlateColumn(Cols.CPFrequency), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;
				
			s = SOXPlugin.Message.GetString("Message.Description");
			SetVerticalCellText(rownum, XlateColumn(Cols.CPDescription), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.CPDescription), XlateColumn(Cols.CPDescription), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("PropertyNames.StartWorkflowItem");
			SetVerticalCellText(rownum, XlateColumn(Cols.Start_Workflow), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.Start_Workflow), XlateColumn(Cols.Start_Workflow), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.Test");
			SetVerticalCellText(rownum, XlateColumn(Cols.TestName), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.TestName), XlateColumn(Cols.TestName), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.Code");
			SetVerticalCellText(rownum, XlateColumn(Cols.TestCode), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.TestCode), XlateColumn(Cols.TestCode), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.SubTest");
			SetVerticalCellText(rownum, XlateColumn(Cols.SubTestName), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.SubTestName), XlateColumn(Cols.SubTestName), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.ControlPattern");
			SetVerticalCellText(rownum, XlateColumn(Cols.ControlPattern), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.ControlPattern), XlateColumn(Cols.ControlPattern), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = "Control evidence";
			SetVerticalCellText(rownum, XlateColumn(Cols.CheckingMethod), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.CheckingMethod), XlateColumn(Cols.CheckingMethod), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;
			
			s = SOXPlugin.Message.GetString("Message.NumberOfSamples");
			SetVerticalCellText(rownum, XlateColumn(Cols.NumberOfSamples), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.NumberOfSamples), XlateColumn(Cols.NumberOfSamples), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.Description");
			SetVerticalCellText(rownum, XlateColumn(Cols.TestDescription), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.TestDescription), XlateColumn(Cols.TestDescription), controlpointcolor, true);
			ColumnCount = ColumnCount + 1;

			// The four review columns and the external review column form the compliance group and
			// take compliancecolor instead of controlpointcolor.
			s = SOXPlugin.Message.GetString("PropertyNames.LastEvaluated");
			SetVerticalCellText(rownum, XlateColumn(Cols.LastEvaluation), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastEvaluation), compliancecolor, true);
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("PropertyNames.LastEvaluator");
			SetVerticalCellText(rownum, XlateColumn(Cols.LastEvaluator), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.LastEvaluator), XlateColumn(Cols.LastEvaluator), compliancecolor, true);
			ColumnCount = ColumnCount + 1;
		
			s = SOXPlugin.Message.GetString("PropertyNames.LastUpdated");
			SetVerticalCellText(rownum, XlateColumn(Cols.LastUpdate), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.LastUpdate), XlateColumn(Cols.LastUpdate), compliancecolor, true);
			ColumnCount = ColumnCount + 1;
		
			s = SOXPlugin.Message.GetString("PropertyNames.LastToUpdate");
			SetVerticalCellText(rownum, XlateColumn(Cols.LastUpdater), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.LastUpdater), XlateColumn(Cols.LastUpdater), compliancecolor, true);
			ColumnCount = ColumnCount + 1;
		
			s = SOXPlugin.Message.GetString("PropertyNames.LastExternalReview");
			SetVerticalCellText(rownum, XlateColumn(Cols.LastExternalReview), s, this.headerfont.Name, this.headerfont.Size, true, this.propertiesrowfontcolor);
			ColorFill(rownum, XlateColumn(Cols.LastExternalReview), XlateColumn(Cols.LastExternalReview), compliancecolor, true);
			// ColumnCount now equals 29 + assertioncount + cosocount, the column
			// XlateColumn(Cols.LastExternalReview) returns.
			ColumnCount = ColumnCount + 1;

			s = SOXPlugin.Message.GetString("Message.ProcessContext");
			// Group headings on row 1. The text fetched on the next line is used for the span
			// after the process fill. That span runs from Actual_Rating to the column before
			// Cosos, covering the scoring, risk and assertion columns: with 3 assertions, columns
			// 5 to 14.
			SetCoveredCells(1, XlateColumn(Cols.Diagram), XlateColumn(Cols.Activity_Definition), s, this.headerfont.Name, this.headerfont.Size, true, this.headingrowfontcolor);
			s = SOXPlugin.Message.GetString("Risk.Name");
			ColorFill(1, XlateColumn(Cols.Diagram), XlateColumn(Cols.Activity_Definition), processmodelcolor, true);

			SetCoveredCells(1, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Cosos) - 1, s, this.headerfont.Name, this.headerfont.Size, true, this.headingrowfontcolor);
			ColorFill(1, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Cosos) - 1, riskcolor, true);
			s = SOXPlugin.Message.GetString("Message.Control");
			// The control heading starts at the first coso column and runs through
			// TestDescription, so the coso marks sit under the control group.
			SetCoveredCells(1, XlateColumn(Cols.Cosos), XlateColumn(Cols.TestDescription), s, this.headerfont.Name, this.headerfont.Size, true, this.headingrowfontcolor);
			ColorFill(1, XlateColumn(Cols.Cosos), XlateColumn(Cols.TestDescription), controlpointcolor, true);
			s = SOXPlugin.Message.GetString("Message.ComplianceReview");
			SetCoveredCells(1, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastExternalReview), s, this.headerfont.Name, this.headerfont.Size, true, this.headingrowfontcolor);
			ColorFill(1, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastExternalReview), compliancecolor, true);
			// Row 2 over the compliance columns gets only a fill and no category label.
			ColorFill(2, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastExternalReview), compliancecolor, true);

            // set preconfigurations for column widths
            PresetColumnAttributes();    // just to fix a few minor thigns that are not changeable
		}

		/// <summary>
		/// Only diagrams, pools and swimlanes have configured break colours. Any other object,
		/// including the sub-process and measure-point containers that IsContainer accepts, gets
		/// White.
		/// </summary>
		private Color ContainerColor(BPD_Base o)
		{
			Color c = Color.White;

			if(o is BPD_Diagram)
				c = diagrambreakcolor;
			else if(o is BPD_Pool)
				c = poolbreakcolor;
			else if(o is BPD_Swimlane)
				c = lanebreakcolor;

			return c;
		}
		
		/// <summary>
		/// Same three types as ContainerColor. Any other object falls back to column 1.
		/// </summary>
		private int ContainerColumn(BPD_Base o)
		{
			int n = 1;

			if(o is BPD_Diagram)
				n = XlateColumn(Cols.Diagram);
			else if(o is BPD_Pool)
				n = XlateColumn(Cols.Pool);
			else if(o is BPD_Swimlane)
				n = XlateColumn(Cols.Lane);

			return n;
		}

		/// <summary>
		/// Writes a break row for a diagram, pool or swimlane. SOXedCount includes the container
		/// itself, so a container is skipped only when neither it nor anything below it carries a
		/// bag. The name goes in the container's own column and the fill runs from there to the
		/// last data column, so deeper levels start further right. Other container types still get
		/// the new row, but nothing is written in it.
		/// </summary>
		public void ContainerBreak(BPD_Base container)
		{
			int x = SOXedCount(container);

			if(x == 0)				// there are no children decorated, so we 
				return;				// stop here so there's no color break

			CreateEmptyRow();	// from callers perspective that means "do at the start of each decorated object rs

			if(container is BPD_Diagram)
			{
				this.SetCellText(LastRow, XlateColumn(Cols.Diagram), container.Name, cellfont.Name, cellfont.Size, true, cellfontcolor);
                ColorFill(LastRow, XlateColumn(Cols.Diagram), XlateColumn(Cols.xEndColumn) - 1, diagrambreakcolor, false);
			}
			else if(container is BPD_Pool)
			{
				// (int)Cols.Pool and (int)Cols.Lane equal their XlateColumn values because they
				// come before Assertions. Pool and lane rows show the manager's org-unit name
				// rather than container.Name.
				this.SetCellText(LastRow, (int)Cols.Pool, SOXPlugin.Manager.GetOrgUnitName(container as BPD_Grouping), cellfont.Name, cellfont.Size, true, cellfontcolor);
                ColorFill(LastRow, (int)Cols.Pool, XlateColumn(Cols.xEndColumn) - 1, poolbreakcolor, false);
			}
			else if(container is BPD_Swimlane)
			{
				this.SetCellText(LastRow, (int)Cols.Lane, SOXPlugin.Manager.GetOrgUnitName(container as BPD_Grouping), cellfont.Name, cellfont.Size, true, cellfontcolor);
                ColorFill(LastRow, (int)Cols.Lane, XlateColumn(Cols.xEndColumn) - 1, lanebreakcolor, false);
			}
		}

		/// <summary>
		/// Marks only the assertions the risk contains, each under the header of its own assertion,
		/// starting from column Assertions.
		/// </summary>
		public void EnumerateAssertions(Risk risk)
		{
			string s = SOXPlugin.Message.GetString("BlackDot");
			// Same value as XlateColumn(Cols.Assertions), since that column is never shifted.
			int i = (int)Cols.Assertions;
			foreach(SOXAssertion a in SOXPlugin.Manager.Criteria.list)
			{
				if (risk.Assertions.Contains(a.Id))
					SetCellText(LastRow, i, s);
				// i advances for every criterion, marked or not, so each mark stays under its own
				// header. This holds only while the list order matches the one
				// CreateAssertionColumns used.
				i++;
			}
		}

		/// <summary>
		/// Coso marks start at the first coso column in the same way, each under its own header.
		/// </summary>
		public void EnumerateCosos(ControlPoint cp)
		{
			string s = SOXPlugin.Message.GetString("BlackDot");
			int i = XlateColumn(Cols.Cosos);										// to account for new def-"shifted" columns for risk div
			foreach(SOXAssertion a in SOXPlugin.Manager.Cosos.list)
			{
				if(cp.Cosos.Contains(a.Id))
					SetCellText(LastRow, i, s);
				i++;
			}
		}
	
		/// <summary>
		/// The first resolved test is written on the current row, which is the control point's row.
		/// Each later test gets a new row. i counts only tests that FindTest resolves, so an
		/// unresolved id neither adds a row nor uses up the current one. Example: ids [unresolved,
		/// T1] put T1 on the control point's row.
		/// </summary>
		public void EnumerateTests(ControlPoint controlpoint)
		{
			int i = 0;

			foreach(string testid in controlpoint.Tests)
			{
				if(i > 0)
					CreateEmptyRow();

				StructuredNote t = SOXPlugin.Manager.FindTest(testid);
				
				if(t != null)
				{
					SetCellText(LastRow, XlateColumn(Cols.TestName), t.Name);
					SetTextWrap(LastRow, XlateColumn(Cols.TestName));

					SetCellText(LastRow, XlateColumn(Cols.TestCode), t.Code);
					SetCellText(LastRow, XlateColumn(Cols.TestDescription), t.Description);
					SetTextWrap(LastRow, XlateColumn(Cols.TestDescription));

					SetCellText(LastRow, XlateColumn(Cols.NumberOfSamples), t.NumberOfSamples.ToString());
					SetCellText(LastRow, XlateColumn(Cols.CheckingMethod), t.CheckingMethod);
					SetCellText(LastRow, XlateColumn(Cols.ControlPattern), t.ControlPattern);
					
					// Each sub-note gets its own row below the parent's row. They
					// repeat the parent's samples, method and pattern.
					foreach(StructuredNote s in t.SubNotes)
					{
						CreateEmptyRow();

						// Sub-note names go in SubTestName rather than TestName, so sub rows stand
						// apart from their parent's row.
						SetCellText(LastRow, XlateColumn(Cols.SubTestName), s.Name);
						SetTextWrap(LastRow, XlateColumn(Cols.SubTestName));
						SetCellText(LastRow, XlateColumn(Cols.TestCode), s.Code);
						SetCellText(LastRow, XlateColumn(Cols.TestDescription), s.Description);
						SetTextWrap(LastRow, XlateColumn(Cols.TestDescription));
						SetCellText(LastRow, XlateColumn(Cols.NumberOfSamples), t.NumberOfSamples.ToString());
						SetCellText(LastRow, XlateColumn(Cols.CheckingMethod), t.CheckingMethod);
						SetCellText(LastRow, XlateColumn(Cols.ControlPattern), t.ControlPattern);
					}

					i++;
				}
			}
		}

		/// <summary>
		/// Lists the control points of the risk definition first, then those attached to this risk
		/// instance. One shared counter means only the first resolved control point overall lands
		/// on the risk's row. EnumerateTests may advance LastRow, so each later control point
		/// starts below the previous one's test rows. When the counter is above zero the row is
		/// created before the lookup, so an id that FindControlPoint does not resolve leaves that
		/// row blank.
		/// </summary>
		public int EnumerateControlPoints(RiskInstance ri)
		{
			int controlpoints_enumerated = 0;
			Risk r = ri.Risk;

			foreach(string controlpoint in r.ControlPoints)
			{
				if(controlpoints_enumerated > 0) // don't create the first
					CreateEmptyRow();

				ControlPoint cp = SOXPlugin.Manager.FindControlPoint(controlpoint);
			
				if(cp != null)
				{
					SetCellText(LastRow, XlateColumn(Cols.CPName), cp.Name);
					SetTextWrap(LastRow, XlateColumn(Cols.CPName));
					SetCellText(LastRow, XlateColumn(Cols.CPCode), cp.Code);

                    SetTextWrap(LastRow, XlateColumn(Cols.CPCode));
					SetCellText(LastRow, XlateColumn(Cols.CPFrequency), cp.Frequency);
					SetCellText(LastRow, XlateColumn(Cols.CPControlType), cp.ControlType);
					SetCellText(LastRow, XlateColumn(Cols.CPDescription), cp.Description);
					SetTextWrap(LastRow, XlateColumn(Cols.CPDescription));
					EnumerateCosos(cp);
					EnumerateTests(cp);
					controlpoints_enumerated++;
				}
			}

			foreach(string controlpoint in ri.ControlPoints)
			{
				if(controlpoints_enumerated > 0) // don't create the first
					CreateEmptyRow();

				ControlPoint cp = SOXPlugin.Manager.FindControlPoint(controlpoint);

				if(cp != null)
				{
					SetCellText(LastRow, XlateColumn(Cols.CPName), cp.Name);
					SetTextWrap(LastRow, XlateColumn(Cols.CPName));
					SetCellText(LastRow, XlateColumn(Cols.CPCode), cp.Code);

					SetTextWrap(LastRow, XlateColumn(Cols.CPCode));
					SetCellText(LastRow, XlateColumn(Cols.CPFrequency), cp.Frequency);
					SetCellText(LastRow, XlateColumn(Cols.CPControlType), cp.ControlType);
					SetCellText(LastRow, XlateColumn(Cols.CPDescription), cp.Description);
					SetTextWrap(LastRow, XlateColumn(Cols.CPDescription));
					EnumerateCosos(cp);
					EnumerateTests(cp);
					controlpoints_enumerated++;
				}
			}

			// Count of control points found, across both lists.
			return controlpoints_enumerated;
		}

		/// <summary>
		/// Writes one new row per risk instance and hangs its assertions and control points off
		/// that row. Only the first element's type is checked. If it is not a RiskInstance, a
		/// message box is shown and no rows are written for this bag. An empty list writes nothing.
		/// An instance whose Risk is null still gets its empty row.
		/// </summary>
		public void EnumerateRisks(SOXBag bag)
		{
			if(bag.Risks.Count > 0)
			{
				int risks_enumerated = 0;
				
				// this is to handle older format understanding
				
				if(!(bag.Risks[0] is RiskInstance))
      				MessageBox.Show("The content of the risks definition file was created by a pre-release version of the plugin. You cannot use this file it is obsolete");
			
				else 
				{
					foreach(RiskInstance ri in bag.Risks)
					{
						CreateEmptyRow();
						Risk r = ri.Risk;

						if(r != null)
						{
							SetCellText(LastRow, XlateColumn(Cols.Risk), r.RiskID);
							SetCellText(LastRow, XlateColumn(Cols.RiskName), r.RiskName);
							SetCellText(LastRow, XlateColumn(Cols.RiskKind), r.RiskKind);
							SetCellText(LastRow, XlateColumn(Cols.RiskImportance), r.Importance);
							SetCellText(LastRow, XlateColumn(Cols.RiskDescription), r.RiskDescription);
							SetTextWrap(LastRow, XlateColumn(Cols.RiskDescription));
							// (int)Cols.RiskName equals XlateColumn(Cols.RiskName) because it
							// comes before Assertions.
							SetTextWrap(LastRow, (int)Cols.RiskName);
							// Assertion marks go on the risk row itself. Control points start on
							// the same row and may add rows below it.
							EnumerateAssertions(r);
							EnumerateControlPoints(ri);
							risks_enumerated++;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the object's risk rows first, then creates one more row for the object's own
		/// values, so the summary row sits below its risks. EnumerateRisks runs outside the try, so
		/// its exceptions reach the caller. A failure inside the try is logged, and the cells not
		/// yet written on that row stay empty.
		/// </summary>
		public void AddSOXRecordEntry(SOXBag bag)
		{
			this.EnumerateRisks(bag);
			CreateEmptyRow();

			int col;
			Color color;
			string s, s2;

			try
			{
				// do this here for each object
				if(IsContainer(bag.SOXedObject))
				{
					// When the bagged object is itself a container, its column on the summary row
					// is tinted with the container's colour.
					col = ContainerColumn(bag.SOXedObject);
					color = ContainerColor(bag.SOXedObject);
					SetCellColor(LastRow, col, color);
				}
				
				SetCellText(LastRow, XlateColumn(Cols.Activity_Definition), bag.ActivityDefinition);
				SetTextWrap(LastRow, XlateColumn(Cols.Activity_Definition));
				// The rating is compared as text against the localized enum strings. Meet is
				// filled LightSeaGreen, NotMeet LightPink and Partial Yellow; any other text
				// leaves the cell unfilled.
				s = bag.ActualComplianceRating.ToString();
				this.SetCellText(LastRow, XlateColumn(Cols.Actual_Rating), s);
				
				if(s == SOXPlugin.Message.GetString("Enum.ComplianceRatings.Meet"))
					this.ColorFill(LastRow, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Actual_Rating), Color.LightSeaGreen, false);
				else if(s == SOXPlugin.Message.GetString("Enum.ComplianceRatings.NotMeet"))
					this.ColorFill(LastRow, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Actual_Rating), Color.LightPink, false);
				else if(s == SOXPlugin.Message.GetString("Enum.ComplianceRatings.Partial"))
					this.ColorFill(LastRow, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Actual_Rating), Color.Yellow, false);
				
				this.SetCellText(LastRow, XlateColumn(Cols.Evaluation), bag.Evaluation.ToString());
				// ToShortDateString formats with the current culture, so the date layout follows
				// the machine running the report.
				this.SetCellText(LastRow, XlateColumn(Cols.LastEvaluation), bag.LastEvaluated.ToShortDateString());
				this.SetCellText(LastRow, XlateColumn(Cols.LastUpdate), bag.LastUpdated.ToShortDateString());
				this.SetCellText(LastRow,XlateColumn( Cols.LastEvaluator), bag.LastEvaluator);
				this.SetCellText(LastRow, XlateColumn(Cols.LastExternalReview), bag.LastExternalReview.ToShortDateString());
				this.SetCellText(LastRow, XlateColumn(Cols.LastUpdater), bag.LastToUpdate);
				// The cell font is applied to the whole row last, over the values written above.
				this.SetRowFont(LastRow, cellfont.Name, cellfontcolor, (int)cellfont.Size, false, false);
			}
			catch(Exception ex)
			{
				s2 = "SOXReportXL:AddSOXRecordEntry() " + ex.Message;
				Platform.Log(new IXTADOR.AM.Core.Runtime.Status(StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, s2, ex));
			}
		}

		/// <summary>
		/// Adds a record block for each object in the list that is a BPD_Base and has a "SOXcBag"
		/// property. Unlike Do, it writes no container break rows and reports no progress; other
		/// objects are passed over.
		/// </summary>
		public void AddList(ArrayList list)
		{
			//basically this calls AddSOXRecordEntry for the soxed objects in the given list
			foreach(object o in list)
				if(o is BPD_Base)
				{
					BPD_Base bpo = (o as BPD_Base);

					if( bpo.Property["SOXcBag"] != null)
					{
						SOXBag bag = SOXBag.FromXml(bpo.Property["SOXcBag"].Value.ToString());

						bag.SOXedObject = o as BPD_Base;
						AddSOXRecordEntry(bag);
					}
				}
		}

		// counts the soxed children of parent, assumes a BPD not full down to

		protected int SOXedCount(BPD_Base parent)
		{
			ArrayList list = new ArrayList();
			int x = 0;
			
			list.Add(parent);
			BPMNTree.CollectBPDChildren(list, parent, true);
			
			foreach(BPObject c in list) //this should pick them up in order without the need to sort
			{
				if(c is BPD_Base)
					if((c as BPD_Base).Property["SOXcBag"] != null)
						x++;
			}

			return x;
		}

		/// <summary>
		/// Five types count as containers here, but ContainerColor, ContainerColumn and
		/// ContainerBreak treat only diagrams, pools and swimlanes specially.
		/// </summary>
		bool IsContainer(BPD_Base o)
		{
			return(o is IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process.BPD_SubProcess ||
				o is IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document.BPD_Diagram ||
				o is IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process.BPD_MeasurePoint ||
				o is BPD_Pool ||
				o is BPD_Swimlane);
		}

		/// <summary>
		/// Top-level run. A null selection returns before BeginTask, so the monitor is neither
		/// started nor marked done. The work total is the number of bagged objects in the same
		/// collection the loop walks, and AddWorked(1) is called once per bagged object, so the two
		/// counts match.
		/// </summary>
		public override void Do(IProgressMonitor monitor)
		{
			if(this.selectedObject == null)
				return;

			soxcount = SOXedCount(selectedObject as BPD_Base);
			monitor.BeginTask("Composing", soxcount);
			// The sheet stays frozen while rows are written. UnFreeze sits after the catch, so it
			// runs whether or not an exception was caught and logged.
			Freeze();
			
			try 
			{
				using (WaitOperation w = new WaitOperation())
				{
					Zoom(75);
					this.ProtectContents(false);
					// Must come before any data row, because it sets assertioncount and cosocount,
					// which every shifted XlateColumn result depends on.
					this.CreateColumns();
                    ArrayList list = new ArrayList();
                    ArrayList boxes = new ArrayList();
					list.Add(this.selectedObject);
                    
                    BPMNTree.CollectBPDChildren(list, selectedObject as BPD_Base, true);
					
					foreach(BPObject c in list) //this should pick them up in order without the need to sort 
					{
						// Containers are kept even without a bag of their own; ContainerBreak then
						// decides whether they produce a break row.
						if(c is BPD_Base && (IsContainer(c as BPD_Base) || ((c as BPD_Base).Property["SOXcBag"] != null)))
							boxes.Add(c);
					}

					foreach(BPD_Base o in boxes)
					{
						string s = null;
						SOXBag bag = null;

						if(o.Property["SOXcBag"] != null)
						{
							s = o.Property["SOXcBag"].Value.ToString();
							// Progress is counted once the property exists, even if its value is
							// empty and no bag is built.
							monitor.AddWorked(1);
						}

						if(s != null && s.Length > 0)
							bag = SOXBag.FromXml(s);

						if(bag != null)
							bag.SOXedObject = o;

						// The break row comes before the container's own record rows, so a bagged
						// container appears under its own break.
						if(IsContainer(o))
							this.ContainerBreak(o);

						if(bag != null)
							this.AddSOXRecordEntry(bag);
					}

					if(SOXPlugin.Manager.ProcessColor != Color.Green)
						this.SetWatermark(SOXPlugin.Message.GetString("Message.Unlicensed"), 100.0f, 100.0f);
	
					// Column sizing and borders run after every row exists, so auto-fit and the
					// border range cover all data.
					this.SetColumnAttributes();
				}
			}
			catch(Exception ex)
			{
				string s = "SOXReportXL:Do() error: " + ex.Message;
				Platform.Log(new IXTADOR.AM.Core.Runtime.Status(StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, s, ex));
			}

			UnFreeze();
			// Set after the catch as well, so the monitor is marked done even when the run ended
			// with a logged error.
			monitor.IsDone = true;
		}
	}
}
