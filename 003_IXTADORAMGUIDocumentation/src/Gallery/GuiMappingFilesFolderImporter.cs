/*
 * Imports every .mapping file found under a source folder, subfolders included, into the gallery
 * root's mapping files folder. Import loads the files first and then asks which files in the
 * mapping files folder would be overwritten. It passes the context and the chosen list in a
 * settings dictionary to MappingFilesImporter, together with the gallery's doclets folder.
 * ImportNoUserInterface takes the list from the caller instead. Both methods return false without
 * importing when the mapping files folder is missing or the source is null; otherwise they return
 * the importer's result.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Export;
using IXTADOR.AM.Core.Documentation.Gallery.Import;

using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI;

using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	///	Manages the import of *.mapping files into the GalleryMappingFilesFolder with a user interface.
	///	Adapted from GuiMappingFileImporter.
	/// </summary>
	public class GuiMappingFilesFolderImporter
	{
		/// <summary>
		/// Handed to MappingFilesImporter under the MappingPathContext key; it is not read here.
		/// </summary>
		private readonly Dictionary<string, string> mappingContext;
		/// <summary>
		/// The root folder searched for .mapping files, and also the base for the doclet folder
		/// they are read against.
		/// </summary>
		private readonly string source;

		/// <summary>
		/// Initializes a new instance of the GuiMappingFilesFolderImporter class.
		/// Constructs an importer that will handle the importation of *.mapping files into the
		/// GalleryMappingFilesFolder. 
		/// </summary>
		public GuiMappingFilesFolderImporter(string source, Dictionary<string, string> mappingContext)
		{
			this.source = source;
			this.mappingContext = mappingContext;
		}

		/// <summary>
		/// Perform the import with the appropriate user interface.
		/// </summary>
		public bool Import()
		{
			if (GalleryRoot.MappingFilesFolder == null) return false;

			GalleryMappingFile[] mappingFiles = GetMappingFiles(source);
			// Null only when source is null. A folder with no readable mapping files gives an
			// empty array, and the import still runs.
			if (mappingFiles == null) return false;

			// The source folder, not a single file, is compared against the mapping files folder.
			string[] existing = GetAlreadyExistingMappingFiles(source);
			string[] overWriteMappingFiles = null;

			if (existing != null && existing.Length > 0)
			{
				bool cancel = false;
				overWriteMappingFiles = SelectMappingFilesToOverwrite(existing, out cancel);
				// Cancelling the choice stops the import with false.
				if (cancel) return false;
			}
			if (overWriteMappingFiles == null) overWriteMappingFiles = new string[0];

			Dictionary<string, object> settings = new Dictionary<string, object>();
			// The same MappingFilesExporter keys are used here as in the folder export.
			settings[MappingFilesExporter.MappingPathContext] = mappingContext;
			settings[MappingFilesExporter.OverwriteMappingFiles] = new List<string>(overWriteMappingFiles);

			// Null when the gallery has no doclets folder; the importer receives that null as it
			// is.
			string docletsDestination = GalleryRoot.DocletsFolder != null ? GalleryRoot.DocletsFolder.Location.ToOSString() : null;

			MappingFilesImporter mappingFilesImporter = new MappingFilesImporter(
				source,
				mappingFiles,
				GalleryRoot.MappingFilesFolder.Location.ToOSString(),
				docletsDestination,
				settings
			);

			return mappingFilesImporter.Import();
		}

		/// <summary>
		/// Perform the import without the user interface.
		/// </summary>
		public bool ImportNoUserInterface(string[] overwriteMappingFiles)
		{
			if (GalleryRoot.MappingFilesFolder == null) return false;

			GalleryMappingFile[] mappingFiles = GetMappingFiles(source);
			if (mappingFiles == null) return false;

			// A null list is treated as overwriting nothing.
			if (overwriteMappingFiles == null) overwriteMappingFiles = new string[0];

			Dictionary<string, object> settings = new Dictionary<string, object>();
			settings[MappingFilesExporter.MappingPathContext] = mappingContext;
			settings[MappingFilesExporter.OverwriteMappingFiles] = new List<string>(overwriteMappingFiles);

			string docletsDestination = GalleryRoot.DocletsFolder != null ? GalleryRoot.DocletsFolder.Location.ToOSString() : null;

			MappingFilesImporter mappingFilesImporter = new MappingFilesImporter(
				source,
				mappingFiles,
				GalleryRoot.MappingFilesFolder.Location.ToOSString(),
				docletsDestination,
				settings
			);

			return mappingFilesImporter.Import();
		}

		/// <summary>
		/// Returns the files in the destination that will be overwritten if this
		/// operation is performed.
		/// </summary>
		/// <param name="sourceFolder"></param>
		/// <returns>An array of alreadyExisting files that will be overwritten.</returns>
		public static string[] GetAlreadyExistingMappingFiles(string sourceFolder)
		{
			// Returns an empty array when there is no mapping files folder, where the folder
			// exporter returns null.
			if (GalleryRoot.MappingFilesFolder == null) return new string[0];
			return IXTADOR.AM.Core.Documentation.Gallery.GalleryHelpers.FolderXCopy.GetFilesToOverwrite(sourceFolder, GalleryRoot.MappingFilesFolder.Location.ToOSString(), null);
		}

		private static string[] SelectMappingFilesToOverwrite(string[] existingMappingFiles, out bool cancel)
		{
			string title = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.OverwriteFiles.Title");
			string message = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.OverwriteFiles.Message");

			ListSelectionDialog dialog = new ListSelectionDialog(
				(object) existingMappingFiles,
				new FileContentProvider(),
				new FileLabelProvider(),
				title,
				message
			);
			dialog.InitialSelection = existingMappingFiles;
			// Cancel sets the flag and returns null. Otherwise only the string items the user kept
			// are returned, possibly none.
			if (dialog.ShowDialog() == DialogResult.Cancel)
			{
				cancel = true;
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
			cancel = false;
			return selected.ToArray();
		}

		private static GalleryMappingFile[] GetMappingFiles(string directoryPath)
		{
			// A null path yields null, which both import methods treat as failure.
			if (directoryPath == null) return null;

			// The directory must exist, because GetFiles throws for a missing folder.
			DirectoryInfo directory = new DirectoryInfo(directoryPath);
			List<GalleryMappingFile> allFiles = new List<GalleryMappingFile>();

			// Every mapping file, nested ones included, reads its doclets against Export Doclets
			// beside the top source folder. For source C:\G\Maps, the base is C:\G\Maps\..\Export
			// Doclets.
			IPath parentPath = new Path("..").Append("Export Doclets");
			IPath baseDocletPath = new Path(directoryPath).Append(parentPath);

			// A breadth-first walk: each folder's own .mapping files are read before its
			// subfolders are queued, so files come out level by level.
			Queue<DirectoryInfo> queue = new Queue<DirectoryInfo>();
			queue.Enqueue(directory);
			while (queue.Count > 0)
			{
				DirectoryInfo current = queue.Dequeue();
				if (current != null)
				{
					foreach (FileInfo target in current.GetFiles("*.mapping"))
					{
						GalleryMappingFile mappingfile;

						// A file that cannot be built or read is logged and skipped, and the rest
						// still load.
						try
						{
							mappingfile = new GalleryMappingFile(null, target.FullName);
							mappingfile.Read(baseDocletPath);
						} catch (Exception e)
						{
							DocumentationGuiPlugin.Log(e);
							continue;
						}
						allFiles.Add(mappingfile);
					}


					foreach (DirectoryInfo target in current.GetDirectories())
					{
						queue.Enqueue(target);
					}
				}
			}
			return allFiles.ToArray();
		}
	}
}
