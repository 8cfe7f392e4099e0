/*
 * Test point editor that creates its own StructuredNoteEditorControl and loads test points through
 * its own UpdateEditor. DoSave writes the file and clears IsDirty only when
 * SOXPlugin.Manager.ProcessColor equals Color.Green. Otherwise nothing is written and the editor
 * stays dirty.
 */
using System.IO;
using System.Drawing;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Editors;

namespace IXTADOR.AM.SOXC.Editors
{
	public class TestPointEditor:StructuredNoteEditor
	{
		public TestPointEditor()
		{
		}
		public override void InitializeUIComponents()					
		{
			noteControl = new StructuredNoteEditorControl(this);
			UpdateEditor();
		}

		/// <summary>
		/// This method is private, so it hides the base UpdateEditor rather than overriding it.
		/// InitializeUIComponents calls this copy after assigning noteControl.
		/// </summary>
		private void UpdateEditor()
		{
			IsDirty = false;
			string str = "";
			string uri = null;

			if (EditorInput is IXTADOR.AM.GUI.Editors.FileEditorInput)
				uri = ((FileEditorInput)EditorInput).File.URI;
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
		public override void DoSave(IProgressMonitor monitor)
		{
			string str = SOXPlugin.Manager.TestPointsToXml();
			
			if ((EditorInput is IXTADOR.AM.GUI.Editors.FileEditorInput) && (SOXPlugin.Manager.ProcessColor==Color.Green))
			{
				string uri = ((FileEditorInput)EditorInput).File.URI;
				using (StreamWriter sw = new StreamWriter(uri))
				{
					sw.Write(str);
					sw.Flush();
				}
				this.IsDirty = false;
			}
		}


		
		
	}
}
