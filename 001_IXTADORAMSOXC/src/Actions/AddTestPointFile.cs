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
	/// Summary description for AddTestPointFile.
	/// </summary>
	public class AddTestPointFile : NewFile
	{
        /// <summary>
        /// The localized untitled name is handed to NewFile as the suggested name for a new test
        /// point file.
        /// </summary>
        public AddTestPointFile()
            : base(SOXPlugin.Message.GetString("Message.UntitledTestPointsFile"))
        { }

		/// <summary>
		/// Creates a new file on the given URI.
		/// </summary>
		/// <param name="parentFolder">The URI's parent folder</param>
		/// <param name="URI">The URI of the new file</param>
		/// <returns>The new File item</returns>
		public override object Create(IFolder parentFolder, string URI)
		{
            // CreateText makes an empty file, or truncates an existing one at that path, and
            // closing it releases the handle before the workspace reads it.
            File.CreateText(URI).Close();

            AbstractWorkspaceNodeTransaction transaction = 
				new AddWorkspaceNodeTransaction("Add test point file " + URI, 
				URI, 
				typeof(IFile).FullName,
				parentFolder);
			
			// execute transaction
			if (transaction != null)
				transaction.Do();

            IFile file = transaction.WorkspaceNode as IFile;
            if (file != null)
                GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new SOXFileEditorInput(file),
                    "IXTADOR.AM.SOXC.Editors.TestPointEditor");

			return transaction.WorkspaceNode;
		}
	}
}
