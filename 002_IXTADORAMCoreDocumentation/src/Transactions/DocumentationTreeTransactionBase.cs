/*
 * Command base for documentation tree edits, holding the element the command acts on, which
 * subclasses set themselves.
 */
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Themes;

namespace IXTADOR.AM.Core.Documentation.Transactions
{
	public class DocumentationTreeTransactionBase : CommandBase
	{
		public DocumentationTreeTransactionBase(string cmdName) : base(cmdName) {}

		private DocumentationElement targetObject;
		public DocumentationElement TargetObject
		{
			get { return targetObject; }
			set { targetObject = value; }
		}
	}
}
