/*
 * Exports the selected documentation section as a new content template in the gallery. First the
 * file behind the section's root is found, and any editor open on it is saved; a refused save
 * aborts. Then a name ending in '.documentation' that clashes with none of the content templates
 * folder's files is chosen. A fresh root holding a clone of the section is written there.
 */
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Documentation
{
	public class ExportContentToGallery : ObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as StructuredSelection;
			DocumentationSection exportSection = (selection != null) ? selection.FirstElement as DocumentationSection : null;

			if (exportSection == null)
				return;

			DocumentationRoot root = exportSection.Root;

			IFile file = DocumentationFileManager.GetFile(root);

			if (file == null)
			{
				return;
			}

			IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new ObjectEditorInput(file));

			if (editor != null)
			{
				bool result = GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, true);
				if (!result) { return; };
			}

			GalleryFolder galleryFolder = GalleryRoot.ContentTemplatesFolder;

			if (galleryFolder == null)
			{
				return;
			}

			// The last path segment of each existing gallery file is collected so the new name can
			// be checked against them.
			GalleryFile[] existingFiles = galleryFolder.FileChildren;

			string[] existingNames = new string[existingFiles.Length];
			for (int i = 0, count = existingFiles.Length; i < count; ++i)
			{
				existingNames[i] = existingFiles[i].Location.LastSegment;
			}

			string galleryName = exportSection.Name + ".documentation";
			// GetName receives every existing name so the result does not clash with one of them.
			// For example, a section named Intro gives Intro.documentation when no file by that
			// name is present.
			galleryName = IXTADOR.AM.Core.Runtime.NumberedName.WindowsFile.GetName(galleryName, existingNames);
			string galleryOsName = galleryFolder.Location.Append(galleryName).ToOSString();

			DocumentationRoot exportRoot = new DocumentationRoot();
			// A clone is added, so the section in the open document is not attached to the export
			// root.
			exportRoot.Add(exportSection.Clone());

			DocumentationFileWriter writer = new DocumentationFileWriter(exportRoot);

			// Nothing is added to the gallery folder model or view here; ExportSectionToGallery,
			// by contrast, adds its new file and shows it.
			writer.Write(galleryOsName, null);
		}
	}
}
