/*
 * Copies the doclets named in a gallery mapping file to their mapped targets and writes a new
 * mapping file, with the same file name, into a destination folder. The constructor creates the
 * doclets folder if it is absent. Export walks the source mappings in order, copies each doclet to
 * its target from pathMapping, records the type-to-target pair in a fresh mapping file and saves
 * that file last. Any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using IXTADOR.AM.Core.Runtime;
using System.IO;

using Os = IXTADOR.AM.Core.AMDOS.OperatingSystem;

namespace IXTADOR.AM.Core.Documentation.Gallery.Export
{
	public class MappingFileExporter
	{
		public MappingFileExporter(string destination, string docletsDestination, GalleryMappingFile mappingFileToExport,
			bool overwriteMappingFile, Dictionary<string, string> pathMapping, string[] docletsToOverwrite)
		{
			this.destination = destination;
			this.mappingFile = mappingFileToExport;
			this.docletsToOverwrite = docletsToOverwrite;
			this.overwriteMappingFile = overwriteMappingFile;
			this.docletsDestination = new IXTADOR.AM.Core.Runtime.Path(docletsDestination);
			this.pathMapping = pathMapping;

			if (!Directory.Exists(this.docletsDestination.ToOSString()))
				Directory.CreateDirectory(this.docletsDestination.ToOSString());
		}

		private readonly string destination;
		private readonly GalleryMappingFile mappingFile;
		private readonly string[] docletsToOverwrite;
		private readonly bool overwriteMappingFile;
		private readonly IPath docletsDestination;
		private readonly Dictionary<string, string> pathMapping;

		public void Export()
		{
			IPath dest = new IXTADOR.AM.Core.Runtime.Path(destination);

			// The exported file keeps the source file's last path segment, e.g. a source
			// .../maps/a.map gives destination/a.map.
			string mapFile = dest.Append(mappingFile.Location.LastSegment).ToOSString();
			try
			{
				if (File.Exists(mapFile))
				{
					// With overwriting off, an existing file ends the export with nothing copied
					// or written.
					if (!overwriteMappingFile)
						return;
					File.Delete(mapFile);
				}

				// Starts empty; the mappings added to it also mark which targets have already been
				// copied.
				GalleryMappingFile tmpMappingFile = new GalleryMappingFile(null, mapFile);

				ArrayList difList = null;
				if (docletsToOverwrite != null)
					difList = new ArrayList(docletsToOverwrite);

				foreach (GalleryMapping m in mappingFile.Mappings)
				{
					string newPath = null;
					// Source paths are looked up in their OS string form, the form used as keys in
					// pathMapping.
					if (pathMapping != null && pathMapping.ContainsKey(m.Path.ToOSString()))
						newPath = pathMapping[m.Path.ToOSString()];

					// Only targets listed in docletsToOverwrite may replace an existing file; with
					// any other target, an existing file makes the copy throw. A doclet that an
					// earlier type of this file also uses is copied only once.
					if (difList != null && newPath != null && difList.Contains(newPath))
						File.Copy(m.Path.ToOSString(), newPath, true);
					else if (!Array.Exists(tmpMappingFile.Mappings, done => done.Path.ToOSString() == pathMapping[m.Path.ToOSString()]))
						File.Copy(m.Path.ToOSString(), pathMapping[m.Path.ToOSString()], false);

					// The pair is recorded even when the copy was skipped, so every mapping of the
					// source file appears in the new one.
					tmpMappingFile.SetMapping(m.Type, new IXTADOR.AM.Core.Runtime.Path(pathMapping[m.Path.ToOSString()]));
				}

				tmpMappingFile.Save(false, docletsDestination);
			}
			catch (Exception ex)
			{
				// Logged and then rethrown, so the caller still sees the failure.
				DocumentationPlugin.Log(ex);
				throw;
			}
		}
	}
}
