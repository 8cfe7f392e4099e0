/*
 * Saves the selected section's editor and writes the section's description text as a new '.rtf'
 * file in the gallery's section templates folder. It then registers that file as a gallery child
 * and shows the gallery view with the new entry opened for editing. A missing section, a refused
 * save, or a missing folder, view or viewer ends the action. A write failure is logged and stops
 * it before the gallery is changed.
 */
using System;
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
using System.IO;

namespace IXTADOR.AM.GUI.Documentation
{
	public class ExportSectionToGallery : ObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as StructuredSelection;
			DocumentationSection exportSection = (selection != null) ? selection.FirstElement as DocumentationSection : null;

			if (exportSection == null)
				return;

			// Editors are keyed by the section object, as in EditSection, so unsaved description
			// edits are saved before the text is read below.
			IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new ObjectEditorInput(exportSection));

			if (editor != null)
			{
				bool result = GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, true);
				if (!result) 
				{ 
					return; 
				};
			}

			GalleryFolder galleryFolder = GalleryRoot.SectionTemplatesFolder;

			if (galleryFolder == null)
			{
				return;
			}

			GalleryFile[] existingFiles = galleryFolder.FileChildren;

			string[] existingNames = new string[existingFiles.Length];
			for (int i = 0, count = existingFiles.Length; i < count; ++i)
			{
				existingNames[i] = existingFiles[i].Location.LastSegment;
			}

			string galleryName = exportSection.Name + ".rtf";
			// Every existing file name is passed, so the '.rtf' name differs from the names
			// already in the folder.
			galleryName = IXTADOR.AM.Core.Runtime.NumberedName.WindowsFile.GetName(galleryName, existingNames);
			string galleryOsName = galleryFolder.Location.Append(galleryName).ToOSString();

			try
			{
				//Exports the description rtf text to a new file in the section templates gallery folder
				using (StreamWriter data = new StreamWriter(galleryOsName))
				{
					// The description is written as it stands, so the file holds the section's RTF
					// text.
					data.Write(exportSection.Description);
				}
			}
			catch (Exception ex)
			{
				DocumentationGuiPlugin.Log(ex);
				// Returning here keeps a file that failed to write out of the gallery folder and
				// view.
				return;
			}

			GalleryFile galleryFile = new GalleryFile(galleryFolder, galleryOsName);

			// The new file is added to the folder's children directly; the viewer refresh below
			// shows it from there.
			galleryFolder.AddChild(galleryFile);

			// The view is shown first so that GetView below can find it.
			GUIPlugin.Workbench.WorkbenchLayout.ShowView(Gallery.GalleryView.Identifier);

			Gallery.GalleryView view =
				GUIPlugin.Workbench.WorkbenchLayout.GetView(Gallery.GalleryView.Identifier) as
				Gallery.GalleryView;

			if (view == null)
			{
				return;
			}

			TreeViewer viewer = view.Viewer;

			if (viewer == null)
			{
				return;
			}

			viewer.Refresh(galleryFolder);
			viewer.SetExpandedElement(galleryFolder, true);
			// Refreshing and expanding the folder makes the new child visible before the in-place
			// edit starts on it.
			viewer.BeginEdit(galleryFile);
		}
	}
}
