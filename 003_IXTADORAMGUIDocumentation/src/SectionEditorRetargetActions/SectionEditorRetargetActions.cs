/*
 * Copy, paste, undo and redo actions that act on whichever SectionEditor is active in the
 * workbench, each forwarding to that editor's TextControl. Each starts disabled and becomes
 * enabled only while a SectionEditor is active and its control reports that the operation is
 * possible. Update exposes UpdateState so outside code can refresh them. Undo and redo refresh
 * each other after running, because one changes whether the other is available.
 */
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Internal.Actions;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Documentation.SectionEditorRetargetActions
{
	internal abstract class SectionAction : ActiveEditorAction
	{
		protected SectionAction(string id)
			: base(GUIPlugin.Workbench)
		{
			Identifier = id;
			Enabled = false;
		}

		public virtual SectionEditor SectionEditor {
			get { return ActiveEditor as SectionEditor; }
		}

		protected override void UpdateState()
		{
			base.UpdateState();
			// Any other editor type, or no active editor, disables the action.
			Enabled = SectionEditor != null;
		}

		public void Update()
		{
			UpdateState();
		}
	}

	internal class CopyAction : SectionAction
	{
		public CopyAction() : base("copy")
		{}

		public override void Run()
		{
			SectionEditor.RtfControl.TextControl.Copy();
		}

		protected override void UpdateState()
		{
			base.UpdateState();

			// The control is queried only when the base check passed, so SectionEditor is non-null
			// here.
			if (Enabled)
				Enabled = SectionEditor.RtfControl.TextControl.CanCopy;
		}
	}

	internal class PasteAction : SectionAction
	{
		public PasteAction() : base("paste")
		{}

		public override void Run()
		{
			SectionEditor.RtfControl.TextControl.Paste();
		}

		protected override void UpdateState()
		{
			base.UpdateState();

			if (Enabled)
				Enabled = SectionEditor.RtfControl.TextControl.CanPaste;
		}
	}

	internal class UndoAction : SectionAction
	{
		private SectionAction redoAction;

		public UndoAction() : base("undo")
		{}

		public SectionAction RedoAction {
			get { return redoAction; }
			set { redoAction = value; }
		}

		public override void Run()
		{
			SectionEditor.RtfControl.TextControl.Undo();
			// An undo changes whether both undo and redo are possible, so both are refreshed.
			Update();

			if (redoAction != null)
				redoAction.Update();
		}

		protected override void UpdateState()
		{
			base.UpdateState();

			if (SectionEditor != null)
				Enabled = SectionEditor.RtfControl.TextControl.CanUndo;
		}
	}

	internal class RedoAction : SectionAction
	{
		private SectionAction undoAction;

		public RedoAction() : base("redo")
		{}

		public SectionAction UndoAction {
			get { return undoAction; }
			set { undoAction = value; }
		}

		public override void Run()
		{
			// Mirrors UndoAction.Run: it refreshes itself and the linked undo action.
			SectionEditor.RtfControl.TextControl.Redo();
			Update();

			if (undoAction != null)
				undoAction.Update();
		}

		protected override void UpdateState()
		{
			base.UpdateState();

			if (SectionEditor != null)
				Enabled = SectionEditor.RtfControl.TextControl.CanRedo;
		}
	}
}
