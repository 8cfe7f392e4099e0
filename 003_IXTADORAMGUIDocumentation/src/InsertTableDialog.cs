/*
 * Reads two counts from spin boxes limited to 1–100, both starting at 2, and on OK passes them to
 * tx.Tables.Add. The caller must set tx before the dialog loads, because OnLoad decides only once
 * whether OK is enabled. Both buttons carry a DialogResult, so either one closes the dialog with
 * that result.
 */
using System;
using System.Windows.Forms;
using TXTextControl;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// Asks for the number of rows and columns and inserts a table of that size at the input
    /// position of the text control set in tx.
    /// </summary>
    public class InsertTableDialog : Form
    {
        /// <summary>
        /// The text control the table is inserted into; set by the caller before the dialog is
        /// shown.
        /// </summary>
        public TextControl tx;

        public InsertTableDialog()
        {
            InitializeComponent();
        }

        public int Rows
        {
            get { return (int)numericUpDownRows.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its Minimum of 1
            // and Maximum of 100, so for example Rows = 0 fails.
            set { numericUpDownRows.Value = value; }
        }

        public int Columns
        {
            get { return (int)numericUpDownColumns.Value; }
            set { numericUpDownColumns.Value = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A table cannot be added into a read-only control or inside another table.
            buttonOK.Enabled = tx != null && tx.Tables.CanAdd;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // OK is enabled only if tx was set and could take a table when the dialog loaded. The
            // dialog closes with DialogResult.OK after this handler returns.
            tx.Tables.Add(Rows, Columns);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelRows = new System.Windows.Forms.Label();
            this.numericUpDownRows = new System.Windows.Forms.NumericUpDown();
            this.labelColumns = new System.Windows.Forms.Label();
            this.numericUpDownColumns = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownColumns)).BeginInit();
            this.SuspendLayout();
            // 
            // labelRows
            // 
            this.labelRows.Location = new System.Drawing.Point(12, 12);
            this.labelRows.Name = "labelRows";
            this.labelRows.Size = new System.Drawing.Size(70, 21);
            this.labelRows.TabIndex = 0;
            this.labelRows.Text = "Rows:";
            this.labelRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericUpDownRows
            // 
            this.numericUpDownRows.Location = new System.Drawing.Point(88, 12);
            this.numericUpDownRows.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownRows.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownRows.Name = "numericUpDownRows";
            this.numericUpDownRows.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownRows.TabIndex = 1;
            this.numericUpDownRows.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // labelColumns
            // 
            this.labelColumns.Location = new System.Drawing.Point(12, 39);
            this.labelColumns.Name = "labelColumns";
            this.labelColumns.Size = new System.Drawing.Size(70, 21);
            this.labelColumns.TabIndex = 2;
            this.labelColumns.Text = "Columns:";
            this.labelColumns.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericUpDownColumns
            // 
            this.numericUpDownColumns.Location = new System.Drawing.Point(88, 39);
            this.numericUpDownColumns.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownColumns.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownColumns.Name = "numericUpDownColumns";
            this.numericUpDownColumns.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownColumns.TabIndex = 3;
            this.numericUpDownColumns.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(12, 74);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(93, 74);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // InsertTableDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(180, 109);
            this.Controls.Add(this.labelRows);
            this.Controls.Add(this.numericUpDownRows);
            this.Controls.Add(this.labelColumns);
            this.Controls.Add(this.numericUpDownColumns);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InsertTableDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Insert Table";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownColumns)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelRows;
        private System.Windows.Forms.NumericUpDown numericUpDownRows;
        private System.Windows.Forms.Label labelColumns;
        private System.Windows.Forms.NumericUpDown numericUpDownColumns;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
