/*
 * Serializes a documentation tree to XML. The public Write by file name buffers the whole document
 * in memory through Write(Stream). Write(Stream) opens an indented UTF-8 XmlTextWriter and hands
 * it to Write(XmlWriter), which emits the root element with its id, name and persistent
 * properties. WriteContainer then sends each child to WriteSection, WriteLink or WriteProjectData,
 * and sections call WriteContainer again for their own children. Flags that hold their default
 * value are left out of the XML. Link paths under the project folder or the gallery location, both
 * captured in the constructor, are stored relative to it with a device prefix.
 */
using IXTADOR.AM.Util;
using System;
using System.IO;
using System.Text;
using System.Xml;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Documentation.Gallery;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation {

	public class DocumentationFileWriter {

		#region Constants
		public const String XmlElemDocumentation = "documentation";
		public const String XmlAttrDocumentationId = "id";
		public const String XmlAttrDocumentationName = "name";
		public const String XmlElemSection = "section";
		public const String XmlAttrSectionId = "id";
		public const String XmlAttrSectionName = "name";
		public const String XmlAttrSectionExportName = "exportName";
		public const String XmlElemSectionDescription = "description";
		public const String XmlElemLink = "link";
		public const String XmlAttrLinkId = "id";
		public const String XmlAttrLinkName = "name";
		public const String XmlAttrLinkExportName = "exportName";
		public const String XmlAttrLinkPath = "path";
		public const String XmlElemProjectData = "projectData";
		public const String XmlAttrProjectDataId = "id";
		public const String XmlAttrProjectDataName = "name";
		public const String XmlAttrProjectDataExportName = "exportName";
		public const String XmlAttrProjectDataMappingFileId = "mappingFileId";
		public const String XmlAttrProjectDataFlattenHierarchy = "flattenHierarchy";
		public const String XmlElemProjectDataObject = "object";
		public const String XmlAttrProjectDataObjectPath = "path";
		public const String XmlElemProperties = "properties";

		/// <summary>
		/// Each default pairs with the only value ever written for it: exportName appears, as
		/// "false", only when an element's ExportName is not true, and flattenHierarchy appears, as
		/// "true", only when FlattenHierarchy is not false, so a missing attribute means the
		/// default.
		/// </summary>
		public const bool ObjAttrDefValExportName = true;
		public const String XmlAttrValExportName = "false";
		public const bool ObjAttrDefValFlattenHierarchy = false;
		public const String XmlAttrValFlattenHierarchy = "true";

		/// <summary>
		/// Device prefixes that GetRelativePath puts on link paths stored relative to the project
		/// folder or the gallery location.
		/// </summary>
		public const String ProjectDevice = "project:";
		public const String GalleryDevice = "gallery:";
		#endregion

		#region Protected fields
		protected DocumentationRoot root;
		protected IPath projectPath;
		protected IPath galleryPath;
		#endregion

		#region Construction
		/// <summary>Create a new instance to write the documentation from/to file.</summary>
		public DocumentationFileWriter(DocumentationRoot root) {
			IFile documentationFile;
			IProject project;
			IFolder projectFolder;

			this.root = root;
			documentationFile = DocumentationFileManager.GetFile(root);
			project = documentationFile != null ? documentationFile.Project : null;
			projectFolder = project != null ? project.RootFolder : null;

			// projectPath stays null when the root has no file, the file has no project, or the
			// project has no root folder; no link then gets the project: prefix.
			projectPath = projectFolder != null ? new Path(projectFolder.URI) : null;
			galleryPath = GalleryRoot.Instance.Location;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// The document is built in memory first, so a cancelled write leaves an existing file as
		/// it was; errors are logged, not thrown.
		/// </summary>
		public void Write(String filename, IProgressMonitor monitor) {
			try {
				MemoryStream buffer = new MemoryStream();
				Write(buffer, monitor);
				// A null monitor counts as not cancelled. After a cancel the buffer holds a
				// partial document, which is dropped here instead of being written out.
				if (monitor == null || !monitor.IsCancelled)
					using (Stream output = new FileStream(filename, FileMode.Create, FileAccess.Write))
						buffer.WriteTo(output);
			} catch (CoreException ex) {
				DocumentationPlugin.Log(ex.Status);
			} catch (Exception ex) {
				DocumentationPlugin.Log(ex);
			}
		}
		#endregion

		#region Protected methods
		protected void Write(Stream output, IProgressMonitor monitor) {
			XmlTextWriter xwriter = new XmlTextWriter(output, Encoding.UTF8);
			xwriter.Formatting = Formatting.Indented;
			// Errors are logged here so that the finally block can still close open elements with
			// WriteEndDocument and flush the writer's pending output into the buffer.
			try {
				xwriter.WriteStartDocument();
				Write(xwriter, monitor);
			} catch (CoreException ex) {
				DocumentationPlugin.Log(ex.Status);
			} catch (Exception ex) {
				DocumentationPlugin.Log(ex);
			} finally {
				xwriter.WriteEndDocument();
				xwriter.Flush();
			}
		}

		protected void Write(XmlWriter writer, IProgressMonitor monitor) {
			monitor = ProgressMonitor.MonitorFor(monitor);
			try {
				// One unit goes to the root's properties and one to each top-level child. For
				// example, a root with 3 children gives a task of 4 units: 1 for the properties
				// writer and 3 for WriteContainer.
				int childrenCount = root != null ? root.Children.Length : 0;
				using (ProgressMonitor.Task(monitor, DocumentationPlugin.Message.GetString("DocWriter.Progress"), childrenCount + 1)) {

					writer.WriteStartElement(XmlElemDocumentation);

					// With a null root the output is an empty documentation element with no
					// attributes.
					if (root != null) {

						writer.WriteAttributeString(XmlAttrDocumentationId, root.Id);
						writer.WriteAttributeString(XmlAttrDocumentationName, root.Name);
						new PersistentPropertiesWriter(root).Write(writer, ProgressMonitor.SubMonitorFor(monitor, 1));

						WriteContainer(root, writer, ProgressMonitor.SubMonitorFor(monitor, childrenCount));
					}
					writer.WriteEndElement();
				}
			} catch (OperationCancelledException) {
			} catch (CoreException ex) {
				DocumentationPlugin.Log(ex.Status);
			} catch (Exception ex) {
				DocumentationPlugin.Log(ex);
			}
		}

		protected void WriteContainer(DocumentationContainer container, XmlWriter writer, IProgressMonitor monitor) {
			monitor = ProgressMonitor.MonitorFor(monitor);

			DocumentationElement[] elements = container.Children;
			// Inside this sub-task each child weighs 4 units, so 5 children give 20 units.
			// Math.Max keeps the total at 1 or more for a container with no children.
			using (ProgressMonitor.Task(monitor, "Writing children", Math.Max(elements.Length * 4, 1))) {
				for (int i = 0, len = elements.Length; i < len; i++) {
					DocumentationElement element = elements[i];
					// Elements of any other type are not written, but their 4 units are still
					// marked worked so the progress reaches its total.
					if (element is DocumentationSection)
						WriteSection((DocumentationSection) element, writer, ProgressMonitor.SubMonitorFor(monitor, 4));
					else if (element is DocumentationLink)
						WriteLink((DocumentationLink) element, writer, ProgressMonitor.SubMonitorFor(monitor, 4));
					else if (element is DocumentationProjectData)
						WriteProjectData((DocumentationProjectData) element, writer, ProgressMonitor.SubMonitorFor(monitor, 4));
					else
						monitor.AddWorked(4);
					// Cancellation is checked after each child, so a cancel stops between
					// children. The exception rises to Write(XmlWriter), which catches it.
					ProgressMonitor.CheckCancelled(monitor);
				}
			}
		}

		protected void WriteSection(DocumentationSection section, XmlWriter writer, IProgressMonitor monitor) {
			using (ProgressMonitor.Task(monitor, string.Format("Writing section '{0}'", section.Name))) {

				writer.WriteStartElement(XmlElemSection);
				writer.WriteAttributeString(XmlAttrSectionId, section.Id);
				writer.WriteAttributeString(XmlAttrSectionName, section.Name);
				if (section.ExportName != ObjAttrDefValExportName) {
					writer.WriteAttributeString(XmlAttrSectionExportName, XmlAttrValExportName);
				}
				// The description child is written before the properties, and nested children come
				// after both. A section element therefore holds attributes, then description, then
				// properties, then child elements.
				if (section.Description != null) {
					writer.WriteElementString(XmlElemSectionDescription, section.Description);
				}
				new PersistentPropertiesWriter(section).Write(writer, ProgressMonitor.SubMonitorFor(monitor, 25));
				// The recursion makes the nesting of section elements in the XML follow the
				// nesting of the tree.
				WriteContainer(section, writer, ProgressMonitor.SubMonitorFor(monitor, 75));
				writer.WriteEndElement();
			}
		}

		protected void WriteLink(DocumentationLink link, XmlWriter writer, IProgressMonitor monitor) {
			using (ProgressMonitor.Task(monitor, string.Format("Writing link '{0}'", link.Name))) {
				writer.WriteStartElement(XmlElemLink);
				writer.WriteAttributeString(XmlAttrLinkId, link.Id);
				writer.WriteAttributeString(XmlAttrLinkName, link.Name);
				if (link.ExportName != ObjAttrDefValExportName) {
					writer.WriteAttributeString(XmlAttrLinkExportName, XmlAttrValExportName);
				}
				// The stored path is relative, with a device, whenever the link lies under the
				// project folder or the gallery location; otherwise it is written unchanged.
				writer.WriteAttributeString(XmlAttrLinkPath, GetRelativePath(link.Path).ToOSString());
				new PersistentPropertiesWriter(link).Write(writer, ProgressMonitor.SubMonitorFor(monitor, 100));
				writer.WriteEndElement();
			}
		}

		protected void WriteProjectData(DocumentationProjectData projectData, XmlWriter writer, IProgressMonitor monitor) {
			using (ProgressMonitor.Task(monitor, string.Format("Writing project data '{0}'", projectData.Name))) {

				writer.WriteStartElement(XmlElemProjectData);
				writer.WriteAttributeString(XmlAttrProjectDataId, projectData.Id);
				writer.WriteAttributeString(XmlAttrProjectDataName, projectData.Name);
				if (projectData.ExportName != ObjAttrDefValExportName)
					writer.WriteAttributeString(XmlAttrProjectDataExportName, XmlAttrValExportName);
				// Whether the attribute is written depends on MappingFile, while its value comes
				// from MappingFileId.
				if (projectData.MappingFile != null)
					writer.WriteAttributeString(XmlAttrProjectDataMappingFileId, projectData.MappingFileId);
				if (projectData.FlattenHierarchy != ObjAttrDefValFlattenHierarchy) {
					writer.WriteAttributeString(XmlAttrProjectDataFlattenHierarchy, XmlAttrValFlattenHierarchy);
				}
				// Each object path becomes an empty object element with a path attribute. A null
				// or empty array writes none.
				String[] objectPaths = projectData.ObjectPaths;
				if (objectPaths != null && objectPaths.Length > 0) {
					for (int i = 0, len = objectPaths.Length; i < len; i++) {
						writer.WriteStartElement(XmlElemProjectDataObject);
						writer.WriteAttributeString(XmlAttrProjectDataObjectPath, objectPaths[i]);
						writer.WriteEndElement();
					}
				}
				// The object list counts as half of this element's work; the properties writer
				// gets the other half.
				monitor.AddWorked(50);
				new PersistentPropertiesWriter(projectData).Write(writer, ProgressMonitor.SubMonitorFor(monitor, 50));
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Relative paths come back unchanged. The project folder is checked before the gallery.
		/// For example, a link to img/a.png inside the project root comes back as img/a.png with
		/// device project:. A path under neither base comes back absolute.
		/// </summary>
		protected IPath GetRelativePath(IPath path) {
			if (!path.IsAbsolute)
				return path;
			if (projectPath != null && projectPath.IsPrefixOf(path))
				return path.RelativeTo(projectPath).SetDevice(ProjectDevice);
			if (galleryPath != null && galleryPath.IsPrefixOf(path))
				return path.RelativeTo(galleryPath).SetDevice(GalleryDevice);
			return path;
		}
		#endregion
	}
}
