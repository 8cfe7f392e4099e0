/*
 * Models a gallery folder as a tree node that mirrors a directory on disk. Its constructor scans
 * the directory and recursively builds child folders and file elements, keeping only file names
 * that match the '|'-separated filter. The child list is a private list guarded by a lock on
 * itself, and readers get array snapshots taken under that lock. Location-based helpers resolve a
 * path by walking down from this folder one segment at a time, then add or remove elements in the
 * folder that holds that path. Adds, removes and moves are reported to the gallery root through
 * the OnElement methods, outside the lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXTADOR.AM.Core.Runtime;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    public class GalleryFolder : GalleryElement
    {
        /// <summary>
        /// Holds the source's lock while cloning each child through its own Clone, so a child
        /// folder copies its whole subtree; the copies are added without raising added
        /// notifications, and the filter string is shared.
        /// </summary>
        public GalleryFolder(GalleryFolder other)
            : base(other)
        {
            lock (other.children)
            {
                int size = other.children.Count;
                children = new List<GalleryElement>(size);
                lock (children)
                {
                    for (int i = 0; i < size; i++)
                    {
                        children.Add((GalleryElement)other.children[i].Clone());
                    }
                }
            }
            filter = other.filter;
        }

        #region Construction & Destruction
        public GalleryFolder(GalleryFolder parent, string location)
            : this(parent, new Path(location))
        {
        }
        
        public GalleryFolder(GalleryFolder parent, IPath location)
            : this(parent, location, null)
        {
        }

        public GalleryFolder(GalleryFolder parent, string location, string filter)
            : this(parent, new Path(location), filter)
        {   
        }
        
        public GalleryFolder(GalleryFolder parent, IPath location, string filter)
            : base(parent, location)
        {
            this.filter = filter;
            children = new List<GalleryElement>();
            Init();
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            return new GalleryFolder(this);
        }
        #endregion

        /// <summary>
        /// Returns a snapshot taken under the lock, so callers can iterate while other threads
        /// change the list; an empty folder gets the shared EmptyElements array rather than a new
        /// one.
        /// </summary>
        public GalleryElement[] Children
        {
            get
            {
                GalleryElement[] result;

                lock (children)
                {
                    result = children.Count > 0 ? children.ToArray() : EmptyElements;
                }

                return result;
            }
        }

        /// <summary>
        /// Filters by type under the lock and allocates the list only once a file is found, so a
        /// folder with no files returns the shared EmptyFiles array.
        /// </summary>
        public GalleryFile[] FileChildren
        {
            get
            {
                List<GalleryFile> result = null;
                lock (children)
                {
                    foreach (GalleryElement child in children)
                    {
                        if (child is GalleryFile)
                        {
                            if (result == null)
                                result = new List<GalleryFile>();
                            result.Add((GalleryFile)child);
                        }
                    }
                }

                if (result == null)
                    return EmptyFiles;
                return result.ToArray();
            }
        }

        /// <summary>
        /// Same pattern as FileChildren, returning the shared EmptyFolders array when no child
        /// folder exists.
        /// </summary>
        public GalleryFolder[] FolderChildren
        {
            get
            {
                List<GalleryFolder> result = null;
                lock (children)
                {
                    foreach (GalleryElement child in children)
                    {
                        if (child is GalleryFolder)
                        {
                            if (result == null)
                                result = new List<GalleryFolder>();
                            result.Add((GalleryFolder)child);
                        }
                    }
                }

                if (result == null)
                    return EmptyFolders;
                return result.ToArray();
            }
        }

        /// <summary>
        /// Labels follow the order of the child list, because they are read from a FileChildren
        /// snapshot.
        /// </summary>
        public string[] GalleryFileLabels
        {
            get
            {
                List<string> result = new List<string>();
                foreach (GalleryFile file in FileChildren)
                {
                    result.Add(file.Label);
                }
                return result.ToArray();
            }
        }

        public string[] GalleryFolderLabels
        {
            get
            {
                List<string> result = new List<string>();
                foreach (GalleryFolder folder in FolderChildren)
                {
                    result.Add(folder.Label);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Null means every file is listed; otherwise it holds '|'-separated search patterns that
        /// Init applies. Setting it does not rescan the folder.
        /// </summary>
        public string Filter
        {
            get
            {
                return filter;
            }
            protected set
            {
                filter = value;
            }
        }

        #region Child element handling
        /// <summary>
        /// Null is ignored, and duplicates are not checked here, so the location helpers call
        /// ContainsElement first; the notification is raised after the lock is released.
        /// </summary>
        public void AddChild(GalleryElement child)
        {
            if (child != null)
            {
                lock (children)
                {
                    children.Add(child);
                }
                OnElementAdded(child);
            }
        }

        /// <summary>
        /// The removed notification is raised whether or not the child was actually in the list.
        /// </summary>
        public void RemoveChild(GalleryElement child)
        {
            if (child != null)
            {
                lock (children)
                {
                    children.Remove(child);
                }

                OnElementRemoved(child);
            }
        }

        /// <summary>
        /// Uses exact, case-sensitive string equality against each direct child's OS path with no
        /// normalization, so the caller must pass the same form that ToOSString produces; returns
        /// the first match or null.
        /// </summary>
        public GalleryElement FindDirectChildByLocation(string location)
        {
            lock (children)
            {
                foreach (GalleryElement child in children)
                {
                    if (child.Location.ToOSString() == location)
                        return child;
                }
            }
            return null;
        }

        /// <summary>
        /// The path must start with this folder's location, and each leading segment of the
        /// remainder selects a child folder until one segment is left. That last segment is looked
        /// up among the current folder's direct children by the full original string. Example: this
        /// folder at C:\G and location C:\G\a\b.doc give remainder a\b.doc; folder a is chosen, the
        /// remainder becomes b.doc, and a's children are searched for C:\G\a\b.doc. Any failed step
        /// returns null.
        /// </summary>
        public GalleryElement FindElementByLocation(string location)
        {
            if (location == null) return null;

            IPath absoluteLocation = new Path(location);

            if (!Location.IsPrefixOf(absoluteLocation))
                return null;

            GalleryFolder currentFolder = this;
            IPath relativeLocation = absoluteLocation.RelativeTo(currentFolder.Location);

            while (relativeLocation.SegmentCount > 0)
            {
                if (relativeLocation.SegmentCount == 1)
                {
                    return currentFolder.FindDirectChildByLocation(location);
                }

                // SegmentCount is greater than 1, traverse the folders
                string nextSegment = relativeLocation.GetSegment(0);
                bool childFound = false;
                foreach (GalleryFolder folder in currentFolder.FolderChildren)
                {
                    // A child folder matches when its location relative to the current folder ends
                    // in the wanted segment.
                    if (folder.Location.RelativeTo(currentFolder.Location).LastSegment == nextSegment)
                    {
                        currentFolder = folder;
                        relativeLocation = relativeLocation.RemoveFirstSegments(1);
                        childFound = true;
                        break;
                    }
                }

                if (!childFound) return null;
            }

            // Reached only when the remainder was empty from the start, meaning the location names
            // this folder itself, because the loop otherwise returns once one segment remains.
            if (relativeLocation.SegmentCount == 0)
                return this;
            return null;
        }

        /// <summary>
        /// The target folder is found by dropping the last segment of the path; nothing happens if
        /// that folder is not in the tree or already holds this same instance. The element's own
        /// location is never compared with the path.
        /// </summary>
        public void AddElementAtLocation(string location, GalleryElement element)
        {
            if (location == null) return;

            IPath absoluteLocation = new Path(location);
            IPath containingFolderLocation = absoluteLocation.RemoveLastSegments(1);
            GalleryFolder containingFolder = FindElementByLocation(containingFolderLocation.ToOSString()) as GalleryFolder;
            if (containingFolder == null) return;

            if (!containingFolder.ContainsElement(element))
            {
                containingFolder.AddChild(element);
            }
        }

        /// <summary>
        /// Skipped if a direct child already has this path string. The new folder inherits the
        /// containing folder's filter, and its constructor scans the directory, so its contents
        /// appear at once.
        /// </summary>
        public void AddNewFolderAtLocation(string location)
        {
            if (location == null) return;

            IPath absoluteLocation = new Path(location);
            IPath containingFolderLocation = absoluteLocation.RemoveLastSegments(1);
            GalleryFolder containingFolder = FindElementByLocation(containingFolderLocation.ToOSString()) as GalleryFolder;
            if (containingFolder == null) return;

            if (!containingFolder.ContainsElement(location))
            {
                GalleryFolder galleryFolder = new GalleryFolder(containingFolder, location, containingFolder.filter);
                containingFolder.AddChild(galleryFolder);
            }
        }

        /// <summary>
        /// FileExtension is compared here without a leading dot, whereas Init compares
        /// FileInfo.Extension with one. Duplicates are detected by path string before anything is
        /// created, and mapping files are read before they are added.
        /// </summary>
        public virtual void AddNewFileAtLocation(string location)
        {
            if (location == null) return;

            IPath absoluteLocation = new Path(location);
            IPath containingFolderLocation = absoluteLocation.RemoveLastSegments(1);
            GalleryFolder containingFolder = FindElementByLocation(containingFolderLocation.ToOSString()) as GalleryFolder;
            if (containingFolder == null) return;

            if (!containingFolder.ContainsElement(location))
            {
                if (absoluteLocation.FileExtension == "mapping")
                {
                    GalleryMappingFile galleryMappingFile = new GalleryMappingFile(containingFolder, location);
                    galleryMappingFile.Read();
                    if (!containingFolder.ContainsElement(galleryMappingFile))
                    {
                        containingFolder.AddChild(galleryMappingFile);
                    }
                }
                else
                {
                    GalleryFile galleryFile = new GalleryFile(containingFolder, location);
                    if (!containingFolder.ContainsElement(galleryFile))
                    {
                        containingFolder.AddChild(galleryFile);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the element from its own parent, which may be any folder below this one; unknown
        /// paths and elements without a parent are ignored.
        /// </summary>
        public void RemoveElementAtLocation(string location)
        {
            if (location == null) return;

            GalleryElement element = FindElementByLocation(location);
            if (element == null) return;

            GalleryFolder parentFolder = element.Parent;
            if (parentFolder == null) return;

            parentFolder.RemoveChild(element);
        }
        #endregion

        /// <summary>
        /// Clears the list first, then adds a child folder for each non-hidden subdirectory, whose
        /// constructor runs Init in turn, so the whole subtree is scanned. Files are listed once
        /// per pattern, e.g. "*.docx|*.dotx" gives two GetFiles calls, and a null filter gives
        /// "*.*". Because the constructor calls this virtual method, an override runs before the
        /// derived constructor body.
        /// </summary>
        protected virtual void Init()
        {
            Clear();

            // sanity check
            if (Location == null) return;

            DirectoryInfo folder = new DirectoryInfo(Location.ToOSString());

            foreach (DirectoryInfo subdirs in folder.GetDirectories())
            {
                if ((subdirs.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                GalleryFolder galleryFolder = new GalleryFolder(this, subdirs.FullName, filter);
                AddChild(galleryFolder);
            }
            string[] fileFilters = (filter == null) ? new string[1] { "*.*" } : filter.Split('|');
            foreach (string fileFilter in fileFilters)
            {
                foreach (FileInfo file in folder.GetFiles(fileFilter))
                {
                    if ((File.GetAttributes(file.FullName) & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                    if (file.Extension == ".mapping")
                    {
                        GalleryMappingFile galleryMappingFile = new GalleryMappingFile(this, file.FullName);
                        galleryMappingFile.Read();
                        AddChild(galleryMappingFile);
                    }
                    else
                    {
                        GalleryFile galleryFile = new GalleryFile(this, file.FullName);
                        AddChild(galleryFile);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the list under the lock, then reports each removed direct child straight to the
        /// root outside the lock. Descendants are not reported, and an already empty folder reports
        /// nothing.
        /// </summary>
        protected virtual void Clear()
        {
            GalleryElement[] elements = null;
            lock (children)
            {
                if (children.Count == 0) return;

                elements = children.ToArray();
                children.Clear();
            }

            GalleryRoot galleryRoot = Root;
            if (galleryRoot != null)
            {
                for (int i = 0, n = elements.Length; i < n; i++)
                {
                    galleryRoot.OnElementRemoved(elements[i]);
                }
            }
        }

        /// <summary>
        /// Uses reference identity, so a distinct instance for the same path is not found.
        /// </summary>
        public virtual bool ContainsElement(GalleryElement element)
        {
            lock (children)
            {
                foreach (GalleryElement child in children)
                {
                    if (ReferenceEquals(child, element))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public virtual bool ContainsElement(string location)
        {
            lock (children)
            {
                foreach (GalleryElement child in children)
                {
                    if (child.Location.ToOSString() == location)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebases every direct child onto the new path while keeping each child's last segment:
        /// moving C:\G\a to C:\G\b turns child C:\G\a\x.doc into C:\G\b\x.doc. A child folder's own
        /// setter repeats this for its subtree, and a null location leaves children with bare
        /// relative names.
        /// </summary>
        public override IPath Location
        {
            get
            {
                return base.Location;
            }

            set
            {
                base.Location = value;

                // update location of children
                GalleryElement child;
                IPath childPath;
                string lastSegment;
                lock (children)
                {
                    for (int i = 0, n = children.Count; i < n; i++)
                    {
                        child = children[i];
                        childPath = child.Location;
                        lastSegment = childPath == null ? null : childPath.LastSegment;
                        if (lastSegment != null)
                        {
                            child.Location = value == null ? new Path(lastSegment) : value.Append(lastSegment);
                        }
                    }
                }
                // Only this folder is reported here; child folders report themselves through their
                // own setter.
                OnElementModified(this);
            }
        }

        /// <summary>
        /// Shared zero-length results, so empty folders allocate no new arrays.
        /// </summary>
        public static readonly GalleryElement[] EmptyElements = new GalleryElement[0];
        public static readonly GalleryFile[] EmptyFiles = new GalleryFile[0];
        public static readonly GalleryFolder[] EmptyFolders = new GalleryFolder[0];

        /// <summary>
        /// Forwarding is skipped when no root exists or when this folder is the root itself, so the
        /// call does not come back to the same object.
        /// </summary>
        public virtual void OnElementAdded(GalleryElement element)
        {
            GalleryRoot root = Root;
            if (root != null && root != this)
                root.OnElementAdded(element);
        }

        public virtual void OnElementRemoved(GalleryElement element)
        {
            GalleryRoot root = Root;
            if (root != null && root != this)
                root.OnElementRemoved(element);
        }

        public virtual void OnElementModified(GalleryElement element)
        {
            GalleryRoot root = Root;
            if (root != null && root != this)
                root.OnElementModified(element);
        }

        /// <summary>
        /// Every access after construction takes a lock on this list, and outside code only sees
        /// array snapshots of it.
        /// </summary>
        private readonly List<GalleryElement> children;
        /// <summary>
        /// Passed on to the subfolders that Init and AddNewFolderAtLocation create.
        /// </summary>
        protected string filter;
    }
}
