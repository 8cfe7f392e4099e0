/*
 * Keeps the single in-memory gallery that mirrors a folder on disk holding six fixed subfolders:
 * doclets, mapper files, section templates, export templates, default parts and content templates.
 * It publishes them through static fields, along with the default files found in the default-parts
 * folder. The root location comes from a persistent plug-in property that falls back to a folder
 * under the plug-in state location; changing that property moves the root, rebuilds the tree and
 * clears gallery-related undo history. Init creates missing folders, wraps each one in a head
 * folder and points a file watcher at the root. The watcher's created, deleted and renamed events
 * then add or drop head folders as those subfolders appear or vanish.
 */
using System;
using System.IO;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    /// <summary>
    /// A gallery of doclets and mappings.
    /// See contents of Documentation plug-in state location.
    /// </summary>
    public class GalleryRoot : GalleryFolder
    {
        /// <summary>
        /// Default absolute path of the gallery on disk
        /// </summary>
        public static IPath galleryRootDefaultAbsoluteLocation = DocumentationPlugin.Instance.StateLocation.Append( DefaultGalleryRootLocation );

        #region Gallery path properties

        /// <summary>
        /// Name of the saved property that contains the path to the gallery root
        /// </summary>
        public const string GalleryRootLocationProperty = "GalleryRootLocation";

        public const string LabelResourceNamePrefix = "GalleryLabel.";

        /// <summary>
        /// Name of the subfolder containing Doclets
        /// </summary>
        public const string DocletsFolderRelativePath = "Export Doclets";

        /// <summary>
        /// Name of the subfolder containing mapper files
        /// </summary>
        public const string MappingsFolderRelativePath = "Mapper Files";

        /// <summary>
        /// Name of the subfolder containing section templates
        /// </summary>
        public const string SectionsFolderRelativePath = "Section Templates";

        public const string TemplatesFolderRelativePath = "Export Templates";
        public const string DefaultsFolderRelativePath = "Default Parts";
        public const string ContentTemplatesFolderRelativePath = "Content Templates";

        /// <summary>
        /// Default part names without extension; Init compares each file in the default-parts
        /// folder against these after stripping its extension.
        /// </summary>
        public const string DefaultMappingFileName = "Mapper File";
        public const string DefaultDocletFileName = "Doclet";
        public const string DefaultSectionFileName = "Section";
        public const string DefaultTemplateFileName = "Export Template";

        /// <summary>
        /// Extensions here keep the leading separator, so they compare against a name that includes
        /// the dot.
        /// </summary>
        public static readonly string[] WordFileExtensions = {
                                                                ".doc",
                                                                ".docx",
                                                                ".dot",
                                                                ".dotx"
                                                             };

        /// <summary>
        /// Name of the gallery root folder, relative to the plug-in state location.
        /// </summary>
        public const string DefaultGalleryRootLocation = "Library";

        /// <summary>
        /// The rtf extension without a separator, next to the dotted forms used for doclets and
        /// sections; those two dotted constants hold the same value.
        /// </summary>
        public const string RtfFileExtension = "rtf";
        public const string DocletsExtension = ".rtf";
        public const string SectionsExtension = ".rtf";

        /// <summary>
        /// File filter used for the package of doclets in the gallery
        /// </summary>
        public const string DocletsFolderFilter = "*.rtf";

        public const string MappingFilesExtension = ".mapping";
        /// <summary>
        /// Same extension as MappingFilesExtension but without the leading dot, for comparisons
        /// against bare extensions.
        /// </summary>
        public const string MappingFilesExtensionNoSeparator = "mapping";

        /// <summary>
        /// File filter used for the package of mappings in the gallery
        /// </summary>
        public const string MappingsFolderFilter = "*.mapping";

        /// <summary>
        /// File filter used for the package of section templates in the gallery
        /// </summary>
        public const string SectionsFolderFilter = "*.rtf";

        /// <summary>
        /// File filter used for the package of export templates in the gallery
        /// </summary>
        public const string TemplatesFolderFilter = "*.doc|*.docx|*.dot|*.dotx";
        /// <summary>
        /// Patterns are joined with '|'; the defaults folder accepts every kind of gallery file
        /// except content templates.
        /// </summary>
        public const string DefaultsFolderFilter = "*.doc|*.docx|*.dot|*.dotx|*.rtf|*.mapping";
        /// <summary>
        /// The '|'-separated full names of the expected default parts; each base name equals one of
        /// the Default*FileName constants above.
        /// </summary>
        public const string DefaultsFolderFileNames = "Doclet.rtf|Section.rtf|Mapper File.mapping|Export Template.doc|Export Template.dot|Export Template.docx|Export Template.dotx";

        public const string ContentTemplatesExtension = ".documentation";

        /// <summary>
        /// File filter used for the package of content templates in the gallery
        /// </summary>
        public const string ContentTemplatesFolderFilter = "*.documentation";

        #endregion

        #region Gallery folders and default files

        /// <summary>
        /// These head folders are static and are replaced by each Init and by the watcher handlers;
        /// a field is null while its folder is missing on disk or could not be created.
        /// </summary>
        public static GalleryHeadFolder DocletsFolder;
        public static GalleryMappingFilesHeadFolder MappingFilesFolder;
        public static GalleryHeadFolder SectionTemplatesFolder;
        public static GalleryHeadFolder ExportTemplatesFolder;
        public static GalleryHeadFolder DefaultsFolder;
        public static GalleryHeadFolder ContentTemplatesFolder;

        /// <summary>
        /// Set by Init from the default-parts folder; Init assigns only on a name match, so a
        /// missing file leaves the previous value in place.
        /// </summary>
        public static GalleryFile DefaultDocletFile;
        public static GalleryFile DefaultMappingFile;
        public static GalleryFile DefaultSectionFile;
        public static GalleryFile DefaultTemplateFile;

        #endregion

        #region Private attributes

        /// <summary>
        /// Watches only the root directory, not its subfolders; it is created once in the
        /// constructor and pointed at the current root by each Init.
        /// </summary>
        private DelayedFileSystemWatcher fileWatcher;

        #endregion

        /// <summary>
        /// Protected, so the gallery is normally obtained through Instance; the base receives no
        /// parent, which makes this the top of the tree.
        /// </summary>
        protected GalleryRoot( IPath location )
            : base( null, location )
        {
            InitFileWatcher();
        }

        #region Querying

        /// <summary>
        /// Provides access to the global gallery.
        /// </summary>
        public static GalleryRoot Instance
        {
            get
            {
                // Lazy creation: the root is built on first access and cached in the static field.
                if ( instance == null )
                {
                    // Reads the persisted root location, falling back to the default absolute
                    // location in OS form when none is stored.
                    string location = DocumentationPlugin.Instance.Descriptor.GetPersistentProperty(
                        GalleryRootLocationProperty, galleryRootDefaultAbsoluteLocation.ToOSString() );

                    // Subscribes to property changes so later edits of the location property move
                    // this gallery; because this sits inside the null check, it runs on every
                    // access while instance is still null.
                    DocumentationPlugin.Instance.Descriptor.PropertyChanged += new PropertyChangedHandler( Descriptor_PropertyChanged );

                    // With a null location no root is created, and Instance returns null.
                    if ( location != null )
                    {
                        IPath locationPath = new Path( location );
                        instance = new GalleryRoot( locationPath );
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Reacts only to changes of the root-location property that carry a string value; other
        /// properties and non-string values are ignored.
        /// </summary>
        static void Descriptor_PropertyChanged( object sender, PropertyChangedArgs pca )
        {
            if ( pca.Name != GalleryRootLocationProperty )
                return;

            if ( pca.NewValue != null && pca.NewValue is string )
            {
                string newValue = ( string )pca.NewValue;

                IPath location = new Path( newValue );

                // Goes through the Location setter, which clears and rebuilds the tree and raises
                // the location and reload events.
                Instance.Location = location;
                // When the new location is the default, the stored property is reset to null so
                // the default is computed again on the next start instead of being pinned.
                if ( location.Equals( galleryRootDefaultAbsoluteLocation ) )
                {
                    DocumentationPlugin.Instance.Descriptor.SetPersistentProperty( pca.Name, null );
                }

                // Clears all commands that affect the gallery, since the entire gallery is gone and we don't want the UI
                // in an incorrect state in doclet/section editor
                UndoStackUtility.Instance.ClearAll( new GalleryTransactionFilter() );
            }
        }

        /// <summary>
        /// Cached singleton behind Instance; protected so subclasses can reach it.
        /// </summary>
        protected static GalleryRoot instance = null;

        /// <summary>
        /// Absolute path to the gallery root folder where doclets and mappings
        /// are stored.
        /// </summary>
        public override IPath Location
        {
            get { return base.Location; }
            set
            {
                // Captured before the change so the RootLocationChanged event can report both the
                // old and the new path.
                IPath oldLocation = base.Location;
                if ( value != base.Location )
                {
                    // Clear runs before the new location is set and Init runs after, so children
                    // of the old root are dropped first and the new ones are built from the new
                    // path.
                    Clear();
                    base.Location = value;
                    Init();

                    // Listeners receive RootLocationChanged first and RootReloaded second.
                    OnRootLocationModified( oldLocation, value );
                    OnRootReloaded();
                }
            }
        }

        /// <summary>
        /// Returns true if the gallery structure exists on disk.
        /// </summary>
        public virtual bool ExistsOnDisk
        {
            get
            {
                // A null location counts as not on disk, which also stops Init from building any
                // folders.
                if ( Location == null )
                    return false;
                return Directory.Exists( Location.ToOSString() );
            }
        }

        public override GalleryRoot Root
        {
            get
            {
                // The gallery root is its own root, which ends any upward walk through parents.
                return this;
            }
        }

        /// <summary>
        /// Removes all children elements than reloads them.
        /// 
        /// This method is useful to refresh the gallery when new files
        /// or documents are added outside the gallery manager.
        /// </summary>
        public void Reload()
        {
            // Same Clear-then-Init order as the Location setter, but only RootReloaded is raised
            // because the location is unchanged.
            Clear();
            Init();
            OnRootReloaded();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds the tree for the current location: ensures the root directory exists, points the
        /// watcher at it, creates the six head folders and then picks the default files out of the
        /// default-parts folder.
        /// </summary>
        protected override void Init()
        {
            // Creation failures are logged rather than thrown; the existence check that follows
            // decides whether Init continues.
            if ( !ExistsOnDisk && Location != null )
            {
                string rootPath = Location.ToOSString();
                if ( !Directory.Exists( rootPath ) )
                {
                    try
                    {
                        Directory.CreateDirectory( rootPath );
                    }
                    catch ( Exception ex )
                    {
                        DocumentationPlugin.Log( ex );
                    }
                }
            }

            // The gallery can't be initialized if the root folder doesn't exists.
            if ( !ExistsOnDisk )
                return;

            // Points the watcher at the current root and turns it on, since it was created
            // disabled or for an earlier location.
            if ( fileWatcher != null )
            {
                fileWatcher.Path = Location.ToOSString();
                fileWatcher.EnableRaisingEvents = true;
            }

            // Each helper returns null when its directory cannot be created, and that null is what
            // gets stored in the static field.
            AddChild( DocletsFolder = CreateFolder( Location.Append( DocletsFolderRelativePath ), DocletsFolderFilter ) );
            AddChild( MappingFilesFolder = CreateMappingFilesFolder( Location.Append( MappingsFolderRelativePath ), MappingsFolderFilter ) );
            AddChild( SectionTemplatesFolder = CreateFolder( Location.Append( SectionsFolderRelativePath ), SectionsFolderFilter ) );
            AddChild( ExportTemplatesFolder = CreateFolder( Location.Append( TemplatesFolderRelativePath ), TemplatesFolderFilter ) );
            AddChild( DefaultsFolder = CreateDefaultsFolder( Location.Append( DefaultsFolderRelativePath ), DefaultsFolderFilter ) );
            AddChild( ContentTemplatesFolder = CreateFolder( Location.Append( ContentTemplatesFolderRelativePath ), ContentTemplatesFolderFilter ) );

            // Without a defaults folder there are no default parts to find.
            if ( DefaultsFolder == null )
                return;

            // Matching is by name without extension; for example, "Export Template.dotx" becomes
            // "Export Template" and sets DefaultTemplateFile. When several files share a base
            // name, the last one enumerated wins.
            foreach ( GalleryFile file in DefaultsFolder.FileChildren )
            {
                if ( file.Location != null )
                {
                    // Files with a null location are skipped.
                    string fileNameWithoutExtension = file.Location.RemoveFileExtension().LastSegment;

                    if ( fileNameWithoutExtension == DefaultMappingFileName )
                    {
                        DefaultMappingFile = file;
                        continue;
                    }

                    if ( fileNameWithoutExtension == DefaultSectionFileName )
                    {
                        DefaultSectionFile = file;
                        continue;
                    }

                    if ( fileNameWithoutExtension == DefaultTemplateFileName )
                    {
                        DefaultTemplateFile = file;
                        continue;
                    }

                    if ( fileNameWithoutExtension == DefaultDocletFileName )
                    {
                        DefaultDocletFile = file;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a GalleryHeadFolder, creating its folder on disk if needed.
        /// Returns null if the folder can't be created.
        /// </summary>
        protected GalleryHeadFolder CreateFolder( IPath folderPath, string folderFilter )
        {
            string osFolderPath = folderPath.ToOSString();
            if ( !Directory.Exists( osFolderPath ) )
            {
                try
                {
                    Directory.CreateDirectory( osFolderPath );
                }
                catch ( Exception ex )
                {
                    DocumentationPlugin.Log( ex );
                }
            }

            // The second check covers a creation that failed and was only logged; a head folder is
            // built only for a directory that really exists.
            if ( !Directory.Exists( osFolderPath ) )
                return null;

            return new GalleryHeadFolder( this, folderPath, folderFilter );
        }

        /// <summary>
        /// Creates a GalleryMappingFilesHeadFolder, creating its folder on disk if needed.
        /// Returns null if the folder can't be created.
        /// </summary>
        protected GalleryMappingFilesHeadFolder CreateMappingFilesFolder( IPath folderPath, string folderFilter )
        {
            string osFolderPath = folderPath.ToOSString();
            if ( !Directory.Exists( osFolderPath ) )
            {
                try
                {
                    Directory.CreateDirectory( osFolderPath );
                }
                catch ( Exception ex )
                {
                    DocumentationPlugin.Log( ex );
                }
            }

            if ( !Directory.Exists( osFolderPath ) )
                return null;

            // Same steps as CreateFolder, but wraps the directory in the mapping-files folder type
            // that MappingFilesFolder requires.
            return new GalleryMappingFilesHeadFolder( this, folderPath, folderFilter );
        }

        /// <summary>
        /// Creates a GalleryDefaultsHeadFolder, creating its folder on disk if needed.
        /// Returns null if the folder can't be created.
        /// </summary>
        protected GalleryDefaultsHeadFolder CreateDefaultsFolder( IPath folderPath, string folderFilter )
        {
            string osFolderPath = folderPath.ToOSString();
            if ( !Directory.Exists( osFolderPath ) )
            {
                try
                {
                    Directory.CreateDirectory( osFolderPath );
                }
                catch ( Exception ex )
                {
                    DocumentationPlugin.Log( ex );
                }
            }

            if ( !Directory.Exists( osFolderPath ) )
                return null;

            // Same steps again, producing the defaults folder type stored in DefaultsFolder.
            return new GalleryDefaultsHeadFolder( this, folderPath, folderFilter );
        }

        #endregion

        /// <summary>
        /// Cloning yields this very instance, so the gallery root stays a single object.
        /// </summary>
        public override object Clone()
        {
            return this;
        }

        #region Events handling

        /// <summary>
        /// Each event is raised by the matching On* method below, which checks for subscribers
        /// first.
        /// </summary>
        public event EventHandler<GalleryEventArgs> ElementAdded;
        public event EventHandler<GalleryEventArgs> ElementRemoved;
        public event EventHandler<GalleryEventArgs> ElementModified;
        public event EventHandler<GalleryRootLocationChangedEventArgs> RootLocationChanged;
        public event EventHandler RootReloaded;

        /// <summary>
        /// Raises the ElementAdded event for the given element.
        /// </summary>
        /// <param name="element">the element that was added.</param>
        public override void OnElementAdded( GalleryElement element )
        {
            if ( ElementAdded != null )
                ElementAdded( this, new GalleryEventArgs( element ) );
        }

        public override void OnElementRemoved( GalleryElement element )
        {
            if ( ElementRemoved != null )
                ElementRemoved( this, new GalleryEventArgs( element ) );
        }

        public override void OnElementModified( GalleryElement element )
        {
            if ( ElementModified != null )
                ElementModified( this, new GalleryEventArgs( element ) );
        }

        /// <summary>
        /// Called from the Location setter with the previous and the new root paths.
        /// </summary>
        public void OnRootLocationModified( IPath oldLocation, IPath newLocation )
        {
            if ( RootLocationChanged != null )
                RootLocationChanged( this, new GalleryRootLocationChangedEventArgs( oldLocation, newLocation ) );
        }

        public void OnRootReloaded()
        {
            if ( RootReloaded != null )
                RootReloaded( this, EventArgs.Empty );
        }

        #endregion

        /// <summary>
        /// Exact, case-sensitive match against the six subfolder names the gallery manages.
        /// </summary>
        public bool AcceptsDirectoryName( string directoryName )
        {
            return directoryName == DocletsFolderRelativePath ||
                directoryName == SectionsFolderRelativePath ||
                directoryName == TemplatesFolderRelativePath ||
                directoryName == ContentTemplatesFolderRelativePath ||
                directoryName == MappingsFolderRelativePath ||
                directoryName == DefaultsFolderRelativePath;
        }

        #region File monitoring for changes

        /// <summary>
        /// Initializes the fileWatcher that monitors the gallery
        /// on disk to refresh data when external changes are detected.
        /// </summary>
        private void InitFileWatcher()
        {
            // Disposes any earlier watcher before creating a new one, so only one watcher at a
            // time holds handlers on this root.
            if ( fileWatcher != null )
            {
                fileWatcher.Dispose();
                fileWatcher = null;
            }

            fileWatcher = new DelayedFileSystemWatcher();
            // Non-recursive, so only entries directly under the root, such as the six head
            // folders, reach the handlers below.
            fileWatcher.IncludeSubdirectories = false;
            // Name, directory-name, attribute and last-write changes are reported; the handlers
            // act only on created, deleted, renamed and error events.
            fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.LastWrite;
            fileWatcher.Created += new FileSystemEventHandler( fileWatcher_Created );
            fileWatcher.Deleted += new FileSystemEventHandler( fileWatcher_Deleted );
            fileWatcher.Renamed += new RenamedEventHandler( fileWatcher_Renamed );
            fileWatcher.Error += new ErrorEventHandler( fileWatcher_Error );

            // Kept off until a path is set, since the root directory may not exist yet.
            fileWatcher.EnableRaisingEvents = false;

            // When the root does not exist yet, Init enables the watcher later, after creating the
            // directory.
            if ( ExistsOnDisk )
            {
                fileWatcher.Path = this.Location.ToOSString();
                fileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Any watcher error, such as an overflowing event buffer, triggers a full reload so the
        /// tree matches the disk again.
        /// </summary>
        void fileWatcher_Error( object sender, ErrorEventArgs e )
        {
            string msg = e.GetException().Message;
            Reload();
        }

        /// <summary>
        /// Treats a rename as the removal of the old name followed by the addition of the new one;
        /// for example, renaming "Export Doclets" to "Old Doclets" drops DocletsFolder, and
        /// renaming it back rebuilds it.
        /// </summary>
        void fileWatcher_Renamed( object sender, RenamedEventArgs e )
        {
            // Check if one of the folders was renamed.
            // If so, initialize that folder to null.
            string oldName = e.OldName;
            if ( oldName == DocletsFolderRelativePath )
            {
                RemoveChild( DocletsFolder );
                DocletsFolder = null;
            }
            else
                if ( oldName == SectionsFolderRelativePath )
                {
                    RemoveChild( SectionTemplatesFolder );
                    SectionTemplatesFolder = null;
                }
                else
                    if ( oldName == TemplatesFolderRelativePath )
                    {
                        RemoveChild( ExportTemplatesFolder );
                        ExportTemplatesFolder = null;
                    }
                    else
                        if ( oldName == MappingsFolderRelativePath )
                        {
                            RemoveChild( MappingFilesFolder );
                            MappingFilesFolder = null;
                        }
                        else
                            if ( oldName == ContentTemplatesFolderRelativePath )
                            {
                                RemoveChild( ContentTemplatesFolder );
                                ContentTemplatesFolder = null;
                            }
                            else
                                if ( oldName == DefaultsFolderRelativePath )
                                {
                                    RemoveChild( DefaultsFolder );
                                    DefaultsFolder = null;
                                }

            // Check if a folder was created with a name we're searching.
            // If so, initialize that folder and add it to the children list
            string name = e.Name;
            // Adds a folder only when its field is null, so a folder already present is not added
            // twice; the head folder is built directly because the directory already exists.
            if ( name == DocletsFolderRelativePath &&
                DocletsFolder == null )
            {
                AddChild( DocletsFolder = new GalleryHeadFolder( this, Location.Append( DocletsFolderRelativePath ), DocletsFolderFilter ) );
            }
            else
                if ( name == SectionsFolderRelativePath &&
                    SectionTemplatesFolder == null )
                {
                    AddChild( SectionTemplatesFolder = new GalleryHeadFolder( this, Location.Append( SectionsFolderRelativePath ), SectionsFolderFilter ) );
                }
                else
                    if ( name == TemplatesFolderRelativePath &&
                        ExportTemplatesFolder == null )
                    {
                        AddChild( ExportTemplatesFolder = new GalleryHeadFolder( this, Location.Append( TemplatesFolderRelativePath ), TemplatesFolderFilter ) );
                    }
                    else
                        if ( name == MappingsFolderRelativePath &&
                            MappingFilesFolder == null )
                        {
                            AddChild( MappingFilesFolder = new GalleryMappingFilesHeadFolder( this, Location.Append( MappingsFolderRelativePath ), MappingsFolderFilter ) );
                        }
                        else
                            if ( name == DefaultsFolderRelativePath &&
                                DefaultsFolder == null )
                            {
                                // Re-adding the defaults folder here does not rescan it for
                                // default files; only Init assigns those statics.
                                AddChild( DefaultsFolder = new GalleryDefaultsHeadFolder( this, Location.Append( DefaultsFolderRelativePath ), DefaultsFolderFilter ) );
                            }
                            else
                                if ( name == ContentTemplatesFolderRelativePath &&
                                    ContentTemplatesFolder == null )
                                {
                                    AddChild( ContentTemplatesFolder = new GalleryHeadFolder( this, Location.Append( ContentTemplatesFolderRelativePath ), ContentTemplatesFolderFilter ) );
                                }
        }

        /// <summary>
        /// Drops the head folder whose directory was deleted and nulls its field; deletions of any
        /// other entry under the root are ignored.
        /// </summary>
        void fileWatcher_Deleted( object sender, FileSystemEventArgs e )
        {
            // Check if one of the folders was removed.
            // If so, initialize that folder to null.
            string name = e.Name;
            if ( name == DocletsFolderRelativePath )
            {
                RemoveChild( DocletsFolder );
                DocletsFolder = null;
            }
            else
                if ( name == SectionsFolderRelativePath )
                {
                    RemoveChild( SectionTemplatesFolder );
                    SectionTemplatesFolder = null;
                }
                else
                    if ( name == TemplatesFolderRelativePath )
                    {
                        RemoveChild( ExportTemplatesFolder );
                        ExportTemplatesFolder = null;
                    }
                    else
                        if ( name == MappingsFolderRelativePath )
                        {
                            RemoveChild( MappingFilesFolder );
                            MappingFilesFolder = null;
                        }
                        else
                            if ( name == ContentTemplatesFolderRelativePath )
                            {
                                RemoveChild( ContentTemplatesFolder );
                                ContentTemplatesFolder = null;
                            }
                            else
                                if ( name == DefaultsFolderRelativePath )
                                {
                                    RemoveChild( DefaultsFolder );
                                    DefaultsFolder = null;
                                }
        }

        /// <summary>
        /// Builds a head folder when one of the six subfolders appears, using the same folder types
        /// and filters as Init; the null checks keep an existing folder from being added twice, and
        /// other created entries are ignored.
        /// </summary>
        void fileWatcher_Created( object sender, FileSystemEventArgs e )
        {
            // Check if a folder was created with a name we're searching.
            // If so, initialize that folder and add it to the children list
            if ( e.Name == DocletsFolderRelativePath &&
                DocletsFolder == null )
            {
                AddChild( DocletsFolder = new GalleryHeadFolder( this, Location.Append( DocletsFolderRelativePath ), DocletsFolderFilter ) );
            }
            else
                if ( e.Name == SectionsFolderRelativePath &&
                    SectionTemplatesFolder == null )
                {
                    AddChild( SectionTemplatesFolder = new GalleryHeadFolder( this, Location.Append( SectionsFolderRelativePath ), SectionsFolderFilter ) );
                }
                else
                    if ( e.Name == TemplatesFolderRelativePath &&
                        ExportTemplatesFolder == null )
                    {
                        AddChild( ExportTemplatesFolder = new GalleryHeadFolder( this, Location.Append( TemplatesFolderRelativePath ), TemplatesFolderFilter ) );
                    }
                    else
                        if ( e.Name == MappingsFolderRelativePath &&
                            MappingFilesFolder == null )
                        {
                            AddChild( MappingFilesFolder = new GalleryMappingFilesHeadFolder( this, Location.Append( MappingsFolderRelativePath ), MappingsFolderFilter ) );
                        }
                        else
                            if ( e.Name == DefaultsFolderRelativePath &&
                                DefaultsFolder == null )
                            {
                                AddChild( DefaultsFolder = new GalleryDefaultsHeadFolder( this, Location.Append( DefaultsFolderRelativePath ), DefaultsFolderFilter ) );
                            }
                            else
                                if ( e.Name == ContentTemplatesFolderRelativePath &&
                                    ContentTemplatesFolder == null )
                                {
                                    AddChild( ContentTemplatesFolder = new GalleryHeadFolder( this, Location.Append( ContentTemplatesFolderRelativePath ), ContentTemplatesFolderFilter ) );
                                }
        }

        #endregion
    }
}
