/*
 * Imports one mapping file into a gallery folder, copying its doclets to new locations and asking
 * the user before existing files are replaced. Import drives the whole sequence. It reads the
 * file, builds the doclet map, checks that the file is valid, and confirms overwriting the mapping
 * file in the parent folder. It then lets the user choose which existing doclets to overwrite and
 * finally runs MappingFileImporter. Every early exit returns false before the importer runs. The
 * mapping file and the map are rebuilt on each Import call.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Documentation.Gallery.Export;
using IXTADOR.AM.Core.Documentation.Gallery.Import;
using IXTADOR.AM.Core.Documentation;

using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI;

using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	///	Manages the import of the GalleryMappingFile with a user interface.
	/// </summary>
	public class GuiMappingFileImporter
	{
		private readonly GalleryFolder parentFolder;
		private readonly IPath sourcePath;
		/// <summary>
		/// Not readonly because Import sets it from the parent folder's location on each call.
		/// </summary>
		private IPath destinationPath;
		private readonly IPath docletsDestination;
		private GalleryMappingFile mappingFile;
		/// <summary>
		/// Maps each doclet's source OS path to its target under docletsDestination. It stays empty
		/// when docletsDestination is null.
		/// </summary>
		private Hashtable OldToNewDocletPath;
		/// <summary>
		/// Initializes a new instance of the GuiMappingFileImporter class.
		/// Constructs an importer that will handle the importation of a 
		/// <see cref="GalleryMappingFile" />.
		/// </summary>
		/// <param name="itsSourcePath"></param>
		/// <param name="parentFolder"></param>
		/// <param name="itsDocletsDestination"></param>
		public GuiMappingFileImporter(string itsSourcePath, GalleryFolder parentFolder, string itsDocletsDestination)
		{
			sourcePath = new Path(itsSourcePath);
			this.parentFolder = parentFolder;
			// A null doclets destination stays null, and MapOldPathToNewPath then adds no entries.
			docletsDestination = itsDocletsDestination != null ? new Path(itsDocletsDestination) : null;
		}

		/// <summary>
		/// Performs the import with the appropriate user interface.
		/// </summary>
		public bool Import()
		{
			// Without a parent folder there is no destination, so nothing is read or shown.
			if (parentFolder == null) return false;
			destinationPath = parentFolder.Location;

			// read mapping file
			List<string> alreadyExisting = new List<string>();

			try
			{
				// The file must be read before MapOldPathToNewPath, which walks its mappings; relative
				// doclets are those exported beside it, in "Export Doclets".
				mappingFile = new GalleryMappingFile(null, sourcePath);
				mappingFile.Read(sourcePath.RemoveLastSegments(1).Append(GalleryRoot.DocletsFolderRelativePath));
			} catch (Exception e)
			{
				// Read failures are logged and end the import with false; no message box is shown
				// for them.
				DocumentationGuiPlugin.Log(e);
				return false;
			}

			// The map is built from whatever mappings were read, even when the validity check
			// below then rejects the file.
			MapOldPathToNewPath();

			if (!mappingFile.IsValid())
			{
				string text = DocumentationGuiPlugin.Message.GetString("Action.ImportMappingFile.MappingFileError.Text");
				string title = DocumentationGuiPlugin.Message.GetString("Action.ImportMappingFile.MappingFileError.Title");

				// The button pressed is ignored; an invalid file always ends the import with
				// false.
				MessageBox.Show(text, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
				return false;
			}

			// The mapping file keeps its name inside the parent folder. Answering No stops the
			// import before anything is written.
			if (File.Exists(destinationPath.Append(mappingFile.Location.LastSegment).ToOSString()))
			{
				string text = DocumentationGuiPlugin.Message.GetString("Action.ImportMappingFile.OverwriteMappingFile.Text");
				string title = DocumentationGuiPlugin.Message.GetString("Action.ImportMappingFile.OverwriteMappingFile.Title");
				DialogResult result = MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (result == DialogResult.No) return false;
			}

			foreach (DictionaryEntry doclet in OldToNewDocletPath)
			{
				// Only entries whose key and value are both strings are checked. Targets that
				// already exist on disk are collected for the overwrite dialog.
				if (doclet.Value is string && doclet.Value != null && doclet.Key is string && doclet.Key != null)
				{
					string newDestination = (string) doclet.Value;
					if (File.Exists(newDestination)) alreadyExisting.Add(newDestination);
				}
			}
			string[] selectedDoclets = null;
			// Null here means either that there were no conflicts or that the dialog was
			// cancelled. Cancelling does not stop the import.
			if (alreadyExisting.Count > 0) selectedDoclets = SelectDocletsToOverwrite(alreadyExisting.ToArray());

			MappingFileImporter mappingFileImporter = new MappingFileImporter(
				parentFolder,
				mappingFile,
				true,
				selectedDoclets,
				OldToNewDocletPath);
			// Import reports true once the importer has run; the importer's outcome is not
			// inspected.
			mappingFileImporter.Import();
			return true;
		}

		private static string[] SelectDocletsToOverwrite(string[] alreadyExistingDoclets)
		{
			string title = DocumentationGuiPlugin.Message.GetString("Action.ImportMappingFile.OverwriteDoclets.Title");
			string message = DocumentationGuiPlugin.Message.GetString("Action.ImportMappingFile.OverwriteDoclets.Message");

			// Unlike the other overwrite dialogs, the list is wrapped in an AdaptableList and
			// supplied through BaseWorkbenchContentProvider. Labels still come from
			// FileLabelProvider.
			ListSelectionDialog dialog = new ListSelectionDialog(
				(object) new AdaptableList(alreadyExistingDoclets),
				new BaseWorkbenchContentProvider(),
				new FileLabelProvider(),
				title,
				message
			);
			// Every conflicting doclet starts selected. Cancel returns null, and an emptied
			// selection returns an empty array.
			dialog.InitialSelection = alreadyExistingDoclets;
			if (dialog.ShowDialog() == DialogResult.Cancel)
			{
				//cancel
				return null;
			}
			object[] result = dialog.Result;
			List<string> selected = new List<string>();
			foreach (object target in result)
			{
				if (target is string)
				{
					selected.Add(target as string);
				}
			}
			return selected.ToArray();
		}

		private void MapOldPathToNewPath()
		{
			// A new table is made on every call, so repeated Import calls do not carry entries
			// over.
			OldToNewDocletPath = new Hashtable();
			foreach (GalleryMapping mapping in mappingFile.Mappings)
			{
				if (docletsDestination != null)
				{
					string oldFile = mapping.Path.ToOSString();
					string newFile = docletsDestination.Append(mapping.Path.LastSegment).ToOSString();
					// A source path that appears again keeps the mapping made for it first.
					if (OldToNewDocletPath.ContainsKey(oldFile)) continue;
					if (!OldToNewDocletPath.ContainsValue(newFile))
					{
						OldToNewDocletPath.Add(oldFile, newFile);
					}
					else
					{
						// Reached when the target name is already a value. For example, if a\x.doc
						// and b\x.doc both aim at D\x.doc, the second one gets a numbered name.
						string[] files = null;
						if (Directory.Exists(docletsDestination.ToOSString())) files = Directory.GetFiles(docletsDestination.ToOSString());

						// The names already in the map are added to the listing so the numbered name
						// also avoids every name already in the map.
						List<string> tmpFiles = new List<string>();
						if (files != null) tmpFiles.AddRange(files);
						foreach (object mapped in OldToNewDocletPath.Values) tmpFiles.Add((string) mapped);

						// The name that collided is already one of the map's values, so it is
						// among the taken names passed here.
						newFile = IXTADOR.AM.Core.Runtime.NumberedName.WindowsFile.GetName(newFile, tmpFiles.ToArray());
						OldToNewDocletPath.Add(oldFile, newFile);
					}
				}
			}
		}
	}
}
