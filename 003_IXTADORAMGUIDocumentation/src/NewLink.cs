/*
 * Creates a link element in a documentation container by letting the user pick a file. The dialog
 * starts in the folder of the documentation file that holds the container, and subclasses supply
 * its title and filter. The link is added by a transaction named after the chosen file. The new
 * element is returned, or null when there is no folder or the dialog is cancelled.
 */
using System;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Views;
using System.Windows.Forms;
using System.IO;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Util.Win32Api;

namespace IXTADOR.AM.GUI.Documentation
{
	public class NewLink : NewDocumentationElement
	{
		protected string title;
		protected string filter;

		public NewLink(string title, string filter)
		{
			this.title = title;
			this.filter = filter;
		}

		public override DocumentationElement Create(DocumentationContainer container)
		{
			IFile file = DocumentationFileManager.GetFile(container.Root);
			IFolder folder = (file != null) ? file.ParentFolder : null;

			if (folder == null)
			{
				return null;
			}

			OpenFileDialog fdiag = new OpenFileDialog();
			fdiag.InitialDirectory = folder.URI;
			fdiag.Title = title;
			fdiag.Filter = filter;
			// FilterIndex is one-based, so 1 selects the first filter pair.
			fdiag.FilterIndex = 1;
			fdiag.RestoreDirectory = true;

			if (fdiag.ShowDialog() != DialogResult.OK)
			{
				return null;
			}

			string path = fdiag.FileName;

			// A path such as C:\docs\spec.docx gives the link name spec, while the full path is
			// kept as the link target.
			string name = System.IO.Path.GetFileNameWithoutExtension(path);
			string transName = DocumentationGuiPlugin.Message.Format("Action.NewLink.TransName", name);

			CreateLinkTransaction transaction = new CreateLinkTransaction(transName, container, name, path);

			transaction.Do();

			return transaction.TargetObject;
		}
	}
}
