/*
 * Builds a RACI spreadsheet from a process model: Do collects the selected object and its
 * descendants, keeps those that carry a "SOXcBag" property or are containers, parses each bag and
 * writes one row per activity that has a non-empty bag. CreateColumns must run before any data
 * row: it loads the preference-driven colors and fonts into the instance fields and writes header
 * row 1, counting ColumnCount as it goes. AddSOXRecordEntry then relies on ColumnCount to paint
 * each data row white. SetColumnAttributes runs last so that auto-fit and borders cover the
 * finished rows, and a watermark is added when the manager's ProcessColor is not Green.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;

using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Data;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process;
using IXTADOR.AM.Core.Resources.Generic;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.SOXC.Reports
{
	public class RACIDumpNativeXL : IXTADOR.AM.SOXC.Reports.GeneralReportTypeNativeXL
	{
		private const int headerFontSize = 9;
		private const int cellFontSize = 9;
		private const int headerRowHeight = 35;
		private const bool WrapText = true;

		/// <summary>
		/// Numbering starts at 1 so each value is the spreadsheet column itself: Diagram is 1 and
		/// Signs is 12. xEndColumn is 13, one past the last real column, so xEndColumn-1 gives the
		/// right edge of 12 used for the borders.
		/// </summary>
		public enum Cols
		{
		    Diagram = 1,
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
		/// Plain cast of the enum value, so Cols.Location maps to column 2; every cell call goes
		/// through here, which keeps any column remapping in one place.
		/// </summary>
		public int XlateColumn (Cols logicalColumn)
		{
		    return (int) logicalColumn;
		}
		
		/// <summary>
		/// Headings are written on row 1, and data rows follow from row 2, which is where the
		/// borders in SetColumnAttributes begin.
		/// </summary>
		public enum HeaderRows 
		{
		    Headings = 1,
			Data     = 2
		}

		/// <summary>
		/// Starting values only; GetDefaultSettings overwrites those it has a preference key for,
		/// each with its own fallback name, so for example processmodelcolor starts as Wheat but
		/// becomes Gold when "ProcessRelatedColor" is unset.
		/// </summary>
		System.Drawing.Color headingrowcolor = Color.Yellow;
		System.Drawing.Color headingrowfontcolor = Color.Black;
		System.Drawing.Color categoriesrowcolor = Color.Green;
		System.Drawing.Color categoriesrowfontcolor = Color.Black;
		System.Drawing.Color propertiesrowcolor = Color.MediumPurple;
		System.Drawing.Color propertiesrowfontcolor = Color.Black;
		System.Drawing.Color processmodelcolor = Color.Wheat;
		System.Drawing.Color attributescolor = Color.Tan;
		System.Drawing.Color cososcolor = Color.Tan;
		System.Drawing.Color compliancecolor = Color.LightPink;
		System.Drawing.Color riskcolor = Color.LightPink;
		System.Drawing.Color controlpointcolor = Color.LightCyan;
		System.Drawing.Color lanebreakcolor = Color.Wheat;
		System.Drawing.Color headercellcolor = Color.Gray;
		System.Drawing.Color poolbreakcolor = Color.LightCyan;
		System.Drawing.Color diagrambreakcolor = Color.LightSteelBlue;
		
		/// <summary>
		/// Replaced in GetDefaultSettings when the "HeaderFont" or "CellFont" preference holds a
		/// non-empty font string.
		/// </summary>
		System.Drawing.Font cellfont = new Font ("Microsoft Sans Serif", 10);
		System.Drawing.Font headerfont = new Font ("Microsoft Sans Serif", 10);
		
		System.Drawing.Color headerfontcolor = Color.White;
		System.Drawing.Color cellfontcolor = Color.Black;
		
		/// <summary>
		/// Holds 60 only until GetDefaultSettings runs, whose "HeaderRowHeight" fallback is "35",
		/// so a report normally gets 35.
		/// </summary>
		int headerrowheight = 60;
		bool wraptext = RACIDumpNativeXL.WrapText;
		
		/// <summary>
		/// Preference section that every setting in GetDefaultSettings is read from.
		/// </summary>
		const string SOXPreferencesSection = "IXTADOR.AM.SOXC.Preferences";

		/// <summary>
		/// Passes "RACI" to the base report along with the selection that Do later walks.
		/// </summary>
		public RACIDumpNativeXL(object selectedObject) : base(selectedObject, "RACI") {
		}

		/// <summary>
		/// Column widths are auto-fitted here, from Do after the data rows, so they fit the data.
		/// </summary>
		public void SetColumnAttributes()
		    {
				// All twelve data columns are auto-fitted; the order of the calls has no effect on
				// the result.
				AutoFitColumn(XlateColumn(Cols.Diagram));
				AutoFitColumn(XlateColumn(Cols.Location));
				AutoFitColumn(XlateColumn(Cols.Organization));
				AutoFitColumn(XlateColumn(Cols.Responsible));
				AutoFitColumn(XlateColumn(Cols.Accountable));
				AutoFitColumn(XlateColumn(Cols.Consulted));
				AutoFitColumn(XlateColumn(Cols.Informed));
				AutoFitColumn(XlateColumn(Cols.Supportive));
				AutoFitColumn(XlateColumn(Cols.Verifies));
				AutoFitColumn(XlateColumn(Cols.Signs));
				AutoFitColumn(XlateColumn(Cols.Activity_Name));
				AutoFitColumn(XlateColumn(Cols.Activity_Definition));	    
				
				// Row 1 gets the header font name and size in headingrowfontcolor, and the first
				// flag after the size is set to true.
				SetRowFont(
					(int)HeaderRows.Headings,
					headerfont.Name,
					headingrowfontcolor,
					(int)headerfont.Size,
					true,
					false);
				// Centers the headings both ways and applies the preference-driven row height and
				// wrap setting to row 1.
				SetRowAlignment(
					(int)HeaderRows.Headings,
					xlsgen.enumVerticalAlignment.enumVerticalAlignCenter,
					xlsgen.enumHorizontalAlignment.enumHorizontalAlignCenter,
					headerrowheight,
					wraptext
				    );

				// Borders run from row 2, column 1 to LastRow, column 12, so the header row is
				// left out of the bordered block.
				Borders(2, 1, LastRow, XlateColumn(Cols.xEndColumn)-1);
		    }
		
		/// <summary>
		/// Each value is read with a fallback, and a null or empty result leaves the field as it
		/// was. Color names go through Color.FromName and then Munge; the same local string is
		/// reused for numbers, booleans and fonts. Convert.ToInt32 or Convert.ToBoolean throw on
		/// text they cannot parse; when reached from Do that exception is caught and logged and the
		/// report ends there.
		/// </summary>
		protected override void GetDefaultSettings ()
		    {
			IReadOnlyPreferences prefs = (IReadOnlyPreferences) GUIPlugin.Workbench.Preferences;

			string color = prefs.GetValue(SOXPreferencesSection, "DiagramBreakColor", "LightSteelBlue");
			if (color != "" && color != null)
				diagrambreakcolor = Munge(Color.FromName(color));
			
			color = prefs.GetValue(SOXPreferencesSection, "HeaderCellColor", "Gray");
			if (color != "" && color != null)
				headercellcolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "PoolBreakColor", "LightCyan");
			if (color != "" && color != null)
				poolbreakcolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "LaneBreakColor", "Wheat");
			if (color != "" && color != null)
				lanebreakcolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "HeaderRowHeight", "35");
			if (color != "" && color != null)
				headerrowheight = Convert.ToInt32 (color);
			
			color =  prefs.GetValue(SOXPreferencesSection, "WrapHeaderCellText", "true");
			if (color != "" && color != null)
				wraptext = Convert.ToBoolean (color);
			
			System.Drawing.FontConverter converter = new FontConverter();
			
			// These two keys have no fallback, so with no stored font the field defaults stay; a
			// stored string is parsed by FontConverter into a Font.
			color =  (string) prefs.GetValue(SOXPreferencesSection, "HeaderFont");
			if (color != "" && color != null)
				headerfont = (System.Drawing.Font) converter.ConvertFromString(color);

			color =  (string) prefs.GetValue(SOXPreferencesSection, "CellFont");
			if (color != "" && color != null)
				cellfont = (System.Drawing.Font) converter.ConvertFromString(color);
			
			color =  prefs.GetValue(SOXPreferencesSection, "HeaderFontColor", "White");
			if (color != "" && color != null)
				headerfontcolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "CellFontColor", "Black");
			if (color != "" && color != null)
				cellfontcolor = Munge(Color.FromName(color));
			
			// "AssertionColor" feeds attributescolor, which fills the header cells from
			// Activity_Definition through Signs.
			color =  prefs.GetValue(SOXPreferencesSection, "AssertionColor", "Yellow");
			if (color != "" && color != null)
				attributescolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "ComplianceColor", "LightPink");
			if (color != "" && color != null)
				compliancecolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "ControlPointColor", "LightSkyBlue");
			if (color != "" && color != null)
				controlpointcolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "RiskColor", "LightPink");
			if (color != "" && color != null)
				riskcolor = Munge(Color.FromName(color));
			
			// "ProcessRelatedColor" feeds processmodelcolor, which fills the Diagram, Location,
			// Organization and Activity_Name header cells.
			color =  prefs.GetValue(SOXPreferencesSection, "ProcessRelatedColor", "Gold");
			if (color != "" && color != null)
				processmodelcolor = Munge(Color.FromName(color));
			
			color =  prefs.GetValue(SOXPreferencesSection, "CosoColor", "Yellow");
			if (color != "" && color != null)
				cososcolor = Munge(Color.FromName(color));
		    }

		/// <summary>
		/// Reloads the settings on each call, then writes row 1. ColumnCount is reset to 0 and
		/// raised once per heading, ending at 12, and that count later bounds the white fill of
		/// every data row.
		/// </summary>
		public void CreateColumns()
		    {
				GetDefaultSettings();

				ColumnCount=0;
				int row = 1;
				string text;

				// the column naming...
				text = SOXPlugin.Message.GetString("Diagram.Name");
				// Heading text uses the header font's name and size but propertiesrowfontcolor,
				// not headerfontcolor.
				SetCellText(
					row, 
					XlateColumn(Cols.Diagram), 
					text, headerfont.Name, 
					headerfont.Size, 
					true, 
					propertiesrowfontcolor
				    );
				// Start and end column are the same, so only this single heading cell is filled.
				ColorFill(
				    row, 
				    XlateColumn(Cols.Diagram), 
				    XlateColumn(Cols.Diagram), 
				    processmodelcolor,
				    true
				    );
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("Location.Name");
				SetCellText(
					row, 
					XlateColumn(Cols.Location), 
					text,
					headerfont.Name, 
					headerfont.Size, 
					true, 
					propertiesrowfontcolor
				    );
				ColorFill(
				    row, 
				    XlateColumn(Cols.Location), 
				    XlateColumn(Cols.Location), 
				    processmodelcolor,
				    true
				    );
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("Organization.Name");
				SetCellText(
					row, 
					XlateColumn(Cols.Organization), 
					text, 
					headerfont.Name, 
					headerfont.Size, 
					true, 
					propertiesrowfontcolor
				    );
				ColorFill(
				    row, 
				    XlateColumn(Cols.Organization), 
				    XlateColumn(Cols.Organization), 
				    processmodelcolor,
				    true
				    );
				ColumnCount++;

				// The Activity_Name heading is taken from the "RACI.Job" resource key.
				text = SOXPlugin.Message.GetString("RACI.Job");
				SetCellText(
					row, 
					XlateColumn(Cols.Activity_Name), 
					text, 
					headerfont.Name, 
					headerfont.Size, 
					true, 
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Activity_Name),
				    XlateColumn(Cols.Activity_Name),
				    processmodelcolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.JobDescription");
				SetCellText(
					row,
					XlateColumn(Cols.Activity_Definition),
					text,
					headerfont.Name,
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Activity_Definition),
				    XlateColumn(Cols.Activity_Definition),
				    attributescolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.Responsible");
				SetCellText(
					row,
					XlateColumn(Cols.Responsible),
					text,
					headerfont.Name,
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Responsible),
				    XlateColumn(Cols.Responsible),
				    attributescolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.Accountable");
				SetCellText(
					row,
					XlateColumn(Cols.Accountable),
					text,
					headerfont.Name,
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Accountable),
				    XlateColumn(Cols.Accountable),
				    attributescolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.Consulted");
				SetCellText(
					row,
					XlateColumn(Cols.Consulted),
					text,
					headerfont.Name,
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Consulted),
				    XlateColumn(Cols.Consulted),
				    attributescolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.Informed");
				SetCellText(
					row,
					XlateColumn(Cols.Informed),
					text,
					headerfont.Name, 
					headerfont.Size, 
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row, 
				    XlateColumn(Cols.Informed),
				    XlateColumn(Cols.Informed),
				    attributescolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.Supportive");
				SetCellText(
					row, 
					XlateColumn(Cols.Supportive),
					text, 
					headerfont.Name, 
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Supportive),
				    XlateColumn(Cols.Supportive),
				    attributescolor,
				    true);
				ColumnCount++;
				
				text = SOXPlugin.Message.GetString("RACI.Verifies");
				SetCellText(
					row,
					XlateColumn(Cols.Verifies),
					text,
					headerfont.Name,
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row, 
				    XlateColumn(Cols.Verifies),
				    XlateColumn(Cols.Verifies),
				    attributescolor,
				    true);
				ColumnCount++;

				text = SOXPlugin.Message.GetString("RACI.Signs");
				SetCellText(
					row, 
					XlateColumn(Cols.Signs),
					text,
					headerfont.Name,
					headerfont.Size,
					true,
					propertiesrowfontcolor
				    );
				ColorFill(
				    row,
				    XlateColumn(Cols.Signs),
				    XlateColumn(Cols.Signs),
				    attributescolor,
				    true);
				ColumnCount++;
		    }

		/// <summary>
		/// Appends one row for a bag whose SOXedObject is set; a null object adds nothing. The
		/// object is cast to BPD_Object and BPObject, and a failed cast or other error is caught
		/// and logged, which can leave a partly filled row while later rows are still written.
		/// </summary>
		public void AddSOXRecordEntry (SOXBag bag)
		    {
				try 
				    {
						if (bag.SOXedObject != null)
						    {
							    // Adds the new row first, so every LastRow below refers to it.
							    CreateEmptyRow();

							    // reset wrap to default after (w)repeating rows
							    DefaultStyle.Alignment.Vertical = xlsgen.enumVerticalAlignment.enumVerticalAlignTop;
							    // DefaultStyle is shared, so top alignment and wrapping are set
							    // again before each row is written.
							    DefaultStyle.Alignment.Wrap = 1;
							    
							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Diagram),
							        ((BPObject)((BPD_Object)bag.SOXedObject).ParentDiagram).Name,
							        DefaultStyle);

							    // Location is the only cell written without DefaultStyle, using
							    // the shorter overload.
							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Location),
							        ((BPD_Object)bag.SOXedObject).CanonicalName);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Organization),
							        SOXPlugin.Manager.GetOrgUnitName((BPD_Object)bag.SOXedObject),
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Activity_Name),
							        ((BPObject)(bag.SOXedObject)).Name,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Activity_Definition),
							        bag.ActivityDefinition,
							        DefaultStyle);
							    // Definitions can be long, so wrapping is set on this cell
							    // explicitly on top of the style.
							    SetTextWrap(
							        LastRow,
							        XlateColumn(Cols.Activity_Definition));

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Responsible),
							        bag.Responsible,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Accountable),
							        bag.Accountable,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Consulted),
							        bag.Consulted,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Informed),
							        bag.Informed,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Supportive),
							        bag.Supportive,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Verifies),
							        bag.Verifies,
							        DefaultStyle);

							    SetCellText(
							        LastRow,
							        XlateColumn(Cols.Signs),
							        bag.Signs,
							        DefaultStyle);

								// Paints columns 1 through ColumnCount, which is 12 after
								// CreateColumns; called without CreateColumns first, the range
								// would end at 0.
								ColorFill(
                                    LastRow,
                                    1,
                                    ColumnCount,
                                    Color.White, 
                                    true);
						    }
				    } 
				catch (Exception e)
				    {
						// The error is logged and not rethrown, so the caller goes on with the
						// next bag.
						string message = "RACIDump:AddSOXRecordEntry() " + e.Message;
						Platform.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, message, e));
				    }
		    }
		
		/// <summary>
		/// Alternative entry point for a flat list: objects without a "SOXcBag" property are
		/// skipped, and the bag is parsed before the activity check, so non-activities are parsed
		/// but add no row.
		/// </summary>
		public void AddList (ArrayList list)
		    {
				foreach(Object obj in list)
				    {
					    BPD_Base b = null;
					    if (obj is BPD_Base) 
						    {
					            b = obj as BPD_Base;
							    if (b.Property["SOXcBag"] == null)
								    continue;
						        SOXBag bag = SOXBag.FromXml(b.Property["SOXcBag"].Value.ToString());
							    bag.SOXedObject = (obj as BPD_Base);

							    if (obj as BPD_Activity != null)
								    AddSOXRecordEntry(bag);
						    }
				    }
		    }

		/// <summary>
		/// Counts the parent and its descendants that carry a "SOXcBag" property, for use as the
		/// progress total. For a diagram with three activities holding bags and one without, the
		/// result is 3. Do gathers its objects with the same call and flag and calls AddWorked once
		/// per object with a bag, so the worked count reaches this total.
		/// </summary>
		protected int SOXedCount(BPD_Base parent)
		{
			ArrayList bpdobjects = new ArrayList();
			int count = 0;
			
			bpdobjects.Add (parent);

			BPMNTree.CollectBPDChildren (bpdobjects, parent, true);

			foreach (BPObject o in bpdobjects)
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
		/// Subprocesses, diagrams, measure points, pools and swimlanes are kept by Do even when
		/// they carry no bag.
		/// </summary>
		private bool IsContainer (BPD_Base o)
		{
			return ((o is BPD_SubProcess) ||
				(o is BPD_Diagram) ||
				(o is BPD_MeasurePoint) ||
				(o is BPD_Pool) ||
				(o is BPD_Swimlane));
		}

		public override void Do(IProgressMonitor monitor)
		{
		    // A null selection returns before the progress task starts, before Freeze and before
		    // Close.
		    if (selectedObject == null)
				return;

			int total = this.SOXedCount (selectedObject as BPD_Base);
			monitor.BeginTask(SOXPlugin.Message.GetString("Composing"), total);			

			// Composition is wrapped in a try that catches every exception, so after a failure
			// there UnFreeze and Close still run.
			Freeze ();
			
			try 
			    {
			        using (WaitOperation wait = new WaitOperation ())
				    {
					    // Contents are unprotected before any cell is written.
					    ProtectContents(false);

					    CreateColumns();

					    ArrayList objects = new ArrayList();
						
					    ArrayList collectedObjects = new ArrayList ();
						
					    objects.Add(selectedObject);
					    // Collected with the same flag as in SOXedCount, so both walk the same set
					    // of objects.
					    BPMNTree.CollectBPDChildren(objects, selectedObject as BPD_Base, true);
						
					    // collect the BPD_Objects that we are going to print
					    foreach (BPObject o in objects)
						    {
						        if (o is BPD_Base) 
						            {
							            // Keeps an object that has a bag or is a container. A
							            // container without a bag yields a null string below and
							            // so produces no row.
							            if ((o as BPD_Base).Property["SOXcBag"] == null
							                && !IsContainer (o as BPD_Base))
							                continue;
							            collectedObjects.Add(o);
						            }
						    }
						
					    foreach (BPD_Base o in collectedObjects)
						    {
							    string soxc = null;

							    if (o.Property["SOXcBag"] != null)
								    {
									    soxc = o.Property["SOXcBag"].Value.ToString();
									    // Progress is counted for every object with a bag, whether
									    // or not it ends up as a row.
									    monitor.AddWorked(1);
								    }
							    
							    SOXBag bag = null;
							    // An empty bag string is skipped without parsing, so no row is
							    // added for it.
							    if (soxc != null && soxc.Length > 0)
								    bag = SOXBag.FromXml(soxc);
							    
							    if (bag != null)
							        {
							            bag.SOXedObject = o;
								        // Only activities become rows; containers or other objects
								        // that carry bags add progress but no output.
								        if (o is BPD_Activity)
									        AddSOXRecordEntry(bag);
							        }
						    }
					    // Runs after every data row exists so that auto-fit and borders span the
					    // full data.
					    SetColumnAttributes();

					    // Any ProcessColor other than Green adds the "Message.Unlicensed"
					    // watermark text.
					    if (SOXPlugin.Manager.ProcessColor != Color.Green)
						    SetWatermark(SOXPlugin.Message.GetString("Message.Unlicensed"), 100, 100);
				    }
			    }
			catch (Exception e)
			    {
			        string message = "RACIDump:Do() error: " + e.Message;
			        Platform.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.SOXC", 0, message, e));
			    }
			// Marked done even when composition failed, so the progress display closes.
			monitor.IsDone = true;

			UnFreeze ();

		    Close (); 
		}

	}
}
