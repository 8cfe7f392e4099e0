using System;
using System.Collections.Generic;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Import;
using IXTADOR.AM.Core.Documentation.Gallery.CutCopyPaste;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Document;

using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using System.Windows.Forms;
using System.IO;
using Path = IXTADOR.AM.Core.Runtime.Path;


namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	/// Imports single files into a gallery folder after the user picks which existing files to
	/// overwrite.
	/// </summary>
	public class FilesGUIImporter
	{
        private readonly List<IPath> filePaths;
        private readonly IPath destination;

        /// <summary>
        /// Each input string is wrapped as a path; a null array throws here.
        /// </summary>
        public FilesGUIImporter(string[] filePaths, string destination)
		{
            this.filePaths = new List<IPath>();
            foreach (string path in filePaths)
                this.filePaths.Add(new Path(path));
            this.destination = new Path(destination);
		}

        /// <summary>
        /// Imports the files to the selected destination folder after user confimation of overwriting files.
        /// </summary>
        /// <param name="parentFolder">The parent folder.</param>
        /// <returns>True if import was successful, false if not.</returns>
        public bool Import(GalleryFolder parentFolder)
        {
            // Check if the files already exist in the destination, add them to a List if yes
            List<IPath> alreadyExistingFiles = new List<IPath>();
            // Only the file name is compared, so source files with the same name in different
            // folders match the same destination file.
            foreach (IPath sourcePath in filePaths)
            {
                string filename = sourcePath.LastSegment;
                if (File.Exists(destination.Append(filename).ToOSString()))
                {
                    alreadyExistingFiles.Add(destination.Append(filename));
                }   
            }

            IPath[] filesToOverwrite = null;

            // Ask user to confirm for overwriting the files
            if (alreadyExistingFiles.Count > 0)
            {
                // The dialog returns null on cancel, and that null is what the later check
                // catches.
                filesToOverwrite = SelectFilesToOverwrite(alreadyExistingFiles.ToArray());
            }
            else
                filesToOverwrite = new IPath[0];

            // Return false if the user canceled
            if (filesToOverwrite == null)
                return false;

            FilesCoreImporter importer = new FilesCoreImporter(filePaths.ToArray(), filesToOverwrite, destination);
            if (!importer.Import(parentFolder))
                return false;

            return true;
        }

        #region private stuff
        /// <summary>
        /// Prompts the SelectFilesToOverwriteDialog to let the user select the files WITH path that
        /// may be overwritten.
        /// </summary>
        /// <param name="alreadyExistingFiles">Files that already exist in the destination.</param>
        /// <returns>the files that the user wants to overwrite</returns>
        private static IPath[] SelectFilesToOverwrite(IPath[] alreadyExistingFiles)
        {
            string title = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.OverwriteFiles.Title");
            string message = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.OverwriteFiles.Message");
            ListSelectionDialog selectFilesDialog = new ListSelectionDialog(
                alreadyExistingFiles,
                new FileContentProvider(),
                new FileLabelProvider(),
                title,
                message);
            selectFilesDialog.InitialSelection = alreadyExistingFiles;

            if (selectFilesDialog.ShowDialog() == DialogResult.Cancel)
                return null;

            object[] filesArray = selectFilesDialog.Result;
            List<IPath> fileList = new List<IPath>();

            foreach (object o in filesArray)
            {
                if (o is IPath)
                {
                    fileList.Add(o as IPath);
                }

            }

            return fileList.ToArray();
        }
        #endregion //private stuff
    }

    /// <summary>
    /// Copies only the files whose extension is in the filter list, after the user picks which
    /// existing files to overwrite.
    /// </summary>
    public class FilesFilteredCopy
    {
        private readonly string[] filePaths;
        private readonly IPath destination;
        private readonly List<String> fileFilters;

        public FilesFilteredCopy(string[] filePaths, string destination, string[] fileFilters)
        {
            this.filePaths = filePaths;
            this.destination = (destination != null) ? new Path(destination) : null;
            // A null filter list is kept as an empty one, which lets no file through.
            this.fileFilters = (fileFilters != null) ? new List<string>(fileFilters) : new List<string>();
        }

        /// <summary>
        /// Copies the files to the selected destination folder after user confimation of overwriting files.
        /// </summary>
        /// <param name="targetFolder">The target folder.</param>
        /// <returns>True if import was successful, false if not.</returns>
        public bool Copy(GalleryFolder targetFolder)
        {
            if (filePaths == null || destination == null || targetFolder == null)
                return false;

            // Check if the files already exist in the destination, add them to a List if yes
            List<IPath> alreadyExistingFiles = new List<IPath>();
            foreach (string file in filePaths)
            {
                IPath sourcePath = new Path(file);
                string filename = sourcePath.LastSegment;
                string filenameExtension = sourcePath.FileExtension;
                // Only files whose extension is in the filter list can be overwrite candidates.
                if (fileFilters.Contains(filenameExtension) && File.Exists(destination.Append(filename).ToOSString()))
                {
                    alreadyExistingFiles.Add(destination.Append(filename));
                }
            }

            string[] filesToOverwrite = null;

            // Ask user to confirm for overwriting the files
            if (alreadyExistingFiles.Count > 0)
            {
                // A null result means cancel; an empty array means nothing is overwritten.
                filesToOverwrite = SelectFilesToOverwrite(alreadyExistingFiles.ToArray());
            }
            else
                filesToOverwrite = new string[0];

            // Return false if the user canceled
            if (filesToOverwrite == null)
                return false;

            FilesCoreFilteredCopy copy = new FilesCoreFilteredCopy(filePaths, filesToOverwrite, fileFilters.ToArray());
            if (!copy.Copy(targetFolder.Location.ToOSString()))
                return false;

            return true;
        }

        #region private stuff

        /// <summary>
        /// Prompts the SelectFilesToOverwriteDialog to let the user select the files WITH path that
        /// may be overwritten.
        /// </summary>
        /// <param name="alreadyExistingFiles">Files that already exist in the destination.</param>
        /// <returns>the files that the user wants to overwrite</returns>
        private static string[] SelectFilesToOverwrite(IPath[] alreadyExistingFiles)
        {
            string title = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.OverwriteFiles.Title");
            string message = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.OverwriteFiles.Message");
            ListSelectionDialog selectFilesDialog = new ListSelectionDialog(
                alreadyExistingFiles,
                new FileContentProvider(),
                new FileLabelProvider(),
                title,
                message);
            selectFilesDialog.InitialSelection = alreadyExistingFiles;

            if (selectFilesDialog.ShowDialog() == DialogResult.Cancel)
                return null;

            object[] filesArray = selectFilesDialog.Result;
            List<string> fileList = new List<string>();

            foreach (object o in filesArray)
            {
                if (o is IPath)
                {
                    fileList.Add((o as IPath).ToOSString());
                }

            }

            return fileList.ToArray();
        }
        #endregion //private stuff
    }
}
