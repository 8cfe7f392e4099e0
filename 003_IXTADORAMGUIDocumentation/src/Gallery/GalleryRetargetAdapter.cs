/*
 * Handles cut, copy and paste of gallery elements through the Windows Forms clipboard. Cut and
 * Copy save any open editor of a file, then put two things on the clipboard: a gallery-format
 * entry that carries the element and a cut flag, and a file drop list with the element's path.
 * CanPaste and Paste use the gallery format first and a plain drop list second. With a folder as
 * the target, content is copied into that folder, filtered by its head folder's file extensions.
 * With a null target, a folder is copied into the root head folder whose label it matches. A cut
 * source is removed only after the copy reports success, and for folders only when the destination
 * head folder accepts every file. The static rootPasteComplete flag carries that result from
 * PasteGalleryFolderToGalleryRoot back to Paste, so Paste must read it straight after that call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.CutCopyPaste;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using static IXTADOR.AM.Core.Runtime.NumberedName;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Progress;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	/// Adapts gallery elements to the clipboard; it holds no instance state, only the static flag
	/// below.
	/// </summary>
	public class GalleryRetargetAdapter:IClipboardAdapter
	{
		public GalleryRetargetAdapter()
		{
		}

		// Set by PasteGalleryFolderToGalleryRoot: true only if the copy succeeded and took every file.
		private static bool rootPasteComplete;

		/// <summary>
		/// A null or non-gallery source has no parent, so it yields false. Mappings and head
		/// folders are never cut, so a head folder can't be removed by a later paste.
		/// </summary>
		public bool CanCut(Object source)
		{
			GalleryElement galleryElement=source as GalleryElement;
			GalleryFolder galleryParent=(galleryElement==null?null:galleryElement.Parent);

			return(galleryParent!=null && !(galleryElement is GalleryMapping) && !(galleryElement is GalleryHeadFolder));
		}

		/// <summary>
		/// An open editor is saved first so the path on the clipboard points to current content on
		/// disk. The file drop list lets other applications receive the element as a file.
		/// SetDataObject with true keeps the data on the clipboard after the application exits.
		/// </summary>
		public void Cut(Object source)
		{
			if (source is GalleryElement)
			{
				GalleryElement galleryElement = (GalleryElement)source;
				if (galleryElement is GalleryFile)
				{
					IEditorInput input = new ObjectEditorInput(galleryElement);

					IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(input);
					if (editor != null)
					{	// Save opened documentation.
						GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, true);
					}
				}

				StringCollection paths = new StringCollection();
				paths.Add(galleryElement.Location.ToOSString());
				DataObject data = new DataObject();
				data.SetData(GalleryClipboardData.FormatName, new GalleryClipboardData(galleryElement, true));
				data.SetFileDropList(paths);
				Clipboard.SetDataObject(data, true);
				return;
			}
		}

		/// <summary>
		/// Same rule as CanCut, except that head folders may be copied.
		/// </summary>
		public bool CanCopy(object source)
		{
			GalleryElement galleryElement=source as GalleryElement;
			GalleryFolder galleryParent=(galleryElement==null?null:galleryElement.Parent);

			return(galleryParent!=null && !(galleryElement is GalleryMapping));
		}

		public void Copy(object source)
		{
			if (source is GalleryElement)
			{
				GalleryElement galleryElement = (GalleryElement)source;
				if (galleryElement is GalleryFile)
				{
					IEditorInput input = new ObjectEditorInput(galleryElement);

					IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(input);
					if (editor != null)
					{	// Save opened documentation.
						GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, true);
					}
				}

				StringCollection paths = new StringCollection();
				paths.Add(galleryElement.Location.ToOSString());
				DataObject data = new DataObject();
				// The false flag tells Paste to leave the source in place.
				data.SetData(GalleryClipboardData.FormatName, new GalleryClipboardData(galleryElement, false));
				data.SetFileDropList(paths);
				Clipboard.SetDataObject(data, true);
				return;
			}
		}

		/// <summary>
		/// A non-null target must be a gallery folder, and its head folder decides what is
		/// accepted. A null target means the gallery root, which takes only folders whose name
		/// equals the label of an existing root head folder.
		/// </summary>
		public bool CanPaste(object target)
		{
			if (target != null)
			{
				GalleryFolder tempTarget = target as GalleryFolder;
				if (tempTarget == null) return false;

				GalleryHeadFolder targetFolder = GalleryHelpers.GetHeadFolder(tempTarget);
				if (Clipboard.ContainsData(GalleryClipboardData.FormatName))
				{
					GalleryClipboardData galleryData = Clipboard.GetData(GalleryClipboardData.FormatName) as GalleryClipboardData;
					GalleryElement element = (galleryData == null)?null:galleryData.GetObject();

					if (element == null) return false;

					if (element is GalleryFile)
					{
						// The target's head folder decides which file types it takes.
						return targetFolder.AcceptsFileAsChild(element as GalleryFile);
					}
					else if (element is GalleryFolder && targetFolder != null && targetFolder != GalleryRoot.DefaultsFolder)
					{
						// A folder may go into any head folder except the defaults folder.
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (Clipboard.ContainsFileDropList())
				{
					// Mono reports a drop list for any other program's data and then gives null; that
					// counts as an empty list.
					StringCollection paths = Clipboard.GetFileDropList() ?? new StringCollection();
					// One acceptable path is enough to enable paste. Paste itself filters each
					// file again by extension.
					foreach (string path in paths)
					{
						if (path != null && (Directory.Exists(path) || targetFolder.AcceptsFileAsChild(path)))
						{
							return true;
						}
					}
					return false;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Paste in root.
				// Only folders could be pasted in root!
				if (Clipboard.ContainsData(GalleryClipboardData.FormatName))
				{
					GalleryClipboardData galleryData = Clipboard.GetData(GalleryClipboardData.FormatName) as GalleryClipboardData;

					GalleryElement element = (galleryData == null)?null:galleryData.GetObject();
					GalleryFolder folder = element as GalleryFolder;
					if (folder == null) return false;

					// Labels are compared by value, so any folder named like a head folder
					// matches. Each test first checks that the head folder exists.
					if ((GalleryRoot.DocletsFolder != null && folder.Label == GalleryRoot.DocletsFolder.Label) ||
						(GalleryRoot.SectionTemplatesFolder != null && folder.Label == GalleryRoot.SectionTemplatesFolder.Label) ||
						(GalleryRoot.ExportTemplatesFolder != null && folder.Label == GalleryRoot.ExportTemplatesFolder.Label) ||
						(GalleryRoot.DefaultsFolder != null && folder.Label == GalleryRoot.DefaultsFolder.Label) ||
						(GalleryRoot.MappingFilesFolder != null && folder.Label == GalleryRoot.MappingFilesFolder.Label) ||
						GalleryRoot.ContentTemplatesFolder != null && folder.Label == GalleryRoot.ContentTemplatesFolder.Label)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (Clipboard.ContainsFileDropList())
				{
					StringCollection paths = Clipboard.GetFileDropList() ?? new StringCollection();
					foreach (string path in paths)
					{
						if (path != null && Directory.Exists(path))
						{
							IPath systemPath=new IXTADOR.AM.Core.Runtime.Path(path);
							// The directory name is compared without its extension. For example, a
							// directory named Doclets.old is reduced to Doclets and matches a head
							// folder with that label.
							IPath std = systemPath.RemoveFileExtension();
							string folderName = std.LastSegment;

							if ((GalleryRoot.DocletsFolder != null && folderName == GalleryRoot.DocletsFolder.Label) ||
								(GalleryRoot.SectionTemplatesFolder != null && folderName == GalleryRoot.SectionTemplatesFolder.Label) ||
								(GalleryRoot.ExportTemplatesFolder != null && folderName == GalleryRoot.ExportTemplatesFolder.Label) ||
								(GalleryRoot.DefaultsFolder != null && folderName == GalleryRoot.DefaultsFolder.Label) ||
								(GalleryRoot.MappingFilesFolder != null && folderName == GalleryRoot.MappingFilesFolder.Label) ||
								GalleryRoot.ContentTemplatesFolder != null && folderName == GalleryRoot.ContentTemplatesFolder.Label)
							{
								return true;
							}
						}
					}
					return false;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The licence check runs before the clipboard is read, so a refused head folder is left
		/// untouched.
		/// </summary>
		public void Paste(object target)
		{
			if (target != null)
			{
				GalleryFolder targetFolder = target as GalleryFolder;
				if (targetFolder == null) return;

				// We take C&P as paste file.
				if (!DocumentationGuiPlugin.LicenseCheckGalleryHeadFolder(targetFolder, true))
				{
					return;
				}

				// The gallery format comes first; a plain file drop list, as another application
				// puts on the clipboard, is pasted with the head folder's extensions as the filter.
				if (Clipboard.ContainsData(GalleryClipboardData.FormatName))
				{
					GalleryClipboardData galleryData = Clipboard.GetData(GalleryClipboardData.FormatName) as GalleryClipboardData;
					GalleryElement element = (galleryData == null)?null:galleryData.GetObject();
					if (element != null)
					{
						if (element is GalleryFolder)
						{
							bool success=PasteGalleryFolder(targetFolder, element as GalleryFolder);

							if (galleryData.IsCut)
							{
								// The head folder filters which files are copied. If it rejects
								// any file below the source, the source is kept, so that file is
								// not lost with the removal.
								if (success && AcceptsAllFiles(GalleryHelpers.GetHeadFolder(targetFolder), (element as GalleryFolder).Location.ToOSString()))
								{
									RemoveFolderTransactionBase removeCommand=new RemoveFolderTransactionBase("", element as GalleryFolder);
									removeCommand.Execute();
								}
							}
						}
						else if (element is GalleryFile)
						{
							bool success=PasteGalleryFile(targetFolder, element as GalleryFile);

							if (galleryData.IsCut)
							{
								// A file is copied whole, so success of the copy alone allows the
								// source to be removed.
								if (success)
								{
									RemoveFileTransactionBase removeCommand=new RemoveFileTransactionBase("", element as GalleryFile);
									removeCommand.Execute();
								}
							}
						}
					}
				}
				else if (Clipboard.ContainsFileDropList())
				{
					// A drop list carries no cut flag, so nothing is removed here. Each directory
					// is recreated under the target by its last path segment and copied through
					// the filter. All loose files are then copied together in one call, which also
					// receives the target folder.
					string[] filterFileExtensions=GalleryHelpers.GetHeadFolder(targetFolder).FileExtensions;
					List<string> files=new List<string>();
					foreach (string path in Clipboard.GetFileDropList() ?? new StringCollection())
					{
						if (Directory.Exists(path))
						{
							// For example, a dropped directory C:\in\Docs is copied to the
							// target's location plus Docs.
							string destination=targetFolder.Location.Append(new IXTADOR.AM.Core.Runtime.Path(path).LastSegment).ToOSString();
							Directory.CreateDirectory(destination);
							new FolderFilteredCopy(path, destination, filterFileExtensions).Copy();
						}
						else
						{
							files.Add(path);
						}
					}
					// This call also runs when the drop list held only directories, in which case
					// it gets an empty array.
					new FilesFilteredCopy(files.ToArray(), targetFolder.Location.ToOSString(), filterFileExtensions).Copy(targetFolder);
				}
			}
			else
			{
				// Paste to root.
				// Only folders can be pasted.
				if (Clipboard.ContainsData(GalleryClipboardData.FormatName))
				{
					GalleryClipboardData galleryData = Clipboard.GetData(GalleryClipboardData.FormatName) as GalleryClipboardData;
					GalleryElement element = (galleryData == null)?null:galleryData.GetObject();
					if (element != null)
					{
						if (element is GalleryFolder)
						{
							// The outcome comes back through rootPasteComplete, not through a
							// return value.
							PasteGalleryFolderToGalleryRoot(element as GalleryFolder);

							// The source is removed only if PasteGalleryFolderToGalleryRoot
							// reports a complete copy.
							if (galleryData.IsCut && rootPasteComplete)
							{
								RemoveFolderTransactionBase removeCommand=new RemoveFolderTransactionBase("", element as GalleryFolder);
								removeCommand.Execute();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Pastes a gallery folder into a gallery folder
		/// </summary>
		private static bool PasteGalleryFolder(GalleryFolder targetFolder, GalleryFolder pasteFolder)
		{
			// Two pre-conditions: none may be null!
			if (targetFolder == null || pasteFolder == null)
			{
				// No message is shown here; Paste treats false as a failed copy and keeps a cut
				// source.
				return false;
			}

			// A folder can not be pasted into itself.
			object check = pasteFolder.FindElementByLocation(targetFolder.Location.ToOSString());

			if (targetFolder == check)
			{
				string caption=DocumentationGuiPlugin.Message.GetString("Action.Copy.SourceAndDestinationAreTheSame.Caption");
				string message=DocumentationGuiPlugin.Message.Format("Action.Copy.SourceAndDestinationAreTheSame.Message", pasteFolder.Location.ToOSString());
				MessageBox.Show(message, caption, MessageBoxButtons.OK);
				return false;
			}

			// By default the folder keeps its name under the target.
			string folderName=pasteFolder.Location.LastSegment;
			string destination=targetFolder.Location.Append(folderName).ToOSString();

			// If the paste folder's parent is the target folder we are dealing with a copy.
			// The naming has to follow the copy guideline!
			if (pasteFolder.Parent == targetFolder)
			{
				// Pasting into the folder's own parent builds a name from the copy prefix and the
				// folder name. WindowsFile.GetName receives the existing subdirectory paths to
				// derive the final destination from it.
				string tempFolderName=GalleryViewActions.PasteActionHandler.copyPrefix+folderName;
				string tempDestination=targetFolder.Location.Append(tempFolderName).ToOSString();

				string[] directories=Directory.GetDirectories(targetFolder.Location.ToOSString());
				destination=WindowsFile.GetName(tempDestination, directories);
			}

			// Finally: when pasting a workspace folder we may be aware
			// of the filter file extensions of the parent structured file.
			// Just use the filter extensions from the parent GalleryHeadFolder!
			GalleryHeadFolder headFolder=GalleryHelpers.GetHeadFolder(targetFolder);
			// Only files with the head folder's extensions are copied.
			string[] filterFileExtensions=headFolder.FileExtensions;

			// IF the destination does NOT exist create the folder...
			if (!Directory.Exists(destination))
			{
				// An existing destination folder is reused, not replaced, and the filtered copy
				// writes into it.
				Directory.CreateDirectory(destination);
			}

			FolderFilteredCopy task=new FolderFilteredCopy(pasteFolder.Location.ToOSString(), destination, filterFileExtensions);

			// Paste uses this result to decide whether a cut source may be removed.
			return task.Copy();
		}


		/// <summary>
		/// Pastes a gallery file into a gallery folder
		/// </summary>
		private static bool PasteGalleryFile(GalleryFolder targetFolder, GalleryFile pasteFile)
		{
			// Two pre-conditions: none may be null!
			if (targetFolder == null || pasteFile == null)
			{
				return false;
			}

			string fileName=pasteFile.Location.LastSegment;
			string destination=targetFolder.Location.Append(fileName).ToOSString();

			// If the paste folder's parent is the target folder we are dealing with a copy.
			// The naming has to follow the copy guideline!
			if (pasteFile.Parent == targetFolder)
			{
				string tempFileName=GalleryViewActions.PasteActionHandler.copyPrefix+fileName;
				string tempDestination=targetFolder.Location.Append(tempFileName).ToOSString();

				// Here the existing file paths, not the directories, are given so the derived name
				// is checked against files.
				string[] directories=Directory.GetFiles(targetFolder.Location.ToOSString());
				destination=WindowsFile.GetName(tempDestination, directories);
			}

			bool overwrite=false;

			// If the destination does exist check wether we want to overwrite the file.
			if (File.Exists(destination))
			{
				// If the user answers No, overwrite stays false and the copy still runs with
				// overwrite off. Its result then decides whether a cut file is removed.
				DialogResult result=MessageBox.Show(DocumentationGuiPlugin.Message.Format("Actions.CopyFile.AlreadyExisting.Message", destination), DocumentationGuiPlugin.Message.GetString("Actions.CopyFile.AlreadyExisting.Caption"), MessageBoxButtons.YesNo);
				if (result == DialogResult.Yes)
				{
					overwrite=true;
				}
			}

			FileCopy task=new FileCopy(pasteFile.Location.ToOSString(), destination, overwrite);

			return task.Copy();
		}


		/// <summary>
		/// Pastes a gallery folder into the matching head folder of the gallery root
		/// </summary>
		private static void PasteGalleryFolderToGalleryRoot(GalleryFolder pasteFolder)
		{
			// The flag is reset first, so every early return reports an incomplete paste. A true
			// left from an earlier paste can't trigger a removal.
			rootPasteComplete=false;
			if (pasteFolder == null)
			{
				return;
			}

			// The first head folder whose label equals the pasted folder's label is chosen; any
			// other label pastes nothing.
			GalleryHeadFolder target=null;
			if (GalleryRoot.DefaultsFolder != null && pasteFolder.Label == GalleryRoot.DefaultsFolder.Label)
			{
				target=GalleryRoot.DefaultsFolder;
			}
			else if (GalleryRoot.DocletsFolder != null && pasteFolder.Label == GalleryRoot.DocletsFolder.Label)
			{
				target=GalleryRoot.DocletsFolder;
			}
			else if (GalleryRoot.MappingFilesFolder != null && pasteFolder.Label == GalleryRoot.MappingFilesFolder.Label)
			{
				target=GalleryRoot.MappingFilesFolder;
			}
			else if (GalleryRoot.ExportTemplatesFolder != null && pasteFolder.Label == GalleryRoot.ExportTemplatesFolder.Label)
			{
				target=GalleryRoot.ExportTemplatesFolder;
			}
			else if (GalleryRoot.SectionTemplatesFolder != null && pasteFolder.Label == GalleryRoot.SectionTemplatesFolder.Label)
			{
				target=GalleryRoot.SectionTemplatesFolder;
			}
			else if (GalleryRoot.ContentTemplatesFolder != null && pasteFolder.Label == GalleryRoot.ContentTemplatesFolder.Label)
			{
				target=GalleryRoot.ContentTemplatesFolder;
			}

			if (target == null)
			{
				return;
			}

			string[] filterFileExtensions=target.FileExtensions;

			// Contents go directly into the head folder's own location, not into a new subfolder
			// below it.
			FolderFilteredCopy task=new FolderFilteredCopy(pasteFolder.Location.ToOSString(), target.Location.ToOSString(), filterFileExtensions);

			// Both the copy and the full acceptance check must pass. For example, a folder holding
			// one file with an extension the head folder rejects leaves the flag false.
			rootPasteComplete=task.Copy() && AcceptsAllFiles(target, pasteFolder.Location.ToOSString());
		}

		/// <summary>
		/// Returns true if the head folder accepts every file below the given folder
		/// </summary>
		private static bool AcceptsAllFiles(GalleryHeadFolder headFolder, string folder)
		{
			// All files in every subdirectory are checked; an empty folder returns true.
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				if (!headFolder.AcceptsFileAsChild(file)) return false;
			}
			return true;
		}
	}
}
