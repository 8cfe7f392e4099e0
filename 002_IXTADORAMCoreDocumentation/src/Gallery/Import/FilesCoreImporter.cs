/*
 * Copies files into a destination folder and adds each newly copied one to the gallery folder as a
 * GalleryFile. The head folder's file watcher is off during the copying and is turned back on on
 * both success and failure.
 */
using System.Collections;
using System.IO;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.Core.Documentation.Gallery.Import {

	public class FilesCoreImporter {

		private readonly IPath[] files;
		private readonly IPath[] filesToOverwrite;
		private readonly IPath destination;

		public FilesCoreImporter(IPath[] files, IPath[] filesToOverwrite, IPath destination) {
			this.files = files;
			this.filesToOverwrite = filesToOverwrite;
			this.destination = destination;
		}

		public bool Import(GalleryFolder parentFolder) {
			ArrayList filesList = filesToOverwrite != null ? new ArrayList(filesToOverwrite) : new ArrayList();
			Assert.IsNotNull(parentFolder);
			GalleryHeadFolder headFolder = GalleryHelpers.GetHeadFolder(parentFolder);
			// The watcher is paused while copying and turned back on afterwards.
			if (headFolder != null)
				headFolder.EnableFileWatcher = false;
			try {
				foreach (IPath file in files) {
					if (File.Exists(destination.Append(file.LastSegment).ToOSString())) {
						// An existing destination file is overwritten only when its destination
						// path is in the overwrite list. In either case it is not added again as a
						// child.
						if (filesList.Contains(destination.Append(file.LastSegment)))
							File.Copy(file.ToOSString(), destination.Append(file.LastSegment).ToOSString(), true);
						continue;
					}
					File.Copy(file.ToOSString(), destination.Append(file.LastSegment).ToOSString(), false);
					GalleryFile galleryFile = new GalleryFile(parentFolder, destination.Append(file.LastSegment));
					parentFolder.AddChild(galleryFile);
				}
			} catch (System.Exception ex) {
				// The first failing copy stops the loop. Files copied before it stay copied and
				// added, and the method returns false.
				DocumentationPlugin.Log(ex);
				if (headFolder != null)
					headFolder.EnableFileWatcher = true;
				return false;
			}
			if (headFolder != null)
				headFolder.EnableFileWatcher = true;
			return true;
		}
	}
}
