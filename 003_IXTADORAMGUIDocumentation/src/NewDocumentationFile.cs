/*
 * Workspace actions that create documentation files, plus base classes for navigator actions.
 * AddDocumentationFile writes an empty documentation root to the given URI, then registers the
 * file through an add-node transaction. ImportWordDocument first asks the user to pick a source
 * file, creates and registers the file the same way, opens it, and fills its root inside a
 * progress dialog. NavigatorObjectActionDelegate walks parents through workbench adapters and
 * selects a child in the resource navigator, controlled by three flags. NewDocumentationElement
 * finds a container from the selection, opening its file if needed, checks the licence, calls the
 * subclass Create and selects the result for editing.
 */
using System;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Impl.Workspace.Transactions;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using static IXTADOR.AM.Core.Runtime.NumberedName;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Progress;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Wizard;

namespace IXTADOR.AM.GUI.Documentation
{
	public class AddDocumentationFile : NewFile
	{
		public AddDocumentationFile() : 	 base(DocumentationGuiPlugin.Message.GetString("Action.AddDocFile.FileName"))
		{
		}
		/// <summary>
		/// The file is written before the transaction runs, so the added node refers to a file that
		/// already exists on disk. The new workspace node is returned.
		/// </summary>
		public override object Create(IFolder parentFolder, string URI)
		{
			DocumentationRoot contents = new DocumentationRoot();
			DocumentationFileWriter writer = new DocumentationFileWriter(contents);
			writer.Write(URI, null);

			AbstractWorkspaceNodeTransaction cmd = new AddWorkspaceNodeTransaction(
				DocumentationGuiPlugin.Message.Format("Action.AddDocFile.TransName", URI),
				URI,
				typeof(IFile).FullName,
				parentFolder);
			cmd.Do();
			return cmd.WorkspaceNode;
		}
	}

	public class ImportWordDocument : NewFile
	{
		public ImportWordDocument() : 	 base(DocumentationGuiPlugin.Message.GetString("Action.AddDocFile.FileName"))
		{
		}
		public override object Create(IFolder parentFolder, string URI)
		{
			System.Windows.Forms.OpenFileDialog dlg=new System.Windows.Forms.OpenFileDialog();
			dlg.InitialDirectory=parentFolder.URI;
			dlg.Title=DocumentationGuiPlugin.Message.GetString("ImportWordDocument.FileDialog.Title");
			dlg.Filter=DocumentationGuiPlugin.Message.GetString("ImportWordDocument.FileDialog.Filter");
			dlg.FilterIndex=1;
			dlg.RestoreDirectory=true;
			dlg.Multiselect=false;
			// On cancel, null is returned and nothing is written or added.
			if (dlg.ShowDialog()!=System.Windows.Forms.DialogResult.OK)
				return null;

			string importURI=dlg.FileName;

			DocumentationRoot contents = new DocumentationRoot();
			DocumentationFileWriter writer = new DocumentationFileWriter(contents);
			writer.Write(URI, null);

			AbstractWorkspaceNodeTransaction cmd = new AddWorkspaceNodeTransaction(
				DocumentationGuiPlugin.Message.Format("Action.ImportWordFile.TransName", URI),
				URI,
				typeof(IFile).FullName,
				parentFolder);
			cmd.Do();

			IFile nodeFile=(IFile) cmd.WorkspaceNode;
			// The new file must be opened before GetRoot can return its documentation root, which
			// the import then fills.
			DocumentationFileManager.Instance.Open(nodeFile, ProgressMonitor.Associated(nodeFile));
			DocumentationContainer document=DocumentationFileManager.GetRoot(nodeFile);

			ProgressMonitorDialog dialog=new ProgressMonitorDialog();
			dialog.Text=DocumentationGuiPlugin.Message.GetString("Action.ImportDoc.Progress.Title");
			// Without the control box the dialog can't be closed from its title bar while the
			// import runs.
			dialog.ControlBox=false;
			dialog.Run(false, true, new RunnableWithProgressAdapter(new RunnableWithProgressDelegate(new NewContentFromWordFile.ImportRunnable(document, importURI).Read)));

			return cmd.WorkspaceNode;
		}

	}

	public class AddExistingDocumentationFile : AddExistingFile
	{
		public AddExistingDocumentationFile() : base(DocumentationGuiPlugin.Message.GetString("Action.ExistDocFile.Filter"), DocumentationGuiPlugin.Message.GetString("Action.ExistDocFile.Error"))
		{
		}
	}

