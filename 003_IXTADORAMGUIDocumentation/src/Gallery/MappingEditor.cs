/*
 * Edits a gallery mapping file as RTF text. Init takes the GalleryMapping from an
 * ObjectEditorInput. InitializeUIComponents, which relies on that mapping, creates the RtfControl,
 * loads the file, registers the shared clipboard and undo actions and wires the events. DoSave
 * writes the control's contents back to the same path. The retarget actions are static, built once
 * by the static constructor and shared by every editor instance. Caret, focus and text-change
 * events refresh those actions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Documentation.MappingEditorRetargetActions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.WorkbenchActions;
using IXTADOR.AM.Util;
using TXTextControl;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	public class MappingEditor : Editor
	{
		public const string Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.MappingEditor";
		
		protected RtfControl control;
		protected GalleryMapping mapping;
		
		#region retarget actions
		/// <summary>
		/// Maps action identifiers to their MappingAction. The two lists name the ids to refresh on
		/// caret or focus changes and on text edits.
		/// </summary>
		private static readonly Hashtable actionMap = new Hashtable();
		private static readonly ArrayList selectionActions = new ArrayList();
		private static readonly ArrayList stateActions = new ArrayList();

		static MappingEditor()
		{
			CreateRetargetActions();
		}

		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
			base.Init(editorSite, input);
			
			ObjectEditorInput ioeditorInput = input as ObjectEditorInput;
			// The mapping is null when the input is not an ObjectEditorInput or its target is not
			// a GalleryMapping. The editor then opens empty, and saving writes nothing.
			mapping = ioeditorInput == null ? null : ioeditorInput.TargetObject as GalleryMapping;
		}
		
		public override void InitializeUIComponents()
		{
			base.InitializeUIComponents();
			
			// Registers each shared action as the global handler for its id, so workbench commands
			// reach these actions.
			foreach (DictionaryEntry entry in actionMap)
				EditorSite.ActionBars.SetGlobalActionHandler(entry.Key as string, entry.Value as IAction);

			control = new RtfControl();
			if (mapping != null) {
				// A read failure is only logged, and the editor still opens.
				try {
					using(StreamReader reader = new StreamReader(mapping.Path.ToOSString())) {
						control.RtfContents = reader.ReadToEnd();
					}
				} catch (Exception ex) {
					DocumentationGuiPlugin.Log(ex);
				}
			}
			
			// Subscribing after the load keeps the initial content from reaching
			// RtfControl_Changed and marking the editor dirty.
			control.Changed += RtfControl_Changed;
			
			RtfControl.TextControl.InputPositionChanged += TextControl_InputPositionChanged;
			RtfControl.TextControl.GotFocus += TextControl_GotFocus;
			
			UpdateTitle();
		}

		/// <summary>
		/// Static because the actions are shared; caret movement can change both copy availability
		/// and undo state.
		/// </summary>
		static void TextControl_InputPositionChanged(object sender, EventArgs e)
		{
			UpdateSelectionDependentActions();
			UpdateStateDependentActions();
		}
		
		static void TextControl_GotFocus(object sender, EventArgs e)
		{
			UpdateSelectionDependentActions();
			UpdateStateDependentActions();		
		}
		
		public override void Activate()
		{
			base.Activate();
			UpdateSelectionDependentActions();
			UpdateStateDependentActions();
		}

		public override Control Control {
			get { return control; }
		}
		
		public RtfControl RtfControl {
			get { return control; }
		}

		/// <summary>
		/// A write failure is logged and returns early, so IsDirty stays true and the title keeps
		/// its "*".
		/// </summary>
		public override void DoSave(IXTADOR.AM.Core.Runtime.IProgressMonitor monitor)
		{
			if (mapping != null) {
				try {
					using(StreamWriter writer = new StreamWriter(mapping.Path.ToOSString())) {
						writer.Write(control.RtfContents);
					}
				} catch (Exception ex) {
					DocumentationGuiPlugin.Log(ex);
					return;
				}
			}
			
			IsDirty = false;
			UpdateTitle();
		}
		
		/// <summary>
		/// The dirty flag and title change only on the first edit. State-dependent actions are
		/// refreshed on every change so that undo and redo track the text.
		/// </summary>
		void RtfControl_Changed(object sender, EventArgs e)
		{
			if (!IsDirty) {
				IsDirty = true;
				UpdateTitle();
			}
			
			UpdateStateDependentActions();
		}
		
		/// <summary>
		/// Strips the dot and extension from the file name. For example, "Fonts.map" with extension
		/// "map" gives Remove(9 - 1 - 3 = 5), which yields "Fonts", or "Fonts*" when dirty.
		/// </summary>
		private void UpdateTitle()
		{
			if (mapping != null) {
				string title = mapping.Path.LastSegment;
				title = title.Remove(title.Length - 1 - mapping.Path.FileExtension.Length);
				Title = title + (IsDirty ? "*" : "");
			}
		}

		/// <summary>
		/// Registering the same id again replaces the earlier action.
		/// </summary>
		private static void SetAction(string id, MappingAction action)
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);
			
			actionMap[id] = action;
		}

		private static void MarkAsSelectionDependentAction(string id)
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);
			
			// Duplicate ids are ignored, so each action is refreshed once per call.
			if (!selectionActions.Contains(id))
				selectionActions.Add(id);
		}

		internal static void UpdateSelectionDependentActions()
		{
			foreach (string id in selectionActions) {
				// Ids without a MappingAction in the map are skipped.
				MappingAction retargetAction = actionMap[id] as MappingAction;
				if (retargetAction != null)
					retargetAction.Update();
			}
		}

		private static void MarkAsStateDependentActions(string id)
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);
			
			if (!stateActions.Contains(id))
				stateActions.Add(id);
		}

		internal static void UpdateStateDependentActions()
		{
			foreach (string id in stateActions) {
				MappingAction retargetAction = actionMap[id] as MappingAction;
				if (retargetAction != null)
					retargetAction.Update();
			}
		}

		/// <summary>
		/// Copy and paste depend on the selection, while undo and redo depend on the edit state.
		/// Undo and redo are linked to each other at the end.
		/// </summary>
		private static void CreateRetargetActions()
		{
			MappingAction action = null;
			action = new MappingEditorRetargetActions.CopyAction();
			SetAction(action.Identifier, action);
			MarkAsSelectionDependentAction(action.Identifier);

			action = new MappingEditorRetargetActions.PasteAction();
			SetAction(action.Identifier, action);
			MarkAsSelectionDependentAction(action.Identifier);

			MappingEditorRetargetActions.UndoAction undo = new MappingEditorRetargetActions.UndoAction();
			SetAction(undo.Identifier, undo);
			MarkAsStateDependentActions(undo.Identifier);

			MappingEditorRetargetActions.RedoAction redo = new MappingEditorRetargetActions.RedoAction();
			SetAction(redo.Identifier, redo);
			MarkAsStateDependentActions(redo.Identifier);

			undo.RedoAction = redo;
			redo.UndoAction = undo;
		}
		#endregion
	}
}
