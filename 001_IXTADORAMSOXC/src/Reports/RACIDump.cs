/*
 * Builds a RACI worksheet in Excel from a selected process element. Do counts the element and its
 * descendants that carry a "SOXcBag" property so it can size the progress monitor, then freezes
 * the sheet. CreateColumns loads the look from preferences through GetDefaultSettings and writes
 * the heading row. The element tree is then walked, and each stored bag is deserialized into a
 * SOXBag; every activity with a bag becomes one row through AddSOXRecordEntry. SetColumnAttributes
 * formats the finished sheet, and all cells are addressed through the Cols enum and XlateColumn.
 */
using System;
using System.Drawing;
using IXTADOR.AM.Core.Resources.ProcessModel.Utilities;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources;
using System.Collections;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.OrgStructure;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.SOXC.Actions;
using IXTADOR.AM.GUI.Actions.GeneralActions;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Plugin;

using IXTADOR.AM.Util;
using Microsoft.Office.Interop.Excel;
using Font = System.Drawing.Font;


namespace IXTADOR.AM.SOXC.Reports
{
	/// <summary>
	/// Export a subprocess or a process diagram into Excel file.
	/// </summary>
	public class RACIDump : GeneralReportTypeExternalXL
	{
        /// <summary>
        /// Values are 1-based Excel column numbers: Diagram is 1, Location 2, and so on up to Signs
        /// at 12. xEndColumn (13) marks one past the last real column, so Borders draws up to
        /// column 13 - 1 = 12. A new column inserted before xEndColumn shifts every column after
        /// it.
        /// </summary>
        public enum Cols
        {
            Diagram = 1 ,
            Location,
            Organization,
            Activity_Name,
            Activity_Definition,
            Responsible,
			Accountable,
	        Consulted,
            Informed,
            Supportive,
            Verifies,
            Signs,
            xEndColumn
        }

        /// <summary>
        /// Row 1 holds the headings and row 2 is where the data rows start; SetColumnAttributes
        /// begins its border outline at Data.
        /// </summary>
        public enum HeaderRows
        {
            Headings = 1,
            Data
        };
        
        /// <summary>
        /// This is an identity cast, but every cell access goes through it, so remapping logical to
        /// physical columns only needs a change here.
        /// </summary>
        public int XlateColumn( Cols logicalColumn )
        {
            return  (int)logicalColumn ;
        }

        private const int headerFontSize = 9;
        private const int cellFontSize = 9;
        private const int headerRowHeight = 35;
		/// <summary>
		/// Only some of these fields are overwritten by GetDefaultSettings, and the defaults passed
		/// there can differ from the starting values here. For example, attributescolor starts as
		/// Tan, but its preference default is "Yellow".
		/// </summary>
		private Color headingrowcolor = Color.Yellow;
		private Color headingrowfontcolor = Color.Black;
		private Color categoriesrowcolor = Color.Green;
		private Color categoriesrowfontcolor = Color.Black;
		private Color propertiesrowcolor = Color.MediumPurple;
		private Color propertiesrowfontcolor = Color.Black;
		private Color processmodelcolor = Color.Wheat;
		private Color attributescolor = Color.Tan;
		private Color cososcolor = Color.Tan;
		private Color compliancecolor = Color.LightPink;
		private Color riskcolor = Color.LightPink;
		private Color controlpointcolor = Color.LightCyan;
		private Color lanebreakcolor = Color.Wheat;
		private Color headercellcolor = Color.Gray;
		private Color poolbreakcolor = Color.LightCyan;
		private Color diagrambreakcolor = Color.LightSteelBlue;
		/// <summary>
		/// The font name and size are used for the headings and data rows. Either font is replaced
		/// when the "HeaderFont" or "CellFont" preference is set.
		/// </summary>
		private Font cellfont = new Font( "Microsoft Sans Serif", 10.0f );
		private Font headerfont = new Font("Microsoft Sans Serif", 10.0f);
		private Color headerfontcolor = Color.White;
		private Color cellfontcolor = Color.Black;
		/// <summary>
		/// Starts at 60, but the "HeaderRowHeight" preference, with a default of "35", replaces it
		/// once GetDefaultSettings runs. It is applied to the heading row in SetColumnAttributes.
		/// </summary>
		private int headerrowheight = 60;
		private bool wraptext = true;
        private const bool WrapText = true;
		/// <summary>
		/// This is the preference section used for every lookup in GetDefaultSettings.
		/// </summary>
		private const string SOXPreferencesSection = "IXTADOR.AM.SOXC.Preferences";

