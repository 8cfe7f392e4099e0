/*
 * Creates a new documentation file in a project from a gallery content template. The constructor
 * sets the identifier, label and icon the same way the gallery element action does. The base Run
 * passes the selected project node to Create, which reads the template, clones it, writes the
 * clone to a uniquely named file and registers that file in the workspace through a transaction.
 * Empty is the placeholder item the menu manager adds to each new submenu.
 */
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.Impl.Workspace.Transactions;
using IXTADOR.AM.Core.Documentation.Gallery;
using System.IO;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources.Workspace.Manifest;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.FileTypes;
using IXTADOR.AM.Core.Resources;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// A struct gallery file action witch allow create a new documentaion file, whose content is the same as the selected gallery file.
	/// </summary>
	public class NewDocumentationFileFromGalleryAction : NewDocumentationFileFromGallery {
		public static readonly NewDocumentationFileFromGalleryAction Empty = new NewDocumentationFileFromGalleryAction( null, null );

		#region Data members
		private readonly GalleryFile file;
		private readonly IStructuredSelection selection;
		#endregion

		#region Construction
		public NewDocumentationFileFromGalleryAction(GalleryFile file, IStructuredSelection selection) {
			this.file = file;
			this.selection = selection;
			if(file == null)
				return;

			Identifier = file.Location.LastSegment;
			IWorkbenchAdapter workbenchAdapter = (IWorkbenchAdapter)this.file.GetAdapter(typeof(IWorkbenchAdapter));
			if(workbenchAdapter == null)
				return;

			this.Text = workbenchAdapter.GetLabel(file);
			this.Icon = workbenchAdapter.GetImageDescriptor(file);
		}
		#endregion

		#region NewDocumentationFileFromGallery methods implementation
		public override IStructuredSelection Selection {
			get {
				return selection;
			}
		}

		public override IFile Create( IProjectNode projectNode ) {
			//Get the parent gallery folder of the user selected element.
			GalleryFolder parentFolder = this.file.Parent;
			if(parentFolder == null)
				return null;
			//Get parent folder of the parent gallery folder to determin the category.
			GalleryFolder sectionTemplatesFolder = GalleryHelpers.GetHeadFolder(parentFolder);
			// Only files under the content templates folder can become new documentation files;
			// any other category returns null.
			if ( sectionTemplatesFolder == null || sectionTemplatesFolder != GalleryRoot.ContentTemplatesFolder )
				return null;
			// A folder node is used as is and a project uses its root folder, the same resolution
			// GetNextName makes, so the new name is checked against the files of the folder it
			// will be written into.
			IFolder folder = projectNode as IFolder ?? ( projectNode as IProject == null ? null : ( projectNode as IProject ).RootFolder );
			if ( folder == null )
				return null;

			//Set up location name and extension in directory.
			IPath filePath = this.file.Location;
			string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath.LastSegment);
			string extension = filePath.FileExtension;
			// Example: "Report.documentation" gives the base name "Report", which
			// NumberedName.Windows numbers if it is already taken among the folder's file names;
			// the template's extension is then added back.
			string newFileName = NewDocumentationFileFromGallery.GetNextName( projectNode, fileName );
			string newFilePath = new IXTADOR.AM.Core.Runtime.Path( folder.URI ).Append( newFileName ).AddFileExtension( extension ).ToOSString();


			DocumentationRoot contentChoosenFile = new DocumentationRoot();
			DocumentationFileReader contentChoosenReader = new DocumentationFileReader(contentChoosenFile);
			contentChoosenReader.Read(filePath.ToOSString(), null);
			DocumentationRoot duplicatedContent = contentChoosenFile.Clone() as DocumentationRoot;
			if ( duplicatedContent == null )
				return null;
			// The file is written to disk first; the transaction then adds a workspace node for
			// that path under the folder.
			new DocumentationFileWriter( duplicatedContent ).Write( newFilePath, null );
			//Add new file node into navigator.
			AbstractWorkspaceNodeTransaction cmd = new AddWorkspaceNodeTransaction( DocumentationGuiPlugin.Message.Format( "Action.AddDocFile.TransName", newFilePath ), newFilePath, typeof( IFile ).FullName, folder ) as AbstractWorkspaceNodeTransaction;
			cmd.Do();
			// The base Run selects this file in the navigator; the cast gives null if the new node
			// is not an IFile.
			return cmd.WorkspaceNode as IFile;
		}
		#endregion
	}
}
