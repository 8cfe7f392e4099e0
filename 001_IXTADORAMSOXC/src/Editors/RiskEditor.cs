/*
 * Loads a risk list from the file behind a file editor input into the shared SOXPlugin manager,
 * shows it through a RiskEditorControl, and writes the manager's XML back on save. Init hooks the
 * file's property changes, and InitializeUIComponents builds the control and then reads the file,
 * so Activate and Control depend on that order. The title carries a trailing "*" while the editor
 * is dirty.
 */
using System;
using System.IO;
using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Preferences;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Workspace;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Properties;

namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Editor for the risk list.
	/// </summary>
	public class RiskEditor : IXTADOR.AM.GUI.Workbench.Editor
	{
		RiskEditorControl riskControl;

		public RiskEditor()
		{
		}	
		
		public override void Activate()
		{			
			// Fails with a null reference if called before InitializeUIComponents has created the
			// control.
			riskControl.Focus();
		}

		public override void Init(IXTADOR.AM.GUI.IEditorSite editorSite, IXTADOR.AM.GUI.IEditorInput input)
		{
			base.Init(editorSite, input);
			IPropertyPublisher q = null;
			// Only file inputs get this listener; other inputs refresh the title only through
			// dirty-flag changes.
			if (input is FileEditorInput) q = (input as FileEditorInput).File;
			if (q != null) 
				q.PropertyChanged += new IXTADOR.AM.Core.Runtime.PropertyChangedHandler(TargetFile_PropertyChanged);
		}

		protected void TargetFile_PropertyChanged(object sender, IXTADOR.AM.Core.Runtime.PropertyChangedArgs pca)
		{
			UpdateTitle();
		}

		public override void InitializeUIComponents()
		{
			base.InitializeUIComponents();
			riskControl = new RiskEditorControl(this);			
			UpdateEditor();
		}
	
		public override void Dispose()
		{
			if (riskControl != null && !riskControl.IsDisposed) riskControl.Dispose();
			riskControl = null; 
			base.Dispose ();
		}

		public override Control Control {
			get { return riskControl; }
		}

		protected override void OnPropertyChanged(IXTADOR.AM.GUI.PropertyChangedArgs pca)
		{
			base.OnPropertyChanged (pca);
			if (pca.Name.Equals("IsDirty")) UpdateTitle();
		}
		
		public override void DoSave(IProgressMonitor monitor)
		{
			string riskText = SOXPlugin.Manager.RisksToXml();
			// Writes only for a file input while the manager's process color is Green; otherwise
			// nothing is written and IsDirty stays set.
			if (EditorInput is FileEditorInput && SOXPlugin.Manager.ProcessColor == System.Drawing.Color.Green)
			{				
				string filePath = (EditorInput as FileEditorInput).File.URI;
				// Creates or overwrites the file, replacing its whole content with the serialized
				// list.
				using (StreamWriter sw = new StreamWriter(filePath))
				{				
					sw.Write(riskText);
					sw.Flush();
				}
				IsDirty = false;
			}
			
		}
		
		void UpdateEditor()
		{
			IsDirty = false;
			string riskText = "";
			string filePath = null;
			if (EditorInput is FileEditorInput)
				filePath = (EditorInput as FileEditorInput).File.URI;
			// A missing file leaves the manager's list untouched, so the control shows whatever
			// the manager already holds.
			if (filePath != null && System.IO.File.Exists(filePath))
			{				
				using (StreamReader sr = new StreamReader(filePath))
				{				
					riskText = sr.ReadToEnd();
					SOXPlugin.Manager.XmlToRisks(riskText);
				}
			}
			
			riskControl.UpdateFromList();
			
			UpdateTitle();
		}

		void UpdateTitle()
		{
			if (IsDirty) this.Title = EditorInput.Name+"*";
			else this.Title = EditorInput.Name;
		}
	}
}
