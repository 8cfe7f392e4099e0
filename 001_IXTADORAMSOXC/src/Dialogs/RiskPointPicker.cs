using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC.Dialogs
{
	/// <summary>
	/// Modal dialog that lists every risk of the catalogue with a check box; the risks passed in
	/// start checked. SelectedObjects holds the checked risks after OK and stays null otherwise.
	/// </summary>
	public class RiskPointPicker : Form
	{
		private List<Risk> selectedObjects = null;

		private System.ComponentModel.IContainer components = null;
		private ListView listViewRisks;
		private ColumnHeader columnId;
		private ColumnHeader columnName;
		private ColumnHeader columnKind;
		private ColumnHeader columnImportance;
		private ColumnHeader columnDescription;
		private Panel panelButtons;
		private Button btnOK;
		private Button btnCancel;

		public List<Risk> SelectedObjects
		{
			get { return selectedObjects; }
		}

		public RiskPointPicker(RiskBag all, List<Risk> preselected)
		{
			InitializeComponent();
			columnId.Text = SOXPlugin.Message.GetString("RiskNumber.Name");
			columnName.Text = SOXPlugin.Message.GetString("Risk.Name");
			columnKind.Text = SOXPlugin.Message.GetString("Kind.Name");
			columnImportance.Text = SOXPlugin.Message.GetString("Importance.Name");
			columnDescription.Text = SOXPlugin.Message.GetString("Message.Description");
			if (all != null)
			{
				foreach (Risk r in all.list)
				{
					ListViewItem item = new ListViewItem(r.RiskID);
					item.SubItems.Add(r.RiskName);
					item.SubItems.Add(r.RiskKind);
					item.SubItems.Add(r.Importance);
					item.SubItems.Add(r.RiskDescription);
					item.Tag = r;
					item.Checked = preselected != null && preselected.Contains(r);
					listViewRisks.Items.Add(item);
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			selectedObjects = new List<Risk>();
			foreach (ListViewItem item in listViewRisks.CheckedItems)
				selectedObjects.Add((Risk)item.Tag);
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
			this.listViewRisks = new System.Windows.Forms.ListView();
			this.columnId = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnKind = new System.Windows.Forms.ColumnHeader();
			this.columnImportance = new System.Windows.Forms.ColumnHeader();
			this.columnDescription = new System.Windows.Forms.ColumnHeader();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewRisks
			// 
			this.listViewRisks.CheckBoxes = true;
			this.listViewRisks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnId,
			this.columnName,
			this.columnKind,
			this.columnImportance,
			this.columnDescription});
			this.listViewRisks.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewRisks.FullRowSelect = true;
			this.listViewRisks.HideSelection = false;
			this.listViewRisks.Location = new System.Drawing.Point(0, 0);
			this.listViewRisks.Name = "listViewRisks";
			this.listViewRisks.Size = new System.Drawing.Size(584, 322);
			this.listViewRisks.TabIndex = 0;
			this.listViewRisks.View = System.Windows.Forms.View.Details;
			// 
			// columnId
			// 
			this.columnId.Text = "ID";
			this.columnId.Width = 50;
			// 
			// columnName
			// 
			this.columnName.Text = "Risk";
			this.columnName.Width = 150;
			// 
			// columnKind
			// 
			this.columnKind.Text = "Kind";
			this.columnKind.Width = 90;
			// 
			// columnImportance
			// 
			this.columnImportance.Text = "Importance";
			this.columnImportance.Width = 80;
			// 
			// columnDescription
			// 
			this.columnDescription.Text = "Description";
			this.columnDescription.Width = 200;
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
			// RiskPointPicker
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(584, 362);
			this.Controls.Add(this.listViewRisks);
			this.Controls.Add(this.panelButtons);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.Name = "RiskPointPicker";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Available Risks";
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