		#region CONSTRUCTORS

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="selectedObject">Process Model element (process or subprocess) to be exported to the Excel.</param>
		public RACIDump(object selectedObject) : base(selectedObject)
		{

		}

		#endregion
		#region MEMBER_FUNCTION

		/// <summary>
		/// Do calls this last, after all rows are written, so AutoFit measures the data as well as
		/// the headings.
		/// </summary>
		public void SetColumnAttributes()
		{
			AutoFitColumn( XlateColumn( Cols.Diagram ) ) ;
            AutoFitColumn( XlateColumn( Cols.Location ) ) ;
			AutoFitColumn( XlateColumn( Cols.Organization ) ) ;
			AutoFitColumn( XlateColumn( Cols.Responsible) ) ;
			AutoFitColumn( XlateColumn( Cols.Accountable) ) ;
			AutoFitColumn( XlateColumn( Cols.Consulted) ) ;
			AutoFitColumn( XlateColumn( Cols.Informed) ) ;
			AutoFitColumn( XlateColumn( Cols.Supportive) ) ;
			AutoFitColumn( XlateColumn( Cols.Verifies) ) ;
			AutoFitColumn( XlateColumn( Cols.Signs) ) ;
			AutoFitColumn( XlateColumn( Cols.Activity_Name ) );
			AutoFitColumn( XlateColumn( Cols.Activity_Definition ) ) ;
			// The heading row gets headingrowfontcolor, not headerfontcolor, and the font size is
			// truncated to an int, so 9.75 becomes 9.
			SetRowFont(  (int)HeaderRows.Headings, headerfont.Name, headingrowfontcolor, (int) headerfont.Size, true, false );
			SetRowAlignment((int)HeaderRows.Headings, XlVAlign.xlVAlignCenter, XlHAlign.xlHAlignCenter ,
				headerrowheight, wraptext );
            // outline range from row 2 to n
            Borders( (int) HeaderRows.Data, 1, LastRow,
                                          XlateColumn( Cols.xEndColumn)-1);

        }

