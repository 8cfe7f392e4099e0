/*
 * Wraps a documentation tree transaction so that the GUI wrapper base can reach the object the
 * transaction acts on, and then open or close an editor for it.
 */
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Documentation.Transactions;

namespace IXTADOR.AM.GUI.Documentation.GUIWrapperTransactions
{
    public class DocumentationTreeTransactionWrapper : TransactionWrapperBase
    {
        public DocumentationTreeTransactionWrapper(string cmdName, DocumentationTreeTransactionBase InnerTransaction)
            : base(cmdName, InnerTransaction)
        {
        }

        public override object GetInnerTargetObject()
        {
            // The constructor only accepts a DocumentationTreeTransactionBase, but the field is
            // typed CommandBase, so this cast recovers TargetObject; a null result makes Execute
            // skip opening an editor.
            DocumentationTreeTransactionBase tran = innerTransaction as DocumentationTreeTransactionBase;
            if (tran == null) return null;
            return tran.TargetObject;
        }
    }
}
