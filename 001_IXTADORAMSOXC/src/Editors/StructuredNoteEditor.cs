/*
 * Runs the same load and save cycle as the control point editor, but for test points. UpdateEditor
 * parses the file's XML into SOXPlugin.Manager and refreshes a StructuredNoteEditorControl, and
 * DoSave writes TestPointsToXml back. InitializeUIComponents here does not create noteControl, so
 * the field must already be set when UpdateEditor runs; TestPointEditor assigns it itself.
 */
using System;
using System.Windows.Forms;
using System.IO;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.SOXC.Editors
{
	public class StructuredNoteEditor:Editor
	{
		protected StructuredNoteEditorControl noteControl;
		
		public StructuredNoteEditor()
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
			base.InitializeUIComponents();
			UpdateEditor();
		}

		public override void Dispose()							
		{
			// The IsDisposed check avoids a second Dispose on a control that is already disposed.
			// Nulling the field makes Control return null afterward.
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
			
			// Only the IsDirty property triggers a title update, matched by case-sensitive string
			// comparison.
			if (pca.Name.Equals("IsDirty"))
				UpdateTitle();
		}

		public override void DoSave(IProgressMonitor monitor)
		{
			string str = SOXPlugin.Manager.TestPointsToXml();
			
			if (EditorInput is IXTADOR.AM.GUI.Editors.FileEditorInput)
			{
				string uri = ((FileEditorInput)EditorInput).File.URI;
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
			// A missing file leaves the manager's test points unchanged.
			if (uri != null && File.Exists(uri))
			{
				using (StreamReader sr = new StreamReader(uri))
				{
					str = sr.ReadToEnd();
					SOXPlugin.Manager.XmlToTestPoints(str);
				}
			}
			noteControl.UpdateFromList();
			UpdateTitle();
		}

		protected void UpdateTitle()
		{
			// For an input named points.xml, the title reads points.xml* while dirty and
			// points.xml once saved or reloaded.
			if (IsDirty)
				this.Title = EditorInput.Name + "*";
			else
				this.Title = EditorInput.Name;
		}
	}
}
