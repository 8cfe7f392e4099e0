/*
 * Copies the selected documentation file into the gallery's content templates folder under a new
 * name ending in '.documentation'. Any editor open on the file is saved first, and a refused save
 * aborts. Copy failures are logged only.
 */
using System;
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
using System.IO;
using IXTADOR.AM.GUI.DnD;

namespace IXTADOR.AM.GUI.Documentation
{
	public class ExportDocumentationFileAsContentTemplate : ObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as StructuredSelection;

            IFile file = (selection != null) ? selection.FirstElement as IFile : null;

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

			// The files already in the folder supply the names the new one must avoid.
			GalleryFile[] existingFiles = galleryFolder.FileChildren;

			string[] existingNames = new string[existingFiles.Length];
			for (int i = 0, count = existingFiles.Length; i < count; ++i)
			{
				existingNames[i] = existingFiles[i].Location.LastSegment;
			}

			string galleryName = file.Name + ".documentation";
			// The existing last segments are passed so the chosen name differs from each file
			// already in the folder.
			galleryName = IXTADOR.AM.Core.Runtime.NumberedName.WindowsFile.GetName(galleryName, existingNames);
			string galleryOsName = galleryFolder.Location.Append(galleryName).ToOSString();

			try
			{
				// File.Copy without its overwrite argument throws if the target exists, so a name
				// clash is caught and logged below.
				File.Copy(file.URI, galleryOsName); // path to new created document
			}
			catch (Exception ex)
			{
				// Nothing is added to the gallery folder model or view after the copy, and
				// failures reach only the log.
				DocumentationGuiPlugin.Log(ex);
			}

		}
	}
}
