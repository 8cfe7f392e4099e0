/*
 * Shows a project's name read-only and lets the user edit the project's persistent description
 * property. The constructor reads the property into shownDescription and the text box. On OK,
 * buttonOK_Click compares the box with that snapshot and writes only if it differs; Cancel writes
 * nothing.
 */
using System;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources.Workspace;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// Edits the documentation properties of a project. They are persistent properties of the
    /// project, read by documentation templates through the System variables (for example
    /// "System.*.ProjectDescription").
    /// </summary>
    public class ProjectDocumentationPropertiesDialog : Form
    {
        private readonly IProject project;
        private string shownDescription;

        /// <summary>
        /// The title, the name box and the description are filled once here, so later changes to
        /// the project do not show while the dialog is open.
        /// </summary>
        public ProjectDocumentationPropertiesDialog(IProject project)
        {
            this.project = project;

            InitializeComponent();

            Text = DocumentationGuiPlugin.Message.Format("DocumentationPropertiesDialog.Title", project.Name);
            textBoxName.Text = project.Name;
            shownDescription = Convert.ToString(project.GetPersistentProperty(SystemPropertiesPrefixManager.PropNameProjectDescription));
            textBoxDescription.Text = shownDescription;
        }

        public IProject Project
        {
            get { return project; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only a changed description is written; an empty one removes the property.
            if (textBoxDescription.Text != shownDescription)
                project.SetPersistentProperty(SystemPropertiesPrefixManager.PropNameProjectDescription,
                    textBoxDescription.Text.Length != 0 ? textBoxDescription.Text : null);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The description box is multiline with AcceptsReturn, and the form sets no AcceptButton,
        /// so Enter adds a line break rather than confirming; Escape still cancels through
        /// CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Location = new System.Drawing.Point(12, 9);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(85, 21);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Project:";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxName.Location = new System.Drawing.Point(103, 9);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(334, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // labelDescription
            // 
            this.labelDescription.Location = new System.Drawing.Point(12, 35);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(85, 21);
            this.labelDescription.TabIndex = 2;
            this.labelDescription.Text = "Description:";
            this.labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.AcceptsReturn = true;
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.Location = new System.Drawing.Point(103, 35);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDescription.Size = new System.Drawing.Size(334, 140);
            this.textBoxDescription.TabIndex = 3;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(281, 185);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(362, 185);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ProjectDocumentationPropertiesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(449, 220);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "ProjectDocumentationPropertiesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Documentation Properties";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
