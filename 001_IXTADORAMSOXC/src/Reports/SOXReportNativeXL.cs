/*
 * Builds a spreadsheet matrix from a process model. Each container collected under the selected
 * object gets a colored break row, and each object carrying an XML "SOXcBag" property gets rows
 * for its risks, their control points and tests, followed by a record row of its own. Do drives
 * the run: it writes three header rows through CreateColumns, walks the collected objects in
 * order, and ends with widths and borders. The header has fixed columns plus two blocks with one
 * column per entry of the manager's Criteria and Cosos lists. XlateColumn turns logical Cols
 * values into sheet columns from the counts recorded while those blocks are built, so translating
 * any column from Cosos on must wait until both blocks exist.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.ProcessModel.ProcessModelNodes;
using IXTADOR.AM.GUI.Widgets;
using IXTADOR.AM.SOXC.RiskControl;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.SOXC.Reports
{
    /// <summary>
    /// Extends GeneralReportTypeNativeXL, whose row, column, style and fill helpers (LastRow,
    /// ColumnCount, SetCellText, ColorFill and the rest) do the actual cell writing; this class
    /// chooses which value goes into which row and column.
    /// </summary>
    public class SOXReportNativeXL : GeneralReportTypeNativeXL
    {
        /// <summary>
        /// Hands the selected object and the fixed label "SOX Matrix" to the base constructor;
        /// assertioncount and cosocount stay zero until the header blocks are built.
        /// </summary>
        public SOXReportNativeXL(object selectedObject) : base(selectedObject, "SOX Matrix")
        {
            
        }
        /// <summary>
        /// Numbers the three header rows from 1; the shown code addresses these rows with the
        /// literals 1, 2 and 3, propertiesrow being 3.
        /// </summary>
        public enum HeaderRows
        {
            Headings = 1,
            Categories,
            Properties,            
        }
        /// <summary>
        /// Logical column positions. Values up to Assertions are also the sheet columns; Assertions
        /// and Cosos each stand for a whole block whose width is known only at run time, so every
        /// value from Cosos on goes through XlateColumn before it is used as a column.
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
            Assertions, // set of criteria for each assertion
            Cosos, // set of criteria for each coso assertion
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
            SampleErrors,
            TestDescription,
            LastEvaluation,
            LastEvaluator,
            LastUpdate,
            LastUpdater,            
            LastExternalReview,
            /// <summary>
            /// Not a data column: XlateColumn(xEndColumn) - 1 is the last sheet column and serves
            /// as the right edge for break-row fills and the border range. With 3 assertions and 2
            /// COSO entries it is 33 + 3 + 2 - 2 - 1 = 35.
            /// </summary>
            xEndColumn,
        }
        // the columns that are after Assertions are varying, use this method for translation
        public int XlateColumn(Cols logicalColumn)
        {
            // The -1 and -2 remove the single enum slot each block already owns. Example with 3
            // criteria and 2 COSO entries: Risk (7) stays 7, the assertion block fills 12 to 14,
            // Cosos (13) becomes 13 + 3 - 1 = 15 so the COSO block fills 15 and 16, and CPName
            // (14) becomes 14 + 3 + 2 - 2 = 17. With both lists empty the later columns close up,
            // putting CPName at 12.
            if ((int)logicalColumn <= (int)Cols.Assertions)
                return (int)logicalColumn;
            else
                if (logicalColumn == Cols.Cosos)
                return (int)logicalColumn + assertioncount - 1;
            else
                if ((int)logicalColumn >= (int)Cols.CPName)
                return (int)logicalColumn + assertioncount + cosocount-2;
            else
                return 0; // this is not possible
        }
        /// <summary>
        /// Default fill and font colors. GetDefaultSettings, run at the start of CreateColumns,
        /// replaces processmodelcolor, attributescolor, cososcolor, compliancecolor, riskcolor and
        /// controlpointcolor with preference values, so the values given here last only where the
        /// stored preference string is empty.
        /// </summary>
        Color headingrowcolor = Color.Yellow;
        Color headingrowfontcolor = Color.Black;
        Color categoriesrowcolor = Color.Green;
        Color categoriesrowfontcolor = Color.Black;
        Color propertiesrowcolor = Color.MediumPurple;
        Color propertiesrowfontcolor = Color.Black;
        Color processmodelcolor = Color.Wheat;
        Color attributescolor = Color.Tan;
        Color cososcolor = Color.Tan;
        Color compliancecolor = Color.LightPink;
        Color riskcolor = Color.LightPink;
        Color controlpointcolor = Color.LightCyan;
        /// <summary>
        /// Set by CreateAssertionColumns and read by XlateColumn, so it has to hold its final value
        /// before any column from Cosos on is translated.
        /// </summary>
        int assertioncount = 0;
        /// <summary>
        /// Do sets this to SOXedCount of the selected object, i.e. how many objects carry a SOXcBag
        /// property, and uses it as the progress monitor's total.
        /// </summary>
        int soxcount = 0; // the total number of risk entries
        /// <summary>
        /// Grows by one per entry in CreateCOSOColumns and is read by XlateColumn for every column
        /// from CPName on.
        /// </summary>
        public int cosocount = 0; // the number of coso columns
        /// <summary>
        /// Called at the end of CreateColumns, after both variable blocks are counted, so the
        /// translated columns here are their final positions. Gives 20 to the name and description
        /// columns and 10 to the location, risk number and last-update columns.
        /// </summary>
        public void PresetColumnAttributes()
        {
            SetColumnWidth(XlateColumn(Cols.Activity_Definition), 20);
            SetTextWrap(CurrentRow, (int)Cols.Activity_Definition);
            SetColumnWidth(XlateColumn(Cols.LastUpdate), 10);
            SetTextWrap(CurrentRow, XlateColumn(Cols.LastUpdate));
            SetTextWrap(CurrentRow, XlateColumn(Cols.Risk));
            SetColumnWidth(XlateColumn(Cols.Risk), 10);
            SetColumnWidth(XlateColumn(Cols.Diagram), 10);
            SetTextWrap(CurrentRow, XlateColumn(Cols.Diagram));
            SetColumnWidth(XlateColumn(Cols.Pool), 10);
            SetTextWrap(CurrentRow, XlateColumn(Cols.Pool));
            SetColumnWidth(XlateColumn(Cols.Lane), 10);
            SetTextWrap(CurrentRow, XlateColumn(Cols.Lane));
            SetColumnWidth(XlateColumn(Cols.RiskName), 20);
            SetColumnWidth(XlateColumn(Cols.RiskDescription), 20);
            SetColumnWidth(XlateColumn(Cols.CPName), 20);
            SetColumnWidth(XlateColumn(Cols.CPDescription), 20);
            SetColumnWidth(XlateColumn(Cols.TestName), 20);
            SetColumnWidth(XlateColumn(Cols.TestDescription), 20);
        }

        /// <summary>
        /// Called by Do after all data rows exist. It narrows the control point and test columns
        /// and formats row 1. Because it runs after PresetColumnAttributes, its width of 10 for
        /// CPDescription, TestName and TestDescription comes after the 20 set there.
        /// </summary>
        public void SetColumnAttributes()
        {
            try
            {
                SetColumnWidth(XlateColumn(Cols.Evaluation), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.Evaluation));
                SetColumnWidth(XlateColumn(Cols.CPDescription), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.CPDescription));
                SetColumnWidth(XlateColumn(Cols.CPFrequency), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.CPFrequency));
                SetColumnWidth(XlateColumn(Cols.CPControlType), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.CPControlType));
                SetColumnWidth(XlateColumn(Cols.Start_Workflow), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.Start_Workflow));
                SetColumnWidth(XlateColumn(Cols.TestName), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.TestName));
                SetColumnWidth(XlateColumn(Cols.TestDescription), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.TestDescription));
                SetColumnWidth(XlateColumn(Cols.TestCode), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.TestCode));
                SetColumnWidth(XlateColumn(Cols.SubTestName), 10);
                SetTextWrap(CurrentRow, XlateColumn(Cols.SubTestName));
                // The heading font size is truncated to an int, so a 9.75-point font is passed as
                // 9; the row is set bold in headingrowfontcolor.
                SetRowFont(1, headingfont.Name, headingrowfontcolor, (int)headingfont.Size, true, false);
                // Centering, row height and wrap for row 1 come from the HeaderRowHeight and
                // WrapHeaderCellText values that GetDefaultSettings read.
                SetRowAlignment(1,
                    xlsgen.enumVerticalAlignment.enumVerticalAlignCenter,
                    xlsgen.enumHorizontalAlignment.enumHorizontalAlignCenter,
                    HeaderRowHeight, WrapHeaderCellText);
                // Outlines the properties row (3) down to the final LastRow across every sheet
                // column, which is why this method must follow the data rows.
                Borders(3, 1, LastRow, XlateColumn(Cols.xEndColumn) - 1);
            }
            catch (Exception e)
            {
                // A failure here is shown to the user rather than logged, and Do still goes on to
                // UnFreeze, set IsDone and Close.
                MessageBox.Show(e.ToString());
            }
        }
        const int headerFontSize = 9;
        const int cellFontSize = 9;
        const int headerRowHeight = 35;
        const bool WrapText = true;
        /// <summary>
        /// Section of the workbench preferences from which GetDefaultSettings reads every setting.
        /// </summary>
        const string SOXPreferencesSection = "IXTADOR.AM.SOXC.Preferences";

        ///////////////////preferences based parameters
        protected override void GetDefaultSettings()
        {            
            // Each setting follows one pattern: read the key with a fallback, and assign only when
            // the result is non-empty, so an empty stored value keeps the field's earlier value.
            // Color names pass through Color.FromName and then Munge before they are stored.
            string s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "DiagramBreakColor", "LightSteelBlue");
            if (!String.IsNullOrEmpty(s))
                diagramcolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderCellColor", "Gray");
            if (!String.IsNullOrEmpty(s))
                headingcolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "PoolBreakColor", "LightCyan");
            if (!String.IsNullOrEmpty(s))
                poolcolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "LaneBreakColor", "Wheat");
            if (!String.IsNullOrEmpty(s))
                lanecolor = Munge(Color.FromName(s));
             // Convert.ToInt32 and Convert.ToBoolean throw on text that is not a number or not
             // true/false. Nothing here catches that, so the exception leaves CreateColumns and
             // reaches the catch in Do, and no data rows are written.
             s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderRowHeight", "35");
            if (!String.IsNullOrEmpty(s))
                HeaderRowHeight = Convert.ToInt32(s);
            s =
                 GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "WrapHeaderCellText", "true");
            if (!String.IsNullOrEmpty(s))
                WrapHeaderCellText = Convert.ToBoolean(s);
            // Fonts have no default here. A missing or empty key keeps the fonts inherited from
            // the base class. The stored text must be in the form FontConverter accepts.
            FontConverter f = new FontConverter();
            // FontConverter.ConvertFromString throws on text it cannot parse; like the numeric
            // settings, that exception propagates out of this method.
            s = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderFont");
            if (!String.IsNullOrEmpty(s))
                headingfont = (Font)f.ConvertFromString(s);
            s = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "CellFont");
            if (!String.IsNullOrEmpty(s))
                normalfont = (Font)f.ConvertFromString(s);
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderFontColor", "White");
            if (!String.IsNullOrEmpty(s))
                headingfontcolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "CellFontColor", "Black");
            if (!String.IsNullOrEmpty(s))
                normalfontcolor = Munge(Color.FromName(s));
            // Assertion columns use the AssertionColor key, stored in attributescolor; its
            // fallback Yellow differs from the field's initial Tan, so Tan appears only when the
            // stored value is empty.
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "AssertionColor", "Yellow");
            if (!String.IsNullOrEmpty(s))
                attributescolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "ComplianceColor", "LightPink");
            if (!String.IsNullOrEmpty(s))
                compliancecolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "ControlPointColor", "LightSkyBlue");
            if (!String.IsNullOrEmpty(s))
                controlpointcolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "RiskColor", "LightPink");
            if (!String.IsNullOrEmpty(s))
                riskcolor = Munge(Color.FromName(s));
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "ProcessRelatedColor", "Gold");
            if (!String.IsNullOrEmpty(s))
                processmodelcolor = Munge(Color.FromName(s));
            // Same as for assertions: the CosoColor fallback Yellow replaces the field's initial
            // Tan unless the stored value is empty.
            s = GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "CosoColor", "Yellow");
            if (!String.IsNullOrEmpty(s))
                cososcolor = Munge(Color.FromName(s));
        }
       
        /// <summary>
        /// Writes one narrow vertical label per entry of the manager's Criteria list into the given
        /// properties row, then merges the row above over the whole block under the
        /// Message.Assertions caption. ColumnCount is advanced before each write, so with the 11
        /// fixed columns already counted the first criterion lands in column 12, which is
        /// Cols.Assertions.
        /// </summary>
        public void CreateAssertionColumns(int row)
        {
            // Cleared before counting; XlateColumn relies on this value equalling the number of
            // assertion columns written.
            assertioncount = 0;
            foreach (IXTADOR.AM.SOXC.RiskControl.SOXAssertion c in SOXPlugin.Manager.Criteria.list)
            {
                ColumnCount += 1;
                SetVerticalCellText(row, ColumnCount, c.Criteria, headingfont.Name,
                                    headingfont.Size, true, propertiesrowfontcolor);
                ColorFill(row, ColumnCount, ColumnCount, attributescolor, true);
                SetColumnWidth(ColumnCount, 4);
                assertioncount++;
            }
            String s = SOXPlugin.Message.GetString("Message.Assertions");
            DefaultStyle.Apply();
            // The merged caption spans Cols.Assertions to Assertions + assertioncount - 1, e.g. 12
            // to 14 for three criteria.
            SetCoveredCells(row - 1, (int)Cols.Assertions, assertioncount - 1 + (int)Cols.Assertions, s, headingfont.Name, headingfont.Size, true, 
                categoriesrowfontcolor);
            ColorFill(row - 1, (int)Cols.Assertions, assertioncount - 1 + (int)Cols.Assertions, attributescolor, true);
        }
        /// <summary>
        /// Same layout for the manager's Cosos list, continuing right after the last assertion
        /// column. Its start, XlateColumn(Cols.Cosos), depends on assertioncount, so this must run
        /// after CreateAssertionColumns; with three assertions it starts at 15.
        /// </summary>
        public void CreateCOSOColumns(int row)
        {
            foreach (IXTADOR.AM.SOXC.RiskControl.SOXAssertion c in SOXPlugin.Manager.Cosos.list)
            {
                ColumnCount += 1;
                SetVerticalCellText(row, ColumnCount, c.Criteria, headingfont.Name,
                                    headingfont.Size, true, propertiesrowfontcolor);
                ColorFill(row, ColumnCount, ColumnCount, cososcolor, true);
                SetColumnWidth(ColumnCount, 4);
                cosocount++;
            }
            String s = SOXPlugin.Message.GetString("Message.COSO");
            DefaultStyle.Apply();
            SetCoveredCells(row - 1, XlateColumn(Cols.Cosos), cosocount - 1 + XlateColumn(Cols.Cosos), s, headingfont.Name, headingfont.Size, true,
                categoriesrowfontcolor);
            ColorFill(row - 1, XlateColumn(Cols.Cosos), cosocount - 1 + XlateColumn(Cols.Cosos), cososcolor, true);
        }
        /// <summary>
        /// Builds the three header rows: row 1 holds the top-level groups, row 2 the categories,
        /// row 3 one vertical label per column. Columns before the assertion block are written with
        /// literal Cols values; the variable blocks come next, and only then are translated
        /// positions used for control, test and compliance columns and for row 1.
        /// </summary>
        public void CreateColumns()
        {
            // Must run first, because every header cell below uses the fonts and colors it sets.
            GetDefaultSettings(); // initialize the parameters for formatting
            CreateEmptyRow();
            String s = SOXPlugin.Message.GetString("Location.Name");
            SetCoveredCells(2, (int)Cols.Diagram, (int)Cols.Lane, s, headingfont.Name, headingfont.Size,
                true, categoriesrowfontcolor);
            ColorFill(2, (int)Cols.Diagram, (int)Cols.Lane, processmodelcolor, true);
            ColorFill(2, (int)Cols.Activity_Definition, (int)Cols.Activity_Definition, processmodelcolor, false);
            s = SOXPlugin.Message.GetString("Message.Scoring");
            SetCoveredCells(2, (int)Cols.Actual_Rating, (int)Cols.Evaluation, s, headingfont.Name, headingfont.Size,
                true, categoriesrowfontcolor);
            ColorFill(2, (int)Cols.Actual_Rating, (int)Cols.Actual_Rating, riskcolor, true);
            s = SOXPlugin.Message.GetString("Message.Identification");
            SetCoveredCells(2, (int)Cols.Risk, (int)Cols.RiskName, s, headingfont.Name, headingfont.Size,
                true, categoriesrowfontcolor);
            ColorFill(2, (int)Cols.Risk, (int)Cols.RiskDescription, riskcolor, true);
            CreateEmptyRow();
            // ColumnCount is rebuilt here one header cell at a time, so at the end it equals the
            // last sheet column; later ColorFillEach calls use it as their right edge. Example: 11
            // fixed + 3 assertions + 2 COSO + 19 trailing columns = 35.
            ColumnCount = 0;
            int propertiesrow = 3;
            s = SOXPlugin.Message.GetString("Diagram.Name");
            SetVerticalCellText(propertiesrow, (int)Cols.Diagram, s, headingfont.Name, headingfont.Size,
                                true, propertiesrowfontcolor);
            ColorFill(propertiesrow, (int)Cols.Diagram, (int)Cols.Diagram, processmodelcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Pool.Name");
            SetVerticalCellText(propertiesrow, (int)Cols.Pool, s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, (int)Cols.Pool, (int)Cols.Pool, processmodelcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Lane.Name");
            SetVerticalCellText(propertiesrow, (int)Cols.Lane, s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, (int)Cols.Lane, (int)Cols.Lane, processmodelcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("ProcessEntity.Name");
            SetVerticalCellText(propertiesrow, (int)Cols.Activity_Definition, s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, (int)Cols.Activity_Definition, (int)Cols.Activity_Definition, processmodelcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.ActualComplianceRating");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.Actual_Rating), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Actual_Rating), riskcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.Evaluation");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.Evaluation), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, (int)Cols.Evaluation, (int)Cols.Evaluation, riskcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("RiskNumber.Name");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.Risk), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.Risk), XlateColumn(Cols.Risk), riskcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Risk.Name");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.RiskName), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.RiskName), XlateColumn(Cols.RiskName), riskcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Kind.Name");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.RiskKind), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.RiskKind), XlateColumn(Cols.RiskKind), riskcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Importance.Name");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.RiskImportance), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.RiskImportance), XlateColumn(Cols.RiskImportance), riskcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.Description");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.RiskDescription), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.RiskDescription), XlateColumn(Cols.RiskDescription), riskcolor, true);
            ColumnCount += 1;
            // Order matters: CreateCOSOColumns places itself from assertioncount, and every
            // XlateColumn call from here on needs both counts.
            CreateAssertionColumns(propertiesrow);
            CreateCOSOColumns(propertiesrow);
            s = SOXPlugin.Message.GetString("Message.ControlPoints");
            // Row 2 captions for the control point block (CPName to Start_Workflow) and the test
            // block (TestName to TestDescription).
            SetCoveredCells(propertiesrow - 1, XlateColumn(Cols.CPName), XlateColumn(Cols.Start_Workflow), s, headingfont.Name, headingfont.Size,
                true, categoriesrowfontcolor);
            ColorFill(2, XlateColumn(Cols.CPName), XlateColumn(Cols.Start_Workflow), controlpointcolor, true);
            s = SOXPlugin.Message.GetString("Message.TestPoints");
            SetCoveredCells(propertiesrow - 1, XlateColumn(Cols.TestName), XlateColumn(Cols.TestDescription), s, headingfont.Name, headingfont.Size,
                true, categoriesrowfontcolor);
            ColorFill(2, XlateColumn(Cols.TestName), XlateColumn(Cols.TestDescription), controlpointcolor, true);

            s = SOXPlugin.Message.GetString("Message.Name");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.CPName), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.CPName), XlateColumn(Cols.CPName), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.IDCode");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.CPCode), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.CPCode), XlateColumn(Cols.CPCode), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.ControlType");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.CPControlType), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.CPControlType), XlateColumn(Cols.CPControlType), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.Frequency");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.CPFrequency), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.CPFrequency), XlateColumn(Cols.CPFrequency), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.Description");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.CPDescription), s, headingfont.Name, 
                headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.CPDescription), XlateColumn(Cols.CPDescription), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.StartWorkflowItem");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.Start_Workflow), s, headingfont.Name, 
                headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.Start_Workflow), XlateColumn(Cols.Start_Workflow), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.Test");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.TestName), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.TestName), XlateColumn(Cols.TestName), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.Code");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.TestCode), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.TestCode), XlateColumn(Cols.TestCode), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.SubTest");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.SubTestName), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.SubTestName), XlateColumn(Cols.SubTestName), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.ControlPattern");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.ControlPattern), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.ControlPattern), XlateColumn(Cols.ControlPattern), controlpointcolor, true);
            ColumnCount += 1; 
            // This label is a fixed English string, not looked up through SOXPlugin.Message like
            // the other labels.
            s = "Control evidence";
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.CheckingMethod), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.CheckingMethod), XlateColumn(Cols.CheckingMethod), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.NumberOfSamples");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.NumberOfSamples), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.NumberOfSamples), XlateColumn(Cols.NumberOfSamples), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.SampleErrors");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.SampleErrors), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.SampleErrors), XlateColumn(Cols.SampleErrors), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("Message.Description");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.TestDescription), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.TestDescription), XlateColumn(Cols.TestDescription), controlpointcolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.LastEvaluated");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.LastEvaluation), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastEvaluation), compliancecolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.LastEvaluator");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.LastEvaluator), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.LastEvaluator), XlateColumn(Cols.LastEvaluator), compliancecolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.LastUpdated");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.LastUpdate), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.LastUpdate), XlateColumn(Cols.LastUpdate), compliancecolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.LastToUpdate");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.LastUpdater), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.LastUpdater), XlateColumn(Cols.LastUpdater), compliancecolor, true);
            ColumnCount += 1;
            s = SOXPlugin.Message.GetString("PropertyNames.LastExternalReview");
            SetVerticalCellText(propertiesrow, XlateColumn(Cols.LastExternalReview), s, headingfont.Name, headingfont.Size,
                                 true, propertiesrowfontcolor);
            ColorFill(propertiesrow, XlateColumn(Cols.LastExternalReview), XlateColumn(Cols.LastExternalReview), compliancecolor, true);
            ColumnCount += 1;
            // write title row with categories    
            DefaultStyle.Apply();
            // In row 1 the Risk group runs from Actual_Rating to the last assertion column and the
            // Control group from the first COSO column to TestDescription; they meet at
            // XlateColumn(Cols.Cosos). With 3 assertions and 2 COSO entries that is 5 to 14 and 15
            // to 30.
            s = SOXPlugin.Message.GetString("Message.ProcessContext");
            SetCoveredCells(1, XlateColumn(Cols.Diagram), XlateColumn(Cols.Activity_Definition), s, headingfont.Name, headingfont.Size,
                true, headingrowfontcolor);
            s = SOXPlugin.Message.GetString("Risk.Name");
            ColorFill(1, (int)Cols.Diagram, (int)Cols.Activity_Definition, processmodelcolor, true);
            SetCoveredCells(1, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Cosos) - 1, s, headingfont.Name, headingfont.Size,
                true, headingrowfontcolor);
            ColorFill(1, XlateColumn(Cols.Actual_Rating), XlateColumn(Cols.Cosos) - 1, riskcolor, true);
            s = SOXPlugin.Message.GetString("Message.Control");
            SetCoveredCells(1, XlateColumn(Cols.Cosos), XlateColumn(Cols.TestDescription), s, headingfont.Name, headingfont.Size,
                true, headingrowfontcolor);
            ColorFill(1, XlateColumn(Cols.Cosos), XlateColumn(Cols.TestDescription), controlpointcolor, true);
            s = SOXPlugin.Message.GetString("Message.ComplianceReview");
            SetCoveredCells(1, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastExternalReview), s,
                headingfont.Name, headingfont.Size,
                true, headingrowfontcolor);
            ColorFill(1, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastExternalReview), compliancecolor, true);
            // Row 2 has no caption over the compliance columns; it only gets the compliance fill.
            ColorFill(2, XlateColumn(Cols.LastEvaluation), XlateColumn(Cols.LastExternalReview), compliancecolor, true);
            PresetColumnAttributes();
        }

        /// <summary>
        /// Break-row color for a container kind. Any other kind, including the sub-process and
        /// measure point kinds that IsContainer also accepts, gets White.
        /// </summary>
        private Color ContainerColor(BPD_Base o)
        {
            Color color = Color.White; // default
            if (o is BPD_Diagram)
                color = diagramcolor;
            else
                if (o is BPD_Pool)
                color = poolcolor;
            else
                    if (o is BPD_Swimlane)
                color = lanecolor;
            return color;
        }

        /// <summary>
        /// Column for a container's marker: Diagram 1, Pool 2, Lane 3. Other kinds fall back to
        /// column 1, the same as a diagram.
        /// </summary>
        private int ContainerColumn(BPD_Base o)
        {
            int col = 1;
            if (o is BPD_Diagram)
                col = (int)Cols.Diagram;
            else
                if (o is BPD_Pool)
                col = (int)Cols.Pool;
            else
                    if (o is BPD_Swimlane)
                col = (int)Cols.Lane;
            return col;
        }
        /// <summary>
        /// Adds a separator row for a diagram, pool or lane. It shows the container's name in that
        /// kind's column and fills from there to the last column, so diagram, pool and lane rows
        /// start one column further right each.
        /// </summary>
        public void ContainerBreak(BPD_Base container)
        {
            // A container with no SOXcBag on itself or on anything collected below it produces no
            // row at all.
            if (SOXedCount(container) == 0) return;
            CreateEmptyRow();
            DefaultStyle.Apply();
            ColorFillEach(LastRow, 1, ColumnCount, Color.White, true); // erase the second row default (possible extra color)
            // Other container kinds, such as sub-processes and measure points, still get a new
            // white row, but nothing is written into it.
            if (container is BPD_Diagram)
            {
                SetCellText(LastRow, (int)Cols.Diagram, container.Name, normalfont.Name, normalfont.Size,
                                true, normalfontcolor);
                ColorFill(LastRow, (int)Cols.Diagram, XlateColumn(Cols.xEndColumn) - 1, diagramcolor, false);
            }
            else
                if (container is BPD_Pool)
                {
                    // Pools and lanes show the org unit name from the manager rather than
                    // container.Name.
                    SetCellText(LastRow, (int)Cols.Pool, SOXPlugin.Manager.GetOrgUnitName(container as BPD_Grouping), normalfont.Name, normalfont.Size,
                                true, normalfontcolor);
                    ColorFill(LastRow, (int)Cols.Pool, XlateColumn(Cols.xEndColumn) - 1, poolcolor, false);
                }
                else
                    if (container is BPD_Swimlane)
                    {
                        SetCellText(LastRow, (int)Cols.Lane, SOXPlugin.Manager.GetOrgUnitName(container as BPD_Grouping), normalfont.Name, normalfont.Size,
                                true, normalfontcolor);
                        ColorFill(LastRow, (int)Cols.Lane, XlateColumn(Cols.xEndColumn) - 1, lanecolor, false);
                    }
            DefaultStyle.Apply();
        }
        /// <summary>
        /// Puts a mark in the current last row for each criterion the risk references. It walks the
        /// same Criteria list in the same order as CreateAssertionColumns, so entry n maps to
        /// column Assertions + n; the list must stay unchanged between header and data writing. A
        /// risk referencing only the second criterion gets its mark in column 13.
        /// </summary>
        public void EnumerateAssertions(Risk risk)
        {
            // The mark is whatever text the BlackDot message resource holds.
            String sb = SOXPlugin.Message.GetString("BlackDot");
            int col = (int)Cols.Assertions;
            DefaultStyle.Apply();
            foreach (SOXAssertion c in SOXPlugin.Manager.Criteria.list)
            {
                if (risk.Assertions.Contains(c.Id))
                    SetCellText(LastRow, col, sb);
                col++;
            }
        }
        /// <summary>
        /// Same matching for the control point's Cosos ids against the manager's Cosos list,
        /// starting at XlateColumn(Cols.Cosos), e.g. column 15 after three assertion columns.
        /// </summary>
        public void EnumerateCosos(ControlPoint cp)
        {
            String sb = SOXPlugin.Message.GetString("BlackDot");
            int col = XlateColumn(Cols.Cosos);
            DefaultStyle.Apply();
            foreach (SOXAssertion c in SOXPlugin.Manager.Cosos.list)
            {
                if (cp.Cosos.Contains(c.Id))
                    SetCellText(LastRow, col, sb);
                col++;
            }
        }
        /// <summary>
        /// Writes the control point's tests, looked up by id through the manager. The first found
        /// test shares the row already holding the control point; each later test starts a new row,
        /// and each subtest gets its own row below its parent.
        /// </summary>
        public void EnumerateTests(ControlPoint controlpoint)
        {
            int k = 0;
            DefaultStyle.Apply();
            foreach (string testId in controlpoint.Tests)
            {
                // k counts only tests that were found. An id FindTest cannot resolve costs nothing
                // before the first found test, but after it an empty row has already been added.
                if (k > 0)
                    CreateEmptyRow();
                StructuredNote test = SOXPlugin.Manager.FindTest(testId);
                if (test != null)
                {
                    SetCellText(LastRow, XlateColumn(Cols.TestName), test.Name);
                    SetTextWrap(LastRow, XlateColumn(Cols.TestName));
                    SetCellText(LastRow, XlateColumn(Cols.TestCode), test.Code);
                    SetCellText(LastRow, XlateColumn(Cols.TestDescription), test.Description);
                    SetTextWrap(LastRow, XlateColumn(Cols.TestDescription));
                    SetCellText(LastRow, XlateColumn(Cols.NumberOfSamples), test.NumberOfSamples.ToString());
                    SetCellText(LastRow, XlateColumn(Cols.SampleErrors), test.SampleErrors.ToString());
                    SetCellText(LastRow, XlateColumn(Cols.CheckingMethod), test.CheckingMethod);
                    SetCellText(LastRow, XlateColumn(Cols.ControlPattern), test.ControlPattern);
                    // Subtest rows take name, code and description from the subtest, and sample
                    // count, sample errors, checking method and control pattern from the parent
                    // test.
                    foreach (StructuredNote subtest in test.SubNotes)
                    {
                        CreateEmptyRow();
                        SetCellText(LastRow, XlateColumn(Cols.SubTestName), subtest.Name);
                        SetTextWrap(LastRow, XlateColumn(Cols.SubTestName));
                        SetCellText(LastRow, XlateColumn(Cols.TestCode), subtest.Code);
                        SetCellText(LastRow, XlateColumn(Cols.TestDescription), subtest.Description);
                        SetTextWrap(LastRow, XlateColumn(Cols.TestDescription));
                        SetCellText(LastRow, XlateColumn(Cols.NumberOfSamples), test.NumberOfSamples.ToString());
                        SetCellText(LastRow, XlateColumn(Cols.SampleErrors), test.SampleErrors.ToString());
                        SetCellText(LastRow, XlateColumn(Cols.CheckingMethod), test.CheckingMethod);
                        SetCellText(LastRow, XlateColumn(Cols.ControlPattern), test.ControlPattern);
                    }
                    k++;
                }
            }
        }
        /// <summary>
        /// Lists first the control points of the Risk definition and then those attached to this
        /// RiskInstance, both resolved through the manager. k runs across both loops, so only the
        /// first found control point shares the risk's row, and each later one goes below. Returns
        /// the number of control points found.
        /// </summary>
        public int EnumerateControlPoints(RiskInstance ri)
        {
            int k = 0;
            Risk risk = ri.Risk;
            foreach (string controlpointId in risk.ControlPoints)
            {
                // As in EnumerateTests, once k > 0 a row is added before the lookup, so an
                // unresolved id after the first found one leaves a blank row.
                if (k > 0)
                    CreateEmptyRow();
                ControlPoint controlpoint = SOXPlugin.Manager.FindControlPoint(controlpointId);
                if (controlpoint != null)
                {
                    SetCellText(LastRow, XlateColumn(Cols.CPName), controlpoint.Name, DefaultStyle);
                    SetTextWrap(LastRow, XlateColumn(Cols.CPName));
                    SetCellText(LastRow, XlateColumn(Cols.CPCode), controlpoint.Code, DefaultStyle);
                    SetTextWrap(LastRow, XlateColumn(Cols.CPCode));
                    SetCellText(LastRow, XlateColumn(Cols.CPFrequency), controlpoint.Frequency, DefaultStyle);
                    SetCellText(LastRow, XlateColumn(Cols.CPControlType), controlpoint.ControlType, DefaultStyle);
                    SetCellText(LastRow, XlateColumn(Cols.CPDescription), controlpoint.Description, DefaultStyle);
                    SetTextWrap(LastRow, XlateColumn(Cols.CPDescription));
                    // The order fields, EnumerateCosos, EnumerateTests keeps the COSO marks on the
                    // control point's row; EnumerateTests may move LastRow further down.
                    EnumerateCosos(controlpoint);
                    EnumerateTests(controlpoint);
                    k++;
                }
            }
            foreach (string controlpointId in ri.ControlPoints)
            {
                if (k > 0)
                    CreateEmptyRow();
                ControlPoint controlpoint = SOXPlugin.Manager.FindControlPoint(controlpointId);
                if (controlpoint != null)
                {
                    SetCellText(LastRow, XlateColumn(Cols.CPName), controlpoint.Name, DefaultStyle);
                    SetTextWrap(LastRow, XlateColumn(Cols.CPName));
                    SetCellText(LastRow, XlateColumn(Cols.CPCode), controlpoint.Code, DefaultStyle);
                    SetTextWrap(LastRow, XlateColumn(Cols.CPCode));
                    SetCellText(LastRow, XlateColumn(Cols.CPFrequency), controlpoint.Frequency, DefaultStyle);
                    SetCellText(LastRow, XlateColumn(Cols.CPControlType), controlpoint.ControlType, DefaultStyle);
                    SetCellText(LastRow, XlateColumn(Cols.CPDescription), controlpoint.Description, DefaultStyle);
                    SetTextWrap(LastRow, XlateColumn(Cols.CPDescription));
                    EnumerateCosos(controlpoint);
                    EnumerateTests(controlpoint);
                    k++;
                }
            }
            return k;
        }

        /// <summary>
        /// Appends one row per RiskInstance in the bag with risk number, name, kind, importance and
        /// description, then the assertion marks, then its control points and tests, which may add
        /// rows below.
        /// </summary>
        public void EnumerateRisks(SOXBag bag)
        {
            // An empty Risks list writes nothing.
            if (bag.Risks.Count <= 0) return;
            int k = 0;
            // The type of the first element decides the path; if it is not a RiskInstance, the
            // user sees a message and no risk rows are written for this bag.
            if (!(bag.Risks[0] is RiskInstance))
            {
                MessageBox.Show("The content of the risks definition file was created by a " +
                    "pre-release version of the plugin. You cannot use this file it is obsolete");
            }
            else
            {
                foreach (RiskInstance riskinstance in bag.Risks)
                {                    
                    CreateEmptyRow();
                    ColorFillEach(LastRow, 1, ColumnCount, Color.White, true); // erase the second row default (possible extra color)
                    Risk risk = riskinstance.Risk;
                    // A RiskInstance without a Risk still leaves its new row, filled white and
                    // empty.
                    if (risk != null)
                    {
                        // RiskID goes in as a number through SetCellFloat and NumberStyle; the
                        // other risk fields are text.
                        SetCellFloat(LastRow, XlateColumn(Cols.Risk), risk.RiskID, NumberStyle);
                        SetCellText(LastRow, XlateColumn(Cols.RiskName), risk.RiskName, DefaultStyle);
                        SetCellText(LastRow, XlateColumn(Cols.RiskKind), risk.RiskKind, DefaultStyle);
                        SetCellText(LastRow, XlateColumn(Cols.RiskImportance), risk.Importance, DefaultStyle);
                        SetCellText(LastRow, XlateColumn(Cols.RiskDescription), risk.RiskDescription, DefaultStyle);
                        SetTextWrap(LastRow, XlateColumn(Cols.RiskDescription));
                        SetTextWrap(LastRow, XlateColumn(Cols.RiskName));
                        EnumerateAssertions(risk);
                        EnumerateControlPoints(riskinstance);
                        k++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes all risk rows of the bag first and then one record row for the model object
        /// itself, so an object's risks appear above its own row.
        /// </summary>
        public void AddSOXRecordEntry(SOXBag bag)
        {
            EnumerateRisks(bag);
            CreateEmptyRow();
            ColorFillEach(LastRow, 1, ColumnCount, Color.White, true); // erase the second row default (possible extra color)
            DefaultStyle.Apply();
            try
            {
                DefaultStyle.Apply();
                if (IsContainer(bag.SOXedObject)) // for nicer presentation we mark the containing column
                {
                    // Only the color of the container's column is set here; no text is written
                    // there.
                    int col = ContainerColumn(bag.SOXedObject);
                    Color cont = ContainerColor(bag.SOXedObject);
                    SetCellColor(LastRow, col, cont);
                }
                SetCellText(LastRow, XlateColumn(Cols.Activity_Definition), bag.ActivityDefinition, DefaultStyle);
                SetTextWrap(LastRow, XlateColumn(Cols.Activity_Definition));
                // The rating's ToString text is compared with the localized Meet, NotMeet and
                // Partial strings; a match colors the cell sea green, pink or yellow, and any
                // other text leaves it uncolored.
                String s = bag.ActualComplianceRating.ToString();
                SetCellText(LastRow, XlateColumn(Cols.Actual_Rating), s);
                if (s == SOXPlugin.Message.GetString("Enum.ComplianceRatings.Meet"))
                    ColorFill(LastRow, (int)Cols.Actual_Rating, (int)Cols.Actual_Rating, Color.LightSeaGreen, false);
                else
                    if (s == SOXPlugin.Message.GetString("Enum.ComplianceRatings.NotMeet"))
                    ColorFill(LastRow, (int)Cols.Actual_Rating, (int)Cols.Actual_Rating, Color.LightPink, false);
                else
                        if (s == SOXPlugin.Message.GetString("Enum.ComplianceRatings.Partial"))
                    ColorFill(LastRow, (int)Cols.Actual_Rating, (int)Cols.Actual_Rating, Color.Yellow, false);
                // A default DateTime, which equals DateTime.MinValue, formatted the same way
                // stands for a date that was never set; such dates give an empty cell. Comparing
                // formatted date strings ignores the time of day.
                DateTime dt = new DateTime();
                string dtempty = dt.ToShortDateString();
                // Evaluation lies before the assertion block, so its literal column needs no
                // translation.
                SetCellFloat(LastRow, (int)Cols.Evaluation, bag.Evaluation.ToString(), NumberStyle);
                if (dtempty == bag.LastEvaluated.ToShortDateString())
                    SetCellText(LastRow, XlateColumn(Cols.LastEvaluation), "", DefaultStyle);
                else
                    SetCellText(LastRow, XlateColumn(Cols.LastEvaluation), bag.LastEvaluated.ToShortDateString(), DefaultStyle);
                if (dtempty == bag.LastUpdated.ToShortDateString())
                    SetCellText(LastRow, XlateColumn(Cols.LastUpdate), "", DefaultStyle);
                else
                    SetCellText(LastRow, XlateColumn(Cols.LastUpdate), bag.LastUpdated.ToShortDateString(), DefaultStyle);
                SetCellText(LastRow, XlateColumn(Cols.LastEvaluator), bag.LastEvaluator, DefaultStyle);
                if (dtempty == bag.LastExternalReview.ToShortDateString())
                    SetCellText(LastRow, XlateColumn(Cols.LastExternalReview), "", DefaultStyle);
                else
                    SetCellText(LastRow, XlateColumn(Cols.LastExternalReview), bag.LastExternalReview.ToShortDateString(), DefaultStyle);
                SetCellText(LastRow, XlateColumn(Cols.LastUpdater), bag.LastToUpdate, DefaultStyle);
                // Sets the cell font on the whole record row after its cells are written.
                SetRowFont(LastRow, normalfont.Name, normalfontcolor, (int)normalfont.Size, false, false);
            }
            catch (Exception e)
            {
                // Errors are logged through Platform.Log and not rethrown, so a failing bag leaves
                // a partly filled row and the caller carries on with the next object.
                string msg = "SOXReportNativeXL:AddSOXRecordEntry() " + e.Message;
                Platform.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, msg, e));
            }
        }
        /// <summary>
        /// Appends record rows for the given objects in list order, skipping entries that are not
        /// BPD_Base or have no SOXcBag property. Unlike Do, it adds no container break rows.
        /// </summary>
        public void AddList(ArrayList list)
        {
            foreach (object o in list)
            {
                if (o is BPD_Base)
                {
                    BPD_Base bpdo = o as BPD_Base;
                    if (bpdo.Property["SOXcBag"] == null)
                        continue;
                    // The property value is XML text parsed into a SOXBag; the bag is linked back
                    // to its object so AddSOXRecordEntry can find and color the container column.
                    SOXBag bag = SOXBag.FromXml(bpdo.Property["SOXcBag"].Value.ToString());
                    bag.SOXedObject = o as BPD_Base;
                    AddSOXRecordEntry(bag);
                }
            }
        }

        // count the objects below parent (including it) that carry SOX data
        protected int SOXedCount(BPD_Base parent)
        {
            // The parent is added first, so it counts too. An object counts whenever the SOXcBag
            // property exists, even if its value is empty.
            ArrayList res = new ArrayList();
            int count = 0;

            res.Add(parent);
            BPMNTree.CollectBPDChildren(res, parent, true);
            foreach (BPObject o in res)
            {
                if (o is BPD_Base)
                {
                    if ((o as BPD_Base).Property["SOXcBag"] != null)
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Five kinds count as containers here; only diagram, pool and lane have their own column
        /// and color, while the other two fall back to column 1 and White.
        /// </summary>
        private bool IsContainer(BPD_Base o)
        {
            return o is BPD_SubProcess || o is BPD_Diagram || o is BPD_MeasurePoint || o is BPD_Pool || o is BPD_Swimlane;
        }

        public override void Do(IProgressMonitor monitor)
        {
            // With nothing selected the method returns at once, before the monitor starts and
            // without setting IsDone or calling Close.
            if (selectedObject == null) return;
            // The count is the progress total; one unit is added below for each object whose
            // SOXcBag property exists, the same test SOXedCount uses.
            soxcount = SOXedCount(selectedObject as BPD_Base);
            monitor.BeginTask("Composing", soxcount);
            // UnFreeze sits after the catch, so it runs whether the body finishes or fails with a
            // logged exception.
            Freeze();
            try
            {
                using (WaitOperation wo = new WaitOperation())
                {
                    Zoom(75);

                    ProtectContents(false);
                    CreateColumns();
                    ArrayList allkids = new ArrayList();
                    ArrayList OrderedList = new ArrayList();
                    allkids.Add(selectedObject);
                    // allkids holds the selection first and then what CollectBPDChildren adds; the
                    // filter below keeps that order, and the rows come out in it.
                    BPMNTree.CollectBPDChildren(allkids, selectedObject as BPD_Base, true);
                    foreach (BPObject o in allkids)
                    {
                        if (o is BPD_Base)
                        {
                            // Containers stay in the list even without SOX data so they can get
                            // break rows; ContainerBreak later drops those with nothing below
                            // them.
                            if (IsContainer(o as BPD_Base) ||
                                    (o as BPD_Base).Property["SOXcBag"] != null)
                            {
                                OrderedList.Add(o);
                            }
                        }
                    }
                    // containers produce a break row, objects with SOX data produce their record rows
                    foreach (BPD_Base o in OrderedList)
                    {
                        string s = null;
                        if (o.Property["SOXcBag"] != null)
                        {
                            s = o.Property["SOXcBag"].Value.ToString();
                            monitor.AddWorked(1);
                        }
                        SOXBag bag = null;
                        // A property that exists but is empty advances the monitor yet gives no
                        // bag and no record row.
                        if (s != null && s.Length > 0)
                            bag = SOXBag.FromXml(s);
                        if (bag != null)
                            bag.SOXedObject = o;
                        // A container with its own bag gets its break row first and its record
                        // rows below it.
                        if (IsContainer(o))
                            ContainerBreak(o);
                        if (bag != null)
                            AddSOXRecordEntry(bag);
                    }
                    // A watermark with the Message.Unlicensed text is laid over the sheet whenever
                    // the manager's ProcessColor is not equal to Color.Green.
                    if (SOXPlugin.Manager.ProcessColor != Color.Green)
                        SetWatermark(SOXPlugin.Message.GetString("Message.Unlicensed"), 100, 100);
                    // Must follow the data rows, since its borders reach down to LastRow.
                    SetColumnAttributes();
                }
            }
            catch (Exception e)
            {
                // Any failure in header or row building is logged through Platform.Log; the partly
                // built sheet is still unfrozen, marked done and closed.
                string msg = "SOXReportXL:Do() error: " + e.Message;
                Platform.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, msg, e));
            }
            UnFreeze();
            // signalize that we're done
            monitor.IsDone = true;
            // Runs after IsDone is set, both on success and after a logged failure.
            Close();
        }


    }
}
