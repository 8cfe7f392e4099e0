namespace IXTADOR.AM.Core.Documentation.Gallery
{
	using System;
	using System.IO;

	using IXTADOR.AM.Core.Runtime;
	using Path = IXTADOR.AM.Core.Runtime.Path;

	/// <summary>
	/// Implements the model of the head folder in a <see cref="KTGallery"/>
	/// </summary>
	public class GalleryHeadFolder : GalleryFolder
	{
		#region Fields

		private readonly DelayedFileSystemWatcher fileWatcher;
		private string[] fileExtensions;

		#endregion

		/// <summary>
		/// Initializes the instance of the <b>HeadFolderModel</b> with the specified settings.
		/// </summary>
		/// <param name="parent">the parent folder</param>
		/// <param name="location">the root location in the file system</param>
		public GalleryHeadFolder(GalleryFolder parent, string location, string filter)
			: this(parent, new Path(location), filter)
		{
		}

		/// <summary>
		/// Initializes the instance of the <b>HeadFolderModel</b> with the specified settings.
		/// </summary>
		/// <param name="parent">the parent folder</param>
		/// <param name="location">the root location in the file system</param>
		public GalleryHeadFolder(GalleryFolder parent, IPath location, string filter)
			: base(parent, location, filter)
		{
			// A filter like "*.doc|*.dot" yields the extensions "doc" and "dot"; with no filter
			// the single entry "*.*" yields "*". Every entry must begin with two characters to
			// drop, or Substring throws.
			string[] fileFilters = (this.filter != null) ? this.filter.Split('|') : new string[] { "*.*" };
			this.fileExtensions = new string[fileFilters.Length];
			for (int i = 0, size = fileFilters.Length; i < size; i++)
			{
				// removes the '*.' from the beginning of the extension
				fileExtensions[i] = fileFilters[i].Substring(2);
			}
			// The watcher must exist before InitFileWatcher runs, because that method and the
			// Location setter both write to it.
			fileWatcher = new DelayedFileSystemWatcher();
			InitFileWatcher();
		}

		#region API properties

		/// <summary>
		/// Determines whether the head folder reacts to changes to this gallery in the OS
		/// </summary>
		public virtual bool EnableFileWatcher
		{
			get { return fileWatcher.EnableRaisingEvents; }
			set { fileWatcher.EnableRaisingEvents = value; }
		}

		/// <summary>
		/// Gets or sets the accepted file extensions in this head folder.
		/// </summary>
		public virtual string[] FileExtensions
		{
			get { return this.fileExtensions; }
			set { this.fileExtensions = value; }
		}

		/// <summary>
		/// Gets the accepted file filters in this head folder.
		/// </summary>
		public virtual string[] FileFilters
		{
			get
			{
				string[] fileFilters = (this.filter != null) ? this.filter.Split('|') : new string[] { "*.*" };
				return fileFilters;
			}
		}

		/// <summary>
		/// Gets the absolute path to the root model folder.
		/// </summary>
		public override IPath Location 
		{
			get { return base.Location; }
			set
			{
				base.Location = value;
				// The watcher follows the new location so that events keep coming from the folder
				// the model now shows.
				this.fileWatcher.Path = this.Location.ToOSString();
			}
		}

		#endregion

		#region API methods

		/// <summary>
		/// Inits the file watcher for the ktGallery root model folder
		/// </summary>
		protected virtual void InitFileWatcher()
		{
			fileWatcher.Path = Location.ToOSString();
			fileWatcher.IncludeSubdirectories = true;
			// LastWrite and Attributes are watched so that changes to the hidden flag reach
			// OnFileWatcher_Changed, which adds or removes the element.
			fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.LastWrite;

			fileWatcher.Created += new FileSystemEventHandler(OnFileWatcher_Created);
			fileWatcher.Deleted += new FileSystemEventHandler(OnFileWatcher_Deleted);
			fileWatcher.Renamed += new RenamedEventHandler(OnFileWatcher_Renamed);
			fileWatcher.Changed += new FileSystemEventHandler(OnFileWatcher_Changed);
			// Events are raised as soon as construction ends; callers that move folders themselves
			// switch them off through EnableFileWatcher.
			fileWatcher.EnableRaisingEvents = true;
		}

		/// <summary>
		/// Check if a fileName prameter is a file, or a folder, or if matches the specified folder filter
		/// </summary>
		/// <param name="fileName">the filename or folder to be checked</param>
		/// <returns><b>True</b> if the name can be handled from the <b>HeadFolderModel</b>; otherwise <b>false</b>.</returns>
		protected virtual bool CheckFileNameToMatchFolderFilter(string fileName)
		{
			if (fileName == null)
				return false;

			// Allways check for File
			bool match = AcceptsFileAsChild(fileName);
			if (match)
				return true;

			// Any existing directory is accepted whatever the filter, so subfolders are always
			// mirrored.
			if (Directory.Exists(fileName))
				return true;

			// This catches a folder that no longer exists on disk but is still in the model, for
			// example after a delete or rename.
			GalleryFolder folder = FindElementByLocation(fileName) as GalleryFolder;
			if (folder != null)
				return true;

			return false;
		}

		#region File extensions

		/// <summary>
		/// Checks whether the head folder should accept the specified <paramref name="element"/> as child.
		/// </summary>
		/// <param name="element">the file to be checked</param>
		/// <returns><b>True</b> if the file can be handled from the <b>HeadFolderModel</b>; otherwise <b>false</b>.</returns>
		public virtual bool AcceptsFileAsChild(GalleryFile element)
		{
			if (element == null) return false;
			return AcceptsFileAsChild(element.Location.ToOSString());
		}

		/// <summary>
		/// Checks whether the head folder should accept the specified file with <paramref name="fileName"/> as child.
		/// </summary>
		/// <param name="fileName">the filename to be checked</param>
		/// <returns><b>True</b> if the file can be handled from the <b>HeadFolderModel</b>; otherwise <b>false</b>.</returns>
		public virtual bool AcceptsFileAsChild(string fileName)
		{
			if (fileName == null) return false;
			bool reactOnFile = false;

			Path path = new Path(fileName);
			foreach (string extension in fileExtensions)
			{
				// The comparison is exact and case-sensitive, so "DOC" does not match "doc".
				if (path.FileExtension == extension)
				{
					reactOnFile = true;
					break;
				}
			}
			return reactOnFile;
		}

		#endregion

		#region FileWatcher event handlers

		/// <summary>
		/// OnRenamed Event handler for file watcher.
		/// </summary>
		protected virtual void OnFileWatcher_Renamed(object sender, RenamedEventArgs e)
		{
			bool directoryExists = Directory.Exists(e.FullPath);
			bool fileExists = File.Exists(e.FullPath);
			// The new name may already be gone if a later change followed quickly; then there is
			// nothing to add or move.
			if (!directoryExists && !fileExists) return;

			// do not add hidden files
			if ((File.GetAttributes(e.FullPath) & FileAttributes.Hidden) == FileAttributes.Hidden) return;

			// check if fullpath matches folder filter before renamed
			if (CheckFileNameToMatchFolderFilter(e.OldFullPath) && !CheckFileNameToMatchFolderFilter(e.FullPath))
			{
				// need to delete the element, if the name before the rename handled
				// and the name of the new element do note match any filter now
				RemoveElementAtLocation(e.OldFullPath);
				// When the old name was handled and the new one is not, the element is only
				// removed and nothing is added.
				return;
			}

			// check if fullpath matches folder filter
			if (!CheckFileNameToMatchFolderFilter(e.FullPath)) return;

			// check if a element for this physical location exists
			GalleryElement element = FindElementByLocation(e.OldFullPath);
			// No element at the old location means the old name was never in the model, so the
			// renamed entry is added as new.
			if (element == null)
			{
				if (directoryExists)
					AddNewFolderAtLocation(e.FullPath);
				else
					AddNewFileAtLocation(e.FullPath);
			}
			else
			{
				// An existing element is moved in place rather than removed and re-added.
				element.Location = new Path(e.FullPath);
			}
		}

		/// <summary>
		/// OnCreated Event handler for file watcher.
		/// </summary>
		protected virtual void OnFileWatcher_Created(object sender, FileSystemEventArgs e)
		{
			bool isFile = File.Exists(e.FullPath);
			bool isDirectory = Directory.Exists(e.FullPath);
			// The entry may be gone again before the event is handled; GetAttributes would throw
			// on a missing path.
			if (!isDirectory && !isFile) return;

			// do not add hidden files
			if ((File.GetAttributes(e.FullPath) & FileAttributes.Hidden) == FileAttributes.Hidden) return;

			// check if fullpath matches folder filter
			if (!CheckFileNameToMatchFolderFilter(e.FullPath)) return;

			// add file
			if (isDirectory)
				AddNewFolderAtLocation(e.FullPath);
			else
				AddNewFileAtLocation(e.FullPath);
		}

		/// <summary>
		/// OnDeleted Event handler for file watcher.
		/// </summary>
		protected virtual void OnFileWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
			// check if fullpath matches folder filter
			if (!CheckFileNameToMatchFolderFilter(e.FullPath)) return;

			// don's need to take care of hidden files
			// because a hidden files cannot be inserted into the model

			RemoveElementAtLocation(e.FullPath);
		}

		/// <summary>
		/// OnChanged Event handler for file watcher.
		/// </summary>
		protected virtual void OnFileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			bool directoryExists = Directory.Exists(e.FullPath);
			bool fileExists = File.Exists(e.FullPath);
			if (!directoryExists && !fileExists) return;

			// check if handler like ktGallery handles this
			if (!CheckFileNameToMatchFolderFilter(e.FullPath)) return;

			// This is read before the lookup so that a file that has just become hidden is dropped
			// from the model.
			bool isHidden = ((File.GetAttributes(e.FullPath) & FileAttributes.Hidden) == FileAttributes.Hidden);

			// find the element for the changed location
			GalleryElement element = FindElementByLocation(e.FullPath);
			if (isHidden)
			{
				if (element == null) return;

				RemoveElementAtLocation(e.FullPath);
			}
			else
			{
				// A file that becomes visible again is added; a visible element that already
				// exists is left alone.
				if (element == null)
				{
					if (directoryExists)
						AddNewFolderAtLocation(e.FullPath);
					else
						AddNewFileAtLocation(e.FullPath);
				}
			}
		}

		#endregion

		#endregion
	}
}
