/*
 * Undoable removal of a gallery folder that keeps a backup copy. Execute copies the folder's
 * contents into a new directory under the system temp path, then deletes the original and detaches
 * the folder from its parent. Unexecute copies the backup back, deletes it, and puts the same
 * folder object back under the parent captured at construction.
 */
using System;
using System.IO;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Themes;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
	public class RemoveFolderTransactionBase : GalleryTransactionBase
	{
		private readonly string folderName;
		private string tempPath;
		private GalleryFolder parentFolder;
		private GalleryFolder folder;

		public RemoveFolderTransactionBase(string cmdName, GalleryFolder folder) : base(cmdName)
		{
			this.folder = folder;
			this.parentFolder = folder.Parent;
			// This last path segment names the backup directory, so the backup keeps the folder's
			// name.
			folderName = folder.Location.LastSegment;
		}

		public override bool Execute()
		{
			if (parentFolder == null || folder == null)
				return base.Execute();
			
			if (!Directory.Exists(parentFolder.Location.ToOSString()))
			{
				parentFolder = null;
				return false;
			}
			
			if (!Directory.Exists(folder.Location.ToOSString()))
			{
				folder = null;
				return false;
			}
			
			string tmpPath;
			try
			{
				// GetTempFileName creates an empty file with a unique name, and its path is then
				// reused as a directory.
				tmpPath = System.IO.Path.GetTempFileName();
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				return false;
			}
			
			// E.g. a temp file .../tmpX.tmp and folder "images" give the backup
			// .../tmpX.tmp/images.
			tempPath = new IXTADOR.AM.Core.Runtime.Path(tmpPath).Append(folderName).ToOSString();
			try
			{
				// The placeholder file is deleted so that a directory with the same path can be
				// created in its place.
				File.Delete(tmpPath);
				Directory.CreateDirectory(tempPath);
				GalleryHelpers.FolderXCopy.XCopy(folder.Location.ToOSString(), tempPath, true);
				// The original is deleted only after the copy returned, so a failed copy leaves it
				// in place.
				Directory.Delete(folder.Location.ToOSString(), true);
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				return false;
			}

			parentFolder.RemoveChild(folder);
			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (parentFolder == null || folder == null)
				return base.Unexecute();
			
			if (!Directory.Exists(parentFolder.Location.ToOSString()))
			{
				parentFolder = null;
				return false;
			}
			
			// Without the backup directory there is nothing to restore, so the command drops its
			// folder and fails.
			if (!Directory.Exists(tempPath))
			{
				folder = null;
				return false;
			}

			GalleryHeadFolder hf = GalleryHelpers.GetHeadFolder(parentFolder);
			if (hf != null)
				hf.EnableFileWatcher = false;

			try
			{
				// If the folder exists again at its old path, the backup is copied into it;
				// otherwise the folder is recreated first.
				if (Directory.Exists(folder.Location.ToOSString()))
				{
					GalleryHelpers.FolderXCopy.XCopy(tempPath, folder.Location.ToOSString(), false);
					Directory.Delete(tempPath, true);
				}
				else
				{
					Directory.CreateDirectory(folder.Location.ToOSString());
					GalleryHelpers.FolderXCopy.XCopy(tempPath, folder.Location.ToOSString(), true);
					Directory.Delete(tempPath, true);
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				if (hf != null)
					hf.EnableFileWatcher = true;
				return false;
			}
			
			if (hf != null)
				hf.EnableFileWatcher = true;

			// Any element already listed at that location is replaced by the original folder
			// object.
			GalleryElement element = parentFolder.FindDirectChildByLocation(folder.Location.ToOSString());
			if (element != null)
				parentFolder.RemoveChild(element);

			parentFolder.AddChild(folder);

			return base.Unexecute();
		}

		public override object TargetObject
		{
			get { return folder; }
		}
	}
}
