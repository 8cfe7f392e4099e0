/*
 * Edits a file through a CriteriaEditorControl, with the parsed content held in the shared
 * SOXPlugin.Manager rather than in the editor. Init subscribes to property changes of the input
 * file. InitializeUIComponents then creates the control and runs UpdateEditor, which parses the
 * file with XmlToCosos and refreshes the control. DoSave goes the other way, turning the manager's
 * state back into XML with CososToXml and overwriting the file. The title follows IsDirty and gets
 * a trailing asterisk while there are unsaved changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using XPTable.Models;
using IXTADOR.AM;
using IXTADOR.AM.Api;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.Resolutions;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Workbench.Views;
using IXTADOR.AM.GUI.Workbench.Browser;
using IXTADOR.AM.GUI.Graphical;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Dialog;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.OS;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Navigator;
using IXTADOR.AM.GUI.OrgStructure;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Editors;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Editor for COSO files.
	/// </summary>
	public class CososEditor : Editor
	{
		/// <summary>
		/// Created in InitializeUIComponents and cleared in Dispose, so Activate and Control only
		/// see a live control between those two calls.
		/// </summary>
		private CriteriaEditorControl criteriaControl;
		public CososEditor()
		{
		}

		public override void Activate()
		{
			criteriaControl.Focus();
		}

		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
			base.Init(editorSite, input);
			IPropertyPublisher pp = null;
			if (input is IXTADOR.AM.GUI.Editors.FileEditorInput)
				pp = (((IXTADOR.AM.GUI.Editors.FileEditorInput)input).File) as IXTADOR.AM.Core.Runtime.IPropertyPublisher;
			if (pp != null)
				pp.PropertyChanged += new IXTADOR.AM.Core.Runtime.PropertyChangedHandler(this.TargetFile_PropertyChanged);			
		}

		protected void TargetFile_PropertyChanged(object sender, IXTADOR.AM.Core.Runtime.PropertyChangedArgs pca)
		{
			// this event is only received when the file is renamed, reflect this in the title
			UpdateTitle();
		}

		public override void InitializeUIComponents()
		{
			base.InitializeUIComponents();
			criteriaControl = new CriteriaEditorControl(this);
			UpdateEditor();
		}

		public override void Dispose()
		{
			if (criteriaControl!=null && !criteriaControl.IsDisposed)
				criteriaControl.Dispose();
			criteriaControl = null;
			base.Dispose();
		}

		public override System.Windows.Forms.Control Control
		{
			get
			{
				return criteriaControl;
			}
		}

		protected override void OnPropertyChanged(IXTADOR.AM.GUI.PropertyChangedArgs pca)
		{
			base.OnPropertyChanged(pca);
			if (pca.Name.Equals("IsDirty"))
				UpdateTitle();
		}

		public override void DoSave(IProgressMonitor monitor)
		{
			string str = SOXPlugin.Manager.CososToXml();

			if (this.EditorInput is FileEditorInput)
				if (SOXPlugin.Manager.ProcessColor == Color.Green)
				{
					string path = (this.EditorInput as FileEditorInput).File.URI;
					// StreamWriter(path) replaces the whole file, and IsDirty is cleared only
					// after the writer closes, so an exception while writing leaves the editor
					// dirty.
					using (StreamWriter sw = new StreamWriter(path))
					{
						sw.Write(str);
						sw.Flush();
					}
					this.IsDirty = false;
				}
		}


		private void UpdateEditor()
		{
			this.IsDirty = false;
			string contents="";
			string path = null;
			if (this.EditorInput is FileEditorInput)
				path = (this.EditorInput as FileEditorInput).File.URI;
			// If the input is not a file, or the file does not exist yet, the manager is not
			// reloaded and the control shows whatever the manager already holds.
			if (path !=null && File.Exists(path))
				using (StreamReader reader = new StreamReader(path))
				{
					contents = reader.ReadToEnd();
					SOXPlugin.Manager.XmlToCosos(contents);
				}
			criteriaControl.UpdateFromList();
			UpdateTitle();

		}

		private void UpdateTitle()
		{
			if (this.IsDirty)
				this.Title = this.EditorInput.Name + "*";
			else
				this.Title = this.EditorInput.Name;
		}
	}
}
