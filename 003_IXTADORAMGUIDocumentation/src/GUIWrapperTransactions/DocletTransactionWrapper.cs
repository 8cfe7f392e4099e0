/*
 * Wraps a gallery transaction under a command name so it runs through the shared transaction
 * wrapper, and reports the gallery object it acts on, or null when the stored inner transaction is
 * not a GalleryTransactionBase.
 */
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Runtime.Compare;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;

namespace IXTADOR.AM.GUI.Documentation.GUIWrapperTransactions {
	public class DocletTransactionWrapper : TransactionWrapperBase {
		public DocletTransactionWrapper(string cmdName, GalleryTransactionBase InnerTransaction)
			: base(cmdName, InnerTransaction) {
		}

		public override object GetInnerTargetObject() {
			GalleryTransactionBase _trans = innerTransaction as GalleryTransactionBase;
			if (_trans == null) {
				return null;
			}
			return _trans.TargetObject;
		}
	}

}
