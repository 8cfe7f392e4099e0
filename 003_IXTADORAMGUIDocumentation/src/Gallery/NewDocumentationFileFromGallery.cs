using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.FileTypes;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Resources.Impl.Workspace.Transactions;
using IXTADOR.AM.Core.Runtime.Command;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// An action that creates a new documentation file.
	/// </summary>
	public abstract class NewDocumentationFileFromGallery : GalleryFileActionContributorBase {
		#region Data Members
		private IStructuredSelection selection;
		#endregion

		#region APIs
		/// <summary>
		/// Returns the selection to open in a new documentation file.
		/// </summary>
		public abstract IStructuredSelection Selection { get; }
		/// <summary>
		/// Creates a new documentation file
		/// </summary>
		/// <returns>Returns a new IFile, null only when creation failed.</returns>
		public abstract IFile Create( IProjectNode projectNode );
		#endregion

		#region Methods
		public override void Run() {
			selection = Selection;
			if ( selection == null )
				return;

			// Files can only be created under a project node; any other first element ends the
			// action silently.
			IProjectNode projectNode = selection.FirstElement as IProjectNode;
			if ( projectNode == null )
				return;

			IFile file = Create( projectNode );
			// Create may return null on failure; the parent is then still expanded but no child
			// gets selected.
			SelectInNavigator( selection.FirstElement, file );
		}

		/// <summary>
		/// The readonly static method could get a unique documentation file name using the provided project node.
		/// </summary>
		/// <param name="projectNode">The given project node.</param>
		/// <param name="baseName">The given package name could be considered as the base name when trying to get the new unique documentation file name.</param>
		/// <returns>Return the new unique documentation file name</returns>
		protected static string GetNextName( IProjectNode projectNode, string baseName ) {
			// A project is reduced to its root folder; any other kind of node yields a null name.
			IFolder folder = projectNode as IFolder ?? ( projectNode as IProject == null ? null : ( projectNode as IProject ).RootFolder );
			if ( folder == null )
				return null;
			IFile[] files = folder.Files;
			string[] names = new string[ files.Length ];
			for(int i = 0, n = files.Length; i < n; ++i)
				names[i] = files[i].Name;
			
			// Existing file names in the folder are passed so the numbered name does not clash,
			// for example "Intro" becoming a numbered variant when "Intro" already exists.
			return NumberedName.Windows.GetName( baseName, names );
		}
		#endregion
	}
}
