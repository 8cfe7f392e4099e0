using System;
using System.IO;
using System.Collections.Generic;
using IXTADOR.AM.Core.Runtime;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
	/// <summary>
	/// Collection of helpful methods. Mostly these methos find the responsible GalleryHeadFolders,
	/// Root or FileWatchers.
	/// </summary>
	public static class GalleryHelpers
	{
		/// <summary>
		/// Gets the first head folder above of folder (or instance itself).
		/// </summary>
		/// <param name="folder"></param>
		/// <returns>The respective head folder, or null, if root was reached.</returns>
		public static GalleryHeadFolder GetHeadFolder(this GalleryFolder folder)
		{
			// Walks up until GalleryRoot and returns the folder directly beneath it; a folder
			// whose chain never reaches a root would hit a null Parent.
			if (folder == null)
				return null;
			GalleryFolder last = null;
			while (!(folder is GalleryRoot))
			{
				last = folder;
				folder = folder.Parent;
			}
			// If the topmost folder below the root is not a GalleryHeadFolder, or the folder is
			// the root itself, the result is null.
			return last as GalleryHeadFolder;
		}

		/// <summary>
		/// Gets the first head folder above of this element (or instance itself).
		/// </summary>
		/// <param name="element"></param>
		/// <returns>The respective head folder, or null, if root was reached.</returns>
		public static GalleryHeadFolder GetHeadFolder(GalleryElement element)
		{
			if (element == null)
				return null;
			var folder = element.Parent;
			// Elements below a folder other than the root are resolved through that folder's
			// chain.
			if (folder != GalleryRoot.Instance)
				return GetHeadFolder(folder);
			// An element directly under the root that is a folder is treated as the head folder
			// itself; a plain GalleryFolder gives null.
			if (element is GalleryFolder) return element as GalleryHeadFolder;
			return null;
		}

		/// <summary>
		/// FolderXCopy provides several methods to find and copy files from one location to another.
		/// FolderXCopy does <b>not</b> delete any unwanted files on the destination directory.
		/// </summary>
		public static class FolderXCopy
		{
			/// <summary>
			/// The result list is a shared static field, so concurrent calls to GetFilesToOverwrite
			/// interfere with each other.
			/// </summary>
			static List<string> alreadyExistingFiles;

			/// <summary>
			/// Searches for already existing files in the destination directory. 
			/// This function works recursive. It finds all files which already exist in the destination directory and
			/// stores the location before the informations are stored in a string array.
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param>
			/// <param name="destinationDirectory">The given destination directory</param>
			/// <param name="exceptFolder">This folder will not be searched and not taken in the list</param>
			/// <returns>string array with the complete path for the already existing files</returns>
			public static string[] GetFilesToOverwrite(string sourceDirectory, string destinationDirectory,
				string exceptFolder)
			{
				alreadyExistingFiles = new List<string>();
				if (sourceDirectory != null && destinationDirectory != null)
				{
					IPath source = new Path(sourceDirectory);
					IPath destination = new Path(destinationDirectory);
					// A missing source or destination gives null, whereas null arguments give an
					// empty array.
					if (!Directory.Exists(source.ToOSString()) || !Directory.Exists(destination.ToOSString()))
						return null;
					RecursiveSearchForFiles(source, destination, exceptFolder);
				}
				return alreadyExistingFiles.ToArray();
			}

			/// <summary>
			/// A wrapper which does all of the file searching dirty work. 
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param> 
			/// <param name="destinationDirectory">The given destination directory</param> 
			/// <param name="exceptFolder">This folder will not be searched and not taken in the list</param>
			private static void RecursiveSearchForFiles(IPath sourceDirectory, IPath destinationDirectory,
				string exceptFolder)
			{
				if (exceptFolder != null)
				{
					IPath exceptFolderPath = new Path(exceptFolder);
					// Prefix in both directions means the paths are equal, so only the excluded
					// folder itself is skipped, together with its subtree.
					if (exceptFolderPath.IsPrefixOf (sourceDirectory) &&
						(sourceDirectory.IsPrefixOf (exceptFolderPath)))
						return;
				}
				// A trailing separator is added before Append so child names are joined as path
				// segments.
				if (!sourceDirectory.HasTrailingSeparator)
					sourceDirectory.AddTrailingSeparator ();
				if (!destinationDirectory.HasTrailingSeparator)
					destinationDirectory.AddTrailingSeparator ();
				var directories = Directory.GetDirectories(sourceDirectory.ToOSString());
				for (int i = 0; i <= directories.GetUpperBound(0); ++i)
				{
					var directory = new Path(directories[i]);
					var directoryName = directory.LastSegment;
					// Only subfolders that also exist at the destination are searched, because
					// files in missing folders cannot be overwritten.
					if (Directory.Exists (destinationDirectory.Append(directoryName).ToOSString()))
						RecursiveSearchForFiles(directory, destinationDirectory.Append(directoryName), exceptFolder);
				}
				var files = Directory.GetFiles(sourceDirectory.ToOSString());
				for (int i = 0; i <= files.GetUpperBound(0); ++i)
				{
					var file = new Path(files[i]);
					var fileName = file.LastSegment;
					// Collected entries are destination paths, which is what the copy step later
					// compares against.
					if (File.Exists(destinationDirectory.Append(fileName).ToOSString()))
						alreadyExistingFiles.Add(destinationDirectory.Append(fileName).ToOSString());
				}
			}

			/// <summary>
			/// XCopy provides a recursive Copy-Method for files and directories. This function creates
			/// missing directories, copies files without restrictions if they aren't found and overwrites the files which are listed in
			/// the <i>List of Files to overwrite</i> (context.Item["FilesToOverwrite"]).
			/// This method will not copy the specified <i>exceptFolder</i>.
			/// Files can be copied as ReadOnly. Use <i>removeReadOnly</i> to change the Files to 
			/// be settable for writing and reading.
			/// </summary>
			/// <param name="sourceDirectory">String represantation of the source directory.</param>
			/// <param name="destinationDirectory">String represantation of the destination directory.</param>
			/// <param name="exceptFolder">This folder will not be copied.</param>
			/// <param name="removeReadOnly">Use this flag to set all copied files to be read and writable.</param>
			/// <param name="context">Hash Table which exchanges some informations like
			/// the <i>List of Files to overwrite</i> (context.Item["FilesToOverwrite"]).</param>
			public static void XCopy(string sourceDirectory, string destinationDirectory,
				string exceptFolder, bool removeReadOnly, Dictionary<string, object> context)
			{
				IPath source = new Path(sourceDirectory);
				IPath destination = new Path(destinationDirectory);
				if (!Directory.Exists(source.ToOSString()) || !Directory.Exists(destination.ToOSString()))
					return;
				string[] filesToOverwrite = null;
				object obj = null;
				// Without a FilesToOverwrite array in the context nothing is copied at all, not
				// even new files; pass an empty array to copy only missing files.
				bool exists = context.TryGetValue("FilesToOverwrite", out obj);
				if (exists)
					filesToOverwrite = context["FilesToOverwrite"] as string[];
				if (filesToOverwrite == null)
					return;
				var filesToOverWriteAsPaths = new List<IPath>();
				for (int i = 0; i <= filesToOverwrite.GetUpperBound(0); ++i)
				{
					IPath pathToFile = new Path(filesToOverwrite[i]);
					filesToOverWriteAsPaths.Add(pathToFile);
				}
				RecursiveCopyFiles(source, destination, exceptFolder,
					filesToOverWriteAsPaths.ToArray(), removeReadOnly, context);
			}

			/// <summary>
			/// A wrapper which does the file copying dirty work. 
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param>
			/// <param name="destinationDirectory">The given destination directory</param>
			/// <param name="exceptFolder">This folder will not be searched and not taken in the list</param>
			/// <param name="filesToOverride">Copy and overwrite this list of files</param>
			/// <param name="removeReadOnly">Make the copied files read and writable</param>
			/// <param name="context">Hashtable which export(s) 
			///  the informations for processing of the mappings (MappingPaths)</param>
			private static void RecursiveCopyFiles(IPath sourceDirectory, IPath destinationDirectory, string exceptFolder,
				IPath[] filesToOverride, bool removeReadOnly, Dictionary<string, object> context)
			{
				// Converted to a list so membership can be checked with Contains against
				// destination paths.
				List<IPath> filesToOverrideList = new List<IPath>(filesToOverride);
				if (exceptFolder != null)
				{
					IPath exceptFolderPath = new Path(exceptFolder);
					if ((exceptFolderPath.IsPrefixOf (sourceDirectory) &&
						(sourceDirectory.IsPrefixOf (exceptFolderPath))))
						return;
				}
				if (!sourceDirectory.HasTrailingSeparator)
					sourceDirectory.AddTrailingSeparator ();
				if (!destinationDirectory.HasTrailingSeparator)
					destinationDirectory.AddTrailingSeparator ();
				var directories = Directory.GetDirectories(sourceDirectory.ToOSString());
				for (int i = 0; i <= directories.GetUpperBound(0); ++i)
				{
					var directory = new Path(directories[i]);
					var directoryName = directory.LastSegment;
					// Destination subfolders are created first so copying into them cannot fail
					// for a missing directory; CreateDirectory accepts existing ones.
					Directory.CreateDirectory(destinationDirectory.Append(directoryName).ToOSString());
					RecursiveCopyFiles(directory,
						destinationDirectory.Append(directoryName), exceptFolder, filesToOverride, removeReadOnly, context);
				}
				var files = Directory.GetFiles(sourceDirectory.ToOSString());
				Dictionary<string, string> mappingPaths = null;
				if (context.ContainsKey("MappingPaths"))
				{
					mappingPaths = context["MappingPaths"] as Dictionary<string, string>;
				}
				for (int i = 0; i <= files.GetUpperBound(0); ++i)
				{
					var file = new Path(files[i]);
					var fileName = file.LastSegment;
					if (File.Exists(destinationDirectory.Append(fileName).ToOSString()))
					{
						// An existing destination file is replaced only if it is listed, comparing
						// IPath values, so the list must hold destination paths as
						// GetFilesToOverwrite returns them.
						if (filesToOverrideList.Contains(destinationDirectory.Append(fileName)))
						{
							File.Copy(file.ToOSString(), destinationDirectory.Append(fileName).ToOSString(), true);
						}
					}
					else
					{
						File.Copy(file.ToOSString(), destinationDirectory.Append(fileName).ToOSString(), false);
					}
					// Make copied files writable. FileWatcher must ignore changes of FileAttributes then!
					if (removeReadOnly)
					{
						FileInfo file2 = new FileInfo(destinationDirectory.Append(fileName).ToOSString());
						file2.IsReadOnly = false;
					}
					// Every source file, copied or not, is recorded with its destination so
					// mappings can be redirected later.
					if (mappingPaths != null)
						mappingPaths[file.ToOSString()] =
							destinationDirectory.Append(fileName).ToOSString();
				}
			}

			/// <summary>
			/// This method is a simple and recursive copy method without any restrictions.
			/// If you need more comfort in copying use the XCopy method.
			/// </summary>
			/// <param name="sourceDirectory">String represantation of the source path.</param>
			/// <param name="destinationDirectory">String represantation of the destination path.</param>
			public static void XCopy(string sourceDirectory, string destinationDirectory, bool overwriteFiles)
			{
				IPath source = new Path(sourceDirectory);
				IPath destination = new Path(destinationDirectory);
				if (!Directory.Exists(source.ToOSString()) ||
					!Directory.Exists(destination.ToOSString()))
					return;
				// Unlike the other overload there is no exclusion or overwrite list; with
				// overwriteFiles false an existing destination file makes File.Copy throw.
				RecursiveCopyFiles(source, destination, overwriteFiles);
			}
			/// <summary>
			/// A wrapper which does all of the file copying dirty work. 
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param>
			/// <param name="destinationDirectory">The given destination directory</param>
			/// <param name="overwriteFiles">If this is true all files in destination dir will be overriden</param>
			private static void RecursiveCopyFiles(IPath sourceDirectory, IPath destinationDirectory,
				bool overwriteFiles)
			{
				if (!sourceDirectory.HasTrailingSeparator)
					sourceDirectory.AddTrailingSeparator ();
				if (!destinationDirectory.HasTrailingSeparator)
					destinationDirectory.AddTrailingSeparator ();
				var directories = Directory.GetDirectories(sourceDirectory.ToOSString());
				for (int i = 0; i <= directories.GetUpperBound(0); ++i)
				{
					var directory = new Path(directories[i]);
					var directoryName = directory.LastSegment;
					Directory.CreateDirectory(destinationDirectory.Append(directoryName).ToOSString());
					RecursiveCopyFiles(directory,
						destinationDirectory.Append(directoryName), overwriteFiles);
				}
				var files = Directory.GetFiles(sourceDirectory.ToOSString());
				for (int i = 0; i <= files.GetUpperBound(0); ++i)
				{
					var file = new Path(files[i]);
					var fileName = file.LastSegment;
					File.Copy(file.ToOSString(), destinationDirectory.Append(fileName).ToOSString(), overwriteFiles);
				}
			}
		}

		/// <summary>
		/// FilteredFolderXCopy provides several methods to find and copy files from one location to another.
		/// Use the filters to isolate files with shared extensions (i.e. *.doc, *.pdf) between both locations.
		/// FilteredFolderXCopy does <b>not</b> delete any unwanted files on the destination directory.
		/// </summary>
		public class FilteredFolderXCopy
		{
			/// <summary>
			/// Shared static result list, as in FolderXCopy.
			/// </summary>
			static List<string> alreadyExistingFiles;
			/// <summary>
			/// This function works recursive. It finds all files which name also exists in the destination directory 
			/// and returnes a list of this files.
			/// Use the filters to isolate files with shared extensions (i.e. *.doc, *.pdf) between both locations.
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param>
			/// <param name="destinationDirectory">The given destination directory</param>
			/// <param name="fileFilters">File name filter</param>
			public static string[] GetFilesToOverwrite(string sourceDirectory, string destinationDirectory,
				string[] fileFilters)
			{
				alreadyExistingFiles = new List<string>();
				List<string> fileFiltersList = new List<string>();
				// A null filter list means an empty list, so no file matches and nothing is
				// reported or copied.
				if (fileFilters != null)
					fileFiltersList.AddRange (fileFilters);
				IPath source = new Path(sourceDirectory);
				IPath destination = new Path(destinationDirectory);
				if (!Directory.Exists(source.ToOSString()) || !Directory.Exists(destination.ToOSString()))
					return null;
				RecursiveSearchForFiles(source, destination, fileFiltersList);
				return alreadyExistingFiles.ToArray();
			}

			/// <summary>
			/// A wrapper which does all of the file searching dirty work. 
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param> 
			/// <param name="destinationDirectory">The given destination directory</param> 
			/// <param name="fileFiltersList">File name filter(s)</param>
			private static void RecursiveSearchForFiles(IPath sourceDirectory, IPath destinationDirectory,
				List<string> fileFiltersList)
			{
				if (!sourceDirectory.HasTrailingSeparator)
					sourceDirectory.AddTrailingSeparator ();
				if (!destinationDirectory.HasTrailingSeparator)
					destinationDirectory.AddTrailingSeparator ();
				var directories = Directory.GetDirectories(sourceDirectory.ToOSString());
				for (int i = 0; i <= directories.GetUpperBound(0); ++i)
				{
					var directory = new Path(directories[i]);
					var directoryName = directory.LastSegment;
					if (Directory.Exists(destinationDirectory.Append(directoryName).ToOSString()))
						RecursiveSearchForFiles(directory, destinationDirectory.Append(directoryName), fileFiltersList);
				}
				var files = Directory.GetFiles(sourceDirectory.ToOSString());
				for (int i = 0; i <= files.GetUpperBound(0); ++i)
				{
					var file = new Path(files[i]);
					var fileName = file.LastSegment;
					var fileExt = file.FileExtension;
					// Matching compares the extension exactly as Path.FileExtension returns it, so
					// filters must use that same form.
					if (fileFiltersList.Contains(fileExt))
					{
						if (File.Exists(destinationDirectory.Append(fileName).ToOSString()))
							alreadyExistingFiles.Add(destinationDirectory.Append(fileName).ToOSString());
					}
				}
			}

			/// <summary>
			/// FilteredXCopy provides a recursive Copy-Method for files and directories which uses filters to indentify
			/// shared files in source and destination directory. This function creates
			/// missing directories, copies files without restrictions if they aren't found and overwrites the files which are listed in
			/// the <i>List of Files to overwrite</i> and filter suceed.
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param>
			/// <param name="destinationDirectory">The given destination directory</param>
			/// <param name="overwriteFiles">Files which overwrite destination</param>
			/// <param name="fileFilters">File name filter(s)</param>
			public static void FilteredXCopy(string sourceDirectory, string destinationDirectory,
				string[] overwriteFiles, string[] fileFilters)
			{
				// Identical strings are rejected early; differently written paths to the same
				// folder are not caught here.
				if (sourceDirectory == destinationDirectory) return;
				IPath source = new Path(sourceDirectory);
				IPath destination = new Path(destinationDirectory);
				if (!Directory.Exists(source.ToOSString()) || !Directory.Exists(destination.ToOSString()))
					return;
				var fileFiltersList = new List<string>();
				if (fileFilters != null)
					fileFiltersList.AddRange(fileFilters);
				var filesToOverwrite = new List<IPath>();
				// overwriteFiles must not be null; an empty array copies only files missing at the
				// destination.
				for (int i = 0; i <= overwriteFiles.GetUpperBound(0); ++i)
				{
					IPath pathToFile = new Path(overwriteFiles[i]);
					filesToOverwrite.Add(pathToFile);
				}
				// The full source file list is gathered up front so only files present at the
				// start are copied.
				var filesToProcess = GetAllFilesInDirectory(sourceDirectory);
				if (filesToProcess == null) return;
				var filesToProcessList = new List<string>(filesToProcess);
				RecursiveCopyFiles(source, destination, filesToOverwrite, fileFiltersList, filesToProcessList);
			}

			/// <summary>
			/// A wrapper which does the file copying dirty work. 
			/// </summary>
			/// <param name="sourceDirectory">The given source directory</param> 
			/// <param name="destinationDirectory">The given destination directory</param> 
			/// <param name="filesToOverwrite">The files which have to be overwritten and are filtered by the file name filter.</param> 
			/// <param name="fileFiltersList">The used file filters</param>
			/// <param name="filesToCopy">The files which are filtered by fileFilters and shall be copied</param>
			private static void RecursiveCopyFiles(IPath sourceDirectory, IPath destinationDirectory,
				List<IPath> filesToOverwrite, List<string> fileFiltersList, List<string> filesToCopy)
			{
				if (!sourceDirectory.HasTrailingSeparator)
					sourceDirectory.AddTrailingSeparator ();
				if (!destinationDirectory.HasTrailingSeparator)
					destinationDirectory.AddTrailingSeparator ();
				var directories = Directory.GetDirectories(sourceDirectory.ToOSString());
				for (int i = 0; i <= directories.GetUpperBound(0); ++i)
				{
					var directory = new Path(directories[i]);
					var directoryName = directory.LastSegment;
					Directory.CreateDirectory(destinationDirectory.Append(directoryName).ToOSString());
					RecursiveCopyFiles(directory,
						destinationDirectory.Append(directoryName), filesToOverwrite, fileFiltersList, filesToCopy);
				}
				var files = Directory.GetFiles(sourceDirectory.ToOSString());
				for (int i = 0; i <= files.GetUpperBound(0); ++i)
				{
					// Membership is tested on the raw path string from GetFiles, which must match
					// the FullName form from GetAllFilesInDirectory.
					if (filesToCopy.Contains(files[i]))
					{
						var file = new Path(files[i]);
						var fileName = file.LastSegment;
						var fileExt = file.FileExtension;
						if (fileFiltersList.Contains(fileExt))
						{
							if (File.Exists(destinationDirectory.Append(fileName).ToOSString()))
							{
								if (filesToOverwrite.Contains(destinationDirectory.Append(fileName)))
								{
									File.Copy(file.ToOSString(), destinationDirectory.Append(fileName).ToOSString(), true);
								}
							}
							else
								File.Copy(file.ToOSString(), destinationDirectory.Append(fileName).ToOSString(), false);
						}
					}
				}
			}

			/// <summary>
			/// Breadth-first listing of all files below the directory, using a queue instead of
			/// recursion.
			/// </summary>
			private static string[] GetAllFilesInDirectory(string directory)
			{
				if (directory == null) return null;
				List<string> listOfFiles = new List<string>();
				DirectoryInfo rootPath = new DirectoryInfo(directory);
				Queue<DirectoryInfo> directories = new Queue<DirectoryInfo>();
				directories.Enqueue(rootPath);
				while (directories.Count > 0)
				{
					DirectoryInfo currentDirectory = directories.Dequeue();
					FileInfo[] filesInCurrentDirectory = currentDirectory.GetFiles();
					foreach (FileInfo fi in filesInCurrentDirectory)
					{
						listOfFiles.Add(fi.FullName);
					}
					DirectoryInfo[] directoriesInCurrentDirectory = currentDirectory.GetDirectories();
					foreach (DirectoryInfo di in directoriesInCurrentDirectory)
					{
						directories.Enqueue(di);
					}
				}
				return listOfFiles.ToArray();
			}
		}
	}
}
