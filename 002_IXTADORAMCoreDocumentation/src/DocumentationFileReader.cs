/*
 * Loads a documentation tree from XML into an existing DocumentationRoot and replaces what the
 * root held before. The file and stream overloads open the input and pass it to Read(XmlReader).
 * That method checks the root element, clears the root, copies its id and name, reads an optional
 * properties block, and then hands off to ReadContainer. ReadContainer walks the child elements
 * recursively, builds sections, links and project-data entries, and adds each one to its parent
 * container in document order. Relative paths with a project or gallery device prefix are resolved
 * against the project root folder and the gallery location, which the constructor captures once
 * for the reader's lifetime.
 */
using System;
using System.IO;
using System.Xml;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Util;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation
{
    /// <summary>
    /// Holds one target root and the two base paths. A reader can be reused for several reads, and
    /// each successful read replaces the root's contents.
    /// </summary>
    public class DocumentationFileReader
    {
        #region public constants

        /// <summary>
        /// Element and attribute names of the documentation XML format. Sections, links and project
        /// data share the same id, name and exportName attribute names.
        /// </summary>
        public const string XmlElemDocumentation = "documentation";
        public const string XmlAttrDocumentationId = "id";
        public const string XmlAttrDocumentationName = "name";

        public const string XmlElemSection = "section";
        public const string XmlAttrSectionId = "id";
        public const string XmlAttrSectionName = "name";
        public const string XmlAttrSectionExportName = "exportName";
        public const string XmlElemSectionDescription = "description";

        public const string XmlElemLink = "link";
        public const string XmlAttrLinkId = "id";
        public const string XmlAttrLinkName = "name";
        public const string XmlAttrLinkExportName = "exportName";
        public const string XmlAttrLinkPath = "path";

        public const string XmlElemProjectData = "projectData";
        public const string XmlAttrProjectDataId = "id";
        public const string XmlAttrProjectDataName = "name";
        public const string XmlAttrProjectDataExportName = "exportName";
        public const string XmlAttrProjectDataMappingFileId = "mappingFileId";
        public const string XmlAttrProjectDataFlattenHierarchy = "flattenHierarchy";
        public const string XmlElemProjectDataObject = "object";
        public const string XmlAttrProjectDataObjectPath = "path";

        public const string XmlElemProperties = "properties";

        #endregion

        #region public constants

        /// <summary>
        /// Defaults used when an attribute is missing: exportName is true and flattenHierarchy is
        /// false. A value that is present goes through bool.Parse, so anything other than true or
        /// false (case-insensitive) throws a FormatException, which Read(XmlReader) reports as an
        /// unknown-exception problem.
        /// </summary>
        public const bool ObjAttrDefValExportName = true;
        /// <summary>
        /// Attribute text for the non-default value of each flag, the opposite of the default
        /// above.
        /// </summary>
        public const string XmlAttrValExportName = "false";

        public const bool ObjAttrDefValFlattenHierarchy = false;
        public const string XmlAttrValFlattenHierarchy = "true";

        #endregion

        #region protected fields

        /// <summary>
        /// Tree filled by Read. It is cleared only after the documentation element has been found.
        /// </summary>
        protected DocumentationRoot root;

        /// <summary>
        /// Root folder of the project that owns the root's documentation file. It is null when
        /// there is no file, no project, or the root folder is not an IFolder, and then project:
        /// paths are left unresolved.
        /// </summary>
        protected IPath projectPath;
        /// <summary>
        /// Gallery base location, read once here, so later changes to the gallery location do not
        /// affect this reader.
        /// </summary>
        protected IPath galleryPath;

        #endregion

        #region public methods

        public DocumentationFileReader(DocumentationRoot root)
        {
            this.root = root;
            // Each null-conditional step falls through to null, and the type pattern rejects a
            // null or non-IFolder root folder, so a missing link in the chain gives a null
            // projectPath rather than an exception.
            this.projectPath = DocumentationFileManager.GetFile(root)?.Project?.RootFolder is IFolder rootFolder ? new Path(rootFolder.URI) : null;
            this.galleryPath = GalleryRoot.Instance.Location;
        }

        /// <summary>
        /// Never throws to the caller. A missing file is raised as a CoreException and caught at
        /// once, so it and any read failure end up only in the plugin log.
        /// </summary>
        public void Read(string fileName, IProgressMonitor monitor)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    throw new CoreException(
                        new Status(
                            StatusSeverities.Error,
                            DocumentationPlugin.Identifier,
                            0,
                            DocumentationPlugin.Message.Format("DocReader.FileNotFound", fileName),
                            null
                        )
                    );
                }
                // Opens the file read-only. The stream is read inside a progress task with a
                // sub-monitor of 100 units built from the stream, and both are disposed when the
                // read ends.
                using (Stream source = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    using (ProgressMonitor.Task(monitor, string.Empty))
                        Read(source, ProgressMonitor.StreamSubMonitorFor(monitor, 100, source));
            }
            catch (CoreException ex)
            {
                DocumentationPlugin.Log(ex.Status);
            }
            catch (Exception exception)
            {
                DocumentationPlugin.Log(exception);
            }
        }

        /// <summary>
        /// Like the file overload, this one logs instead of propagating. That includes the
        /// aggregated CoreException that Read(XmlReader) throws.
        /// </summary>
        public void Read(Stream input, IProgressMonitor monitor)
        {
            try
            {
                // A null XmlResolver stops the reader from fetching external DTDs or entities that
                // the input refers to.
                XmlReader reader = new XmlTextReader(input) { XmlResolver = null };
                Read(reader, monitor);
            }
            catch (CoreException ex)
            {
                DocumentationPlugin.Log(ex.Status);
            }
            catch (Exception exception)
            {
                DocumentationPlugin.Log(exception);
            }
        }

        /// <summary>
        /// The only overload that throws. Failures are gathered into a MultiStatus and rethrown as
        /// one CoreException after the progress task closes. Cancellation is swallowed without a
        /// problem entry, so a cancelled read returns normally and leaves the root cleared and only
        /// partly filled.
        /// </summary>
        public void Read(XmlReader reader, IProgressMonitor monitor)
        {
            MultiStatus problems = new MultiStatus(
                DocumentationPlugin.Identifier,
                0,
                DocumentationPlugin.Message.GetString("DocReader.Problems"),
                null
            );
            monitor = ProgressMonitor.MonitorFor(monitor);
            try
            {
                string stringAttribute;

                using (var task = ProgressMonitor.Task(monitor, DocumentationPlugin.Message.GetString("DocReader.Progress")))
                {
                    // IsStartElement first moves past the XML declaration, whitespace and
                    // comments. A wrong root element throws before root.Clear, so in that case the
                    // root keeps its previous content.
                    if (!reader.IsStartElement(XmlElemDocumentation))
                    {
                        throw new CoreException(
                            new Status(
                                StatusSeverities.Error,
                                DocumentationPlugin.Identifier,
                                0,
                                DocumentationPlugin.Message.Format("DocReader.ElemExpected", XmlElemDocumentation),
                                null
                            )
                        );
                    }

                    // Clearing happens only after the root element has been validated, and before
                    // any attribute is applied.
                    root.Clear();

                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrDocumentationId)))
                        root.Id = stringAttribute;

                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrDocumentationName)))
                        root.Name = stringAttribute;

                    // For <documentation/> there is no end tag to consume, so the root ends up
                    // empty apart from its id and name.
                    if (reader.IsEmptyElement)
                    {
                        reader.ReadStartElement();
                    }
                    else
                    {
                        reader.ReadStartElement(XmlElemDocumentation);
                        // Root properties are read only when they are the first child. A
                        // properties element further down reaches ReadContainer, which skips it.
                        if (reader.IsStartElement(XmlElemProperties))
                        {
                            new PersistentPropertiesReader(root).Read(reader, monitor);
                        }
                        // ReadContainer stops on the documentation end tag without consuming it,
                        // and ReadEndElement then consumes it.
                        ReadContainer(root, reader, monitor, XmlElemDocumentation);
                        reader.ReadEndElement();
                    }
                }
            }
            catch (OperationCancelledException)
            {
            }
            catch (CoreException ce)
            {
                problems.Add(ce.Status);
            }
            catch (Exception ex)
            {
                // Anything else, such as an XmlException from malformed input or a FormatException
                // from a boolean attribute, becomes an error status that keeps the original
                // exception.
                problems.Add(
                    new Status(
                        StatusSeverities.Error,
                        DocumentationPlugin.Identifier,
                        0,
                        DocumentationPlugin.Message.GetString("DocReader.UnkownException"),
                        ex
                    )
                );
            }
            // Thrown after the using block, so the progress task is already closed when the caller
            // sees the problems.
            if (!problems.IsOK)
            {
                throw new CoreException(problems);
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Reads the children of an open element until that element's end tag, and leaves the end
        /// tag for the caller to consume. Precondition: the reader has just passed the parent's
        /// start tag. Nested sections recurse with "section" as the parent name, so each level
        /// stops at its own end tag.
        /// </summary>
        protected void ReadContainer(DocumentationContainer container, XmlReader reader, IProgressMonitor monitor, string parentElement)
        {
            // The loop continues while the reader is not on an end tag, or is on an end tag of a
            // different element. Unknown elements and stray text are skipped one node at a time.
            while (reader.MoveToContent() != XmlNodeType.EndElement || reader.LocalName != parentElement)
            {
                string stringAttribute;

                if (reader.IsStartElement(XmlElemSection))
                {
                    DocumentationSection section = new DocumentationSection();
                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrSectionId)))
                        section.Id = stringAttribute;

                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrSectionName)))
                        section.Name = stringAttribute;

                    // Unlike id and name, exportName is always assigned, so an element without the
                    // attribute gets the default true.
                    stringAttribute = reader.GetAttribute(XmlAttrSectionExportName);
                    section.ExportName = stringAttribute != null ? bool.Parse(stringAttribute) : ObjAttrDefValExportName;

                    // An empty <section/> has no description, properties or children, so only its
                    // attributes are kept.
                    if (reader.IsEmptyElement)
                    {
                        reader.ReadStartElement();
                    }
                    else
                    {
                        reader.ReadStartElement(XmlElemSection);
                        // The order is fixed: the description, then properties, then the child
                        // items. A description or properties element that appears later is skipped
                        // by the recursive call.
                        if (reader.IsStartElement(XmlElemSectionDescription))
                        {
                            section.Description = reader.ReadElementString();
                        }
                        if (reader.IsStartElement(XmlElemProperties))
                        {
                            new PersistentPropertiesReader(section).Read(reader, monitor);
                        }
                        ReadContainer(section, reader, monitor, XmlElemSection);

                        reader.ReadEndElement();
                    }
                    container.Add(section);
                }
                else if (reader.IsStartElement(XmlElemLink))
                {
                    DocumentationLink link = new DocumentationLink();
                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrLinkId)))
                        link.Id = stringAttribute;

                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrLinkName)))
                        link.Name = stringAttribute;

                    stringAttribute = reader.GetAttribute(XmlAttrLinkExportName);
                    link.ExportName = stringAttribute != null ? bool.Parse(stringAttribute) : ObjAttrDefValExportName;

                    // A link path is resolved through GetAbsolutePath. A project: or gallery: path
                    // is rebased when its base is known, and otherwise it stays as written.
                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrLinkPath)))
                        link.Path = GetAbsolutePath(new Path(stringAttribute));

                    if (reader.IsEmptyElement)
                    {
                        reader.ReadStartElement();
                    }
                    else
                    {
                        reader.ReadStartElement(XmlElemLink);
                        // Inside a link only properties are read, and every other child is
                        // skipped. Cancellation is checked after each child.
                        while (reader.MoveToContent() != XmlNodeType.EndElement || reader.LocalName != XmlElemLink)
                        {
                            if (reader.IsStartElement(XmlElemProperties))
                            {
                                new PersistentPropertiesReader(link).Read(reader, monitor);
                            }
                            else
                                reader.Skip();
                            ProgressMonitor.CheckCancelled(monitor);
                        }
                        reader.ReadEndElement();
                    }
                    container.Add(link);
                }
                else if (reader.IsStartElement(XmlElemProjectData))
                {
                    DocumentationProjectData project = new DocumentationProjectData();
                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrProjectDataId)))
                        project.Id = stringAttribute;

                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrProjectDataName)))
                        project.Name = stringAttribute;

                    stringAttribute = reader.GetAttribute(XmlAttrProjectDataExportName);
                    project.ExportName = stringAttribute != null ? bool.Parse(stringAttribute) : ObjAttrDefValExportName;

                    // mappingFileId is stored as given, with no lookup.
                    if (null != (stringAttribute = reader.GetAttribute(XmlAttrProjectDataMappingFileId)))
                        project.MappingFileId = stringAttribute;

                    stringAttribute = reader.GetAttribute(XmlAttrProjectDataFlattenHierarchy);
                    project.FlattenHierarchy = stringAttribute != null ? bool.Parse(stringAttribute) : ObjAttrDefValFlattenHierarchy;


                    if (reader.IsEmptyElement)
                    {
                        reader.ReadStartElement();
                    }
                    else
                    {
                        reader.ReadStartElement(XmlElemProjectData);
                        // Object paths are collected here first, so project data whose children
                        // were all skipped keeps the ObjectPaths value it was constructed with.
                        var objectPaths = new System.Collections.Generic.List<string>();
                        while (reader.MoveToContent() != XmlNodeType.EndElement || reader.LocalName != XmlElemProjectData)
                        {
                            if (reader.IsStartElement(XmlElemProjectDataObject))
                            {
                                // An object element without a path attribute adds nothing.
                                if (null != (stringAttribute = reader.GetAttribute(XmlAttrProjectDataObjectPath)))
                                {
                                    // Paths beginning with "/" are stored exactly as written.
                                    // Other paths are made absolute. If projectPath is set, a path
                                    // under the project is made relative to it, for example
                                    // projectPath C:/Proj and C:/Proj/a/b give a/b. A path that
                                    // resolves to a project target with an XPath is then replaced
                                    // by that XPath.
                                    if (!stringAttribute.StartsWith("/"))
                                    {
                                        IPath path = GetAbsolutePath(new Path(stringAttribute));
                                        // Used as the stored value when there is no project root.
                                        stringAttribute = path.ToOSString();
                                        if (projectPath != null)
                                        {
                                            if (projectPath.IsPrefixOf(path))
                                                path = path.RelativeTo(projectPath);
                                            // A path outside the project stays absolute here, and
                                            // only a relative path is given to the target lookup
                                            // below.
                                            stringAttribute = path.ToOSString();
                                            if (DocumentationFileManager.GetFile(root)?.Project is IProject project2)
                                            {
                                                // A missing target or a null XPath keeps the path
                                                // string chosen above.
                                                var target = ObjectPathManager.GetTarget(path, project2);
                                                var xPath = target != null ? project2.GetXPath(target) : null;
                                                if (xPath != null)
                                                {
                                                    stringAttribute = xPath;
                                                }
                                            }
                                        }
                                    }
                                    objectPaths.Add(stringAttribute);
                                }
                                // Skip consumes the whole object element, including any children.
                                reader.Skip();
                            }
                            else if (reader.IsStartElement(XmlElemProperties))
                            {
                                new PersistentPropertiesReader(project).Read(reader, monitor);
                            }
                            else
                                reader.Skip();
                            ProgressMonitor.CheckCancelled(monitor);
                        }
                        // ObjectPaths is assigned only when at least one path was found.
                        if (objectPaths.Count > 0)
                        {
                            project.ObjectPaths = objectPaths.ToArray();
                        }
                        reader.ReadEndElement();
                    }
                    container.Add(project);
                }
                else
                    reader.Skip();
                // Checked once per child, so a cancel request takes effect between elements and
                // never part-way through one.
                ProgressMonitor.CheckCancelled(monitor);
            }
        }

        /// <summary>
        /// Absolute paths are returned unchanged. A project: or gallery: device path is appended to
        /// the matching base. Any other device, or a missing base, returns the path still relative.
        /// </summary>
        private IPath GetAbsolutePath(IPath path)
        {
            if (path.IsAbsolute)
                return path;

            if (path.Device == ProjectDevice)
            {
                if (projectPath != null)
                    return projectPath.Append(path);
            }
            else if (path.Device == GalleryDevice)
            {
                if (galleryPath != null)
                    return galleryPath.Append(path);
            }

            return path;
        }

        #endregion

        #region device name constants

        /// <summary>
        /// Compared against IPath.Device to choose the base path for relative references.
        /// </summary>
        public const string ProjectDevice = "project:";
        public const string GalleryDevice = "gallery:";
        #endregion

    }
}
