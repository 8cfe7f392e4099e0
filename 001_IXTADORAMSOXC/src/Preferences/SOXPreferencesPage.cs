/*
 * Shows and stores the SOX display settings: colors, fonts, header row height, header text
 * wrapping and a label prefix. One PreferencesContainer is shared with the control as its selected
 * object, so edits in the control change that same object. LoadFromPreferences fills it from a
 * single preferences section and refreshes the control. SaveToPreferences writes it back and then
 * queues and posts changes in every visible diagram editor. Colors are stored as Color.Name text,
 * and Munge restores custom colors when they are read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using IXTADOR.AM.Core.Runtime;

using IXTADOR.AM.Core.Runtime.Preferences;

using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.GUI;

using IXTADOR.AM.GUI.Plugin;

using IXTADOR.AM.Util;

namespace IXTADOR.AM.SOXC.Preferences
{
	public class SOXPreferencesPage :  AbstractPreferencePage
	{
		/// <summary>
		/// Every key that is read or written here lives under this one section name.
		/// </summary>
		private const string SOXPreferencesSection = "IXTADOR.AM.SOXC.Preferences";
		private SOXPreferencesControl control=null;

		/// <summary>
		/// The control shares this object, so values that load writes into it are the ones the
		/// control shows and save reads back out.
		/// </summary>
		public PreferencesContainer prefs=new PreferencesContainer();
							
		public SOXPreferencesPage()
		{			
			title = SOXPlugin.Instance.GetResourceString("Plugin.Name");
			control=new SOXPreferencesControl(this);
			control.SelectedObject=prefs;
			// If the returned object is an EncryptedLicense, the banner shows the bundle message
			// formatted with the first '|'-separated part of ProductInfo and the serial number.
			// Any other result, null included, shows the trial message.
			IXTADOR.AM.Core.Runtime.Licensing.EncryptedLicense license = SOXPlugin.Manager.getdllpath() as IXTADOR.AM.Core.Runtime.Licensing.EncryptedLicense;
			if (license!=null)
			{
				string bundleMessage= SOXPlugin.Message.GetString("BundleInfo.Name");
				// ProductInfo "Suite|Pro" gives pInfo[0] = "Suite"; text without a '|' yields the
				// whole string.
				string [] pInfo=license.ProductInfo.Split('|');
				control.SetBackColor(string.Format(bundleMessage,pInfo[0], license.SerialNo));
			}
			else
			{
				control.SetBackColor( SOXPlugin.Message.GetString("BundleTrial.Name"));
			}
		}

		public override System.Windows.Forms.Control Control
		{
			get { return control; }
		}

		public override void PerformHelp()
		{
			base.PerformHelp();
		}

		/// <summary>
		/// Releases the control that was built in the constructor.
		/// </summary>
		public override void Dispose()
		{
			control.Dispose();
		}

		/// <summary>
		/// For a custom opaque color, Color.Name is its ARGB hex, such as "ff336699", and
		/// Color.FromName on that text gives a named color that is not a known color. Names that
		/// start with "ff" are rebuilt through ColorTranslator.FromHtml("#ff336699"). Known names
		/// such as "Red" pass through unchanged.
		/// </summary>
		public Color Munge(Color c)
		{
			if (c.Name.StartsWith("ff"))
				return ColorTranslator.FromHtml("#" + c.Name);
			return c;
		}

		/// <summary>
		/// Each key is read as text, and a null or empty value leaves the matching prefs field as
		/// it was. All reads share one try block, so the first failing cast or conversion silently
		/// skips every key after it.
		/// </summary>
		protected override void LoadFromPreferences()
		{
			try
			{
				string value;

				// Text such as "24" becomes 24; text that is not an integer throws and ends
				// loading here.
				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderRowHeight");
				if (value != "" && value != null)
					prefs.HeaderRowHeight = Convert.ToInt32(value);

                // Colors go through Color.FromName and then Munge, which reverses the Color.Name
                // text that saving writes.
                value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderCellColor");
				if (value != "" && value != null)
					prefs.HeaderCellColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "PoolBreakColor");
				if (value != "" && value != null)
					prefs.PoolBreakColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "LaneBreakColor");
				if (value != "" && value != null)
					prefs.LaneBreakColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "DiagramBreakColor");
				if (value != "" && value != null)
					prefs.DiagramBreakColor = Munge(Color.FromName(value));

				// Convert.ToBoolean accepts "True" or "False" in any case; any other text throws.
				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "WrapHeaderCellText");
				if (value != "" && value != null)
					prefs.WrapHeaderCellText = Convert.ToBoolean(value);

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "CellFontColor");
				if (value != "" && value != null)
					prefs.CellFontColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderFontColor");
				if (value != "" && value != null)
					prefs.HeaderFontColor = Munge(Color.FromName(value));

				// Fonts are checked only for null, so an empty string still reaches the converter.
				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "HeaderFont");
				// One FontConverter parses both fonts; it reads the same string form that
				// SaveToPreferences writes with ConvertToString.
				FontConverter fconv= new FontConverter();
				if (value != null)
					prefs.HeaderFont = (Font) fconv.ConvertFromString(value);


				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "CellFont");
				if (value != null)
					prefs.CellFont = (Font) fconv.ConvertFromString(value);

				// This read passes "(S) " as an extra argument. Unlike the other keys, an empty
				// stored prefix is kept, which allows a blank prefix.
				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "LabelPrefix", "(S) ");
				if (value != null)
					prefs.LabelPrefix = value;

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "LabelBackgroundColor");
				if (value != "" && value != null)
					prefs.LabelBackgroundColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "PoolBackgroundColor");
				if (value != "" && value != null)
					prefs.PoolBackgroundColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "LaneBackgroundColor");
				if (value != "" && value != null)
					prefs.LaneBackgroundColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "SubprocessBackgroundColor");
				if (value != "" && value != null)
					prefs.SubprocessBackgroundColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "AssertionColor");
				if (value != "" && value != null)
					prefs.AssertionColor = Munge(Color.FromName(value));


				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "ComplianceColor");
				if (value != "" && value != null)
					prefs.ComplianceColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "ControlPointColor");
				if (value != "" && value != null)
					prefs.ControlPointColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "RiskColor");
				if (value != "" && value != null)
					prefs.RiskColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "ProcessRelatedColor");
				if (value != "" && value != null)
					prefs.ProcessRelatedColor = Munge(Color.FromName(value));

				value = (string)GUIPlugin.Workbench.Preferences.GetValue(SOXPreferencesSection, "CosoColor");
				if (value != "" && value != null)
					prefs.CosoColor = Munge(Color.FromName(value));
			}
			catch(Exception) { }

			// This runs after the try block, so the control is refreshed with whatever prefs holds
			// even when loading stopped early.
			control.UpdateUI(prefs);
			control.Show();
		}

		/// <summary>
		/// Gathers the parent and the BPD children that BPMNTree.CollectBPDChildren adds. It then
		/// queues a modification on the owning tree for each BPD_Base that carries a CYDETIA.Color
		/// or CYDETIA.Time property. Nothing is posted here; the caller posts the changes.
		/// </summary>
		private void UpdateChildren(BPD_Base parent)
		{
			ArrayList ar=new ArrayList();
			ar.Add(parent);
			BPMNTree.CollectBPDChildren(ar,parent,true);
			foreach (BPObject child in ar)
				if (child is BPD_Base)
				{
					BPD_Base bpd=child as BPD_Base;
					if (bpd.Property["CYDETIA.Color"] != null || bpd.Property["CYDETIA.Time"] != null)
						child.Tree.EnqueueModification(child);
				}
		}
		/// <summary>
		/// Walks every editor in the workbench layout and skips hidden ones. For each editor whose
		/// input storage is a BPD_Diagram, it queues changes on that diagram's objects and then
		/// posts them on its tree.
		/// </summary>
		private void UpdateAllOpenEditors()
		{
			IWorkbenchLayout layout=GUIPlugin.Workbench.WorkbenchLayout;
			IEditor[]  editors=layout.Editors;
			foreach (IEditor editor in editors)
			{
				if (editor.EditorSite.Hidden) continue;
				if (editor.EditorInput.Storage is BPD_Diagram)
				{
					BPD_Diagram bpd = editor.EditorInput.Storage as BPD_Diagram;
					if (bpd != null)
					{
						UpdateChildren(bpd);
						bpd.Tree.PostChanges();
					}
				}
			}
		}

		/// <summary>
		/// Every value is written inside a WaitOperation, colors as Color.Name and fonts through
		/// FontConverter, so LoadFromPreferences can read them back. Open editors are updated only
		/// after all values have been written.
		/// </summary>
		protected override void SaveToPreferences()
		{
			FontConverter fconv= new FontConverter();

			using (new WaitOperation())
			{
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "CellFontColor", prefs.CellFontColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "HeaderFontColor", prefs.HeaderFontColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "HeaderFont", fconv.ConvertToString(prefs.HeaderFont));
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "CellFont", fconv.ConvertToString(prefs.CellFont));

				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "HeaderRowHeight", prefs.HeaderRowHeight);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "HeaderCellColor", prefs.HeaderCellColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "PoolBreakColor", prefs.PoolBreakColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "LaneBreakColor", prefs.LaneBreakColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "WrapHeaderCellText", prefs.WrapHeaderCellText);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "DiagramBreakColor", prefs.DiagramBreakColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "LabelBackgroundColor", prefs.LabelBackgroundColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "LabelPrefix", prefs.LabelPrefix);

				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "PoolBackgroundColor", prefs.PoolBackgroundColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "LaneBackgroundColor", prefs.LaneBackgroundColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "SubprocessBackgroundColor", prefs.SubprocessBackgroundColor.Name);

				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "CosoColor", prefs.CosoColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "AssertionColor", prefs.AssertionColor.Name);
                GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "ComplianceColor", prefs.ComplianceColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "ControlPointColor", prefs.ControlPointColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "RiskColor", prefs.RiskColor.Name);
				GUIPlugin.Workbench.Preferences.SetValue(SOXPreferencesSection, "ProcessRelatedColor", prefs.ProcessRelatedColor.Name);

				UpdateAllOpenEditors();
			}
		}


	}
}
