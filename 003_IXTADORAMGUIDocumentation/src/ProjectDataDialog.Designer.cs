using System.Windows.Forms;

namespace IXTADOR.AM.GUI.Documentation
{
    partial class ProjectDataDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxSelectMappingFile = new System.Windows.Forms.ComboBox();
            this.labelSelectMappingFile = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.labelMappingFileNodeName = new System.Windows.Forms.Label();
            this.textBoxMappingFileNodeName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxFlattenHierarchy = new System.Windows.Forms.CheckBox();
            this.btDeselectChildren = new System.Windows.Forms.Button();
            this.btSelectChildren = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxSelectMappingFile
            // 
            this.comboBoxSelectMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.comboBoxSelectMappingFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectMappingFile.FormattingEnabled = true;
            this.comboBoxSelectMappingFile.Location = new System.Drawing.Point(103, 35);
            this.comboBoxSelectMappingFile.Name = "comboBoxSelectMappingFile";
            this.comboBoxSelectMappingFile.Size = new System.Drawing.Size(334, 21);
            this.comboBoxSelectMappingFile.TabIndex = 3;
            // 
            // labelSelectMappingFile
            // 
            this.labelSelectMappingFile.Location = new System.Drawing.Point(12, 35);
            this.labelSelectMappingFile.Name = "labelSelectMappingFile";
            this.labelSelectMappingFile.Size = new System.Drawing.Size(85, 21);
            this.labelSelectMappingFile.TabIndex = 2;
            this.labelSelectMappingFile.Text = "Representation:";
            this.labelSelectMappingFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(281, 281);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(362, 281);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.CheckBoxes = true;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(6, 16);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(425, 159);
            this.treeView1.TabIndex = 0;
            // 
            // labelMappingFileNodeName
            // 
            this.labelMappingFileNodeName.Location = new System.Drawing.Point(12, 9);
            this.labelMappingFileNodeName.Name = "labelMappingFileNodeName";
            this.labelMappingFileNodeName.Size = new System.Drawing.Size(85, 21);
            this.labelMappingFileNodeName.TabIndex = 0;
            this.labelMappingFileNodeName.Text = "Name:";
            this.labelMappingFileNodeName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxMappingFileNodeName
            // 
            this.textBoxMappingFileNodeName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.textBoxMappingFileNodeName.Location = new System.Drawing.Point(103, 9);
            this.textBoxMappingFileNodeName.Name = "textBoxMappingFileNodeName";
            this.textBoxMappingFileNodeName.Size = new System.Drawing.Size(334, 20);
            this.textBoxMappingFileNodeName.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.checkBoxFlattenHierarchy);
            this.groupBox1.Controls.Add(this.btDeselectChildren);
            this.groupBox1.Controls.Add(this.treeView1);
            this.groupBox1.Controls.Add(this.btSelectChildren);
            this.groupBox1.Location = new System.Drawing.Point(6, 62);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(437, 210);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Included objects";
            // 
            // checkBoxFlattenHierarchy
            // 
            this.checkBoxFlattenHierarchy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxFlattenHierarchy.AutoSize = true;
            this.checkBoxFlattenHierarchy.Location = new System.Drawing.Point(6, 185);
            this.checkBoxFlattenHierarchy.Name = "checkBoxFlattenHierarchy";
            this.checkBoxFlattenHierarchy.Size = new System.Drawing.Size(104, 17);
            this.checkBoxFlattenHierarchy.TabIndex = 1;
            this.checkBoxFlattenHierarchy.Text = "Flatten hierarchy";
            this.checkBoxFlattenHierarchy.UseVisualStyleBackColor = true;
            // 
            // btDeselectChildren
            // 
            this.btDeselectChildren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btDeselectChildren.Location = new System.Drawing.Point(310, 181);
            this.btDeselectChildren.Name = "btDeselectChildren";
            this.btDeselectChildren.Size = new System.Drawing.Size(121, 23);
            this.btDeselectChildren.TabIndex = 3;
            this.btDeselectChildren.Text = "Deselect All Children";
            this.btDeselectChildren.UseVisualStyleBackColor = true;
            this.btDeselectChildren.Click += new System.EventHandler(this.btDeselectChildren_Click);
            // 
            // btSelectChildren
            // 
            this.btSelectChildren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSelectChildren.Location = new System.Drawing.Point(183, 181);
            this.btSelectChildren.Name = "btSelectChildren";
            this.btSelectChildren.Size = new System.Drawing.Size(121, 23);
            this.btSelectChildren.TabIndex = 2;
            this.btSelectChildren.Text = "Select All Children";
            this.btSelectChildren.UseVisualStyleBackColor = true;
            this.btSelectChildren.Click += new System.EventHandler(this.btSelectChildren_Click);
            // 
            // ProjectDataDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(449, 316);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxMappingFileNodeName);
            this.Controls.Add(this.labelMappingFileNodeName);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelSelectMappingFile);
            this.Controls.Add(this.comboBoxSelectMappingFile);
            this.Name = "ProjectDataDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Project Items";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxSelectMappingFile;
        private System.Windows.Forms.Label labelSelectMappingFile;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Label labelMappingFileNodeName;
        private System.Windows.Forms.TextBox textBoxMappingFileNodeName;
        private System.Windows.Forms.GroupBox groupBox1;
        private Button btSelectChildren;
        private Button btDeselectChildren;
        private CheckBox checkBoxFlattenHierarchy;
    }
}