	#region Miscelaneous

	/// <summary>
	/// These public flags steer SelectInNavigator: refresh the parent, update the child, and start
	/// in-place editing.
	/// </summary>
	public abstract class NavigatorObjectActionDelegate:ObjectActionDelegate
	{
		public bool beginEdit=false;
		public bool refreshParent=false;
		public bool updateChild=false;

		/// <summary>
		/// Starts from the element's parent, so the element itself is never checked. The walk goes
		/// up through workbench adapters and stops at the first IProject. It returns null when the
		/// chain ends or reaches an object that is not adaptable.
		/// </summary>
		public virtual IProject GetProject(object element)
		{
			while (element is IAdaptable)
			{
				IAdaptable adaptable = (IAdaptable) element;
				IXTADOR.AM.GUI.Model.IWorkbenchAdapter adapter = adaptable.GetAdapter(typeof(IXTADOR.AM.GUI.Model.IWorkbenchAdapter)) as IXTADOR.AM.GUI.Model.IWorkbenchAdapter;

				element = (adapter == null? null: adapter.GetParent(element));
				if (element is IProject)
					break;
			}
			return element as IProject;
		}	

		/// <summary>
		/// The parent is found through the child's workbench adapter; without a parent, nothing is
		/// selected.
		/// </summary>
		public virtual void SelectInNavigator(object child)
		{
			IAdaptable adaptable = child as IAdaptable;
			IXTADOR.AM.GUI.Model.IWorkbenchAdapter adapter = (adaptable == null? null: adaptable.GetAdapter(typeof(IXTADOR.AM.GUI.Model.IWorkbenchAdapter)) as IXTADOR.AM.GUI.Model.IWorkbenchAdapter);
			object parent = (adapter == null? null: adapter.GetParent(child));
			if (parent != null)
				SelectInNavigator(parent, child);
		}

		/// <summary>
		/// Works only when the part is a ResourceNavigator with a viewer. The parent is expanded
		/// and optionally refreshed before the selection, so the new child is present in the tree
		/// when selected.
		/// </summary>
		public virtual void SelectInNavigator(object parent, object child)
		{
			ResourceNavigator view = Part as ResourceNavigator;
			TreeViewer viewer= view == null? null: view.Viewer;
			if (viewer != null && parent != null && child != null)
			{
				viewer.SetExpandedElement(parent, true);
				if (refreshParent)
					viewer.Refresh(parent);
				viewer.Selection = new StructuredSelection(child);
				if (updateChild)
					viewer.Update(child);
				if (beginEdit)
					viewer.BeginEdit(child);
			}
		}
	}

	public abstract class NewDocumentationElement : NavigatorObjectActionDelegate
	{
		public abstract DocumentationElement Create(DocumentationContainer container);

		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;

			if (selection == null)
				return;

			// The first selected element may be a container or a documentation file.
			DocumentationContainer container=selection.FirstElement as DocumentationContainer;

			if (container == null)
			{
				IFile file = selection.FirstElement as IFile;
				IStructuredFileManager manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(file);
				if (manager == null)
				{
					return;
				}
				// The file is opened only if needed, so GetRoot can return its root.
				if (!manager.IsOpen(file))
				{
					manager.Open(file, ProgressMonitor.Associated(file));
				}
				container = DocumentationFileManager.GetRoot(file);
			}

			if (container == null)
			{
				return;
			}

			if (!DocumentationGuiPlugin.LicenseCheckRoot(container.Root, true))
			{
				return;
			}
			
			// This flag is never reset, so later runs of this instance also start editing.
			beginEdit=true;
			object child = Create(container);
			SelectInNavigator(selection.FirstElement, child);
		}

		/// <summary>
		/// Collects the names of the container's direct children. NumberedName.Windows then derives
		/// from baseName a name that is not among them.
		/// </summary>
		protected static string GetNextName(DocumentationContainer container, string baseName)
		{
			DocumentationElement[] children = container.Children;
			string[] children_names = new string[children.Length];
			for (int i = 0, n = children.Length; i < n; ++ i)
			{
				children_names[i] = children[i].Name;
			}

			return IXTADOR.AM.Core.Runtime.NumberedName.Windows.GetName(baseName, children_names);
		}
	}

	#endregion
}
