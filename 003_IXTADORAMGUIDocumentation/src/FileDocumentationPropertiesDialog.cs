/*
 * Shows the persistent document properties of a documentation root as a two-column table of text
 * boxes and checkable date pickers, built in code one row at a time. The constructor first builds
 * the rows, which fill the textBoxes and datePickers maps keyed by property name. It then loads
 * each property and records the value shown in shownValues. On OK, each row's current value is
 * compared with its shown value, and only differing ones are set on the root. The file is then
 * saved at once unless an editor for it is open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// Edits the document properties of a documentation root (title, subject, author, ...). They
    /// are persistent properties of the root, so they are written into the documentation file.
    /// </summary>
    public class FileDocumentationPropertiesDialog : Form
    {
        /// <summary>
        /// Dates are stored as text in this form, which parses back in every culture.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";

        private readonly DocumentationRoot root;
        /// <summary>
        /// Filled by AddTextRow and AddDateRow during InitializeComponent, so these maps must be
        /// created before it runs; the same property names key shownValues.
        /// </summary>
        private readonly Dictionary<string, TextBox> textBoxes = new Dictionary<string, TextBox>();
        private readonly Dictionary<string, DateTimePicker> datePickers = new Dictionary<string, DateTimePicker>();
        // The values as shown on opening; only properties whose value differs on OK are written.
        private readonly Dictionary<string, string> shownValues = new Dictionary<string, string>();

        public FileDocumentationPropertiesDialog(DocumentationRoot root)
        {
            this.root = root;

            // Must run before LoadProperties, because the rows it creates are exactly what
            // LoadProperties iterates.
            InitializeComponent();

            IFile file = DocumentationFileManager.GetFile(root);
            if (file != null)
                Text = DocumentationGuiPlugin.Message.Format("DocumentationPropertiesDialog.Title", file.Name);

            LoadProperties();
        }

        public DocumentationRoot Root
        {
            get { return root; }
        }

        private void LoadProperties()
        {
            foreach (KeyValuePair<string, TextBox> entry in textBoxes)
            {
                object value = root.GetPersistentProperty(entry.Key);
                // An absent property shows as an empty box; GetValue then records it as null, so
                // an untouched empty box counts as unchanged on OK.
                entry.Value.Text = value != null ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Empty;
                shownValues[entry.Key] = GetValue(entry.Value);
            }

            foreach (KeyValuePair<string, DateTimePicker> entry in datePickers)
            {
                object value = root.GetPersistentProperty(entry.Key);
                DateTime date = DateTime.Today;
                // A stored DateTime is used as is, and text is accepted only if it parses as a
                // date; any other value leaves isDate false.
                bool isDate = value is DateTime;
                if (isDate)
                    date = (DateTime)value;
                else if (value is string)
                    isDate = DateTime.TryParse((string)value, out date);

                // A value that is no date shows unchecked, and stays as it is unless a date is
                // chosen.
                isDate = isDate && date >= entry.Value.MinDate && date <= entry.Value.MaxDate;
                // Assigning Value outside MinDate..MaxDate would throw, which is why out-of-range
                // dates fall back to today here.
                entry.Value.Value = isDate ? date : DateTime.Today;
                entry.Value.Checked = isDate;
                shownValues[entry.Key] = GetValue(entry.Value);
            }
        }

        private void ApplyProperties()
        {
            foreach (KeyValuePair<string, TextBox> entry in textBoxes)
                ApplyProperty(entry.Key, GetValue(entry.Value));

            foreach (KeyValuePair<string, DateTimePicker> entry in datePickers)
                ApplyProperty(entry.Key, GetValue(entry.Value));
        }

        /// <summary>
        /// Setting a property of the root marks it dirty; an empty value removes the property.
        /// </summary>
        private void ApplyProperty(string name, string value)
        {
            // Values are compared as strings or null; for example, a title shown empty and left
            // empty is skipped, while clearing a shown title passes null.
            if (value != shownValues[name])
                root.SetPersistentProperty(name, value);
        }

        private static string GetValue(TextBox textBox)
        {
            // An empty box maps to null rather than an empty string, so clearing a field asks for
            // removal instead of storing empty text.
            return textBox.Text.Length != 0 ? textBox.Text : null;
        }

        private static string GetValue(DateTimePicker picker)
        {
            // Invariant culture keeps the stored text the same whatever the user's locale; an
            // unchecked picker gives null.
            return picker.Checked ? picker.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : null;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ApplyProperties();

            // With the file's editor open the root's changes show there as unsaved and are saved
            // with the editor; otherwise the file is written now.
            IFile file = DocumentationFileManager.GetFile(root);
            // Saving depends on Dirty, so it also writes changes that were unsaved before the
            // dialog opened, and writes nothing when there are none.
            if (root.Dirty && file != null && GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new FileEditorInput(file)) == null)
                DocumentationFileManager.Instance.Save(file, null);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The order of the AddTextRow and AddDateRow calls fixes both the on-screen row order and
        /// the tab order.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Size = new System.Drawing.Size(437, 382);
            this.tableLayoutPanel.TabIndex = 0;
            AddTextRow("Title:", DocumentationRoot.PropNameTitle, false);
            AddTextRow("Subject:", DocumentationRoot.PropNameSubject, false);
            AddTextRow("Author:", DocumentationRoot.PropNameAuthor, false);
            AddTextRow("Department:", DocumentationRoot.PropNameDepartment, false);
            AddTextRow("Contact:", DocumentationRoot.PropNameContact, false);
            AddTextRow("Category:", DocumentationRoot.PropNameCategory, false);
            AddTextRow("Keywords:", DocumentationRoot.PropNameKeywords, false);
            AddTextRow("Comments:", DocumentationRoot.PropNameComments, true);
            AddTextRow("Version:", DocumentationRoot.PropNameVersion, false);
            AddDateRow("Date created:", DocumentationRoot.PropNameDateCreated);
            AddTextRow("Last saved by:", DocumentationRoot.PropNameLastSavedBy, false);
            AddDateRow("Date last saved:", DocumentationRoot.PropNameDateLastSaved);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(281, 396);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(362, 396);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FileDocumentationPropertiesDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(449, 431);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 400);
            this.Name = "FileDocumentationPropertiesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Documentation Properties";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private void AddTextRow(string label, string propertyName, bool multiline)
        {
            TextBox textBox = new TextBox();
            textBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            textBox.Name = "textBox" + propertyName;
            textBox.Multiline = multiline;
            if (multiline)
            {
                textBox.Height = 60;
                textBox.ScrollBars = ScrollBars.Vertical;
                textBox.AcceptsReturn = true;
            }
            // Dictionary.Add throws if the same property name is added twice.
            textBoxes.Add(propertyName, textBox);
            AddRow(label, textBox);
        }

        private void AddDateRow(string label, string propertyName)
        {
            DateTimePicker picker = new DateTimePicker();
            picker.Name = "datePicker" + propertyName;
            picker.Format = DateTimePickerFormat.Short;
            picker.ShowCheckBox = true;
            datePickers.Add(propertyName, picker);
            AddRow(label, picker);
        }

        private void AddRow(string label, Control control)
        {
            Label rowLabel = new Label();
            rowLabel.Text = label;
            rowLabel.AutoSize = true;
            rowLabel.Anchor = AnchorStyles.Left;
            // Each row takes two tab indexes, label then control; for example, the third row
            // (RowCount 2) gets 4 and 5.
            rowLabel.TabIndex = 2 * tableLayoutPanel.RowCount;
            control.TabIndex = rowLabel.TabIndex + 1;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel.Controls.Add(rowLabel, 0, tableLayoutPanel.RowCount);
            tableLayoutPanel.Controls.Add(control, 1, tableLayoutPanel.RowCount);
            // Incremented last, because RowCount serves as the index of the row being added.
            tableLayoutPanel.RowCount++;
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
