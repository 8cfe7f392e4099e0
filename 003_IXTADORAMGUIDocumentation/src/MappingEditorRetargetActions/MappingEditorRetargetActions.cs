using IXTADOR.AM.GUI.Internal.Actions;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Documentation.Gallery;

using TXTextControl;

using IXTADOR.AM.Util;

namespace IXTADOR.AM.GUI.Documentation.MappingEditorRetargetActions
{
    /// <summary>
    /// Base for editor actions that are enabled only while the active editor is a MappingEditor.
    /// </summary>
    abstract class MappingAction : ActiveEditorAction
    {
        protected MappingAction(string id)
            : base(GUIPlugin.Workbench)
        {
            Identifier = id;
            // Starts out disabled until UpdateState finds a mapping editor.
            Enabled = false;
        }

        public virtual MappingEditor MappingEditor
        {
            get { return ActiveEditor as MappingEditor; }
        }

        protected override void UpdateState()
        {
            base.UpdateState();
            Enabled = (MappingEditor != null);
        }


        /// <summary>
        /// Public entry point so that paired actions can refresh each other's state.
        /// </summary>
        public void Update() 
        {
            UpdateState();
        }
    }

    class CopyAction : MappingAction
    {
        public CopyAction()
            : base("copy") 
        {
        }


        public override void Run()
        {
            // tell the text control to copy the selected text
            MappingEditor.RtfControl.TextControl.Copy();
        }

        protected override void UpdateState()
        {
            base.UpdateState();

            // enable this action only if base state is enabled and there is selected text
            if (Enabled)
            {
                // Enabled is already true here, which guarantees MappingEditor is not null.
                Enabled = MappingEditor.RtfControl.TextControl.CanCopy;
            }
        }
    }

    class PasteAction : MappingAction
    {
        public PasteAction() : base("paste") 
		{
        }


        public override void Run()
        {
            // tell the text control to paste
            MappingEditor.RtfControl.TextControl.Paste();
        }

        protected override void UpdateState()
        {
            base.UpdateState();

            // enable this action only if base state is enabled and something can be pasted
            if (Enabled)
            {
                Enabled = MappingEditor.RtfControl.TextControl.CanPaste;
            }
        }
    }

    class UndoAction : MappingAction
    {
        private MappingAction redoAction;

        public UndoAction()
            : base("undo") 
        {
        }


        public MappingAction RedoAction
        {
            get { return redoAction; }
            set { redoAction = value; }
        }


        /// <summary>
        /// After an undo, this action and its paired redo action both need their enabled state
        /// recomputed, since the control's undo/redo stacks have changed.
        /// </summary>
        public override void Run()
        {
            // tell the text control to undo
            MappingEditor.RtfControl.TextControl.Undo();
            // update ourself
            Update();
            // also update the redo action associated with us
            if (redoAction != null)
            {
                redoAction.Update();
            }
        }

        protected override void UpdateState()
        {
            base.UpdateState();

            // enable this action only if there is an editor and something can be undone
            if (MappingEditor!=null)
            {
                // This checks MappingEditor directly; it is equivalent to checking Enabled after
                // base.UpdateState.
                Enabled =  MappingEditor.RtfControl.TextControl.CanUndo;
            }
        }
    }

    class RedoAction : MappingAction
    {
        private MappingAction undoAction;

        public RedoAction()
            : base("redo")
        {
        }


        public MappingAction UndoAction
        {
            get { return undoAction; }
            set { undoAction = value; }
        }


        /// <summary>
        /// Mirrors UndoAction.Run, refreshing the paired undo action.
        /// </summary>
        public override void Run()
        {
            // tell the text control to redo
            MappingEditor.RtfControl.TextControl.Redo();
            // update ourself
            Update();
            // also update the undo action associated with us
            if (undoAction != null)
            {
                undoAction.Update();
            }
        }

        protected override void UpdateState()
        {
            base.UpdateState();

            // enable this action only if there is an editor and something can be redone
            if (MappingEditor != null)
            {
                Enabled = MappingEditor.RtfControl.TextControl.CanRedo;
            }
        }
    }
}
