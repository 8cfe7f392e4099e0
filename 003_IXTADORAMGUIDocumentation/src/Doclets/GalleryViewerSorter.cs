/*
 * Orders gallery tree items so that every folder comes before every file. Folders are ranked
 * against folders, and files against files, by label with case ignored.
 */
using System;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation.Doclets
{
	class GalleryViewerSorter: ViewerSorter
	{
		public override int Compare(Viewer viewer, object element1, object element2)
		{
			GalleryFolder folder1 = element1 as GalleryFolder;
			GalleryFolder folder2 = element2 as GalleryFolder;
			if (folder1 != null && folder2 != null) {
				return String.Compare(folder1.Label, folder2.Label, true);
			}
			
			if (folder1 != null) {
				return -1;
			}
			if (folder2 != null) {
				return 1;
			}
			
			GalleryFile file1 = element1 as GalleryFile;
			GalleryFile file2 = element2 as GalleryFile;
			if (file1 != null && file2 != null) {
				return String.Compare(file1.Label, file2.Label, true);
			}
			
			// Any other pair, such as two unknown elements or a file against an unknown element,
			// compares as equal.
			return 0;
		}
	}
}
