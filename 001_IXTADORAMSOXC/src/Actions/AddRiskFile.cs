using System.Windows;
using System.IO;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Plugin;

using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.Impl.Workspace;
using IXTADOR.AM.Core.Resources.Impl.Workspace.Transactions;

using IXTADOR.AM.SOXC.Editors;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddRiskFile.
	/// </summary>
	public class AddRiskFile : NewFile
	{
		/// <summary>
		/// The localized untitled name is handed to NewFile as the suggested name for a new risk
		/// file.
		/// </summary>
		public AddRiskFile() : base(SOXPlugin.Message.GetString("Message.UntitledRiskFile"))
		{}

		/// <summary>
		/// Creates a new file on the given URI.
		/// </summary>
		/// <param name="parentFolder">The URI's parent folder</param>
		/// <param name="URI">The URI of the new file</param>
		/// <returns>The new File item</returns>
		public override object Create(IFolder parentFolder, string URI)
		{
			// create an empty file
			File.CreateText(URI).Close();

			// create transaction
			AbstractWorkspaceNodeTransaction transaction = 
				new AddWorkspaceNodeTransaction("Add risks file " + URI, 
				URI, 
				typeof(IFile).FullName,
				parentFolder);
			
			// execute transaction
			if (transaction != null)
				transaction.Do();

            // The file must exist on disk before the transaction registers it, and the editor
            // opens only once the node exists and is an IFile.
            IFile file = transaction.WorkspaceNode as IFile;
            if (file != null)
                GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new SOXFileEditorInput(file), 
                    "IXTADOR.AM.SOXC.Editors.RiskEditor");

			// Returns the node even when it is not an IFile, in which case no editor was opened.
			return transaction.WorkspaceNode;
		}
	}
}
