using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Progress;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Core.Runtime.ProgressMonitors;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// Class <c>NewContentFromWordFile</c> implements an action that
    /// creates structured documentation from a Word file.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The action asks the user for the Word file and imports it 
    /// using the structured documentation import feature. The progress
    /// is shown during the import.
    /// </p>
    /// </remarks>
    public class NewContentFromWordFile : NavigatorObjectActionDelegate
    {

        ///<inheritdoc cref="ActionDelegate.Run(IAction)"/>
        /// <remarks>
        /// <p>
        /// The action is performed on the selected <see cref="IFile">file</see> in
        /// the navigator or on the <see cref="DocumentationContainer">container</see>
        /// that contains it. The user selects a Word file. The file is imported into
        /// the documentation container while a progress dialog is shown.
        /// </p>
        /// </remarks>
        public override void Run(IAction action)
        {
            // The selection may not be a StructuredSelection; the as-cast then gives null, and
            // every later use checks for that.
            IStructuredSelection structuredSelection =
                    Selection as StructuredSelection;

            // Get the selected node in the navigator tree
            // could be a file or a documentation folder
            object selectedObject = structuredSelection != null ?
                    structuredSelection.FirstElement : null;

            // Declare container and file objects.
            DocumentationContainer container =
                    selectedObject as DocumentationContainer;

            // Assigned only when no container is selected, and used only inside that branch.
            IFile aFile;

            // If the selected element was not the container, get a
            // container for the selected file.
            if (container == null)
            {
                // Try to get the file.
                aFile = structuredSelection != null ?
                        structuredSelection.FirstElement as IFile : null;

                // The file must be opened by its manager before its documentation root can be read.
                IStructuredFileManager manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(aFile);
                if (manager != null && !manager.IsOpen(aFile))
                {
                    manager.Open(aFile, ProgressMonitor.Associated(aFile));
                }

                // Get or create a corresponding container.
                container = DocumentationFileManager.GetRoot(aFile);
            }
            // If the selected object is not a documentation container then return.
            if (container == null)
            {
                // Nothing is selected, or the selected file has no documentation root: return
                // before any dialog is shown.
                return;
            }

            // Determine the project and thus determine the default location to import from
            // in our case the root folder of the project (in the navigator tree)

            // Get the parent project:
            IProject project = this.GetProject(container);

            // Get the project root:
            string prjRoot = project != null ? project.RootFolder.URI : null;

            // Create an OpenFileDialog.
            OpenFileDialog chooser = new OpenFileDialog();
            // A project without a root folder gives an empty string, so the dialog uses its own
            // default directory.
            chooser.InitialDirectory = prjRoot ?? string.Empty;
            chooser.Title = DocumentationGuiPlugin.Message.GetString(
                    "ImportWordDocument.FileDialog.Title");
            chooser.Filter = DocumentationGuiPlugin.Message.GetString(
                    "ImportWordDocument.FileDialog.Filter");
            // FilterIndex is 1-based, so this selects the first description/pattern pair of the
            // resource filter string.
            chooser.FilterIndex = 1;
            // Restores the process current directory after the dialog closes, so browsing here
            // does not change how later relative paths resolve.
            chooser.RestoreDirectory = true;
            chooser.Multiselect = false;
            // Close if the user cancelled the dialog
            if (chooser.ShowDialog() != DialogResult.OK)
            {
                // On cancel the documentation is left untouched.
                return;
            }

            // Get the selected fileName.
            string fileName = chooser.FileName;

            // Run the import operation.
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog();
            progressDialog.Text = DocumentationGuiPlugin.Message.GetString(
                    "Action.ImportDoc.Progress.Title");
            // Without a control box the user cannot close the progress window while the import
            // runs.
            progressDialog.ControlBox = false;
            // Both the import and the section conversion run inside Read, under the dialog's
            // progress monitor.
            progressDialog.Run(false, true,
                    new RunnableWithProgressAdapter(new ImportRunnable(container, fileName).Read));
        }

        /// <summary>
        /// Class <c>ImportRunnable</c> imports a Word document into a container.
        /// </summary>
        /// <remarks>
        /// <p> 
        /// Class <c>ImportRunnable</c> imports a Word document into a container
        /// by using the <see cref="DocumentationFileImportWordDocumentTransaction">
        /// documentation import feature</see>.
        /// It collects all sections directly and indirectly added by the import
        /// operation in a list and converts their contents, reporting the progress
        /// to the given progress monitor.
        /// </p>
        /// </remarks>
        public class ImportRunnable
        {
            #region -- Fields ------------------------------------------------------

            /// <summary>
            /// The container.
            /// </summary>
            protected DocumentationContainer container;

            /// <summary>
            /// The fileName.
            /// </summary>
            protected String fileName;

            #endregion -- Fields ---------------------------------------------------

            // public methods

            #region -- Constructoren  ----------------------------------------------

            /// <summary>
            /// Creates a new <c>ImportRunnable</c> to import the file to a container.
            /// </summary>
            /// <param name="container">
            /// The container is the targeted documentation folder or root.
            /// </param>
            /// <param name="fileName">The file specified by it's name.</param>
            public ImportRunnable(DocumentationContainer container, String fileName)
            {
                // Both values are kept as given; Read uses the container before and after the
                // import.
                this.container = container;
                this.fileName = fileName;
            }

            #endregion -- Constructoren  -------------------------------------------

            /// <summary>
            /// Imports the file, reporting to the given
            /// <see cref="IProgressMonitor">progress monitor</see>.
            /// </summary>
            /// <param name="monitor">The <see cref="IProgressMonitor">progress monitor</see>.
            /// </param>
            public void Read(IProgressMonitor monitor)
            {
                // Remember the number of children before the import.
                int elementsFormerCount = this.container.Children.Length;

                // Import the file.
                new DocumentationFileImportWordDocumentTransaction(
                        "", this.container, this.fileName, monitor).Do();

                // Collect all imported sections including their sions recursively.
                List<DocumentationSection> sections = new List<DocumentationSection>();
                // Include all children added or changed by the import:
                DocumentationElement[] elements = this.container.Children;
                // Assumes the import appends new children after the existing ones. Example: with 3
                // children before and 5 after, only indices 3 and 4 are examined.
                for (int i = elementsFormerCount; i < elements.Length; i++)
                {
                    // Imported children that are not sections are skipped and never converted.
                    if (elements[i] is DocumentationSection)
                    {
                        sections.Add((DocumentationSection)elements[i]);
                    }
                }
                // Include also all child sections:
                for (int i = 0; i < sections.Count; i++)
                {
                    // The list grows while it is walked. Reading Count on every pass makes this a
                    // breadth-first collection of all nested sections, at any depth. The cast
                    // assumes every section is a container.
                    elements = ((DocumentationContainer)sections[i]).Children;
                    for (int j = 0; j < elements.Length; j++)
                    {
                        // Nested non-section elements are ignored, so their children are not
                        // searched.
                        if (elements[j] is DocumentationSection)
                        {
                            // Recursively add their children sections too.
                            sections.Add((DocumentationSection)elements[j]);
                        }
                    }
                }

                // Show the progress information while converting the sections.
                using (DisposableTask task = ProgressMonitor.Task(monitor,
                        DocumentationGuiPlugin.Message.GetString("Action.ImportDoc.ConvertSections"),
                        sections.Count))
                {

                    // Open an editor on the first selected item.
                    // Must open this editor to get a working rtf control for the conversion.
                    if (sections.Count > 0)
                    {
                        // The conversion needs the live RTF control of a section editor, so one
                        // editor is opened on the first section and reused for all sections.
                        IEditor tempEditor = GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(
                                new ObjectEditorInput(sections[0]),
                                "IXTADOR.AM.GUI.Documentation.SectionEditor");

                        // if tempEditor is SectionEditor, then we proceed:
                        RtfControl control = (tempEditor is SectionEditor) ?
                                ((SectionEditor)tempEditor).RtfControl : null;

                        // if we have our RtfControl (SectionEditor)
                        if (control != null)
                        {
                            // Set the RtfConter to RtfControl (set the RTF that should be displayed
                            // with conversion to TextControl content)
                            for (int i = 0, s = sections.Count; i < s; i++)
                            {
                                // updates/converts the inner representation of the
                                // Section Object to the correct RTF
                                control.RtfContents = sections[i].Description;

                                // retrieve the RTF and set the Contents
                                sections[i].Description = control.RtfContents;

                                // update task progress monitor
                                monitor.AddWorked(1);
                            }
                        }
                        // close the editor
                        GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(tempEditor, false);
                    }
                } // end using(...task = ...)
            } // end function Read()
        } // end Class Import Runnable
    } // end Class NewContentFromWordFile
} // end namespace
