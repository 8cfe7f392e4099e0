using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC.Dialogs
{
	/// <summary>
	/// Modal dialog that lists the top-level control points of the catalogue with a check box; the
	/// points passed in start checked. Sub control points are not offered, since ids are resolved
	/// against the top-level list only. SelectedObjects holds the checked points after OK and stays
	/// null otherwise.
	/// </summary>
	public class ControlPointPicker : Form
	{
		private List<ControlPoint> selectedObjects = null;

		private System.ComponentModel.IContainer components = null;
		private ListView listViewPoints;
		private ColumnHeader columnName;
		private ColumnHeader columnCode;
		private ColumnHeader columnControlType;
		private ColumnHeader columnFrequency;
		private ColumnHeader columnDescription;
		private Panel panelButtons;
		private Button btnOK;
		private Button btnCancel;

		public List<ControlPoint> SelectedObjects
		{
			get { return selectedObjects; }
		}

		public ControlPointPicker(ControlPointBag all, List<ControlPoint> preset)
		{
			InitializeComponent();
			columnName.Text = SOXPlugin.Message.GetString("Message.Name");
			columnCode.Text = SOXPlugin.Message.GetString("Message.Code");
			columnControlType.Text = SOXPlugin.Message.GetString("PropertyNames.ControlType");
			columnFrequency.Text = SOXPlugin.Message.GetString("PropertyNames.Frequency");
			columnDescription.Text = SOXPlugin.Message.GetString("Message.Description");
			if (all != null)
			{
				foreach (ControlPoint cp in all.Points)
				{
					ListViewItem item = new ListViewItem(cp.Name);
					item.SubItems.Add(cp.Code);
					item.SubItems.Add(cp.ControlType);
					item.SubItems.Add(cp.Frequency);
					item.SubItems.Add(cp.Description);
					item.Tag = cp;
					item.Checked = preset != null && preset.Contains(cp);
					listViewPoints.Items.Add(item);
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			selectedObjects = new List<ControlPoint>();
			foreach (ListViewItem item in listViewPoints.CheckedItems)
				selectedObjects.Add((ControlPoint)item.Tag);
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
			this.listViewPoints = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnCode = new System.Windows.Forms.ColumnHeader();
			this.columnControlType = new System.Windows.Forms.ColumnHeader();
			this.columnFrequency = new System.Windows.Forms.ColumnHeader();
			this.columnDescription = new System.Windows.Forms.ColumnHeader();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewPoints
			// 
			this.listViewPoints.CheckBoxes = true;
			this.listViewPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnName,
			this.columnCode,
			this.columnControlType,
			this.columnFrequency,
			this.columnDescription});
			this.listViewPoints.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewPoints.FullRowSelect = true;
			this.listViewPoints.HideSelection = false;
			this.listViewPoints.Location = new System.Drawing.Point(0, 0);
			this.listViewPoints.Name = "listViewPoints";
			this.listViewPoints.Size = new System.Drawing.Size(584, 322);
			this.listViewPoints.TabIndex = 0;
			this.listViewPoints.View = System.Windows.Forms.View.Details;
			// 
			// columnName
			// 
			this.columnName.Text = "Name";
			this.columnName.Width = 150;
			// 
			// columnCode
			// 
			this.columnCode.Text = "Code";
			this.columnCode.Width = 70;
			// 
			// columnControlType
			// 
			this.columnControlType.Text = "Control type";
			this.columnControlType.Width = 80;
			// 
			// columnFrequency
			// 
			this.columnFrequency.Text = "Frequency";
			this.columnFrequency.Width = 80;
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
			// ControlPointPicker
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(584, 362);
			this.Controls.Add(this.listViewPoints);
			this.Controls.Add(this.panelButtons);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.Name = "ControlPointPicker";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Control Points";
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
