/*
 * A modal Windows Forms dialog that gathers export settings for a documentation root: a
 * destination file, a template chosen from the root's template links, a checked subset of
 * documentation elements, and values for the variables that the template's Word document declares.
 * When Export is clicked, it writes these into the Options dictionary and FileName, which the
 * caller reads after the dialog closes with OK. Named option sets can be saved, loaded and
 * deleted. Each set is stored on the root as indexed persistent properties such as
 * "SavedExport[0].Name", and savedExports, the list box and the quick-load combo mirror those
 * entries by index. Only the constructor that takes a root runs Init, so the parameterless
 * constructor leaves root, options and the tree unset.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;
using IXTADOR.AM.Util;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using Status = IXTADOR.AM.Core.Runtime.Status;
using System;
using System.Collections.Generic;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Views;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// Export Dialog to setup export
    /// </summary>
    public class ExportDocumentationOptions : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDocumentationOptions"/> class.
        /// </summary>
        public ExportDocumentationOptions()
        {
            // InitializeComponent creates the designer controls and must run before Init, because
            // Init attaches handlers to those controls.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDocumentationOptions"/> class.
        /// </summary>
        /// <param name="root">The root.</param>
        public ExportDocumentationOptions(DocumentationRoot root) : this()
        {
            // root and options are set before Init because filling the template combo raises the
            // selection handler, which reads both of them to seed the variable values. The "Root"
            // entry lets whoever reads Options reach the documentation root.
            this.root = root;
            options = new Dictionary<string, object>();
            options["Root"] = root;
            Init();
        }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>The options.</value>
        public Dictionary<string, object> Options
        {
            // Returns the live dictionary itself. After Export it holds "Root", "Template" (the
            // selected link), "SelectedElements" (an array of element ids), and any changed
            // template variables passed to PropertiesPrefixManager.SetPredefinedProperty. Only
            // btnOK_Click adds the entries other than "Root".
            get { return options; }
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            // Null until Export is clicked; after that it holds the destination text box content
            // exactly as typed or chosen, without any checking.
            get { return fileName; }
        }

        /// <summary>
        /// Inits this instance.
        /// </summary>
        private void Init()
        {
            // Handlers are attached before the combo is filled, so selecting the first template
            // already fills the variable table. Export starts disabled because the destination box
            // starts empty. The tree starts with every node selected, and the saved entry names
            // are loaded last.
            WireUpEvents();
            FillComboBoxWithTemplates();
            btnOK.Enabled = false;
            documentationTree = new TreeViewDocumentationFile(root, partialTreeView);
            documentationTree.SelectAllNodes(true, true);
            LoadSavedOptionsNames();
        }

        /// <summary>
        /// Only these four handlers are wired here; the button click handlers are wired in
        /// InitializeComponent.
        /// </summary>
        private void WireUpEvents()
        {
            cbxSelectTemplate.SelectedValueChanged += cbxSelectTemplate_SelectedValueChanged;
            tbxDestinationFile.TextChanged += tbxDestinationFile_TextChanged;
            savedNamesListBox.SelectedIndexChanged += savedNamesListBox_SelectedIndexChanged;
            quickLoadCombo.SelectedIndexChanged += quickLoadCombo_SelectedIndexChanged;
        }

        /// <summary>
        /// Rebuilds savedExports and both lists from the root's properties. The scan reads
        /// SavedExport[0].Name, [1] and so on, and stops at the first index without a string name,
        /// so any entry after a gap is not listed. Saving and deleting keep the indices contiguous
        /// from 0. The quick-load combo is shown only when at least one entry exists.
        /// </summary>
        private void LoadSavedOptionsNames()
        {
            savedExports.Clear();
            quickLoadCombo.Items.Clear();
            savedNamesListBox.Items.Clear();
            quickLoadCombo.Visible = false;

            int i = 0;
            string name = null;
            do
            {
                string nameProp = FormatPersistantPropertyName(i, SavedExportName);
                name = root.GetPersistentProperty(nameProp) as string;
                if (name != null)
                {
                    savedExports[i] = name;
                }
                i++;
            } while (name != null); 
            
            if (savedExports.Count > 0)
            {
                quickLoadCombo.Visible = true;
                foreach (KeyValuePair<int, string> pair in savedExports)
                {
                    // The same item instance goes into both controls, so they share the index tag,
                    // and the displayed text comes from ToString.
                    IntegerTagObjectCollectionItem item = new IntegerTagObjectCollectionItem(pair.Key, pair.Value);
                    quickLoadCombo.Items.Add(item);
                    savedNamesListBox.Items.Add(item);
                }
            }
        } 

        /// <summary>
        /// Builds the property key for one field of saved entry i: the prefix, the index in
        /// brackets, a dot and the field name. For example, i = 2 with "Template" gives
        /// "SavedExport[2].Template". A null field name returns null.
        /// </summary>
        private static string FormatPersistantPropertyName(int i, string shortProperty)
        {
            if (shortProperty == null)
            {
                return null;
            }
            return SavedExportPropertyPrefix + SavedExportLeftIndexer + i + SavedExportRightIndexer + SavedExportDelimiter + shortProperty;
        }

        /// <summary>
        /// Picking an entry in the quick-load combo applies it at once through LoadSavedOptions; a
        /// null selection is ignored.
        /// </summary>
        private void quickLoadCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            IntegerTagObjectCollectionItem item = quickLoadCombo.SelectedItem as IntegerTagObjectCollectionItem;
            if (item == null)
            {
                return;
            }

            int index = item.IntegerTag;
            LoadSavedOptions(index);
        }

        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Runs before the dialog closes, since the button's DialogResult is OK. FileName is
            // taken as typed. The template is stored only when one is selected, so with no
            // selection any earlier "Template" entry stays in the dictionary.
            fileName = tbxDestinationFile.Text;
            if (cbxSelectTemplate.SelectedIndex >= 0)
            {
                options[SavedExportTemplateId] = cbxSelectTemplate.SelectedItem;
            }

            // The ids are stored, not the elements, in the order GetSelectedElements returns them.
            DocumentationElement[] elements = documentationTree.GetSelectedElements();
            string[] selectedElements = new string[elements.Length];
            for (int i = 0, n = elements.Length; i < n; i++)
            {
                selectedElements[i] = elements[i].Id;
            }
            options["SelectedElements"] = selectedElements;

            // A variable is written back only if its cell text differs from the value
            // PropertiesManager resolves for that id, and an empty cell with no resolved value
            // counts as unchanged. For example, a resolved "1.0" with cell "1.0" is skipped, a
            // cell "" with resolved null is skipped, and a cell "" with resolved "1.0" is written
            // as "".
            foreach (Row row in tableVariableList.TableModel.Rows)
            {
                string id = row.Cells[0].Text;
                string s1 = row.Cells[1].Text;
                var s2 = PropertiesManager.Instance.GetValueAsString(options, id, root);
                if (s1 == s2) continue;
                if (s2 == null && s1 == string.Empty) continue;
                PropertiesPrefixManager.SetPredefinedProperty(options, id, s1);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnBrowse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btBrowse_Click(object sender, System.EventArgs e)
        {
            // The file dialog opens in the folder that contains the documentation file, and the
            // cast requires that file object to be an IFolderNode. Cancelling leaves the
            // destination unchanged. Accepting sets the text, which raises the handler that
            // enables Export.
            SaveFileDialog browseFileDialog = new SaveFileDialog();
            browseFileDialog.InitialDirectory = ((IFolderNode)DocumentationFileManager.GetFile(root)).ParentFolder.URI;
            browseFileDialog.Title = DocumentationGuiPlugin.Message.GetString("Action.ExportDoc.Title");
            browseFileDialog.Filter = DocumentationGuiPlugin.Message.GetString("Action.ExportDoc.Filter");
            browseFileDialog.FilterIndex = 1;
            browseFileDialog.RestoreDirectory = true;
            if (browseFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            tbxDestinationFile.Text = browseFileDialog.FileName;
        }

        /// <summary>
        /// Fills the combo box with templates.
        /// </summary>
        private void FillComboBoxWithTemplates()
        {
            // Only children of the root that are DocumentationLink with IsTemplate set are
            // offered. If there are none, the template combo and the variable table are disabled.
            // Otherwise, selecting the first item raises SelectedValueChanged, which fills the
            // variable table.
            foreach (DocumentationElement element in root.Children)
            {
                if (!(element is DocumentationLink))
                {
                    continue;
                }
                DocumentationLink link = element as DocumentationLink;
                if (!link.IsTemplate)
                {
                    continue;
                }
                cbxSelectTemplate.Items.Add(link);
            }

            if (cbxSelectTemplate.Items.Count == 0)
            {
                cbxSelectTemplate.Enabled = false;
                tableVariableList.Enabled = false;
            }
            else
            {
                cbxSelectTemplate.SelectedItem = cbxSelectTemplate.Items[0];
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the tbxDestinationFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbxDestinationFile_TextChanged(object sender, System.EventArgs e)
        {
            // Export is enabled for any non-empty text, including text that is only spaces.
            btnOK.Enabled = tbxDestinationFile.Text != string.Empty;
        }

        /// <summary>
        /// Handles the Click event of the partialSelectAllButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void partialSelectAllButton_Click(object sender, System.EventArgs e)
        {
            // The select and deselect buttons make the same call on the tree wrapper; the first
            // argument is true here and false for the deselect button, and the second is true in
            // both.
            documentationTree.SelectChildrenOfSelection(true, true);
        }

        /// <summary>
        /// Handles the Click event of the partialUnselectAllButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void partialUnselectAllButton_Click(object sender, System.EventArgs e)
        {
            documentationTree.SelectChildrenOfSelection(false, true);
        }


        /// <summary>
        /// Handles the SelectedValueChanged event of the cbxSelectTemplate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbxSelectTemplate_SelectedValueChanged(object sender, System.EventArgs e)
        {
            // The table is cleared first, so a null selection, a missing template file or a read
            // failure each leave it empty. The variable names are read from the file at the link's
            // path.
            tableVariableList.TableModel.Rows.Clear();
            DocumentationLink link = cbxSelectTemplate.SelectedItem as DocumentationLink;
            if (link == null || !System.IO.File.Exists(link.Path.ToOSString()))
            {
                return;
            }
            string[] variables = null;
            try
            {
                variables = WordDocumentVariableReader.ReadVariables(link.Path.ToOSString());
            }
            catch (CoreException ex)
            {
                // A CoreException is shown to the user. For a multi-status, each child's message
                // is appended followed by "\r", so two children "A" and "B" give "A\rB\r". Any
                // other exception is only logged, and the dialog stays usable with an empty table.
                string statusMessage = string.Empty;
                Status status = ex.Status as Status;
                if (status != null)
                {
                    if (status.IsMultiStatus)
                    {
                        foreach (IStatus childStatus in status.Children)
                        {
                            statusMessage = statusMessage + childStatus.Message + "\r";
                        }
                    }
                    else
                    {
                        statusMessage = status.Message;
                    }
                }
                MessageBox.Show(DocumentationGuiPlugin.Message.Format("VariableReaderErrorFormat", statusMessage),
                                DocumentationGuiPlugin.Message.GetString("VariableReaderErrorCaption"), MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                DocumentationGuiPlugin.Log(ex);
            }
            if (variables == null)
            {
                return;
            }
            // Each variable becomes one row: its name in column 0 and, in column 1, the value
            // PropertiesManager resolves from options and root, or "" when that value is null.
            foreach (string variable in variables)
            {
                var val = PropertiesManager.Instance.GetValueAsString(options, variable, root);
                Row row = new Row(new[] { variable, val ?? string.Empty});
                tableVariableList.TableModel.Rows.Add(row);
            }
        }

        /// <summary>
        /// The quick-load combo is first synced to the list selection. Assigning its SelectedItem
        /// raises its SelectedIndexChanged when the selection changes, and that handler also calls
        /// LoadSavedOptions. The explicit call below then runs inside a WaitOperation.
        /// </summary>
        private void savedLoadButton_Click(object sender, System.EventArgs e)
        {
            IntegerTagObjectCollectionItem item = savedNamesListBox.SelectedItem as IntegerTagObjectCollectionItem;
            if (item == null)
            {
                return;
            }
            foreach (object obj in quickLoadCombo.Items)
            {
                if (obj is IntegerTagObjectCollectionItem)
                {
                    IntegerTagObjectCollectionItem i = obj as IntegerTagObjectCollectionItem;
                    if (i.IntegerTag == item.IntegerTag)
                    {
                        quickLoadCombo.SelectedItem = obj;
                        break;
                    }
                }
            }
            using (new WaitOperation())
            {
                LoadSavedOptions(item.IntegerTag);
            }
        } 

        /// <summary>
        /// An empty name does nothing. Names are compared exactly, case-sensitive, against the list
        /// entries. A new name gets a new index; an existing name is overwritten only after the
        /// user confirms.
        /// </summary>
        private void savedSaveButton_Click(object sender, System.EventArgs e)
        {
            string editString = savedNameEdit.Text;
            if (editString.Length == 0)
            {
                return;
            }
            IntegerTagObjectCollectionItem item = GetListIem(editString);
            if (item == null)
            {
                SaveNewSavedOptions(editString);
            }
            else
            {
                string message = DocumentationGuiPlugin.Message.GetString("ExportOptions.OverwriteSavedOptions.Message");
                string caption = DocumentationGuiPlugin.Message.GetString("ExportOptions.OverwriteSavedOptions.Title");
                if (MessageBox.Show(message, caption, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    SaveOverwriteSavedOptions(item);
                }
            }
        }

        /// <summary>
        /// DeleteSavedOptions moves later entries down one index, so the lists are rebuilt
        /// afterwards to give each item its new tag.
        /// </summary>
        private void savedDeleteButton_Click(object sender, System.EventArgs e)
        {
            IntegerTagObjectCollectionItem item = savedNamesListBox.SelectedItem as IntegerTagObjectCollectionItem;
            if (item == null)
            {
                return;
            }
            int indexToDelete = item.IntegerTag;
            DeleteSavedOptions(indexToDelete);
            savedNameEdit.Text = string.Empty;
            LoadSavedOptionsNames();
        } 

        /// <summary>
        /// Copies the selected name into the edit box, so pressing Save next overwrites that entry
        /// after confirmation.
        /// </summary>
        private void savedNamesListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            IntegerTagObjectCollectionItem item = savedNamesListBox.SelectedItem as IntegerTagObjectCollectionItem;
            if (item == null)
            {
                return;
            }
            savedNameEdit.Text = item.DiplayString;
        }

        /// <summary>
        /// Applies saved entry index to the controls in a fixed order: destination, template,
        /// elements, variables. The template must be set before the variables, because changing the
        /// template rebuilds the variable table and would discard any values already restored.
        /// </summary>
        private void LoadSavedOptions(int index)
        {
            string relativeFile = FormatPersistantPropertyName(index, SavedExportRelativeFile);
            string fileString = root.GetPersistentProperty(relativeFile) as string ?? string.Empty;
            // The file is stored relative to the project root folder and is rebuilt here by
            // appending it to that folder's path. An empty stored path clears the destination,
            // which disables Export.
            IPath relativePath = new Path(fileString);
            if (relativePath.IsEmpty)
            {
                tbxDestinationFile.Text = string.Empty;
            }
            else
            {
                IFile file = DocumentationFileManager.GetFile(root);
                IProject project = ((IProjectNode) file).Project;
                IPath rootPath = new Path(project.RootFolder.URI);
                string absoluteFilePath = rootPath.Append(relativePath).ToOSString();
                tbxDestinationFile.Text = absoluteFilePath ?? string.Empty;
            }

            string templateId = FormatPersistantPropertyName(index, SavedExportTemplateId);
            string storedTemplate = root.GetPersistentProperty(templateId) as string;
            // The template is matched by link Id among the combo's items. If the property is
            // missing, or its id is no longer offered, the selection is cleared, which also
            // empties the variable table.
            if (storedTemplate != null)
            {
                bool foundInList = false;
                foreach (object listItem in cbxSelectTemplate.Items)
                {
                    if (listItem is DocumentationLink)
                    {
                        DocumentationLink link = listItem as DocumentationLink;
                        if (link.Id == storedTemplate)
                        {
                            cbxSelectTemplate.SelectedItem = listItem;
                            foundInList = true;
                            break;
                        }
                    }
                }
                if (!foundInList)
                {
                    cbxSelectTemplate.SelectedItem = null;
                }
            }
            else
            {
                cbxSelectTemplate.SelectedItem = null;
            }


            // The stored ids are split at "," and each is looked up as a child of the root; ids
            // with no match are skipped. If the property is missing, the tree is reset through
            // SelectAllNodes(false, false).
            string documentationElements = FormatPersistantPropertyName(index, SavedExportDocumentationElements);
            string documentationElementsString = root.GetPersistentProperty(documentationElements) as string;
            if (documentationElementsString != null)
            {
                string[] docElements = documentationElementsString.Split(new[] {SavedExportDocumentationElementsDelimiter}, System.StringSplitOptions.None);
                List<DocumentationElement> select = new List<DocumentationElement>();
                for (int i = 0, n = docElements.Length; i < n; i++)
                {
                    DocumentationElement el = root.GetChildById(docElements[i]);
                    if (el != null)
                    {
                        select.Add(el);
                    }
                }
                documentationTree.SetSelectedElements(select.ToArray());
            }
            else
            {
                documentationTree.SelectAllNodes(false, false);
            }

            string variablesProp = FormatPersistantPropertyName(index, SavedExportTemplateVariables);
            string variablesString = root.GetPersistentProperty(variablesProp) as string;
            if (variablesString != null)
            {
                // Each pair is "name=value" and is split at the first "=", so a value may itself
                // contain "=". Pieces without "=" belong to the previous value, which contained a
                // ",", and a repeated name keeps its last value.
                string[] variablesNameValue = variablesString.Split(new[] {SavedExportNameValuePairsDelimiter}, System.StringSplitOptions.None);
                Dictionary<string, string> nameToValue = new Dictionary<string, string>(variablesNameValue.Length);
                string lastKey = null;
                for (int i = 0, n = variablesNameValue.Length; i < n; i++)
                {
                    string str = variablesNameValue[i];
                    if (str == null) continue;
                    int index2 = str.IndexOf("=");
                    // For example, "a=1,b=x,y,c=" splits into "a=1", "b=x", "y" and "c=", giving a
                    // = "1", b = "x,y" and c = "". A piece without "=" that comes before any key
                    // is dropped.
                    if (index2 < 0)
                    {
                        if (lastKey != null)
                        {
                            nameToValue[lastKey] += SavedExportNameValuePairsDelimiter + str;
                        }
                        continue;
                    }
                    string key = str.Substring(0, index2);
                    string val = str.Substring(index2 + 1);
                    nameToValue[key] = val;
                    lastKey = key;
                }
                // Only rows in the current template's table receive values; stored names that the
                // template no longer declares are ignored.
                foreach (Row row in tableVariableList.TableModel.Rows)
                {
                    string id = row.Cells[0].Text;
                    if (nameToValue.ContainsKey(id))
                    {
                        row.Cells[1].Text = nameToValue[id];
                    }
                }
            }
        }

        /// <summary>
        /// The new index is one more than the largest existing key, or 0 when there are none; keys
        /// 0, 1 and 2 give 3. The entry is persisted first, then added to savedExports and both
        /// lists, and the quick-load combo is shown.
        /// </summary>
        private void SaveNewSavedOptions(string name)
        {
            int maxKey = 0;
            foreach (int key in savedExports.Keys)
            {
                if (key >= maxKey)
                {
                    maxKey = key + 1;
                }
            }

            SaveSavedOptions(maxKey, name);

            savedExports.Add(maxKey, name);
            IntegerTagObjectCollectionItem item = new IntegerTagObjectCollectionItem(maxKey, name);
            savedNamesListBox.Items.Add(item);
            quickLoadCombo.Items.Add(item);
            quickLoadCombo.Visible = true;
        }

        /// <summary>
        /// Rewrites the entry at the item's index under its existing name, then selects it in the
        /// quick-load combo. If that changes the combo's selection, the combo's handler reloads the
        /// entry into the controls.
        /// </summary>
        private void SaveOverwriteSavedOptions(IntegerTagObjectCollectionItem savedOption)
        {
            if (savedOption == null)
            {
                return;
            }
            SaveSavedOptions(savedOption.IntegerTag, savedOption.DiplayString);
            foreach (object obj in quickLoadCombo.Items)
            {
                if (obj is IntegerTagObjectCollectionItem)
                {
                    IntegerTagObjectCollectionItem item = obj as IntegerTagObjectCollectionItem;
                    if (item.IntegerTag == savedOption.IntegerTag)
                    {
                        quickLoadCombo.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current dialog state under index: the name, the destination path relative to
        /// the project root, the template id, the comma-joined element ids, and the comma-joined
        /// name=value pairs. The same index is used in every key, so LoadSavedOptions and
        /// DeleteSavedOptions can find all five fields.
        /// </summary>
        private void SaveSavedOptions(int index, string name)
        {
            // Save the name
            string nameProp = FormatPersistantPropertyName(index, SavedExportName);
            root.SetPersistentProperty(nameProp, name);

            // Save the relative file name
            string absoluteFile = tbxDestinationFile.Text;
            IPath fileAbsoluteFile = new Path(absoluteFile);
            IFile file = DocumentationFileManager.GetFile(root);
            IProject project = ((IProjectNode) file).Project;
            IPath rootPath = new Path(project.RootFolder.URI);
            IPath relPath = fileAbsoluteFile.RelativeTo(rootPath);
            string relativeFile = FormatPersistantPropertyName(index, SavedExportRelativeFile);
            root.SetPersistentProperty(relativeFile, relPath.ToOSString());

            // Save the template
            object templateObj = cbxSelectTemplate.SelectedItem;
            // With no template selected, nothing is written, so an overwritten entry keeps its
            // earlier template id.
            DocumentationLink template = templateObj as DocumentationLink;
            if (template != null)
            {
                string templateId = template.Id;
                string templateIdProp = FormatPersistantPropertyName(index, SavedExportTemplateId);
                root.SetPersistentProperty(templateIdProp, templateId);
            }

            // Save the documentation elements
            DocumentationElement[] elements = documentationTree.GetSelectedElements() ?? new DocumentationElement[0];
            // The ids are joined with ","; for example, ids "a", "b" and "c" give "a,b,c", and no
            // selection gives "".
            string[] selectedElements = new string[elements.Length];
            for (int i = 0, n = elements.Length; i < n; i++)
            {
                selectedElements[i] = elements[i].Id;
            }
            string docElementProp = FormatPersistantPropertyName(index, SavedExportDocumentationElements);
            string docElementStr = string.Empty;
            for (int i = 0, n = selectedElements.Length; i < n; i++)
            {
                if (i == 0)
                {
                    docElementStr += selectedElements[i];
                }
                else
                {
                    docElementStr += SavedExportDocumentationElementsDelimiter + selectedElements[i];
                }
            }
            root.SetPersistentProperty(docElementProp, docElementStr);

            // Save the variables
            List<string> nameValuePairs = new List<string>();
            // Uses the same filter as btnOK_Click, so only values that differ from the resolved
            // ones are saved, and loading restores just the user's overrides. Pairs are written as
            // id "=" value and joined by ","; for example, "x=1,y=2". A value that contains "," is
            // split on load and joined again by the parser in LoadSavedOptions.
            foreach (Row row in tableVariableList.TableModel.Rows)
            {
                string id = row.Cells[0].Text;
                string s1 = row.Cells[1].Text;
                var s2 = PropertiesManager.Instance.GetValueAsString(options, id, root);
                if (s1 == s2) continue;
                if (s2 == null && s1 == string.Empty) continue;
                nameValuePairs.Add(id + SavedExportNameToValueDelimiter + s1);
            }
            string variablesProp = FormatPersistantPropertyName(index, SavedExportTemplateVariables);
            string variablesString = string.Empty;
            bool first = true;
            foreach (string nameValuePair in nameValuePairs)
            {
                if (first)
                {
                    variablesString += nameValuePair;
                    first = false;
                } else
                {
                    variablesString += SavedExportNameValuePairsDelimiter + nameValuePair;
                }
            }
            root.SetPersistentProperty(variablesProp, variablesString);
        }

        /// <summary>
        /// Deleting entry k moves every later entry down one index. For each i at or above k that
        /// has a name, it copies the five properties of entry i+1 into entry i, and it stops after
        /// the first index without a name. For example, with entries 0, 1 and 2 and k = 1, entry
        /// [2] is copied into [1], then the absent [3] is read into [2], and the scan ends at [3].
        /// A negative index does nothing.
        /// </summary>
        private void DeleteSavedOptions(int deletedIndex)
        {
            if (deletedIndex < 0)
            {
                return;
            }
            int i = 0;
            string name = null;
            do
            {
                string nameProp = FormatPersistantPropertyName(i, SavedExportName);
                name = root.GetPersistentProperty(nameProp) as string;
                if (name != null && i >= deletedIndex)
                {
                    // save next one into the deletedIndex and delete final entry
                    
                    // Name
                    string n2 = FormatPersistantPropertyName(i + 1, SavedExportName);
                    string nameNextOne = root.GetPersistentProperty(n2) as string;
                    root.SetPersistentProperty(nameProp, nameNextOne);

                    // Relative file
                    string r1 = FormatPersistantPropertyName(i, SavedExportRelativeFile);
                    string r2 = FormatPersistantPropertyName(i + 1, SavedExportRelativeFile);
                    string relFileNextOne = root.GetPersistentProperty(r2) as string;
                    root.SetPersistentProperty(r1, relFileNextOne);
                    
                    // Template
                    string t1 = FormatPersistantPropertyName(i, SavedExportTemplateId);
                    string t2 = FormatPersistantPropertyName(i + 1, SavedExportTemplateId);
                    string templateNextOne = root.GetPersistentProperty(t2) as string;
                    root.SetPersistentProperty(t1, templateNextOne);

                    // Documentation elements
                    string d1 = FormatPersistantPropertyName(i, SavedExportDocumentationElements);
                    string d2 = FormatPersistantPropertyName(i + 1, SavedExportDocumentationElements);
                    string docNextOne = root.GetPersistentProperty(d2) as string;
                    root.SetPersistentProperty(d1, docNextOne);

                    // Template Variables
                    string v1 = FormatPersistantPropertyName(i, SavedExportTemplateVariables);
                    string v2 = FormatPersistantPropertyName(i + 1, SavedExportTemplateVariables);
                    string varNextOne = root.GetPersistentProperty(v2) as string;
                    root.SetPersistentProperty(v1, varNextOne);

                }
                i++;
            } while (name != null);
        }

        /// <summary>
        /// Returns the first list item whose display text equals displayName exactly, or null if
        /// there is none.
        /// </summary>
        private IntegerTagObjectCollectionItem GetListIem(string displayName)
        {
            foreach (object obj in savedNamesListBox.Items)
            {
                Assert.IsValid(obj is IntegerTagObjectCollectionItem);
                if (!(obj is IntegerTagObjectCollectionItem))
                {
                    continue;
                }
                IntegerTagObjectCollectionItem item = obj as IntegerTagObjectCollectionItem;
                if (item.DiplayString != displayName)
                {
                    continue;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Integer to String item to use in the list and combo
        /// </summary>
        private class IntegerTagObjectCollectionItem
        {
            /// <summary>
            /// The saved entry's index, the same number that appears in "SavedExport[i]" keys.
            /// </summary>
            public readonly int IntegerTag;
            /// <summary>
            /// The entry's name; ToString returns it, which is the text the ListBox and ComboBox
            /// display.
            /// </summary>
            public readonly string DiplayString;

            /// <summary>
            /// Initializes a new instance of the <see cref="IntegerTagObjectCollectionItem"/> class.
            /// </summary>
            /// <param name="IntegerTag">The integer tag.</param>
            /// <param name="DisplayString">The display string.</param>
            public IntegerTagObjectCollectionItem(int IntegerTag, string DisplayString)
            {
                this.IntegerTag = IntegerTag;
                DiplayString = DisplayString;
            }

            /// <summary>
            /// Returns a string that represents the current object.
            /// </summary>
            /// <returns>
            /// A string that represents the current object.
            /// </returns>
            public override string ToString()
            {
                return DiplayString;
            }
        }

        /// <summary>
        /// These parts form the property key for one field of a saved entry, such as
        /// "SavedExport[0].Documentation Elements". The last three constants are the separators
        /// inside the stored element and variable strings.
        /// </summary>
        public const string SavedExportPropertyPrefix = "SavedExport";
        public const string SavedExportLeftIndexer = "[";
        public const string SavedExportRightIndexer = "]";
        public const string SavedExportDelimiter = ".";
        public const string SavedExportName = "Name";
        public const string SavedExportRelativeFile = "File";
        public const string SavedExportTemplateId = "Template";
        public const string SavedExportDocumentationElements = "Documentation Elements";
        public const string SavedExportTemplateVariables = "Template Variables";
        public const string SavedExportDocumentationElementsDelimiter = ",";
        public const string SavedExportNameValuePairsDelimiter = ",";
        public const string SavedExportNameToValueDelimiter = "=";

        /// <summary>
        /// Maps index to name for the saved entries on the root. LoadSavedOptionsNames rebuilds it
        /// and SaveNewSavedOptions adds to it; its keys set the next new index.
        /// </summary>
        private readonly Dictionary<int, string> savedExports = new Dictionary<int, string>();


        #region Windows Form Designer generated code

        /// <summary>
        /// The designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbSelectFile;
        private System.Windows.Forms.TextBox tbxDestinationFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lbSelectTemplate;
        private System.Windows.Forms.ComboBox cbxSelectTemplate;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Column 0 holds the variable name and cannot be edited. Column 1 holds the editable value
        /// that btnOK_Click and SaveSavedOptions compare with the resolved value.
        /// </summary>
        private Table tableVariableList;
        private ColumnModel columnModelVarList;
        private TableModel tableModelVarList;
        private TextColumn ColumnVarName;
        private TextColumn columnVarValue;
        private TabControl tabControl;
        private TabPage generalPage;
        private GroupBox partialSelectionGroup;
        private TabPage variablesPage;
        private TabPage savedOptionsPage;
        private Button partialUnselectAllButton;
        private Button partialSelectAllButton;
        private TreeView partialTreeView;
        private ComboBox quickLoadCombo;
        private Button savedDeleteButton;
        private Button savedSaveButton;
        private Button savedLoadButton;
        private Label savedNameLabel;
        private TextBox savedNameEdit;
        private ListBox savedNamesListBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only on explicit disposal, then disposes the base
            // form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            XPTable.Models.DataSourceColumnBinder dataSourceColumnBinder3 = new XPTable.Models.DataSourceColumnBinder();
            this.tableVariableList = new XPTable.Models.Table();
            this.columnModelVarList = new XPTable.Models.ColumnModel();
            this.ColumnVarName = new XPTable.Models.TextColumn();
            this.columnVarValue = new XPTable.Models.TextColumn();
            this.tableModelVarList = new XPTable.Models.TableModel();
            this.lbSelectTemplate = new System.Windows.Forms.Label();
            this.cbxSelectTemplate = new System.Windows.Forms.ComboBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lbSelectFile = new System.Windows.Forms.Label();
            this.tbxDestinationFile = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.generalPage = new System.Windows.Forms.TabPage();
            this.partialSelectionGroup = new System.Windows.Forms.GroupBox();
            this.partialUnselectAllButton = new System.Windows.Forms.Button();
            this.partialSelectAllButton = new System.Windows.Forms.Button();
            this.partialTreeView = new System.Windows.Forms.TreeView();
            this.variablesPage = new System.Windows.Forms.TabPage();
            this.savedOptionsPage = new System.Windows.Forms.TabPage();
            this.savedDeleteButton = new System.Windows.Forms.Button();
            this.savedSaveButton = new System.Windows.Forms.Button();
            this.savedLoadButton = new System.Windows.Forms.Button();
            this.savedNameLabel = new System.Windows.Forms.Label();
            this.savedNameEdit = new System.Windows.Forms.TextBox();
            this.savedNamesListBox = new System.Windows.Forms.ListBox();
            this.quickLoadCombo = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.tableVariableList)).BeginInit();
            this.tabControl.SuspendLayout();
            this.generalPage.SuspendLayout();
            this.partialSelectionGroup.SuspendLayout();
            this.variablesPage.SuspendLayout();
            this.savedOptionsPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableVariableList
            // 
            this.tableVariableList.BorderColor = System.Drawing.Color.Black;
            this.tableVariableList.ColumnModel = this.columnModelVarList;
            this.tableVariableList.DataMember = null;
            this.tableVariableList.DataSourceColumnBinder = dataSourceColumnBinder3;
            this.tableVariableList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableVariableList.FullRowSelect = true;
            this.tableVariableList.GridLines = XPTable.Models.GridLines.Both;
            this.tableVariableList.Location = new System.Drawing.Point(3, 3);
            this.tableVariableList.Name = "tableVariableList";
            this.tableVariableList.NoItemsText = "There are no variables in this template.";
            this.tableVariableList.Size = new System.Drawing.Size(351, 302);
            this.tableVariableList.TabIndex = 0;
            this.tableVariableList.TableModel = this.tableModelVarList;
            this.tableVariableList.Text = "Variable List";
            this.tableVariableList.UnfocusedBorderColor = System.Drawing.Color.Black;
            // 
            // columnModelVarList
            // 
            this.columnModelVarList.Columns.AddRange(new XPTable.Models.Column[] {
            this.ColumnVarName,
            this.columnVarValue});
            // 
            // ColumnVarName
            // 
            this.ColumnVarName.Editable = false;
            this.ColumnVarName.Text = "Name";
            this.ColumnVarName.Width = 150;
            // 
            // columnVarValue
            // 
            this.columnVarValue.Text = "Value";
            this.columnVarValue.Width = 150;
            // 
            // lbSelectTemplate
            // 
            this.lbSelectTemplate.AutoSize = true;
            this.lbSelectTemplate.Location = new System.Drawing.Point(7, 37);
            this.lbSelectTemplate.Name = "lbSelectTemplate";
            this.lbSelectTemplate.Size = new System.Drawing.Size(54, 13);
            this.lbSelectTemplate.TabIndex = 3;
            this.lbSelectTemplate.Text = "Template:";
            // 
            // cbxSelectTemplate
            // 
            this.cbxSelectTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxSelectTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSelectTemplate.FormattingEnabled = true;
            this.cbxSelectTemplate.Location = new System.Drawing.Point(95, 33);
            this.cbxSelectTemplate.Name = "cbxSelectTemplate";
            this.cbxSelectTemplate.Size = new System.Drawing.Size(222, 21);
            this.cbxSelectTemplate.TabIndex = 4;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(323, 4);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(28, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btBrowse_Click);
            // 
            // lbSelectFile
            // 
            this.lbSelectFile.AutoSize = true;
            this.lbSelectFile.Location = new System.Drawing.Point(7, 9);
            this.lbSelectFile.Name = "lbSelectFile";
            this.lbSelectFile.Size = new System.Drawing.Size(82, 13);
            this.lbSelectFile.TabIndex = 0;
            this.lbSelectFile.Text = "Destination File:";
            // 
            // tbxDestinationFile
            // 
            this.tbxDestinationFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxDestinationFile.Location = new System.Drawing.Point(95, 6);
            this.tbxDestinationFile.Name = "tbxDestinationFile";
            this.tbxDestinationFile.Size = new System.Drawing.Size(222, 20);
            this.tbxDestinationFile.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(226, 345);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "Export";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(300, 345);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.generalPage);
            this.tabControl.Controls.Add(this.variablesPage);
            this.tabControl.Controls.Add(this.savedOptionsPage);
            this.tabControl.Location = new System.Drawing.Point(7, 7);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(365, 334);
            this.tabControl.TabIndex = 0;
            // 
            // generalPage
            // 
            this.generalPage.Controls.Add(this.partialSelectionGroup);
            this.generalPage.Controls.Add(this.cbxSelectTemplate);
            this.generalPage.Controls.Add(this.tbxDestinationFile);
            this.generalPage.Controls.Add(this.lbSelectTemplate);
            this.generalPage.Controls.Add(this.lbSelectFile);
            this.generalPage.Controls.Add(this.btnBrowse);
            this.generalPage.Location = new System.Drawing.Point(4, 22);
            this.generalPage.Name = "generalPage";
            this.generalPage.Padding = new System.Windows.Forms.Padding(3);
            this.generalPage.Size = new System.Drawing.Size(357, 308);
            this.generalPage.TabIndex = 0;
            this.generalPage.Text = "General";
            this.generalPage.UseVisualStyleBackColor = true;
            // 
            // partialSelectionGroup
            // 
            this.partialSelectionGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.partialSelectionGroup.Controls.Add(this.partialUnselectAllButton);
            this.partialSelectionGroup.Controls.Add(this.partialSelectAllButton);
            this.partialSelectionGroup.Controls.Add(this.partialTreeView);
            this.partialSelectionGroup.Location = new System.Drawing.Point(3, 62);
            this.partialSelectionGroup.Name = "partialSelectionGroup";
            this.partialSelectionGroup.Size = new System.Drawing.Size(348, 240);
            this.partialSelectionGroup.TabIndex = 5;
            this.partialSelectionGroup.TabStop = false;
            this.partialSelectionGroup.Text = "Partial Selection";
            // 
            // partialUnselectAllButton
            // 
            this.partialUnselectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.partialUnselectAllButton.Location = new System.Drawing.Point(137, 209);
            this.partialUnselectAllButton.Name = "partialUnselectAllButton";
            this.partialUnselectAllButton.Size = new System.Drawing.Size(124, 23);
            this.partialUnselectAllButton.TabIndex = 2;
            this.partialUnselectAllButton.Text = "Deselect All Children";
            this.partialUnselectAllButton.UseVisualStyleBackColor = true;
            this.partialUnselectAllButton.Click += new System.EventHandler(this.partialUnselectAllButton_Click);
            // 
            // partialSelectAllButton
            // 
            this.partialSelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.partialSelectAllButton.Location = new System.Drawing.Point(7, 209);
            this.partialSelectAllButton.Name = "partialSelectAllButton";
            this.partialSelectAllButton.Size = new System.Drawing.Size(124, 23);
            this.partialSelectAllButton.TabIndex = 1;
            this.partialSelectAllButton.Text = "Select All Children";
            this.partialSelectAllButton.UseVisualStyleBackColor = true;
            this.partialSelectAllButton.Click += new System.EventHandler(this.partialSelectAllButton_Click);
            // 
            // partialTreeView
            // 
            this.partialTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.partialTreeView.CheckBoxes = true;
            this.partialTreeView.HideSelection = false;
            this.partialTreeView.Location = new System.Drawing.Point(6, 19);
            this.partialTreeView.Name = "partialTreeView";
            this.partialTreeView.Size = new System.Drawing.Size(336, 184);
            this.partialTreeView.TabIndex = 0;
            // 
            // variablesPage
            // 
            this.variablesPage.Controls.Add(this.tableVariableList);
            this.variablesPage.Location = new System.Drawing.Point(4, 22);
            this.variablesPage.Name = "variablesPage";
            this.variablesPage.Padding = new System.Windows.Forms.Padding(3);
            this.variablesPage.Size = new System.Drawing.Size(357, 308);
            this.variablesPage.TabIndex = 1;
            this.variablesPage.Text = "Template Variables";
            this.variablesPage.UseVisualStyleBackColor = true;
            // 
            // savedOptionsPage
            // 
            this.savedOptionsPage.Controls.Add(this.savedDeleteButton);
            this.savedOptionsPage.Controls.Add(this.savedSaveButton);
            this.savedOptionsPage.Controls.Add(this.savedLoadButton);
            this.savedOptionsPage.Controls.Add(this.savedNameLabel);
            this.savedOptionsPage.Controls.Add(this.savedNameEdit);
            this.savedOptionsPage.Controls.Add(this.savedNamesListBox);
            this.savedOptionsPage.Location = new System.Drawing.Point(4, 22);
            this.savedOptionsPage.Name = "savedOptionsPage";
            this.savedOptionsPage.Size = new System.Drawing.Size(357, 308);
            this.savedOptionsPage.TabIndex = 2;
            this.savedOptionsPage.Text = "Saved Options";
            this.savedOptionsPage.UseVisualStyleBackColor = true;
            // 
            // savedDeleteButton
            // 
            this.savedDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.savedDeleteButton.Location = new System.Drawing.Point(279, 94);
            this.savedDeleteButton.Name = "savedDeleteButton";
            this.savedDeleteButton.Size = new System.Drawing.Size(75, 23);
            this.savedDeleteButton.TabIndex = 5;
            this.savedDeleteButton.Text = "Delete";
            this.savedDeleteButton.UseVisualStyleBackColor = true;
            this.savedDeleteButton.Click += new System.EventHandler(this.savedDeleteButton_Click);
            // 
            // savedSaveButton
            // 
            this.savedSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.savedSaveButton.Location = new System.Drawing.Point(279, 65);
            this.savedSaveButton.Name = "savedSaveButton";
            this.savedSaveButton.Size = new System.Drawing.Size(75, 23);
            this.savedSaveButton.TabIndex = 4;
            this.savedSaveButton.Text = "Save";
            this.savedSaveButton.UseVisualStyleBackColor = true;
            this.savedSaveButton.Click += new System.EventHandler(this.savedSaveButton_Click);
            // 
            // savedLoadButton
            // 
            this.savedLoadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.savedLoadButton.Location = new System.Drawing.Point(279, 36);
            this.savedLoadButton.Name = "savedLoadButton";
            this.savedLoadButton.Size = new System.Drawing.Size(75, 23);
            this.savedLoadButton.TabIndex = 3;
            this.savedLoadButton.Text = "Load";
            this.savedLoadButton.UseVisualStyleBackColor = true;
            this.savedLoadButton.Click += new System.EventHandler(this.savedLoadButton_Click);
            // 
            // savedNameLabel
            // 
            this.savedNameLabel.AutoSize = true;
            this.savedNameLabel.Location = new System.Drawing.Point(4, 13);
            this.savedNameLabel.Name = "savedNameLabel";
            this.savedNameLabel.Size = new System.Drawing.Size(38, 13);
            this.savedNameLabel.TabIndex = 0;
            this.savedNameLabel.Text = "Name:";
            // 
            // savedNameEdit
            // 
            this.savedNameEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.savedNameEdit.Location = new System.Drawing.Point(86, 10);
            this.savedNameEdit.Name = "savedNameEdit";
            this.savedNameEdit.Size = new System.Drawing.Size(187, 20);
            this.savedNameEdit.TabIndex = 1;
            // 
            // savedNamesListBox
            // 
            this.savedNamesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.savedNamesListBox.FormattingEnabled = true;
            this.savedNamesListBox.IntegralHeight = false;
            this.savedNamesListBox.Location = new System.Drawing.Point(7, 36);
            this.savedNamesListBox.Name = "savedNamesListBox";
            this.savedNamesListBox.Size = new System.Drawing.Size(266, 264);
            this.savedNamesListBox.TabIndex = 2;
            // 
            // quickLoadCombo
            // 
            this.quickLoadCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.quickLoadCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.quickLoadCombo.FormattingEnabled = true;
            this.quickLoadCombo.Location = new System.Drawing.Point(7, 347);
            this.quickLoadCombo.Name = "quickLoadCombo";
            this.quickLoadCombo.Size = new System.Drawing.Size(213, 21);
            this.quickLoadCombo.TabIndex = 1;
            this.quickLoadCombo.Visible = false;
            // 
            // ExportDocumentationOptions
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(380, 376);
            this.Controls.Add(this.quickLoadCombo);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportDocumentationOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Options";
            ((System.ComponentModel.ISupportInitialize)(this.tableVariableList)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.generalPage.ResumeLayout(false);
            this.generalPage.PerformLayout();
            this.partialSelectionGroup.ResumeLayout(false);
            this.variablesPage.ResumeLayout(false);
            this.savedOptionsPage.ResumeLayout(false);
            this.savedOptionsPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// The documentation root: its children supply the templates and elements, and its
        /// persistent properties hold the saved entries.
        /// </summary>
        private readonly DocumentationRoot root;
        /// <summary>
        /// Set only in btnOK_Click; read through FileName.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Wraps partialTreeView. It is created in Init after the template combo is filled, and it
        /// both supplies and receives the checked elements.
        /// </summary>
        private TreeViewDocumentationFile documentationTree;
        /// <summary>
        /// Created in the root constructor with the "Root" entry; it serves as the source for
        /// resolving variable values and as the result handed to the caller.
        /// </summary>
        private readonly Dictionary<string, object> options;
    }
}
