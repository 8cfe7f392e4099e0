/*
 * Wraps a command so that running it also opens the default editor for its target object, and
 * undoing it saves and closes that editor before undoing the command. Subclasses supply the target
 * through GetInnerTargetObject. The base version returns null, so a plain wrapper opens no editor.
 */
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Editors;


namespace IXTADOR.AM.GUI.Documentation.GUIWrapperTransactions
{
    public class TransactionWrapperBase : CommandBase
    {

        protected CommandBase innerTransaction;

        public TransactionWrapperBase(string cmdName, CommandBase InnerTransaction)
            : base(cmdName)
        {
            this.innerTransaction = InnerTransaction;
        }

        #region Transaction interface 
        public override bool Execute()
        {
            // The inner command runs first so its target exists before the editor lookup; its
            // return value is ignored.
            innerTransaction.Execute();
            //open editor for target
            object targetObject = GetInnerTargetObject();
            if (targetObject != null)
            {
                // Editors are looked up by the full name of the target's runtime type; with no
                // default editor, nothing opens.
                IEditorDescriptor desc = GUIPlugin.Workbench.EditorRegistry.GetDefaultEditor(targetObject.GetType().ToString());
                if (desc != null)
                {
                    GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new ObjectEditorInput(targetObject), desc.Identifier);
                }
            }
            return base.Execute();
        }

        public override bool Unexecute()
        {
            //Close editor for target
            object targetObject = GetInnerTargetObject();
            IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new ObjectEditorInput(targetObject));
            if (editor != null)
            {
                // The editor is saved and closed before the inner command is undone, which
                // reverses the order used in Execute.
                GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, false);
                GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(editor, false);
            }
            innerTransaction.Unexecute();
            return base.Unexecute();
        }
        #endregion

        virtual public object GetInnerTargetObject()
        {
            return null;
        }
    }
}
