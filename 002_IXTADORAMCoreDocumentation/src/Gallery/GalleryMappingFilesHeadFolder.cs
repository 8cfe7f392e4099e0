namespace IXTADOR.AM.Core.Documentation.Gallery
{
	using System.Collections.Generic;

	using IXTADOR.AM.Core.Runtime;

	/// <summary>
	/// The head folder of the mapping files in the gallery. A mapping file is known by its id, the
	/// path relative to this folder, so the files in sub-folders count as well.
	/// </summary>
	public class GalleryMappingFilesHeadFolder : GalleryHeadFolder
	{
		public GalleryMappingFilesHeadFolder(GalleryFolder parent, IPath location, string filter)
			: base(parent, location, filter)
		{
		}

		/// <summary>
		/// Gets every mapping file below this folder, depth first in child order, so the order
		/// stays the same as long as the folder does not change.
		/// </summary>
		public GalleryMappingFile[] MappingFiles
		{
			get
			{
				List<GalleryMappingFile> result = new List<GalleryMappingFile>();
				CollectMappingFiles(this, result);
				return result.ToArray();
			}
		}

		/// <summary>
		/// Finds the mapping file with the given id, e.g. "Sub\Processes.mapping"; either separator
		/// matches. Returns null when no file has this id.
		/// </summary>
		public GalleryMappingFile GetMappingFile(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			IPath idPath = new Path(id);
			foreach (GalleryMappingFile mappingFile in MappingFiles)
			{
				if (idPath.Equals(mappingFile.Location.RelativeTo(Location)))
					return mappingFile;
			}
			return null;
		}

		private static void CollectMappingFiles(GalleryFolder folder, List<GalleryMappingFile> result)
		{
			foreach (GalleryElement child in folder.Children)
			{
				if (child is GalleryMappingFile)
					result.Add((GalleryMappingFile)child);
				else if (child is GalleryFolder)
					CollectMappingFiles((GalleryFolder)child, result);
			}
		}
	}
}
