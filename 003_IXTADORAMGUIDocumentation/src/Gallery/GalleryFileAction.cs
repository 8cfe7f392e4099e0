/*
 * Builds a menu action from one gallery file and inserts that file's content into a documentation
 * container. The constructor takes the identifier, label and icon from the file and its workbench
 * adapter. The base Run resolves a container from the selection and then calls Create, which picks
 * the kind of insertion from the top gallery folder the file sits under. Section templates give a
 * uniquely named section through a GUI-wrapped transaction, export templates give a link, and
 * content templates are read, cloned and added child by child in one command macro. Any other
 * folder, or a missing parent or head folder, gives null.
 */
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Documentation.GUIWrapperTransactions;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using System.IO;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// A struct gallery file action witch allow create the chosen element from gallery folder into the selected file.
	/// </summary>
	public class GalleryFileAction : NewDocumentationElementFromGallery {
		#region Data members
		private readonly GalleryFile file;
		private readonly IStructuredSelection selection;
		/// <summary>
		/// Has a null file and selection, so the constructor returns at once; the menu managers add
		/// it as a placeholder item to each new submenu.
		/// </summary>
		public static readonly GalleryFileAction Empty = new GalleryFileAction(null, null);
		#endregion

		#region Construction
		public GalleryFileAction(GalleryFile file, IStructuredSelection selection) {
			this.file = file;
			this.selection = selection;
			if(file == null)
				return;

			// The identifier is the file name with its extension, e.g. a location ending in
			// "Intro.documentation" gives "Intro.documentation".
			this.Identifier = this.file.Location.LastSegment;
			//Get the label and icon, which depend on the element type.
			IWorkbenchAdapter workbenchAdapter = (IWorkbenchAdapter)this.file.GetAdapter(typeof(IWorkbenchAdapter));
			// Without a workbench adapter, Text and Icon are left unset.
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

		/// <summary>
		/// Create a structured element in file that associated with selected container. 
		/// </summary>
		public override DocumentationElement Create( DocumentationContainer container ) {
			//Get the parent gallery folder of the user selected element.
			GalleryFolder parentFolder = this.file.Parent;
			if(parentFolder == null)
				return null;
			//get parent folder of the parent gallery folder to determin the category.
			GalleryFolder sectionTemplatesFolder = GalleryHelpers.GetHeadFolder(parentFolder);
			if(sectionTemplatesFolder == null)
				return null;
			//Determins which category belongs to.
			#region SectionFileCategory
			if(sectionTemplatesFolder == GalleryRoot.SectionTemplatesFolder) {
				// Example: "Overview.documentation" gives the base name "Overview".
				string childName = System.IO.Path.GetFileNameWithoutExtension(this.file.Location.LastSegment);
				// The base name is checked against the names of the container's current children,
				// and NumberedName.Windows turns a taken name into a numbered one.
				childName = GetNextName(container, childName);
				string transDescription = DocumentationGuiPlugin.Message.Format("Action.NewSection.TransName", childName);
				CreateSectionTransaction transaction = new CreateSectionTransaction(transDescription, container, childName, this.file.Location.ToOSString());
				//Wrap transaction in GUI transaction.
				string wrapTransDescription = DocumentationGuiPlugin.Message.Format("Action.WrapperTransaction", transDescription);
				DocumentationTreeTransactionWrapper wrapMacro = new DocumentationTreeTransactionWrapper(wrapTransDescription, transaction);
				// The wrapper runs the section transaction; the new section is then read from the
				// inner transaction, and the "as" cast gives null if its target is not a section.
				wrapMacro.Do();
				
				return transaction.TargetObject as DocumentationSection;
			}
			#endregion
			#region ExportFileCategory
			else if(sectionTemplatesFolder == GalleryRoot.ExportTemplatesFolder) {
				string exportFilePath = this.file.Location.ToOSString();
				string childName = System.IO.Path.GetFileNameWithoutExtension(exportFilePath);
				string transDescription = DocumentationGuiPlugin.Message.Format("Action.NewLink.TransName", childName);
				// The link is named after the file without its extension and is not made unique;
				// it points at the template's path on disk.
				CreateLinkTransaction transaction = new CreateLinkTransaction(transDescription , container, childName, exportFilePath);
				transaction.Do();
				return transaction.TargetObject;
			}
			#endregion
			#region ContentFileCategory
			else if(sectionTemplatesFolder == GalleryRoot.ContentTemplatesFolder) {
				string filePath = this.file.Location.ToOSString();

				DocumentationElement topElement = null;
				DocumentationRoot contentChoosenFile = new DocumentationRoot();
				DocumentationFileReader contentChoosenReader = new DocumentationFileReader(contentChoosenFile);
				// The template is read into a fresh root, and the clone of that root is the one
				// whose children get added; if Clone does not return a DocumentationRoot, nothing
				// is added and null is returned.
				contentChoosenReader.Read(filePath, null);
				DocumentationRoot duplicatedContent = contentChoosenFile.Clone() as DocumentationRoot;
				if(duplicatedContent != null) {
					DocumentationElement[] elements = duplicatedContent.Children;
					CommandMacro cmdMacro = new CommandMacro( "" );
					for ( int i = 0, n = elements.Length; i < n; ++i ) {
						//Find out the top view element.
						if(i == 0)
							topElement = elements[i];
						DocumentationElement toElem = elements[i];
						//Not add this file if it's template.
						if(toElem is DocumentationLink) {
							DocumentationLink asLink = toElem as DocumentationLink;
							// Template links in the content file are not copied into the
							// container.
							if(asLink.IsTemplate)
								continue;
						}
						//Add element.
						string addElemTransName = DocumentationGuiPlugin.Message.Format("Action.AddContent.TransName", toElem.Name);
						cmdMacro.AddCommand(new AddDocumentationElementTransaction(addElemTransName, container, toElem));
					}
					// All additions run together as one macro; for a file with no children the
					// macro is empty and null is returned.
					cmdMacro.Do();
				}
				return topElement;
			}
			#endregion
			else {
				// Files under any other gallery folder create nothing.
				return null;
			}
		}
		#endregion
	}
}
