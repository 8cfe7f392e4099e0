using System;
using System.Collections.Generic;
using System.IO;
using IXTADOR.AM.Core.Runtime;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery.CutCopyPaste {

	/// <summary>
	/// Copies single files into a folder, keeping only those whose extension is one of the filters,
	/// given without the dot, e.g. "rtf".
	/// </summary>
	public class FilesCoreFilteredCopy {

		private readonly string[] files;
		private readonly string[] filesToOverwrite;
		private readonly string[] fileFilters;

		public FilesCoreFilteredCopy(string[] files, string[] filesToOverwrite, string[] fileFilters) {
			this.files = files;
			this.filesToOverwrite = filesToOverwrite;
			this.fileFilters = fileFilters;
		}

		/// <summary>
		/// An existing destination file is replaced only if its path is in filesToOverwrite. When
		/// the gallery shows the destination folder, its watcher is off while copying and the new
		/// files are added to it here. Returns false on a null argument or on a copy failure, which
		/// is logged.
		/// </summary>
		public bool Copy(string destination) {
			if (files == null || destination == null)
				return false;

			List<string> filters = fileFilters != null ? new List<string>(fileFilters) : new List<string>();
			List<string> overwrite = filesToOverwrite != null ? new List<string>(filesToOverwrite) : new List<string>();
			IPath destinationPath = new Path(destination);
			GalleryFolder folder = GalleryRoot.Instance != null ? GalleryRoot.Instance.FindElementByLocation(destinationPath.ToOSString()) as GalleryFolder : null;
			GalleryHeadFolder headFolder = folder.GetHeadFolder();

			if (headFolder != null)
				headFolder.EnableFileWatcher = false;
			try {
				foreach (string file in files) {
					IPath source = new Path(file);
					if (!filters.Contains(source.FileExtension))
						continue;

					IPath target = destinationPath.Append(source.LastSegment);
					if (File.Exists(target.ToOSString())) {
						if (overwrite.Exists(p => target.Equals(new Path(p))))
							File.Copy(source.ToOSString(), target.ToOSString(), true);
						continue;
					}
					File.Copy(source.ToOSString(), target.ToOSString(), false);
					if (folder != null)
						folder.AddNewFileAtLocation(target.ToOSString());
				}
			} catch (Exception e) {
				DocumentationPlugin.Log(e);
				return false;
			} finally {
				if (headFolder != null)
					headFolder.EnableFileWatcher = true;
			}
			return true;
		}
	}
}
