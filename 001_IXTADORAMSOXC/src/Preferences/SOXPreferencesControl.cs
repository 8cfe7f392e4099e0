using System;
using System.Drawing;
using System.Windows.Forms;

namespace IXTADOR.AM.SOXC.Preferences
{
	/// <summary>
	/// The preferences page's control: a licence banner above a property grid that edits the
	/// page's PreferencesContainer in place. The page reads the container back when it saves.
	/// </summary>
	public class SOXPreferencesControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelLicense;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The page keeps the container and saves it; the control needs nothing else from it.
		/// </summary>
		public SOXPreferencesControl(SOXPreferencesPage page)
		{
			InitializeComponent();
		}

		public object SelectedObject
		{
			get { return propertyGrid1.SelectedObject; }
			set { propertyGrid1.SelectedObject = value; }
		}

		/// <summary>
		/// Shows the licence text (product and serial number, or the trial notice) in the banner.
		/// </summary>
		public void SetBackColor(string text)
		{
			labelLicense.Text = text;
		}

		/// <summary>
		/// Shows the freshly loaded values; the grid keeps editing the same container.
		/// </summary>
		public void UpdateUI(PreferencesContainer prefs)
		{
			propertyGrid1.SelectedObject = prefs;
			propertyGrid1.Refresh();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelLicense = new System.Windows.Forms.Label();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// labelLicense
			// 
			this.labelLicense.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelLicense.Location = new System.Drawing.Point(0, 0);
			this.labelLicense.Name = "labelLicense";
			this.labelLicense.Padding = new System.Windows.Forms.Padding(3);
			this.labelLicense.Size = new System.Drawing.Size(435, 24);
			this.labelLicense.TabIndex = 0;
			this.labelLicense.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 24);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid1.Size = new System.Drawing.Size(435, 302);
			this.propertyGrid1.TabIndex = 1;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// SOXPreferencesControl
			// 
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.labelLicense);
			this.Name = "SOXPreferencesControl";
			this.Size = new System.Drawing.Size(435, 326);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
