/*
 * Edits one gallery file as RTF text in an RtfControl and writes it back on save. Init picks the
 * GalleryFile from the editor input, and InitializeUIComponents must run after it, since it builds
 * the control, reads the file and hooks change, caret and focus events. The copy, paste, undo and
 * redo actions live in static tables built once per type and shared by every instance; caret
 * moves, focus gains and activation refresh them. Edits set IsDirty and a "*" title suffix, which
 * a successful DoSave clears.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using TXTextControl;
using TXTextControl.DocumentServer.Formatting;
using TXTextControl.DocumentServer.GUI;

using IXTADOR.AM.Util;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;

using IXTADOR.AM.IO;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Properties;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Contexts;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	public class RTFEditor: IXTADOR.AM.GUI.Workbench.Editor
	{
		public const string Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryEditor.GalleryFile";

		protected RtfControl control;

		protected GalleryFile galleryFile;

		/// <summary>
		/// Set when reading the file throws; DoSave then returns before writing or clearing
		/// IsDirty.
		/// </summary>
		private bool loadFailed;

		/// <summary>
		/// Runs once per type before first use, so the shared action tables are filled before any
		/// instance registers them.
		/// </summary>
		static RTFEditor()
		{
			CreateRetargetActions();
		}

		#region Implementation of Editor

		/// <summary>
		/// Returns the System.Windows.Forms.Control of this editor.
		/// </summary>
		public override Control Control
		{
			get
			{
				return control;
			}
		}

		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
			base.Init(editorSite, input);

			ObjectEditorInput oe = input as ObjectEditorInput;

			// With no object input or no target, galleryFile stays null: the control opens empty,
			// the title is left alone, and DoSave only clears IsDirty.
			if (oe == null || oe.TargetObject == null)
			{
				galleryFile = null;
				return;
			}
			
			if (oe.TargetObject is GalleryFile)
				galleryFile = (GalleryFile)oe.TargetObject;			
		}

		public override void InitializeUIComponents()
		{
			base.InitializeUIComponents();
			
			//register global actions
			foreach (DictionaryEntry de in actionMap)
				this.EditorSite.ActionBars.SetGlobalActionHandler(de.Key as string, de.Value as IAction);

			GalleryHeadFolder hf = GalleryHelpers.GetHeadFolder(galleryFile);

            // The constructor flag is true only for files under the section-templates head folder
            // or for the default section file itself.
            if((hf != null && hf == GalleryRoot.SectionTemplatesFolder) ||
                (galleryFile != null && galleryFile == GalleryRoot.DefaultSectionFile))
                control = new RtfControl(true);
            else
                control = new RtfControl(false);

			//Show the file in the control
			if(galleryFile != null)
			{
				// A failed read is logged. The editor still opens, with an empty control, but saving
				// then leaves the file untouched.
				try
				{
					using(StreamReader reader = new StreamReader(galleryFile.Location.ToOSString()))
						control.RtfContents = reader.ReadToEnd();

				}
				catch(Exception e)
				{
					DocumentationGuiPlugin.Log(e);
					loadFailed = true;
				}
			}

			//register control event handlers
			control.Changed += new EventHandler(this.RtfControl_Changed);

			control.TextControl.InputPositionChanged += new EventHandler(TextControl_InputPositionChanged);
			control.TextControl.GotFocus += new EventHandler(TextControl_GotFocus);

			UpdateTitle();
		}

		public override void Activate() 
		{
			base.Activate();

			UpdateSelectionDependentActions();
			UpdateStateDependentActions();
		}

		public override void DoSave(IProgressMonitor monitor)
		{
			//Save File
			if(galleryFile != null)
			{
				// Returning here also leaves IsDirty and the title unchanged.
				if(loadFailed)
					return;

				// A failed write is logged and IsDirty stays set, so the title keeps its "*".
				try
				{
					using(StreamWriter writer = new StreamWriter(galleryFile.Location.ToOSString()))
						writer.Write(control.RtfContents);
				}
				catch(Exception e)
				{
					DocumentationGuiPlugin.Log(e);
					return;
				}
			}

			IsDirty = false;
			UpdateTitle();
		}

		#endregion

		#region Some Properties

		public RtfControl RtfControl
		{
			get
			{
				return control;
			}
		}

		#endregion

		#region Event Handlers

		void RtfControl_Changed(object sender, EventArgs e)
		{
			// The title is rebuilt only on the first change after a clean state, while
			// state-dependent actions such as undo and redo are refreshed on every change.
			if(!IsDirty)
			{
				IsDirty = true;
				UpdateTitle();
			}

			UpdateStateDependentActions();
		}

		private void UpdateTitle()
		{
            if(galleryFile != null)
            {
                string name = galleryFile.Location.LastSegment;

                // Cuts the extension and its dot. For "intro.rtf" with extension "rtf", Remove(9 -
                // 1 - 3 = 5) keeps "intro".
                name = name.Remove(name.Length - 1 - galleryFile.Location.FileExtension.Length);
                Title = name + (IsDirty ? "*" : "");
            }
		}
		#endregion
		#region Retarget Actions (from Actions Package)

		/// <summary>
		/// Maps action identifier to action; the two lists below hold identifiers only and are
		/// resolved through this map on each refresh.
		/// </summary>
		static readonly Hashtable actionMap  = new Hashtable();
		static readonly ArrayList selectionActions = new ArrayList();
		static readonly ArrayList stateActions = new ArrayList();

		static void SetAction(string id, RtfEditorAction action) 
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);
			
			// A repeated identifier replaces the earlier action.
			actionMap[id] = action;
		}

		static void MarkAsSelectionDependentAction(string id) 
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);

			// Duplicates are skipped, so each action updates once per refresh.
			if (!selectionActions.Contains(id))
				selectionActions.Add(id);
		}

		static void MarkAsStateDependentActions(string id) 
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);

			if (!stateActions.Contains(id))
				stateActions.Add(id);
		}

		internal static void UpdateSelectionDependentActions() 
		{
			foreach(string id in selectionActions) 
			{
				// Identifiers with no matching action in the map are skipped.
				RtfEditorAction action = actionMap[id] as RtfEditorAction;
				if (action != null)
					action.Update();
			}
		}

		internal static void UpdateStateDependentActions() 
		{
			foreach(string id in stateActions) 
			{
				RtfEditorAction action = actionMap[id] as RtfEditorAction;
				if (action != null)
					action.Update();
			}
		}
		#endregion

		#region Event Handler

		/// <summary>
		/// Static, so it refreshes the shared actions whichever instance's control raised the
		/// event.
		/// </summary>
		private static void TextControl_InputPositionChanged(object sender, EventArgs e)
		{
			UpdateSelectionDependentActions();
			UpdateStateDependentActions();
		}

		private static void TextControl_GotFocus(object sender, EventArgs e)
		{
			UpdateSelectionDependentActions();
			UpdateStateDependentActions();
		}

		#endregion

		#region Method CreateRetargetActions (from Actions Package)

		static void CreateRetargetActions() 
		{
			RtfEditorAction action = null;
			
			action = new CopyAction();
			SetAction(action.Identifier, action);
			MarkAsSelectionDependentAction(action.Identifier);

			action = new PasteAction();
			SetAction(action.Identifier, action);
			MarkAsSelectionDependentAction(action.Identifier);

			UndoAction undoActionGlobal = new UndoAction();
			SetAction(undoActionGlobal.Identifier, undoActionGlobal);
			MarkAsStateDependentActions(undoActionGlobal.Identifier);
	
			RedoAction redoActionGlobal = new RedoAction();
			SetAction(redoActionGlobal.Identifier, redoActionGlobal);
			MarkAsStateDependentActions(redoActionGlobal.Identifier);

			// Undo and redo hold references to each other.
			undoActionGlobal.RedoAction = redoActionGlobal;
			redoActionGlobal.UndoAction = undoActionGlobal;
		}
        #endregion
    }
}
