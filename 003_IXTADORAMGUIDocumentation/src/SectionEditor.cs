/*
 * SectionEditor edits a documentation section's rich-text description in an RtfControl, loading it
 * from the section when the UI is built and writing it back on save. A static constructor builds
 * one action table (copy, paste, undo, redo) shared by every instance and splits the ids into
 * selection-dependent and state-dependent lists; each instance installs them as global handlers on
 * its site. Cursor moves, focus and content changes in the text control refresh those lists. The
 * section is set by Init, so InitializeUIComponents loads content only if Init ran first.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using TXTextControl;
using IXTADOR.AM.Util;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Utilities;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Documentation.SectionEditorRetargetActions;

namespace IXTADOR.AM.GUI.Documentation
{
	/// <summary>
	/// An editor that supports editing or viewing <see cref="DocumentationSection"/> instances.
	/// </summary>
	public class SectionEditor : DescendantEditor
	{
		public const string Identifier = "IXTADOR.AM.GUI.Documentation.SectionEditor";

		protected RtfControl control;
		protected DocumentationSection section;
		/// <summary>
		/// Shared by all SectionEditor instances and keyed by action identifier, so every editor
		/// maps the same ids to the same action objects.
		/// </summary>
		private static readonly Hashtable actionMap;
		private static readonly ArrayList selectionActions;
		private static readonly ArrayList stateActions;

		#region Construction

		static SectionEditor()
		{
			// map of all actions
			actionMap = new Hashtable();

			// list of action that depend on the selection being changed
			selectionActions = new ArrayList();
			// Holds ids of actions whose enablement follows the editor state, here undo and redo.
			stateActions = new ArrayList();

			// register all the retarget actions
			CreateRetargetActions();
		}

		#endregion

		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
			base.Init(editorSite, input);

			ObjectEditorInput objectEditorInput = input as ObjectEditorInput;
			// Section stays null when the input is not an ObjectEditorInput or its target is not a
			// DocumentationSection; later members then skip all section work.
			section = objectEditorInput != null ? objectEditorInput.TargetObject as DocumentationSection : null;
			DocumentationRoot root = section != null ? section.Root : null;

			if(root != null)
			{
				// Lets the title follow edits to this section reported by its root, such as a
				// rename.
				root.ElementModified += new EventHandler<DocumentationEventArgs>(SectionRoot_ElementModified);
			}
		}

		#region Initialization

		public override void InitializeUIComponents()
		{
			base.InitializeUIComponents();

			// set global action handlers
			foreach(DictionaryEntry entry in actionMap)
			{
				this.EditorSite.ActionBars.SetGlobalActionHandler(
					entry.Key as string, entry.Value as IXTADOR.AM.GUI.Actions.IAction);
			}

			control = new RtfControl(true);
			{				
				// set description content, if any
				string rtdData = section != null ? section.Description : null;
				// A null or empty description leaves the control with its initial empty content.
				if(!string.IsNullOrEmpty(rtdData))
				{
					control.RtfContents = rtdData;
				}

				// register events
				control.Changed += new EventHandler(RtfControl_Changed);
				// These handlers are static, so any editor's control refreshes the shared actions.
				control.TextControl.InputPositionChanged += new EventHandler(TextControl_InputPositionChanged);
				control.TextControl.GotFocus += new EventHandler(TextControl_GotFocus);

				// initialize editor title
				UpdateTitle();
			}

		}

		#endregion

		#region Override

		public override void Activate()
		{
			base.Activate();
			
			// update all action states
			UpdateSelectionDependentActions();
			UpdateStateDependentActions();
		}

		public override Control Control
		{
			get { return control; }
		}

		public override void DoSave(IProgressMonitor monitor)
		{
			// write the edited content back into the section
			if(section != null)
			{
				// The monitor is unused, and the dirty flag is cleared even when there is no
				// section to write to.
				section.Description = control.RtfContents;
			}

			IsDirty = false;
			UpdateTitle();
		}

		public override IEditor[] Ancestors
		{
			get
			{
				DocumentationRoot root = section != null ? section.Root : null;
				IFile file = root != null ? DocumentationFileManager.GetFile(root) : null;
				// Looks up the editor for the section's file; when one is found it becomes the
				// sole ancestor.
				IEditor fileEditor = file != null
					? GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new FileEditorInput(file))
					: null;

				if(fileEditor == null)
				{
					return DescendantEditor.EmptyAncestors;
				}

				return new IEditor[] { fileEditor };
			}
		}

		public RtfControl RtfControl
		{
			get { return control; }
		}

		#endregion
		#region Callbacks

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

		private void RtfControl_Changed(object sender, EventArgs e)
		{
			// Only the first change after a clean state touches the title; later changes skip it.
			if(!IsDirty)
			{
				IsDirty = true;
				UpdateTitle();
			}

			// the dirty state has changed, so we need to update dependent actions
			UpdateStateDependentActions();
		}

		private void SectionRoot_ElementModified(object sender, DocumentationEventArgs e)
		{
			if(e.Element == section)
			{
				UpdateTitle();
			}
		}

		#endregion

		#region Title

		private void UpdateTitle()
		{
			if(section != null)
			{
				// For example, a dirty section named "Intro" is titled "Intro*".
				Title = section.Name + (IsDirty ? "*" : "");
			}
		}

		#endregion

		#region Action maintenance

		private static void SetAction(string id, SectionAction action)
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);

			// Assigning through the indexer replaces any action already stored under the same id.
			actionMap[id] = action;
		}

		private static void MarkAsSelectionDependentAction(string id)
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);

			// Duplicate ids are ignored, so each action is updated at most once per pass.
			if(!selectionActions.Contains(id))
			{
				selectionActions.Add(id);
			}
		}

		internal static void UpdateSelectionDependentActions()
		{
			foreach(string id in selectionActions)
			{
				// The as-cast yields null for ids with no SectionAction in the map, and those are
				// skipped.
				SectionAction action = actionMap[id] as SectionAction;
				if(action != null)
				{
					action.Update();
				}
			}
		}

		private static void MarkAsStateDependentActions(string id)
		{
			Assert.IsNotNull(id);
			Assert.IsValid(id != string.Empty);

			if(!stateActions.Contains(id))
			{
				stateActions.Add(id);
			}
		}

		internal static void UpdateStateDependentActions()
		{
			foreach(string id in stateActions)
			{
				SectionAction action = actionMap[id] as SectionAction;
				if(action != null)
				{
					action.Update();
				}
			}
		}

		private static void CreateRetargetActions()
		{
			// copy
			SectionAction action = new CopyAction();
			SetAction(action.Identifier, action);
			MarkAsSelectionDependentAction(action.Identifier);

			// paste
			action = new PasteAction();
			SetAction(action.Identifier, action);
			MarkAsSelectionDependentAction(action.Identifier);			

			// undo
			UndoAction undoAction = new UndoAction();
			SetAction(undoAction.Identifier, undoAction);
			MarkAsStateDependentActions(undoAction.Identifier);

			// redo
			RedoAction redoAction = new RedoAction();
			SetAction(redoAction.Identifier, redoAction);
			MarkAsStateDependentActions(redoAction.Identifier);

			// Cross-links undo and redo so each can reach the other.
			undoAction.RedoAction = redoAction;
			redoAction.UndoAction = undoAction;
		}

		#endregion
	}
}
