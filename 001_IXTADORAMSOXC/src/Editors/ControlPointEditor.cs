/*
 * Edits control points held by SOXPlugin.Manager. UpdateEditor parses the input file's XML into
 * the manager and refreshes a ControlPointEditorControl, and DoSave writes the manager's XML back
 * to the same file. The editor keeps no point data of its own, so the control and the saved file
 * both reflect the manager's shared state. InitializeUIComponents must create the control before
 * loading.
 */
using System;
using System.Windows.Forms;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Workbench;

using System.IO;

namespace IXTADOR.AM.SOXC.Editors
{
	public class ControlPointEditor:Editor
	{
		protected ControlPointEditorControl noteControl;
		
		public ControlPointEditor()
		{
		}
		public override void Activate() 								
		{
			noteControl.Focus();
		}

		public override void Init(IEditorSite editorSite, IEditorInput input)	
		{
			base.Init(editorSite, input);

			IPropertyPublisher targetFile = null;

			if (input is IXTADOR.AM.GUI.Editors.FileEditorInput)
				targetFile = ((FileEditorInput)input).File;
			
			if (targetFile != null)
				targetFile.PropertyChanged += new IXTADOR.AM.Core.Runtime.PropertyChangedHandler(this.TargetFile_PropertyChanged);

		}

		protected void TargetFile_PropertyChanged(object sender, IXTADOR.AM.Core.Runtime.PropertyChangedArgs pca)
		{
			UpdateTitle();
		}
		
		public override void InitializeUIComponents()					
		{
			// UpdateEditor calls noteControl.UpdateFromList, so the control must exist before it
			// runs.
			noteControl = new ControlPointEditorControl(this);
			UpdateEditor();
		}

		public override void Dispose()							
		{
			if (noteControl != null && !noteControl.IsDisposed)
				noteControl.Dispose();

			noteControl = null;
			base.Dispose();
		}

		public override System.Windows.Forms.Control Control
		{
			get { return noteControl; }
		}


		protected override void OnPropertyChanged(IXTADOR.AM.GUI.PropertyChangedArgs pca)
		{
			base.OnPropertyChanged (pca);
			
			if (pca.Name.Equals("IsDirty"))
				UpdateTitle();
		}

		public override void DoSave(IProgressMonitor monitor)
		{
			string str = SOXPlugin.Manager.ControlPointsToXml();
			
			if (EditorInput is IXTADOR.AM.GUI.Editors.FileEditorInput)
			{
				string uri = ((FileEditorInput)EditorInput).File.URI;
				// The StreamWriter replaces the file's contents. The manager is serialized even
				// for non-file inputs, and IsDirty is cleared in either case.
				using (StreamWriter sw = new StreamWriter(uri))
				{
					sw.Write(str);
					sw.Flush();
				}
			}

			this.IsDirty = false;
		}		
		
		private void UpdateEditor()
		{
			IsDirty = false;
			string str = "";
			string uri = null;

			if (EditorInput is IXTADOR.AM.GUI.Editors.FileEditorInput)
				uri = ((FileEditorInput)EditorInput).File.URI;
			// A missing file leaves the manager unchanged, yet the control is still refreshed from
			// whatever it already holds.
			if (uri != null && File.Exists(uri))
			{
				using (StreamReader sr = new StreamReader(uri))
				{
					str = sr.ReadToEnd();
					SOXPlugin.Manager.XmlToControlPoints(str);
				}
			}
			noteControl.UpdateFromList();
			UpdateTitle();
		}

		protected void UpdateTitle()
		{
			if (IsDirty)
				this.Title = EditorInput.Name + "*";
			else
				this.Title = EditorInput.Name;
		}

	}
}
