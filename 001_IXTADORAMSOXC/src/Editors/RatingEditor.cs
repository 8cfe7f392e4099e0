using System;
using System.Drawing;
using System.IO;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Commands;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Preferences;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Workbench.Editors;
using IXTADOR.AM.GUI.Workbench.Perspectives;

namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Editor for the ratings file.
	/// </summary>
	public class RatingEditor : IXTADOR.AM.GUI.Workbench.Editor
	{
		private RatingEditorControl ratingControl;

		/// <summary>
		/// Created by the workbench; the control is built later, in InitializeUIComponents.
		/// </summary>
		public RatingEditor()
		{
		}

		///<doc:overview>
		///<doc:text>This method activates the Editor. This method gets called when the editor is selected from the 
		///Editor Selection Drop Down Menu in the top corner of the Navigator
		///or from other Editors.</doc:text>
		///</doc:overview>
		///<exclude/>
		public override void Activate() {

			// Assumes InitializeUIComponents has already created ratingControl.
			ratingControl.Focus();

		}

		///<doc:overview>
		///<doc:text>This method initializes the Editor input. The <code>IEditorInput</code>
		///is given to all Editors by the Navigator. IEditorInput provides the Editor with 
		///what the Editor is editing (i.e. a File or Model Element) and information
		///about that object.</doc:text>
		///</doc:overview>
		///<exclude/>
		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
			base.Init(
				editorSite, 
				input);
			
			IPropertyPublisher targetFile = null;
			// Only file inputs are watched; for other inputs the title is not refreshed on file
			// property changes.
			if (input is FileEditorInput)
				targetFile = ((FileEditorInput) input).File;
            
			if (targetFile != null)
				targetFile.PropertyChanged += new IXTADOR.AM.Core.Runtime.PropertyChangedHandler(TargetFile_PropertyChanged);
		}

		///<remarks>
		///<doc:param>targetFile has issued a change in one of its properties</doc:param>
		///<doc:param>PropertyChangedArgs has old and new property values</doc:param>
		///</remarks>
		///<exclude/>
		protected void TargetFile_PropertyChanged(object sender, IXTADOR.AM.Core.Runtime.PropertyChangedArgs pca) {

			UpdateTitle();
		}

		/// <summary>
		/// Initializes the user interface components provided by this editor.
		/// </summary>
		public override void InitializeUIComponents() {

			base.InitializeUIComponents();

			// The control must exist before UpdateEditor, which calls
			// ratingControl.UpdateFromList.
			ratingControl = new RatingEditorControl (this);

			UpdateEditor();
		}

		/// <summary>
		/// Release all resources and references held by this editor. This
		/// method is typically called when the window containing this editor is
		/// closed and only needs to dispose the native user interface components.
		/// </summary>
		public override void Dispose() {
			// Guards against disposing a control that was never created or is already disposed.
			if ( ratingControl != null && ratingControl.IsDisposed == false ) {
				ratingControl.Dispose();
			}
			ratingControl = null;

			base.Dispose();
		}

		/// <summary>
		/// The control that displays the ratings.
		/// </summary>
		public override System.Windows.Forms.Control Control 
		{
			get { return ratingControl; }
		}

		/// <summary>
		/// Respond to property change notifications.
		/// </summary>
		/// <param name="pca">Name and values of the changed property.</param>
		protected override void OnPropertyChanged(IXTADOR.AM.GUI.PropertyChangedArgs pca) 
		{
			base.OnPropertyChanged (pca);

			if (pca.Name.Equals ("IsDirty")) 
			{
				UpdateTitle ();
			}
		}

		///<remarks>
		///<doc:param>monitor<docpara><docparamref>monitor</docparamref> - Progress Monitor used for saving</docpara></doc:param>
		///</remarks>
		///<exclude/>
		public override void DoSave (IProgressMonitor monitor)
		{
		    // Saves the manager's current ratings, not text taken from the control.
		    string xml = SOXPlugin.Manager.RatingsToXml();
		    IEditorInput input = EditorInput;
		    
		    // Writes only for file inputs when ProcessColor is Green. In any other case nothing is
		    // written and IsDirty stays set, so the title keeps its asterisk.
		    if (input is FileEditorInput && SOXPlugin.Manager.ProcessColor == Color.Green)
		    {
		        string sURI = (input as FileEditorInput).File.URI;
		        // StreamWriter overwrites the whole file.
		        using (StreamWriter sw = new StreamWriter(sURI))
		        {
		            sw.Write(xml);
		            sw.Flush();
		        }
		        IsDirty = false;
		    }
		}
		
		private void UpdateEditor ()
		{
		    // Cleared before loading, so a freshly opened file shows no asterisk.
		    IsDirty = false;

		    IEditorInput	input = EditorInput;
					
		    string		ratings = "";
			
		    String sigurl = null;
			
			// get the file name to be analyzed	
		    
		    if (input is FileEditorInput)
		        sigurl = (input as FileEditorInput).File.URI;
			
		    // When the file is missing, the manager keeps whatever ratings it already held, and
		    // the control still shows them.
		    if (sigurl != null && File.Exists(sigurl))
		    {

				using (StreamReader f = new StreamReader(sigurl))
					{
						ratings = f.ReadToEnd();
						SOXPlugin.Manager.XmlToRatings(ratings);
					}
			}
		    
		    ratingControl.UpdateFromList();
		    UpdateTitle();
		}

		/// <summary>
		/// An asterisk after the input name marks unsaved changes.
		/// </summary>
		private void UpdateTitle() {

			if (IsDirty) 
			{
				this.Title = EditorInput.Name + "*";
			} 
			else 
			{
				this.Title = EditorInput.Name;
			}
		}

	}
}
