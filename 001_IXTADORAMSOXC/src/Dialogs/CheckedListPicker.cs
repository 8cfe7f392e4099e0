/*
 * Builds a check-box list dialog whose subclass constructor passes names and title to the base
 * constructor, then calls AddColumn for each column and AddItem for each object. The caller shows
 * the form modally; pressing OK copies the tagged objects of the checked rows into the selection
 * before the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IXTADOR.AM.SOXC.Dialogs
{
	/// <summary>
	/// Modal dialog that lists objects with a check box, one column per shown property; the
	/// subclass adds the columns and the items. SelectedObjects holds the checked objects after OK
	/// and stays null otherwise.
	/// </summary>
	public class CheckedListPicker<T> : Form where T : class
	{
		/// <summary>
		/// Replaced by a new list on each OK click.
		/// </summary>
		private List<T> selectedObjects = null;

		private System.ComponentModel.IContainer components = null;
		private ListView listView;
		private Panel panelButtons;
		private Button btnOK;
		private Button btnCancel;

		public List<T> SelectedObjects
		{
			get { return selectedObjects; }
		}

		protected CheckedListPicker(string name, string listName, string text)
		{
			InitializeComponent();
			this.listView.Name = listName;
			this.Name = name;
			this.Text = text;
		}

		protected void AddColumn(string text, int width)
		{
			ColumnHeader column = new ColumnHeader();
			column.Text = text;
			column.Width = width;
			listView.Columns.Add(column);
		}

		/// <summary>
		/// The first text goes in the first column, the others in the columns after it.
		/// </summary>
		protected void AddItem(T obj, bool isChecked, params string[] texts)
		{
			// Needs at least one text, since the first fills the item's own column.
			ListViewItem item = new ListViewItem(texts[0]);
			for (int i = 1; i < texts.Length; i++)
				item.SubItems.Add(texts[i]);
			// The tag is what btnOK_Click casts back to T, so every row added here carries its
			// object.
			item.Tag = obj;
			item.Checked = isChecked;
			listView.Items.Add(item);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Checked rows are read in list order, and an empty list results when nothing is
			// checked.
			selectedObjects = new List<T>();
			foreach (ListViewItem item in listView.CheckedItems)
				selectedObjects.Add((T)item.Tag);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code
		private void InitializeComponent()
		{
			this.listView = new System.Windows.Forms.ListView();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.CheckBoxes = true;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(584, 322);
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.btnOK);
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 322);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(584, 40);
			this.panelButtons.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(416, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(497, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			// 
			// CheckedListPicker
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(584, 362);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.panelButtons);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.Name = "CheckedListPicker";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
