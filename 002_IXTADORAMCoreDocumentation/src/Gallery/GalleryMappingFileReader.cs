/*
 * Loads type-to-doclet mappings from an XML mapping file into a GalleryMappingFile, replacing the
 * mappings it held. The file-name overload checks that the file exists and opens it. The stream
 * overload wraps the stream in an XmlTextReader. The XmlReader overload parses the document,
 * gathers errors in a MultiStatus and throws them as one CoreException. The two outer overloads
 * catch and log that exception, so only direct callers of the XmlReader overload see it. Relative
 * doclet paths are resolved against a doclets folder chosen at construction.
 */
using System;
using System.IO;
using System.Xml;
using IXTADOR.AM.Core.Runtime;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery {

	public class GalleryMappingFileReader {

		public const String XmlElemMappingFile = "mappingFile";
		public const String XmlElemMapping = "mapping";
		public const String XmlAttrMappingType = "type";
		/// <summary>
		/// The path of a mapping is read from the attribute named doclet.
		/// </summary>
		public const String XmlAttrMappingPath = "doclet";

		private readonly GalleryMappingFile mappingFile;
		private IPath mappingFilePath;
		private readonly IPath docletsPath;

		public GalleryMappingFileReader(GalleryMappingFile mappingFile) : this(mappingFile, null) { }

		public GalleryMappingFileReader(GalleryMappingFile mappingFile, IPath docletsPath) {
			this.mappingFile = mappingFile;
			this.mappingFilePath = null;
			// Fallback order: the doclets folder's location, then "Export Doclets" under the
			// gallery location, then null. With null, relative doclet paths stay relative.
			if (docletsPath == null) {
				docletsPath = GalleryRoot.DocletsFolder != null
						? GalleryRoot.DocletsFolder.Location
						: GalleryRoot.Instance.Location != null ? GalleryRoot.Instance.Location.Append("Export Doclets") : null;
			}
			this.docletsPath = docletsPath;
		}

		public void Read(String fileName, IProgressMonitor monitor) {
			Stream stream = null;
			try {
				// The CoreException thrown here is caught a few lines below and only logged, so a
				// missing file leaves the mappings untouched and the caller sees no error.
				if (!File.Exists(fileName))
					throw new CoreException(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 0,
					    DocumentationPlugin.Message.Format("MappingFileReader.FileNotFound", fileName), null));
				mappingFilePath = new Path(fileName);
				stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				Read(stream, monitor);
			} catch (CoreException ex) {
				DocumentationPlugin.Log(ex.Status);
			} catch (Exception ex) {
				DocumentationPlugin.Log(ex);
			} finally {
				if (stream != null) {
					stream.Close();
					stream.Dispose();
				}
			}
		}

		public void Read(Stream input, IProgressMonitor monitor) {
			try {
				// With no XmlResolver, the reader fetches no external resources such as DTDs.
				XmlReader reader = new XmlTextReader(input) { XmlResolver = null };
				Read(reader, monitor);
			} catch (CoreException ex) {
				DocumentationPlugin.Log(ex.Status);
			} catch (Exception ex) {
				DocumentationPlugin.Log(ex);
			}
		}

		public void Read(XmlReader reader, IProgressMonitor monitor) {
			MultiStatus status = new MultiStatus("IXTADOR.AM.Core.Documentation", 0,
			    DocumentationPlugin.Message.GetString("MappingFileReader.Problems"), null);
			monitor = ProgressMonitor.MonitorFor(monitor);
			try {
				monitor.BeginTask(DocumentationPlugin.Message.GetString("MappingFileReader.Progress"), 100);
				// IsStartElement first moves past the XML declaration, comments and whitespace, so
				// the root must be a mappingFile element.
				if (!reader.IsStartElement(XmlElemMappingFile))
					throw new CoreException(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 0,
					    DocumentationPlugin.Message.Format("MappingFileReader.ElemExpected", XmlElemMappingFile), null));

				// The mappings are cleared only after the root check passes. A wrong document
				// keeps the old mappings, but an error later in the parse leaves only the ones
				// read so far.
				mappingFile.RemoveAllMappings();
				// A self-closing mappingFile element has no end tag, so ReadStartElement alone
				// consumes it, which leaves an empty mapping set.
				if (reader.IsEmptyElement) {
					reader.ReadStartElement();
					return;
				}

				reader.ReadStartElement(XmlElemMappingFile);
				// Each pass consumes one node or subtree through Skip, so unknown elements and
				// text are ignored until the closing mappingFile tag.
				while (reader.MoveToContent() != XmlNodeType.EndElement || reader.LocalName != XmlElemMappingFile) {
					if (reader.IsStartElement(XmlElemMapping)) {
						String attrValue;
						String type = null;
						IPath path = null;

						attrValue = reader.GetAttribute(XmlAttrMappingType);
						if (attrValue != null)
							type = attrValue;
						attrValue = reader.GetAttribute(XmlAttrMappingPath);
						if (attrValue != null) {
							path = new Path(attrValue);
							// For example, doclet "html/page.xsl" becomes html/page.xsl under the
							// doclets folder. Absolute doclet paths are kept as they are.
							if (!path.IsAbsolute && docletsPath != null)
								path = docletsPath.Append(path);
						}
						// A mapping element that lacks either attribute is dropped without any
						// error.
						if (type != null && path != null)
							mappingFile.SetMapping(type, path);
						reader.Skip();
					} else
						reader.Skip();
				}
				reader.ReadEndElement();
			} catch (OperationCancelledException) {
			} catch (CoreException ex) {
				status.Add(ex.Status);
			} catch (Exception ex) {
				status.Add(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 0,
				    DocumentationPlugin.Message.GetString("DocReader.UnkownException"), ex));
			} finally {
				// The monitor is marked done whether the parse succeeded, failed or was cancelled.
				monitor.IsDone = true;
			}
			// A cancel adds nothing to the status, so it ends the read without any exception.
			if (!status.IsOK)
				throw new CoreException(status);
		}
	}
}
