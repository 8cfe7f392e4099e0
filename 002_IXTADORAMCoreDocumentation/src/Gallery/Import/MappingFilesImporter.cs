using System;
using System.IO;
using System.Collections.Generic;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery.Export;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery.Import
{
    /// <summary>
    /// Copies mapping files into the gallery's mapping files folder the way MappingFilesExporter
    /// copies them out, with the same settings, and then brings the gallery model up to date.
    /// </summary>
    public class MappingFilesImporter : MappingFilesExporter
    {
        /// <summary>
        /// The gallery paths of the mapping files that are written, in the order of the files.
        /// </summary>
        private readonly IPath[] targets;

        public MappingFilesImporter(string source, GalleryMappingFile[] mappingFiles, string destination, string docletsDestination, Dictionary<string, object> settings)
            : base(source, SelectMappingFiles(source, mappingFiles, destination, settings, out IPath[] selectedTargets), destination, docletsDestination, settings)
        {
            this.targets = selectedTargets;
        }

        /// <summary>
        /// The watcher of the mapping files folder is off while copying, so the written files are
        /// added to, or read again into, the gallery here.
        /// </summary>
        public bool Import()
        {
            GalleryHeadFolder headFolder = GalleryRoot.MappingFilesFolder;
            if (headFolder != null)
                headFolder.EnableFileWatcher = false;
            try
            {
                return Export();
            }
            finally
            {
                // Also after a failure, since the files written so far are in the gallery now.
                foreach (IPath target in targets)
                    Refresh(target);
                if (headFolder != null)
                    headFolder.EnableFileWatcher = true;
            }
        }

        /// <summary>
        /// Leaves out the files whose gallery copy exists and is not listed under
        /// OverwriteMappingFiles, so the user's choice to keep them holds.
        /// </summary>
        private static GalleryMappingFile[] SelectMappingFiles(string source, GalleryMappingFile[] mappingFiles, string destination, Dictionary<string, object> settings, out IPath[] targets)
        {
            object value = null;
            List<string> overwrite = (settings != null && settings.TryGetValue(OverwriteMappingFiles, out value)) ? value as List<string> : null;
            List<GalleryMappingFile> selected = new List<GalleryMappingFile>();
            List<IPath> selectedTargets = new List<IPath>();

            if (source != null && mappingFiles != null && destination != null)
            {
                foreach (GalleryMappingFile mappingFile in mappingFiles)
                {
                    // The same place the exporter writes to: the file's path below the source,
                    // below the destination.
                    IPath target = new Path(destination).Append(mappingFile.Location.RelativeTo(new Path(source)));
                    if (File.Exists(target.ToOSString()) && (overwrite == null || !overwrite.Exists(p => target.Equals(new Path(p)))))
                        continue;
                    selected.Add(mappingFile);
                    selectedTargets.Add(target);
                }
            }
            targets = selectedTargets.ToArray();
            return selected.ToArray();
        }

        /// <summary>
        /// A mapping file the gallery shows is read again; otherwise the file, or the topmost
        /// folder above it the gallery does not show yet, is added.
        /// </summary>
        private static void Refresh(IPath target)
        {
            GalleryRoot root = GalleryRoot.Instance;
            if (root == null || !File.Exists(target.ToOSString()))
                return;

            GalleryMappingFile existing = root.FindElementByLocation(target.ToOSString()) as GalleryMappingFile;
            if (existing != null)
            {
                existing.Read();
                root.OnElementModified(existing);
                return;
            }

            IPath folder = target.RemoveLastSegments(1);
            IPath missingFolder = null;
            while (folder.SegmentCount > 0 && !(root.FindElementByLocation(folder.ToOSString()) is GalleryFolder))
            {
                missingFolder = folder;
                folder = folder.RemoveLastSegments(1);
            }
            if (missingFolder != null)
                root.AddNewFolderAtLocation(missingFolder.ToOSString());
            else
                root.AddNewFileAtLocation(target.ToOSString());
        }
    }
}
