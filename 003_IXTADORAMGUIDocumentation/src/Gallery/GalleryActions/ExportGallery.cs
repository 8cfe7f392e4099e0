/*
 * Exports the current gallery to a folder the user picks, in two parts. A FolderGUIExporter copies
 * the gallery folder tree, leaving out the mapping files folder, and a
 * GuiMappingFilesFolderExporter writes the mapping files into a "Mapper Files" subfolder of the
 * destination. Before anything is written, the existing destination files of both parts are merged
 * into one list and shown once in a selection dialog with every entry preselected, and cancelling
 * it stops the whole export. The chosen list then goes unchanged to both exporters, which also
 * share one path mapping dictionary; the folder export runs first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery;
using static IXTADOR.AM.Core.Documentation.Gallery.GalleryHelpers;
using System.IO;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions
{
    /// <summary>
    /// Class <see cref="IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions.ExportGallery"/>,
    /// namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions.
    /// </summary>
    public class ExportGallery : GalleryViewActionDelegate
    {
        #region Public methods

        /// <summary>
        /// Runs this instance.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <seealso cref="IXTADOR.AM.GUI.Actions.IActionDelegate.Run(IXTADOR.AM.GUI.Actions.IAction)"/>
        public override void Run(IAction action)
        {
            // Nothing can be exported when the gallery has no folder on disk, so the action
            // returns at once; the later steps read GalleryRoot.Instance.Location.
            if (!GalleryRoot.Instance.ExistsOnDisk)
                return;

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            string selectGalleryFolderBrowserText = DocumentationGuiPlugin.Message.GetString(
                "ExportGallery.SelectGalleryFolderBrowser.Text");

            folderBrowserDialog.Description = selectGalleryFolderBrowserText;

            // Cancelling the folder browser ends the action before any file is checked or written.
            if (folderBrowserDialog.ShowDialog() == DialogResult.Cancel)
                return;

            string destination = folderBrowserDialog.SelectedPath;

            // Check if the destination is the gallery's location and show an error message if it is.
            if ((GalleryRoot.Instance.Location != null) && (GalleryRoot.Instance.Location.ToOSString() == destination))
            {
                // The check above compares OS path strings with ordinal equality, so a selection
                // that differs from the gallery location only in letter case or a trailing
                // separator is not caught here.
                string errorSourceSameAsDestinationText = DocumentationGuiPlugin.Message.GetString(
                    "ExportGallery.Error.SouceSameAsDestination.Text");

                string errorSourceSameAsDestinationTitle = DocumentationGuiPlugin.Message.GetString(
                    "ExportGallery.Error.SouceSameAsDestination.Title");

                MessageBox.Show(errorSourceSameAsDestinationText, errorSourceSameAsDestinationTitle, MessageBoxButtons.OK);

                return;
            }

            IPath destinationPath = new Path(destination);

            // One dictionary instance is shared by both exporters below; since the folder export
            // runs first, any entries it adds are already present when the mapping files exporter
            // uses it.
            Dictionary<string, string> oldToNewFilePathMapping = new Dictionary<string, string>();

            string[] filesToOverwriteDefaultsAndDoclets = null;
            string[] filesToOverwriteMappingFiles = null;
            FolderGUIExporter defaultsAndDocletsExporter = null;
            GuiMappingFilesFolderExporter mappingFilesExporter = null;

            // Export the gallery: Folders and files //

            string exceptFolder = (GalleryRoot.MappingFilesFolder != null)
                ? GalleryRoot.MappingFilesFolder.Location.ToOSString() : null;

            // removeReadOnly is false here, unlike in the import action, and the mapping files
            // folder is passed as the folder to leave out, because the mapping files are exported
            // separately into Mapper Files.
            defaultsAndDocletsExporter = new FolderGUIExporter(
                GalleryRoot.Instance.Location.ToOSString(),
                destination,
                exceptFolder,
                false,
                oldToNewFilePathMapping);

            // Get the already existing files of the gallery folder:
            filesToOverwriteDefaultsAndDoclets = FolderXCopy.GetFilesToOverwrite(
                GalleryRoot.Instance.Location.ToOSString(),
                destination,
                exceptFolder);

            // Export the mapping files:
            IPath exportMappingFilesLocation = destinationPath.Append("Mapper Files");
            // Both subfolder paths are only computed here and handed to the mapping files
            // exporter; of the two, only the Mapper Files directory is created explicitly further
            // down.
            IPath exportDocletsLocation = destinationPath.Append("Export Doclets");
            // Get the already existing mapping files from the mapping files exporter
            filesToOverwriteMappingFiles = GuiMappingFilesFolderExporter.GetAlreadyExistingMappingFiles(
                exportMappingFilesLocation.ToOSString());

            // Merge the files from both into one array and show the SelectFilesToOverwriteDialog for it
            int length = 0;
            // Either list may be null, so each one is counted only when present; for example, 3
            // gallery conflicts and 2 mapping file conflicts give a length of 5.
            if (filesToOverwriteDefaultsAndDoclets != null)
                length += filesToOverwriteDefaultsAndDoclets.Length;
            if (filesToOverwriteMappingFiles != null)
                length += filesToOverwriteMappingFiles.Length;

            string[] allAlreadyExistingFiles = new string[length];

            int index = 0;

            if (filesToOverwriteDefaultsAndDoclets != null)
            {
                // In that example the gallery conflicts fill slots 0 to 2, and index moves to 3 so
                // the mapping file conflicts are placed after them.
                Array.Copy(
                    filesToOverwriteDefaultsAndDoclets,
                    0,
                    allAlreadyExistingFiles,
                    index,
                    filesToOverwriteDefaultsAndDoclets.Length);

                index += filesToOverwriteDefaultsAndDoclets.Length;
            }

            if (filesToOverwriteMappingFiles != null)
            {
                Array.Copy(
                    filesToOverwriteMappingFiles,
                    0,
                    allAlreadyExistingFiles,
                    index,
                    filesToOverwriteMappingFiles.Length);

                index += filesToOverwriteMappingFiles.Length;
            }

            string[] filesToOverwrite = null;

            // The dialog is shown only when something would be overwritten; with no conflicts, an
            // empty array rather than null is passed to the exporters.
            if (allAlreadyExistingFiles.Length > 0)
            {
                bool cancel = false;
                // Cancel returns before either exporter runs, so nothing has been written to the
                // destination at that point.
                filesToOverwrite = SelectFilesToOverwrite(allAlreadyExistingFiles, out cancel);
                if (cancel)
                    return;
            }
            else
                filesToOverwrite = new string[0];

            // Run theFolderGUIExporter
            defaultsAndDocletsExporter.ExportNoUserInteraction(filesToOverwrite);

            // Create the needed directories
            Directory.CreateDirectory(exportMappingFilesLocation.ToOSString());

            // The mapping files exporter is built only after the folder export has run and the
            // Mapper Files directory exists, and it gets the same combined overwrite list.
            mappingFilesExporter = new GuiMappingFilesFolderExporter(
                exportMappingFilesLocation,
                exportDocletsLocation,
                oldToNewFilePathMapping);
            mappingFilesExporter.ExportNoUserInterface(filesToOverwrite);



        }

        #endregion //Public methods

        #region private stuff

        /// <summary>
        /// Shows the combined conflict list with every entry preselected. On cancel it sets cancel
        /// and returns null; otherwise it returns the selected entries that are strings and drops
        /// any other objects from the dialog result.
        /// </summary>
        private static string[] SelectFilesToOverwrite(string[] alreadyExistingFiles, out bool cancel)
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
            List<string> fileList = new List<string>();

            foreach (object o in filesArray)
            {
                if (o is string)
                {
                    fileList.Add(o as string);
                }

            }
            cancel = false;

            return fileList.ToArray();
        }

        #endregion //private stuff
    }
}
