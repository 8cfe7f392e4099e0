/*
 * Creates a subdirectory under a gallery folder's location as an undoable step and attaches a
 * matching GalleryFolder child; Unexecute deletes that directory and detaches the child. Around
 * each disk change, the file watcher of the head folder above the parent is switched off and then
 * back on, also on failure. The created GalleryFolder is kept, so a redo after an undo reattaches
 * the same object.
 */
using System;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using System.IO;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
	public class NewFolderTransaction : GalleryTransactionBase
	{
		#region Constructors

		public NewFolderTransaction(string cmdName, GalleryFolder parentFolder,
			string newFolderName)
			: base (cmdName) 
		{
			this.parentFolder = parentFolder;
			this.newFolderName = newFolderName;
		}

		#endregion

		#region Data Members

		private GalleryFolder parentFolder;
		private readonly string newFolderName;
		private string newDirectoryPath;
		private GalleryFolder newFolder;

		/// <summary>
		/// Creates a new GalleryFolder.
		/// </summary>
		/// <returns>Returns true if Execute was successful.</returns>
		public override bool Execute()
		{
			if (parentFolder != null) {
				// If the parent directory is gone, parentFolder is cleared, so this and every
				// later Execute or Unexecute skip all folder work and run only the base step.
				if (!Directory.Exists(parentFolder.Location.ToOSString()))
				{
					parentFolder = null;
					return false;
				}
				var headFolder = GalleryHelpers.GetHeadFolder(parentFolder);
				if (headFolder != null)
					headFolder.EnableFileWatcher = false;
				// Kept for Unexecute, which deletes this path rather than newFolder.Location.
				newDirectoryPath = parentFolder.Location.Append(newFolderName).ToOSString();
				try {
					Directory.CreateDirectory(newDirectoryPath);
				}
					catch (Exception ex)
				{
					DocumentationPlugin.Log(ex);
					// On failure the watcher is re-enabled before returning.
					if (headFolder != null)
						headFolder.EnableFileWatcher = true;
					return false;
				}
				if (headFolder != null)
					headFolder.EnableFileWatcher = true;
				// Only the first run builds the folder; a redo reuses it.
				if (newFolder == null)
				{
					// newDirectoryPath is valid here, because parent.FolderLocation (the base path) is valid.
					newFolder = new GalleryFolder(parentFolder, newDirectoryPath);
				}
				parentFolder.AddChild(newFolder);
			}
			return base.Execute ();
		}

		/// <summary>
		/// Deletes the new GalleryFolder.
		/// </summary>
		/// <returns>Returns true if Unexecute was successful.</returns>
		public override bool Unexecute()
		{
			if (parentFolder != null && newFolder != null)
			{
				if (!Directory.Exists(parentFolder.Location.ToOSString()))
				{
					parentFolder = null;
					return false;
				}
				// If the directory was removed outside this step, newFolder is cleared and undo
				// reports failure.
				if (!Directory.Exists(newFolder.Location.ToOSString()))
				{
					newFolder = null;
					return false;
				}
				var headFolder = GalleryHelpers.GetHeadFolder(parentFolder);
				if (headFolder != null)
					headFolder.EnableFileWatcher = false;
				// Directory.Delete without the recursive flag throws if the directory holds any
				// entries, so undo then returns false.
				try {
					// Delete the folder on drive. Don't care new or not.
					Directory.Delete(newDirectoryPath);
				}
					catch (Exception ex) 
				{
					DocumentationPlugin.Log(ex);
					if (headFolder != null)
						headFolder.EnableFileWatcher = true;
					return false;
				}
				if (headFolder != null)
					headFolder.EnableFileWatcher = true;
				// The model changes only after the disk delete succeeded.
				parentFolder.RemoveChild(newFolder);
			}
			return base.Unexecute ();
		}

		public override object TargetObject
		{
			get { return newFolder; }
		}
		#endregion
	}
}
