using System;
using System.Collections.Generic;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Export;
using static IXTADOR.AM.Core.Documentation.Gallery.GalleryHelpers;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Document;

using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using System.Windows.Forms;


namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	/// Copies a folder with file filters after the user picks which existing files to overwrite.
	/// </summary>
	public class FolderFilteredCopy
	{
        private readonly string sourceFolder;
        private readonly IPath destination;
        private readonly string[] fileFilters;

        public FolderFilteredCopy(string sourceFolder, string destination, string[] fileFilters)
		{
            this.sourceFolder = sourceFolder;
            this.destination = (destination != null) ? new Path(destination) : null;
            this.fileFilters = fileFilters;
        }

        /// <summary>
        /// Copies the folder to the selected destination folder after user confimation of overwriting files.
        /// </summary>
        /// <returns>True if copy was successful, false if not.</returns>
        public bool Copy()
        {
            // Returns false at once when either the source or the destination is missing.
            if (sourceFolder == null || destination == null)
                return false;

            // Check if files do exist in the destination folder
            string[] overwriteCandidates = GetAlreadyExistingFiles();
            List<IPath> alreadyExistingFiles = new List<IPath>();
            for (int i = 0; i <= overwriteCandidates.GetUpperBound(0); i++)
            {
                IPath sourcePath = new Path(overwriteCandidates[i]);
                alreadyExistingFiles.Add(sourcePath);
            }

            IPath[] filesToOverwrite = null;

            // Ask user to confirm which files shall be overwritten
            if (alreadyExistingFiles.Count > 0)
            {
                filesToOverwrite = SelectFilesToOverwrite(alreadyExistingFiles.ToArray());
            }

            // Cancelling the dialog also gives null and lands here, so unlike the other copiers
            // the copy still runs and no existing file is overwritten.
            if (filesToOverwrite == null)
            {
                filesToOverwrite = new IPath[0];//Use an empty array in case no existing file shall be overwritten
            }

            string[] filesToOverwriteOs = new string[filesToOverwrite.Length];

            for (int i = 0; i <= filesToOverwrite.GetUpperBound(0); i++)
            {
                filesToOverwriteOs[i] = filesToOverwrite[i].ToOSString();
            }
            // Copy the folder

            FilteredFolderXCopy.FilteredXCopy(sourceFolder, destination.ToOSString(), filesToOverwriteOs, fileFilters);

            // Always true once the copy starts; a copy result is not checked.
            return true;
        }

        /// <summary>
        /// Gets the already existing files WITH filepath in the destination.
        /// </summary>
        /// <value>The already existing files.</value>
        public string[] GetAlreadyExistingFiles()
        {
            // The filters limit both this candidate list and the copy to the same files.
            return FilteredFolderXCopy.GetFilesToOverwrite(sourceFolder, destination.ToOSString(), fileFilters);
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
}