		/// <summary>
		/// Reads each look-and-feel setting by name from the workbench preferences. A null or empty
		/// result leaves the current field value in place. Color names go through Color.FromName
		/// before Munge is applied.
		/// </summary>
		private void GetDefaultSettings()
		{
			
			string s;

			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "DiagramBreakColor", "LightSteelBlue" ) ;
			if ( s != "" && s != null )
				diagrambreakcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "HeaderCellColor", "Gray" ) ;
			if ( s != "" && s != null )
				headercellcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "PoolBreakColor", "LightCyan" ) ;
			if ( s != "" && s != null )
				poolbreakcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "LaneBreakColor", "Wheat" ) ;
			if ( s != "" && s != null )
				lanebreakcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "HeaderRowHeight", "35" ) ;
			// Convert.ToInt32 throws on non-numeric text such as "35px". The exception passes up
			// through CreateColumns to the catch in Do, which logs it and stops building the
			// sheet.
			if ( s != "" && s != null )
				headerrowheight = Convert.ToInt32( s ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "WrapHeaderCellText", "true" ) ;
			// Convert.ToBoolean accepts only "true" or "false" (in any case); any other text
			// throws, just as a bad row height does.
			if ( s != "" && s != null )
				wraptext = Convert.ToBoolean( s ) ;

			// ConvertFromString parses a font description string, such as a family name followed
			// by a point size, into a Font.
			FontConverter f = new FontConverter() ;
			// No default is given here, so a missing or empty preference keeps the field's font.
			s = (string)GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "HeaderFont" ) ;
			if ( s != "" && s != null )
				headerfont = (Font)f.ConvertFromString(s);
			s = (string)GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "CellFont" ) ;
			if ( s != "" && s != null )
				cellfont = (Font)f.ConvertFromString( s ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "HeaderFontColor", "White" ) ;
			if ( s != "" && s != null )
				headerfontcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "CellFontColor", "Black" ) ;
			if ( s != "" && s != null )
				cellfontcolor = Munge( Color.FromName( s ) ) ;
			// attributes and controlpoint colors
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "AssertionColor", "Yellow" ) ;
			// The Activity_Definition and RACI heading cells are filled with attributescolor,
			// which comes from the "AssertionColor" preference key.
			if ( s != "" && s != null )
				attributescolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "ComplianceColor", "LightPink" ) ;
			if ( s != "" && s != null )
				compliancecolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "ControlPointColor", "LightSkyBlue" ) ;
			if ( s != "" && s != null )
				controlpointcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "RiskColor", "LightPink" ) ;
			if ( s != "" && s != null )
				riskcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "ProcessRelatedColor", "Gold" ) ;
			if ( s != "" && s != null )
				processmodelcolor = Munge( Color.FromName( s ) ) ;
			s = GUIPlugin.Workbench.Preferences.GetValue( SOXPreferencesSection, "CosoColor", "Yellow" ) ;
			if ( s != "" && s != null )
				cososcolor = Munge( Color.FromName( s ) ) ;
		}

        /// <summary>
        /// Create static columns (the ones without a corresponding attribute)
        /// </summary>
        public void CreateColumns()
        {
            // Settings must be loaded before any heading is written, or the headings would use the
            // starting field values instead of the preferences.
            GetDefaultSettings();
            // ColumnCount is reset here and incremented once per heading, so it ends at 12, one
            // for each column from Diagram to Signs.
            ColumnCount = 0;
            int row = (int)HeaderRows.Headings;
            string txt;
            
            // Heading texts are looked up in the plugin's message resources. Each heading uses the
            // header font with propertiesrowfontcolor as its text colour.
            txt = SOXPlugin.Message.GetString( "Diagram.Name");
            SetCellText( row, XlateColumn( Cols.Diagram ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			// A ColorFill whose start and end columns are the same colours one cell. Diagram
			// through Activity_Name get processmodelcolor.
			ColorFill( row, XlateColumn( Cols.Diagram ), XlateColumn( Cols.Diagram ), processmodelcolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("Location.Name");
            SetCellText( row, XlateColumn( Cols.Location ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Location ), XlateColumn( Cols.Location ), processmodelcolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("Organization.Name");
            SetCellText( row, XlateColumn( Cols.Organization ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Organization ), XlateColumn( Cols.Organization ), processmodelcolor, true ) ;
            ColumnCount++;

            txt = SOXPlugin.Message.GetString("RACI.Job");
            SetCellText( row, XlateColumn( Cols.Activity_Name ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Activity_Name ), XlateColumn( Cols.Activity_Name ), processmodelcolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("RACI.JobDescription");
            SetCellText( row, XlateColumn( Cols.Activity_Definition ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			// From Activity_Definition onward, the heading cells use attributescolor instead of
			// processmodelcolor.
			ColorFill( row, XlateColumn( Cols.Activity_Definition ), XlateColumn( Cols.Activity_Definition ),
				attributescolor, true ) ;
            ColumnCount++;

            txt = SOXPlugin.Message.GetString("RACI.Responsible");
            SetCellText( row, XlateColumn( Cols.Responsible ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
 			ColorFill( row, XlateColumn( Cols.Responsible ), XlateColumn( Cols.Responsible ), attributescolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("RACI.Accountable");
            SetCellText( row, XlateColumn( Cols.Accountable ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Accountable ), XlateColumn( Cols.Accountable ), attributescolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("RACI.Consulted");
            SetCellText( row, XlateColumn( Cols.Consulted ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Consulted ), XlateColumn( Cols.Consulted ), attributescolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("RACI.Informed");
            SetCellText( row, XlateColumn( Cols.Informed ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Informed ), XlateColumn( Cols.Informed ), attributescolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("RACI.Supportive");
            SetCellText( row, XlateColumn( Cols.Supportive ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Supportive ), XlateColumn( Cols.Supportive ), attributescolor, true ) ;
            ColumnCount++;

            txt = SOXPlugin.Message.GetString("RACI.Verifies");
            SetCellText( row, XlateColumn( Cols.Verifies ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Verifies ), XlateColumn( Cols.Verifies ), attributescolor, true ) ;
            ColumnCount++;
            
            txt = SOXPlugin.Message.GetString("RACI.Signs");
            SetCellText( row, XlateColumn( Cols.Signs ), txt, headerfont.Name, headerfont.Size, true, propertiesrowfontcolor );
			ColorFill( row, XlateColumn( Cols.Signs ), XlateColumn( Cols.Signs ), attributescolor, true ) ;
            ColumnCount++;
        }
        
        /// <summary>
        /// Add the activity details into the excel file
        /// </summary>
		/// <param name="bag">Bag object whose fields will be written.</param>
        public void AddSOXRecordEntry( SOXBag bag )
        {
            // A failure while writing one bag is logged and swallowed, so the report carries on
            // with the next bag. The empty row created before the failure stays in the sheet,
            // partly filled.
            try
            {
                // A bag with no SOXedObject produces no row at all.
                if ( bag.SOXedObject != null)
                {
                    CreateEmptyRow();
                    // If the object has no ParentDiagram, this throws, and the row is left as
                    // described above.
                    SetCellText( LastRow, XlateColumn(Cols.Diagram), bag.SOXedObject.ParentDiagram.Name); 
                    SetCellText( LastRow, XlateColumn(Cols.Location), bag.SOXedObject.CanonicalName); 
                    // This cast fails for an object that is not a BPD_Object; the resulting
                    // exception is caught below.
                    SetCellText( LastRow, XlateColumn(Cols.Organization), SOXPlugin.Manager.GetOrgUnitName( (BPD_Object)bag.SOXedObject) );
                    SetCellText( LastRow, XlateColumn(Cols.Activity_Name), bag.SOXedObject.Name);
					SetCellText( LastRow, XlateColumn(Cols.Activity_Definition), bag.ActivityDefinition);
					// Only the definition column wraps, because it is the free-text field of the
					// row.
					SetTextWrap( LastRow, XlateColumn(Cols.Activity_Definition) ) ;
                    
                    SetCellText( LastRow, XlateColumn(Cols.Responsible), bag.Responsible);
                    SetCellText( LastRow, XlateColumn(Cols.Accountable), bag.Accountable);
                    SetCellText( LastRow, XlateColumn(Cols.Consulted), bag.Consulted);
                    SetCellText( LastRow, XlateColumn(Cols.Informed), bag.Informed);
                    SetCellText( LastRow, XlateColumn(Cols.Supportive), bag.Supportive);
                    SetCellText( LastRow, XlateColumn(Cols.Verifies), bag.Verifies);
                    SetCellText( LastRow, XlateColumn(Cols.Signs), bag.Signs);

					// The cell font is applied after all cells are written, so it covers the whole
					// new row.
					SetRowFont( LastRow, cellfont.Name, cellfontcolor, (int) cellfont.Size, false, false ) ;
				}
            }
            catch (Exception e)
            {
				// The entry is logged with error severity under the plugin id, code 0, and
				// includes the exception.
				string s = "RACIDump:AddSOXRecordEntry() " + e.Message ;
				Platform.Log( new Status( StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, s, e ) ) ;
            }
        }

        /// <summary>
        /// Walk through the array list and add appropriate objects
        /// </summary>
        /// <param name="list">List of UI objects</param>
        public void AddList(ArrayList list)
        {
            // List entries that are not BPD_Base are skipped. A bag is deserialized for every
            // BPD_Base that has the property, but only BPD_Activity objects reach
            // AddSOXRecordEntry.
            foreach(object o in list)
            {
                if ( o is BPD_Base)
                {
                    BPD_Base obj = o as BPD_Base;
                    if ( obj.Property["SOXcBag"] == null )
                        continue;
                    // Unlike Do, this path does not check for an empty XML string or a null bag
                    // before using the result.
                    SOXBag bag = SOXBag.FromXml(obj.Property["SOXcBag"].Value.ToString());
                    bag.SOXedObject = o as BPD_Base;
                    if ( o is BPD_Activity )
						AddSOXRecordEntry(bag);
                }
            }
        }

        /// <summary>
        /// Returns how many objects among parent and the children collected by CollectBPDChildren
        /// carry a "SOXcBag" property. Do uses this count as the progress total. Example: a diagram
        /// with no bag holding a bagged pool and three bagged activities gives 4.
        /// </summary>
        protected int SOXedCount( BPD_Base parent )
        {
            ArrayList list = new ArrayList();
            int count     = 0;
            list.Add( parent );
            BPMNTree.CollectBPDChildren(list, parent, true );
            // Iterating as BPObject casts each list entry, so a collected item that is not a
            // BPObject throws here.
            foreach ( BPObject o in list )
            {
                if ( o is BPD_Base )
                {
                    if ( ((BPD_Base)o).Property["SOXcBag"] != null  )
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Container objects are kept in Do's second pass even without a bag. They still add rows
        /// only if they have a bag and are also a BPD_Activity.
        /// </summary>
        private bool IsContainer( BPD_Base o )
        {
            return o is BPD_SubProcess || o is BPD_Diagram || o is BPD_MeasurePoint || o is BPD_Pool
                || o is BPD_Swimlane;
        }

        /// <summary>
        /// Running this report will collect all the soxed beans
        /// of an object and all its children. BPD_Diagram to all 
        /// their children activities.
        /// </summary>
        public override void  Do(IProgressMonitor monitor )
        {
            // With nothing selected, the method returns before Freeze, so no UnFreeze is needed.
            if(selectedObject == null)
                return;
            int soxedcount = SOXedCount( selectedObject as BPD_Base );
            monitor.BeginTask( SOXPlugin.Message.GetString("Composing"), soxedcount );

            // Freeze is paired with UnFreeze at the end of the method. Because the catch below
            // does not rethrow, UnFreeze runs even after a logged failure.
            Freeze();

            ArrayList list, yl;
            try
            {
                // The WaitOperation is disposed when the using block ends, whether the block
                // finishes normally or throws.
                using (  WaitOperation pointer = new WaitOperation() )
                {
                        Zoom( 75 );
                        // Protection is turned off before any cell is written.
                        ProtectContents(false);
                        CreateColumns();
                        list = new ArrayList();
                        yl   = new ArrayList();
                        list.Add( selectedObject );
                        // The selected object comes first in the list, followed by its collected
                        // children, so rows keep the order of this walk.
                        BPMNTree.CollectBPDChildren(list, selectedObject as BPD_Base, true );
                        foreach ( BPObject o in list )
                        {
                            if ( o is BPD_Base )
                            {
                                // Objects that are not containers are dropped unless they carry a
                                // bag. Containers stay in the list whether or not they have one.
                                if ( !IsContainer(o as BPD_Base ) )
                                {
                                    if ( ((BPD_Base)o).Property["SOXcBag"] == null ) 
                                    {
                                        continue;
                                    }
                                }
                                yl.Add( o );
                            }
                        }
                        // The second pass turns each kept object's bag into a row.
                        foreach ( BPD_Base o in yl )
                        {
                            string xml = null;
                            if ( o.Property["SOXcBag"] != null )
                            {
                                xml = o.Property["SOXcBag"].Value.ToString();
                                // Progress advances once for each object with the property, which
                                // matches the total counted by SOXedCount.
                                monitor.AddWorked( 1 );
                            }
                            SOXBag bag  = null;
                            // An empty XML string yields no bag, so no row is written for it.
                            if ( xml != null && xml.Length > 0 )
                                bag = SOXBag.FromXml( xml );

                            if ( bag != null )
                            {
                                bag.SOXedObject = o;
                                // Only activities produce rows; bags on containers are parsed but
                                // not written.
                                if ( o is BPD_Activity)
                                    AddSOXRecordEntry( bag );
                            }
                        }
						// Add the watermark if required
						if ( SOXPlugin.Manager.ProcessColor != System.Drawing.Color.Green )
							SetWatermark( SOXPlugin.Message.GetString( "Message.Unlicensed" ), 100.0f, 100.0f ) ;
                        // Formatting runs after the data rows exist, so the borders reach LastRow.
                        SetColumnAttributes();
                }
            }
            catch(Exception e)
            {
                // A failure anywhere in building the sheet is logged here instead of reaching the
                // caller.
                string s = "RACIDump:Do() error: " + e.Message ;
				Platform.Log( new Status( StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, s, e ) ) ;
            }

            // The monitor is marked done whether the sheet was finished or a failure was logged.
            monitor.IsDone = true;
            UnFreeze();

        }
        #endregion
	}
}
