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
    /// Copies a folder tree into a destination, skipping the except folder, and records the old and
    /// new file paths in the shared mapping.
    /// </summary>
    public class FolderGUIExporter
    {
        private readonly string sourceFolder;
        private readonly IPath destination;
        private readonly string exceptFolder;
        private readonly bool removeReadOnly;
        private readonly Dictionary<string, string> oldToNewFilePathMapping;

        public FolderGUIExporter(string sourceFolder, string destination, string exceptFolder, bool removeReadOnly, Dictionary<string, string> oldToNewFilePathMapping)
		{
            this.sourceFolder = sourceFolder;
            this.destination = new Path(destination);
            this.exceptFolder = exceptFolder;
            this.removeReadOnly = removeReadOnly;
            this.oldToNewFilePathMapping = oldToNewFilePathMapping;
		}

        /// <summary>
        /// Exports the folder to the selected destination folder after user confimation of overwriting files.
        /// First it compares the export folder with the destination to check for already existing files. If some
        /// did exist the <see cref="ListSelectionDialog"/> is shown where the user may choose of
        /// which files that already exist shall be overwritten.
        /// </summary>
        /// <returns>True if export was successful, false if not.</returns>
        public bool Export()
        {
            string[] overwriteCandidates = GetAlreadyExistingFiles();
            List<IPath> alreadyExistingFiles = new List<IPath>();
            // Uses the upper bound, so an empty array gives no iterations.
            for (int i = 0; i <= overwriteCandidates.GetUpperBound(0); i++)
            {
                IPath sourcePath = new Path(overwriteCandidates[i]);
                alreadyExistingFiles.Add(sourcePath);
            }

            IPath[] filesToOverwrite = null;

            // Ask user to confirm for overwriting the files

            if (alreadyExistingFiles.Count > 0)
            {
                bool cancel = false;
                filesToOverwrite = SelectFilesToOverwrite(alreadyExistingFiles.ToArray(), out cancel);
                if (cancel)
                {
                    return false;
                }
            }

            // In case no existing file should be overwrite, use an empty array
            if (filesToOverwrite == null)
            {
                filesToOverwrite = new IPath[0];
            }

            string[] filesToOverwriteOs = new string[filesToOverwrite.Length];
            for (int i = 0; i <= filesToOverwrite.GetUpperBound(0); i++)
            {
                filesToOverwriteOs[i] = filesToOverwrite[i].ToOSString();
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The core exporter reads these key names, so they must not be renamed.
            parameters["FilesToOverwrite"] = filesToOverwriteOs;
            parameters["MappingPaths"] = oldToNewFilePathMapping;

            FolderCoreExporter exporter = new FolderCoreExporter(
                sourceFolder,
                destination.ToOSString(),
                exceptFolder,
                removeReadOnly,
                parameters);
            if (!exporter.Export())
                return false;

            return true;
        }

        /// <summary>
        /// Runs the copy with an overwrite list already chosen by the caller, so no dialog is
        /// shown.
        /// </summary>
        public bool ExportNoUserInteraction(string[] overwriteFiles)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["FilesToOverwrite"] = overwriteFiles;
            parameters["MappingPaths"] = oldToNewFilePathMapping;

            FolderCoreExporter exporter = new FolderCoreExporter(
                sourceFolder,
                destination.ToOSString(),
                exceptFolder,
                removeReadOnly,
                parameters);
            if (!exporter.Export())
                return false;

            return true;
        }

        /// <summary>
        /// Lists destination files the copy would overwrite, leaving out the except folder.
        /// </summary>
        public string[] GetAlreadyExistingFiles()
        {
            return FolderXCopy.GetFilesToOverwrite(sourceFolder, destination.ToOSString(), exceptFolder);
        }

        #region private stuff
        /// <summary>
        /// Prompts the SelectFilesToOverwriteDialog to let the user select the files WITH path that
        /// may be overwritten.
        /// </summary>
        /// <param name="alreadyExistingFiles">Files that already exist in the destination.</param>
        /// <param name="cancel">sets to true on User cancel</param>
        /// <returns>the files that the user wants to overwrite</returns>
        private static IPath[] SelectFilesToOverwrite(IPath[] alreadyExistingFiles, out bool cancel)
        {
            string title = DocumentationGuiPlugin.Message.GetString("Action.ExportFiles.OverwriteFiles.Title");
            string message = DocumentationGuiPlugin.Message.GetString("Action.ExportFiles.OverwriteFiles.Message");
            ListSelectionDialog selectFilesDialog = new ListSelectionDialog(
                alreadyExistingFiles,
                new FileContentProvider(),
                new FileLabelProvider(),
                title,
                message);
            selectFilesDialog.InitialSelection = alreadyExistingFiles;

            if (selectFilesDialog.ShowDialog() == DialogResult.Cancel)
            {
                cancel = true;
                return null;
            }
            object[] filesArray = selectFilesDialog.Result;
            List<IPath> fileList = new List<IPath>();
            foreach (object o in filesArray)
            {
                if (o is IPath)
                {
                    fileList.Add(o as IPath);
                }

            }
            cancel = false;
            return fileList.ToArray();
        }
        #endregion //private stuff
    }
}
