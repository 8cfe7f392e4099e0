using System;
using System.Text;
using System.Xml;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery {

	/// <summary>
	/// Writes a gallery mapping file in the form GalleryMappingFileReader reads; doclet paths below
	/// the doclets folder are written relative to it, so the reader resolves them again.
	/// </summary>
	public class GalleryMappingFileWriter {

		private readonly GalleryMappingFile mappingFile;
		private readonly IPath docletsPath;

		public GalleryMappingFileWriter(GalleryMappingFile mappingFile, IPath docletsPath) {
			this.mappingFile = mappingFile;
			if (docletsPath == null) {
				// The same default as the reader: the gallery's doclets folder, else "Export
				// Doclets" under the gallery location, else none, so every path stays as it is.
				docletsPath = GalleryRoot.DocletsFolder != null
						? GalleryRoot.DocletsFolder.Location
						: GalleryRoot.Instance.Location != null ? GalleryRoot.Instance.Location.Append(GalleryRoot.DocletsFolderRelativePath) : null;
			}
			this.docletsPath = docletsPath;
		}

		/// <summary>
		/// Replaces the file. Unlike the reader, problems are thrown to the caller, so a failed save
		/// is not taken for a done one.
		/// </summary>
		public void Write(String fileName, IProgressMonitor monitor) {
			GalleryMapping[] mappings = mappingFile.Mappings;
			monitor = ProgressMonitor.MonitorFor(monitor);
			using (ProgressMonitor.Task(monitor, string.Empty, mappings.Length + 1))
			using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) })) {
				writer.WriteStartDocument();
				writer.WriteStartElement(GalleryMappingFileReader.XmlElemMappingFile);
				foreach (GalleryMapping mapping in mappings) {
					writer.WriteStartElement(GalleryMappingFileReader.XmlElemMapping);
					writer.WriteAttributeString(GalleryMappingFileReader.XmlAttrMappingType, mapping.Type);
					writer.WriteAttributeString(GalleryMappingFileReader.XmlAttrMappingPath, GetStoredPath(mapping.Path));
					writer.WriteEndElement();
					monitor.AddWorked(1);
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
				monitor.AddWorked(1);
			}
		}

		/// <summary>
		/// For example "C:\Library\Export Doclets\Tasks\Task.rtf" is stored as "Tasks\Task.rtf";
		/// a doclet outside the doclets folder keeps its full path.
		/// </summary>
		private string GetStoredPath(IPath path) {
			if (docletsPath != null && path.IsAbsolute && docletsPath.IsPrefixOf(path))
				return path.RelativeTo(docletsPath).ToOSString();
			return path.ToOSString();
		}
	}
}
