using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.FileTypes;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// An action that creates a new documentation element.
	/// </summary>
	public abstract class NewDocumentationElementFromGallery : GalleryFileActionContributorBase {
		#region Data Members
		private IStructuredSelection selection;
		#endregion

		#region APIs
		/// <summary>
		/// Returns the selection to open in a new documentation element.
		/// </summary>
		public abstract IStructuredSelection Selection { get; }
		/// <summary>
		/// Creates a new documentation element in container.
		/// </summary>
		/// <returns>Returns a new documentation element, null only when creation failed.</returns>
		public abstract DocumentationElement Create( DocumentationContainer container );
		#endregion

		#region Methods
		/// <summary>
		/// Runs this action, passing in the current selection.
		/// </summary>
		public override void Run() {
			selection = Selection;
			if ( selection == null )
				return;

			// A selected file is accepted as well as a container; its document root becomes the
			// container.
			DocumentationContainer container = selection.FirstElement as DocumentationContainer;
			if ( container == null ) {
				IFile selectionNode = selection.FirstElement as IFile;
				IStructuredFileManager manager = ResourcesPlugin.StructuredFileTypeManager.GetManager( selectionNode );
				if ( manager == null )
					return;
				// The structured file must be open before its root can be read, so it is opened on
				// demand with progress tied to the file.
				if ( !manager.IsOpen( selectionNode ) )
					manager.Open( selectionNode, ProgressMonitor.Associated( selectionNode ) );
				container = DocumentationFileManager.GetRoot( (IFile)selectionNode );
			}
			//returns if still null.
			if ( container == null )
				return;
			//do the operation on new child.
			beginEdit = true;
			DocumentationElement child = Create( container );
			this.SelectInNavigator( selection.FirstElement, child );
		}

		/// <summary>
		/// The readonly method could get a unique documentation element name using the selected documentation element.
		/// </summary>
		/// <param name="container">The given container.</param>
		/// <param name="baseName">The given package name could be considered as the base name when trying to get the new unique documentation element name.</param>
		/// <returns>Return the new unique documentation element name</returns>
		protected static string GetNextName( DocumentationContainer container, string baseName ) {
			// Names are taken only from direct children, so uniqueness holds within this
			// container, not across the whole document.
			DocumentationElement[] children = container.Children;
			string[] names = new string[ children.Length ];
			for(int i = 0, n = children.Length; i < n; ++i ) {
				names[i] = children[i].Name;
			}
			return NumberedName.Windows.GetName( baseName, names );
		}
		#endregion
	}
}
