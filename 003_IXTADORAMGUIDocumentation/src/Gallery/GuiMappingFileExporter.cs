/*
 * Exports one gallery mapping file and the doclets it refers to, asking the user before anything
 * on disk is replaced. The constructor builds the old-to-new doclet path map at once, so every
 * later call works on the same finished map. A dictionary passed in by the caller is filled in
 * place, not copied. Export checks for the mapping file's name in the destination, lists doclet
 * targets that already exist, lets the user pick which of them to overwrite, and hands all of this
 * to MappingFileExporter. ExportNoUserInteraction uses the same map but takes both answers from
 * the caller.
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
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Export;

using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Documentation;

using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	///	Manages the export of the GalleryMappingFile with a user interface.
	/// </summary>
	public class GuiMappingFileExporter
	{
		private readonly GalleryMappingFile mappingFile;
		private readonly IPath destinationPath;
		private readonly IPath docletsDestinationPath;
		/// <summary>
		/// Key is a doclet's current OS path and value is the path it gets under the doclets
		/// destination. MapOldPathToNewPath builds it, and GetAlreadyExistingDoclets and
		/// MappingFileExporter both use it.
		/// </summary>
		private Dictionary<string, string> OldToNewDocletPath;
		/// <summary>
		/// Initializes a new instance of the GuiMappingFileExporter class.
		/// Constructs an exporter that will hande the exportation of a a 
		/// <see cref="GalleryMappingFile" />.
		/// </summary>
		/// <param name="mappingFile"></param>
		/// <param name="itsDestinationPath"></param>
		/// <param name="itsDocletsDestinationPath"></param>
		/// <param name="oldToNewFilePathMapping"></param>
		public GuiMappingFileExporter(
			GalleryMappingFile mappingFile,
			string itsDestinationPath,
			string itsDocletsDestinationPath,
			Dictionary<string,string> oldToNewFilePathMapping)
		{
			this.mappingFile = mappingFile;
			destinationPath = new Path(itsDestinationPath);
			docletsDestinationPath = new Path(itsDocletsDestinationPath);
			OldToNewDocletPath = oldToNewFilePathMapping;
			// Must run after mappingFile and docletsDestinationPath are set, because the mapping
			// walks mappingFile.Mappings and appends each name to that folder.
			MapOldPathToNewPath();
		}

		/// <summary>
		/// Performs the export with the appropriate user interface.
		/// </summary>
		public bool Export()
		{
			// The mapping file keeps its own file name in the destination folder. Answering No
			// ends the export with false before anything is written.
			if (File.Exists(destinationPath.Append(mappingFile.Location.LastSegment).ToOSString()))
			{
				string text = DocumentationGuiPlugin.Message.GetString("Action.ExportMappingFile.OverwriteMappingFile.Text");
				string title = DocumentationGuiPlugin.Message.GetString("Action.ExportMappingFile.OverwriteMappingFile.Title");
				DialogResult result = MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (result == DialogResult.No) return false;
			}

			string[] alreadyExisting = GetAlreadyExistingDoclets();
			string[] selectedDoclets = null;
			// selectedDoclets stays null when no doclets exist or when the user cancels the
			// choice. An emptied selection gives an empty array instead, so the exporter sees
			// these two cases differently.
			if (alreadyExisting.Length > 0) selectedDoclets = SelectDocletsToOverwrite(alreadyExisting);

			// The fourth argument is the mapping file overwrite flag. It is always true here
			// because any replacement was already confirmed above.
			MappingFileExporter exporter = new MappingFileExporter(
				destinationPath.ToOSString(),
				docletsDestinationPath.ToOSString(),
				mappingFile,
				true,
				OldToNewDocletPath,
				selectedDoclets);
			exporter.Export();
			// True only means the user did not decline the mapping file overwrite; the exporter's
			// own outcome is not inspected.
			return true;
		}

		/// <summary>
		/// Performs the export without the user interface.
		/// </summary>
		public bool ExportNoUserInteraction(bool overwriteMappingFile, string[] overWriteDoclets)
		{
			
			// The overwriteMappingFile argument is passed to the exporter as the mapping file's
			// overwrite flag.
			MappingFileExporter exporter = new MappingFileExporter(
				destinationPath.ToOSString(),
				docletsDestinationPath.ToOSString(),
				mappingFile,
				overwriteMappingFile,
				OldToNewDocletPath,
				overWriteDoclets);
			exporter.Export();
			return true;
		}

		/// <summary>
		/// Returns the Doclets in the destination that will be overwritten if this
		/// operation is performed.
		/// </summary>
		/// <returns>An array of alreadyExisting Doclets that will be overwritten.</returns>
		public string[] GetAlreadyExistingDoclets()
		{
			ArrayList al = new ArrayList();
			// Only the target side of each entry is checked, so entries from the caller's
			// dictionary count as well as ones added by MapOldPathToNewPath.
			foreach (KeyValuePair<string,string> oldToNew in OldToNewDocletPath)
			{
				if (oldToNew.Value != null)
				{
					string newDest = oldToNew.Value;
					if (File.Exists(newDest)) al.Add(newDest);
				}
			}
			
			// Every item in al is a string, so i reaches al.Count and the array has no empty
			// slots.
			string[] arr = new string[al.Count];
			int i = 0;
			foreach (object o in al)
			{
				if (o is string)
				{
					arr[i] = o as string; ++i;
				}
			}
			return arr;
		}

		private static string[] SelectDocletsToOverwrite(string[] alreadyExistingDoclets)
		{
			string title = DocumentationGuiPlugin.Message.GetString("Action.ExportMappingFile.OverwriteDoclets.Title");
			string message = DocumentationGuiPlugin.Message.GetString("Action.ExportMappingFile.OverwriteDoclets.Message");

			ListSelectionDialog dialog = new ListSelectionDialog(
				(object) alreadyExistingDoclets,
				new FileContentProvider(),
				new FileLabelProvider(),
				title,
				message
			);
			// All existing doclets start selected, so accepting the dialog unchanged overwrites
			// every one of them.
			dialog.InitialSelection = alreadyExistingDoclets;
			// Cancel returns null rather than an empty array, and Export still runs the exporter
			// afterwards.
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

		/// <summary>
		/// Entries already in the map are kept. Each mapping whose source path is not yet a key is
		/// added with a target name that no other value in the map uses.
		/// </summary>
		private void MapOldPathToNewPath()
		{
			if (OldToNewDocletPath == null) OldToNewDocletPath = new Dictionary<string,string>();
			foreach (GalleryMapping mapping in mappingFile.Mappings)
			{
				string oldFile = mapping.Path.ToOSString();
				// A null OS string ends the loop, so the mappings after it get no entry.
				if (oldFile == null) break;

				// Only the last segment is kept: a\x.doc and b\x.doc both aim at x.doc in the
				// destination folder.
				string newFile = docletsDestinationPath.Append(mapping.Path.LastSegment).ToOSString();

				// A name that matches a file on disk but not a map value is used as it is. Such
				// files are found later by GetAlreadyExistingDoclets and offered for overwrite.
				if (!OldToNewDocletPath.ContainsKey(oldFile) && !OldToNewDocletPath.ContainsValue(newFile))
				{
					OldToNewDocletPath.Add(oldFile, newFile);
				}
				else if (!OldToNewDocletPath.ContainsKey(oldFile))
				{
					// Reached when the source is new but its target name is already used by
					// another mapping. A source that is already a key falls through both branches
					// and keeps its first target.
					string[] files = null;
					if (Directory.Exists(docletsDestinationPath.ToOSString())) files = Directory.GetFiles(docletsDestinationPath.ToOSString());

					// The array has one slot more than the folder listing so that newFile itself
					// is among the taken names. With two files in the folder, tmpFiles has length
					// 3 and GetUpperBound(0) puts newFile at index 2. A missing folder gives a
					// one-slot array holding only newFile.
					string[] tmpFiles = files == null ? new string[1] : new string[files.Length + 1];
					if (files != null) Array.Copy(files, tmpFiles, files.Length);
					Array.Copy(new string[] { newFile }, 0, tmpFiles, tmpFiles.GetUpperBound(0), 1);

					List<string> taken = new List<string>(tmpFiles);
					taken.AddRange(OldToNewDocletPath.Values);
					// Both the disk names and every target already in the map are passed as taken,
					// so the numbered name avoids both.
					newFile = NumberedName.WindowsFile.GetName(newFile, taken.ToArray());
					OldToNewDocletPath.Add(oldFile, newFile);
				}
			}
		}
	}
}
