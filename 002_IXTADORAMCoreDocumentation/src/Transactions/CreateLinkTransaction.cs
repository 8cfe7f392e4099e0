using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Transactions
{
	/// <summary>
	/// Undoable creation of a link to a file under a parent.
	/// </summary>
	public class CreateLinkTransaction : DocumentationTreeTransactionBase
	{
		public CreateLinkTransaction(string cmdName, DocumentationContainer itsParent, string itsName, string itsOsPath) : base(cmdName)
		{
			parent = itsParent;
			name = itsName;
			osPath = itsOsPath;
		}

		private readonly DocumentationContainer parent;
		private readonly string name;
		private readonly string osPath;
		private DocumentationLink link;

		public override bool Execute()
		{
			if (parent == null)
				return false;

			// The link is built only once, so a redo re-adds the same instance and handlers
			// holding it stay valid.
			if (link == null)
				link = new DocumentationLink(name, new Path(osPath));

			parent.Add(link);
			TargetObject = link;
			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (parent != null && link != null)
				parent.Remove(link);
			return base.Unexecute();
		}
	}
}
