namespace IXTADOR.AM.GUI.Documentation.Gallery
{
using TXTextControl;
using System.Windows.Forms;
using IXTADOR.AM.GUI.Utilities;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Internal.Actions;
using IXTADOR.AM.Core.Runtime;
using System.Resources;

  /// <summary>
  /// The CopyAction allows the user to copy the current selection into the clipboard.
  /// </summary>
  internal class CopyAction : RtfEditorAction
  {      
    /// <summary>
    /// The constructor.
    /// </summary>
    public CopyAction() : base("copy") { }

    /// <inheritdoc/>
    public override void Run()
    {
      RTFEditor.RtfControl.TextControl.Copy();
    }

    /// <inheritdoc/>
    protected override void UpdateState()
    {
      base.UpdateState();
      // The base sets Enabled only when an RTFEditor is active. The TextControl is queried only in
      // that case, so a null editor is never dereferenced.
      if (Enabled)
      {
        Enabled = RTFEditor.RtfControl.TextControl.CanCopy;
      }
    }
  }

  /// <summary>
  /// The PasteAction allows the user to paste the clipboard contents into the current selection.
  /// </summary>
  internal class PasteAction : RtfEditorAction
  {    
    /// <summary>
    /// The constructor.
    /// </summary>
    public PasteAction() : base("paste") { }

    /// <inheritdoc/>
    public override void Run()
    {
      RTFEditor.RtfControl.TextControl.Paste();
    }

    /// <inheritdoc/>
    protected override void UpdateState()
    {
      base.UpdateState();
      if (Enabled)
      {
        // Same pattern as CopyAction: paste availability narrows the base state.
        Enabled = RTFEditor.RtfControl.TextControl.CanPaste;
      }
    }
  }

  /// <summary>
  /// The UndoAction allows the user to undo the last operation.
  /// </summary>
  internal class UndoAction : RtfEditorAction
  { 
    private RtfEditorAction redoAction;

    /// <summary>
    /// The constructor.
    /// </summary>
    public UndoAction() : base("undo") { }

    /// <summary>
    /// Returns the related redo action to modify the state of.
    /// </summary>
    public RtfEditorAction RedoAction
    {
      get { return redoAction; }
      set { redoAction = value; }
    }

    /// <inheritdoc />
    public override void Run()
    {
      // An undo changes both undo and redo availability, so both actions are refreshed. The linked
      // redo action is optional.
      RTFEditor.RtfControl.TextControl.Undo();
      Update();
      if (redoAction != null)
      {
        redoAction.Update();
      }
    }

    /// <inheritdoc />
    protected override void UpdateState()
    {
      base.UpdateState();
      // Enabled is replaced, not narrowed, by the undo state. The null check keeps the action
      // disabled when no RTF editor is active.
      if (RTFEditor != null)
      {
        Enabled = RTFEditor.RtfControl.TextControl.CanUndo;
      }
    }
  }

  /// <summary>
  /// The RedoAction allows the user to redo the last operation undone
  /// with the undo action.
  /// </summary>
  internal class RedoAction : RtfEditorAction
  {  
    private RtfEditorAction undoAction;

    /// <summary>
    /// The constructor.
    /// </summary>
    public RedoAction() : base("redo") { }

    /// <summary>
    /// Returns the related undo action to modify the state of.
    /// </summary>
    public RtfEditorAction UndoAction
    {
      get { return undoAction; }
      set { undoAction = value; }
    }

    /// <inheritdoc />
    public override void Run()
    {
      // Mirrors UndoAction.Run: after a redo, the linked undo action is refreshed too.
      RTFEditor.RtfControl.TextControl.Redo();
      Update();
      if (undoAction != null)
      {
        undoAction.Update();
      }
    }

    /// <inheritdoc />
    protected override void UpdateState()
    {
      base.UpdateState();
      if (RTFEditor != null)
      {
        Enabled = RTFEditor.RtfControl.TextControl.CanRedo;
      }
    }
  }

  /// <summary>
  /// The RtfEditorAction serves as the base class for all actions
  /// of the RtfEditor.
  /// </summary>
  internal abstract class RtfEditorAction : ActiveEditorAction
  {
    /// <summary>
    /// Every action starts disabled until its first UpdateState.
    /// </summary>
    protected RtfEditorAction(string id) 
      : base (GUIPlugin.Workbench)
    {
      Identifier = id;
      Enabled = false;
    }      

    /// <summary>
    /// Returns the associated style editor.
    /// </summary>
    public virtual RTFEditor RTFEditor
    {
      get 
      {
        // Null whenever the active editor is not an RTFEditor; subclasses must check for this.
        return ActiveEditor as RTFEditor;
      }
    }
    /// <inheritdoc />   
    protected override void UpdateState()
    {
      base.UpdateState();
      Enabled = RTFEditor != null;
    }

    /// <summary>
    /// This can be called from subclasses when the state changes.
    /// </summary>
    public void Update()
    {
      // Public wrapper so that linked undo and redo actions can refresh each other, since
      // UpdateState is protected.
      UpdateState();
    }
  }
}
