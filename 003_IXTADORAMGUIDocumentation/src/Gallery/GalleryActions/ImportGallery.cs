/*
 * Imports a gallery from a source folder into the current gallery. The source is picked in a
 * folder browser or, when defaultSourceFolder is set as ImportDefaultGallery does, taken as given.
 * Five known subfolders of the source are each paired with a FolderGUIExporter that copies into
 * the matching gallery folder with removeReadOnly set, and the "Mapper Files" subfolder goes
 * through a GuiMappingFilesFolderImporter; all of them share one path mapping dictionary. The
 * existing files of every present section are gathered first and merged into one list for a single
 * overwrite dialog. Only after that dialog is confirmed do the copies run, in a fixed order.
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
using IXTADOR.AM.Core.Documentation;
using System.IO;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions
{
    /// <summary>
    /// Class <see cref="IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions.ImportGallery"/>.
    /// </summary>
    public class ImportGallery : GalleryViewActionDelegate
    {
        #region Protected fields

        /// <summary>
        /// When null, Run asks the user for the source folder; ImportDefaultGallery sets it in its
        /// constructor, and then the dialog is skipped and this path is used directly.
        /// </summary>
        protected string defaultSourceFolder;

        #endregion

        #region Public methods

        /// <summary>
        /// Runs this instance.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <seealso cref="IXTADOR.AM.GUI.Actions.IActionDelegate.Run(IXTADOR.AM.GUI.Actions.IAction)"/>
        public override void Run(IAction action)
        {
            // The import stops unless the license check passes, before any dialog is shown.
            if (!DocumentationGuiPlugin.LicenseCheckImportGallery(true))
                return;


            string source = null;

            if (defaultSourceFolder == null)
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                // The source must be an existing gallery folder, so creating a new folder from the
                // dialog is not offered.
                folderBrowserDialog.ShowNewFolderButton = false;

                string selectGalleryFolderBrowserText = DocumentationGuiPlugin.Message.GetString(
                    "ImportGallery.SelectGalleryFolderBrowser.Text");

                folderBrowserDialog.Description = selectGalleryFolderBrowserText;

                if (folderBrowserDialog.ShowDialog() == DialogResult.Cancel)
                    return;

                source = folderBrowserDialog.SelectedPath;
            }
            else
                source = defaultSourceFolder;

            // Guards against a null source before it is wrapped in a Path and used to build the
            // subfolder paths.
            if (source == null)
                return;
            IPath sourcePath = new Path(source);

            // Check if the source is the gallery's location and show an error message if it is.
            if ((GalleryRoot.Instance.Location != null) && (GalleryRoot.Instance.Location.ToOSString() == source))
            {
                // The check above uses ordinal string equality of OS paths, so a source that
                // differs from the gallery location only in letter case or a trailing separator is
                // not caught here.
                string errorSourceSameAsDestinationText = DocumentationGuiPlugin.Message.GetString(
                    "ImportGallery.Error.SouceSameAsDestination.Text");

                string errorSourceSameAsDestinationTitle = DocumentationGuiPlugin.Message.GetString(
                    "ImportGallery.Error.SouceSameAsDestination.Title");

                MessageBox.Show(errorSourceSameAsDestinationText, errorSourceSameAsDestinationTitle, MessageBoxButtons.OK);
                return;
            }

            // Created empty for each run and shared by every folder exporter and by the mapping
            // files importer; because the folder exporters run first, any entries they add are
            // already there when the importer uses it.
            Dictionary<string, string> oldToNewFilePathMapping = new Dictionary<string, string>();

            // A list left null means that section has no conflicts to show: either its source
            // subfolder is missing or the gallery has no matching folder. The merge below counts
            // only non-null lists.
            string[] filesToOverwriteDoclets = null;
            string[] filesToOverwriteSectionTemplates = null;
            string[] filesToOverwriteExportTemplates = null;
            string[] filesToOverwriteDefaults = null;
            string[] filesToOverwriteContentTemplates = null;
            string[] filesToOverwriteMappingFiles = null;
            // An exporter stays null under the same conditions as its list, which is why each one
            // is checked for null before it runs.
            FolderGUIExporter docletsExporter = null;
            FolderGUIExporter sectionTemplatesExporter = null;
            FolderGUIExporter exportTemplatesExporter = null;
            FolderGUIExporter defaultsExporter = null;
            FolderGUIExporter contentTemplatesExporter = null;
            GuiMappingFilesFolderImporter mappingFilesImporter = null;

            // Import the gallery //

            // Doclets
            IPath importDocletsPath = sourcePath.Append("Export Doclets");
            // A section is considered only when its subfolder exists in the source and the
            // matching gallery folder is known; its exporter copies from that subfolder into the
            // gallery folder, with no excluded folder and removeReadOnly true.
            if (Directory.Exists(importDocletsPath.ToOSString()) && (GalleryRoot.DocletsFolder != null))
            {
                docletsExporter = new FolderGUIExporter(
                    importDocletsPath.ToOSString(),
                    GalleryRoot.DocletsFolder.Location.ToOSString(),
                    null,
                    true,
                    oldToNewFilePathMapping);

                // Get the already existing files for confirmation if desired by user
                filesToOverwriteDoclets = docletsExporter.GetAlreadyExistingFiles();
            }

            // Section Templates
            IPath importSectionTemplatesPath = sourcePath.Append("Section Templates");
            // Same pattern as the doclets: section templates go into
            // GalleryRoot.SectionTemplatesFolder, and their conflicts are collected now but
            // nothing is copied yet.
            if (Directory.Exists(importSectionTemplatesPath.ToOSString()) && (GalleryRoot.SectionTemplatesFolder != null))
            {
                sectionTemplatesExporter = new FolderGUIExporter(
                    importSectionTemplatesPath.ToOSString(),
                    GalleryRoot.SectionTemplatesFolder.Location.ToOSString(),
                    null,
                    true,
                    oldToNewFilePathMapping);

                // Get the already existing files for confirmation if desired by user
                filesToOverwriteSectionTemplates = sectionTemplatesExporter.GetAlreadyExistingFiles();
            }

            // Export Templates
            IPath importExportTemplatesPath = sourcePath.Append("Export Templates");
            // Export templates follow the same pattern, targeting
            // GalleryRoot.ExportTemplatesFolder.
            if (Directory.Exists(importExportTemplatesPath.ToOSString()) && (GalleryRoot.ExportTemplatesFolder != null))
            {
                exportTemplatesExporter = new FolderGUIExporter(
                    importExportTemplatesPath.ToOSString(),
                    GalleryRoot.ExportTemplatesFolder.Location.ToOSString(),
                    null,
                    true,
                    oldToNewFilePathMapping);

                // Get the already existing files for confirmation if desired by user
                filesToOverwriteExportTemplates = exportTemplatesExporter.GetAlreadyExistingFiles();
            }

            // Defaults
            IPath importDefaultsPath = sourcePath.Append("Default Parts");
            // The "Default Parts" subfolder of the source is imported into
            // GalleryRoot.DefaultsFolder.
            if (Directory.Exists(importDefaultsPath.ToOSString()) && (GalleryRoot.DefaultsFolder != null))
            {
                defaultsExporter = new FolderGUIExporter(
                    importDefaultsPath.ToOSString(),
                    GalleryRoot.DefaultsFolder.Location.ToOSString(),
                    null,
                    true,
                    oldToNewFilePathMapping);

                // Get the already existing files for confirmation if desired by user
                filesToOverwriteDefaults = defaultsExporter.GetAlreadyExistingFiles();
            }

            // Content Templates
            IPath importContentTemplatesPath = sourcePath.Append("Content Templates");
            // Content templates follow the same pattern, targeting
            // GalleryRoot.ContentTemplatesFolder.
            if (Directory.Exists(importContentTemplatesPath.ToOSString()) && (GalleryRoot.ContentTemplatesFolder != null))
            {
                contentTemplatesExporter = new FolderGUIExporter(
                    importContentTemplatesPath.ToOSString(),
                    GalleryRoot.ContentTemplatesFolder.Location.ToOSString(),
                    null,
                    true,
                    oldToNewFilePathMapping);

                // Get the already existing files for confirmation if desired by user
                filesToOverwriteContentTemplates = contentTemplatesExporter.GetAlreadyExistingFiles();
            }

            // Mapping Files
            IPath importMappingFilesPath = sourcePath.Append("Mapper Files");
            // Unlike the five folder sections, the mapping files are only checked for conflicts
            // here, and only when the gallery has a mapping files folder; the importer itself is
            // created after the dialog.
            if (Directory.Exists(importMappingFilesPath.ToOSString()) && (GalleryRoot.MappingFilesFolder != null))
            {
                // Get the already existing mapping files from the mapping files importer
                filesToOverwriteMappingFiles = GuiMappingFilesFolderImporter.GetAlreadyExistingMappingFiles(
                    importMappingFilesPath.ToOSString());
                    
            }

            // Combined Confirmation Dialog //

            // Merge the files from all into one array and show the SelectFilesToOverwriteDialog for it
            int length = 0;
            // Worked example: 2 doclet conflicts, no section templates list (null) and 1 export
            // template conflict give a length of 3.
            if (filesToOverwriteDoclets != null)
                length += filesToOverwriteDoclets.Length;
            if (filesToOverwriteSectionTemplates != null)
                length += filesToOverwriteSectionTemplates.Length;
            if (filesToOverwriteExportTemplates != null)
                length += filesToOverwriteExportTemplates.Length;
            if (filesToOverwriteDefaults != null)
                length += filesToOverwriteDefaults.Length;
            if (filesToOverwriteContentTemplates != null)
                length += filesToOverwriteContentTemplates.Length;
            if (filesToOverwriteMappingFiles != null)
                length += filesToOverwriteMappingFiles.Length;

            string[] allAlreadyExistingFiles = new string[length];

            int index = 0;

            if (filesToOverwriteDoclets != null)
            {
                // This overload copies to index 0, which fits because doclets always come first
                // and index is still 0 here; in the example they take slots 0 and 1.
                Array.Copy(filesToOverwriteDoclets, allAlreadyExistingFiles, filesToOverwriteDoclets.Length);
                index += filesToOverwriteDoclets.Length;
            }

            if (filesToOverwriteSectionTemplates != null)
            {
                // In the example the section templates list is null, so this block is skipped and
                // index stays at 2.
                Array.Copy(
                    filesToOverwriteSectionTemplates,
                    0,
                    allAlreadyExistingFiles,
                    index,
                    filesToOverwriteSectionTemplates.Length);

                index += filesToOverwriteSectionTemplates.Length;
            }

            if (filesToOverwriteExportTemplates != null)
            {
                // Export templates then go to slot 2 and index becomes 3; each block appends at
                // index and advances it by its own length, which keeps the sections in this fixed
                // order.
                Array.Copy(
                    filesToOverwriteExportTemplates,
                    0,
                    allAlreadyExistingFiles,
                    index,
                    filesToOverwriteExportTemplates.Length);

                index += filesToOverwriteExportTemplates.Length;
            }

            if (filesToOverwriteDefaults != null)
            {
                Array.Copy(
                    filesToOverwriteDefaults,
                    0,
                    allAlreadyExistingFiles,
                    index,
                    filesToOverwriteDefaults.Length);

                index += filesToOverwriteDefaults.Length;
            }

            if (filesToOverwriteContentTemplates != null)
            {
                Array.Copy(
                    filesToOverwriteContentTemplates,
                    0,
                    allAlreadyExistingFiles,
                    index,
                    filesToOverwriteContentTemplates.Length);

                index += filesToOverwriteContentTemplates.Length;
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

            // With no conflicts the dialog is skipped, and an empty array rather than null is
            // passed to the exporters and the importer.
            if (allAlreadyExistingFiles.Length > 0)
            {
                bool cancel = false;
                filesToOverwrite = SelectFilesToOverwrite(allAlreadyExistingFiles, out cancel);
                // Cancelling returns before any exporter or the importer runs, so nothing has been
                // copied at that point.
                if (cancel)
                    return;
            }
            else
                filesToOverwrite = new string[0];

            // Run the exporters //

            // Folder exporters
            if (docletsExporter != null)
                docletsExporter.ExportNoUserInteraction(filesToOverwrite);
            // Each folder exporter receives the full combined list, not only its own section's
            // entries; their results are not checked, and the later sections run whatever an
            // earlier one returned.
            if (sectionTemplatesExporter != null)
                sectionTemplatesExporter.ExportNoUserInteraction(filesToOverwrite);
            if (exportTemplatesExporter != null)
                exportTemplatesExporter.ExportNoUserInteraction(filesToOverwrite);
            if (defaultsExporter != null)
                defaultsExporter.ExportNoUserInteraction(filesToOverwrite);
            if (contentTemplatesExporter != null)
                contentTemplatesExporter.ExportNoUserInteraction(filesToOverwrite);

            // MappingFilesFolderImporter
            mappingFilesImporter = new GuiMappingFilesFolderImporter(
                importMappingFilesPath.ToOSString(),
                oldToNewFilePathMapping);
            // The mapping files importer runs with the same overwrite list when the mapping files
            // folder was found.
            if (Directory.Exists(importMappingFilesPath.ToOSString()))
                mappingFilesImporter.ImportNoUserInterface(filesToOverwrite);
        }

        #endregion //Public methods

        #region private stuff

        /// <summary>
        /// Shows the merged conflict list with the import title and message and every entry
        /// preselected. On cancel it sets cancel and returns null; otherwise it returns the
        /// selected entries.
        /// </summary>
        private static string[] SelectFilesToOverwrite(string[] alreadyExistingFiles, out bool cancel)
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
            {
                cancel = true;
                return null;
            }

            object[] filesArray = selectFilesDialog.Result;
            List<string> fileList = new List<string>();

            foreach (object o in filesArray)
            {
                // Only string entries are kept, matching the string array passed in; any other
                // object in the dialog result is dropped.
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

    /// <summary>
    /// Class <see cref="IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions.ImportDefaultGallery"/>,
    /// same as <see cref="IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions.ImportGallery"/>
    /// but with a predefined gallery location: [install]/install/library.
    /// </summary>
    public class ImportDefaultGallery : ImportGallery
    {
        /// <summary>
        /// Appended to the plugin's install location to form the default source folder.
        /// </summary>
        protected const string InstallLocationRelativePath = "install\\Library";

        /// <summary>
        /// Setting defaultSourceFolder here makes Run skip the folder browser and import from the
        /// install location instead.
        /// </summary>
        public ImportDefaultGallery()
            : base()
        {
            defaultSourceFolder = DocumentationPlugin.Instance.Descriptor
                .InstallLocation.Append(InstallLocationRelativePath).ToOSString();
        }
    }
}
