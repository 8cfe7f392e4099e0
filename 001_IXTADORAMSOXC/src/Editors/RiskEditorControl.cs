using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of the risk list held by the plugin manager. The tabs below the grid assign audit
	/// assertions and control points to the selected risk (stored as their ids) and hold its
	/// documentation. Every change goes straight into the manager's list and marks the editor
	/// dirty; the editor writes the list out on save.
	/// </summary>
	public class RiskEditorControl : System.Windows.Forms.UserControl
	{
		private XPTable.Models.Table table1;
		private XPTable.Models.TableModel tableModel1;
		private XPTable.Models.ColumnModel columnModel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private RiskEditor ed;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ListView listViewAssertions;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView listViewControlPoints;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set while the tabs are filled for a newly selected risk, so the check and text handlers
		/// do not take the filling for an edit.
		/// </summary>
		private bool updating = false;

		#region properties

		public Table Table
		{
			get
			{
				return this.table1;
			}
		}

		/// <summary>
		/// Read through the manager each time, because loading a file replaces the bag.
		/// </summary>
		public RiskBag Risks
		{
			get
			{
				return SOXPlugin.Manager.Risks;
			}
		}

		#endregion

		#region private methods

		private void XInit()
		{
			IXTADOR.AM.GUI.Resources.ImageListImageRegistry imageReg = 
				IXTADOR.AM.GUI.Plugin.GUIPlugin.Instance.GetImageRegistry("IXTADOR.AM.SOXC.ToolIcons") as IXTADOR.AM.GUI.Resources.ImageListImageRegistry;
			this.imageList1 = imageReg.ImageList;
			this.imageList1.TransparentColor = Color.Transparent;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBarButton1.ImageIndex = (imageReg.GetImageDescriptor("Add") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			this.toolBarButton1.Text = SOXPlugin.Message.GetString("Message.Add");
			this.toolBarButton1.ToolTipText = SOXPlugin.Message.GetString("Message.Add.Tooltip");
			this.toolBarButton1.Style = ToolBarButtonStyle.PushButton;
			this.toolBarButton2.ImageIndex = (imageReg.GetImageDescriptor("Delete") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			this.toolBarButton2.Text = SOXPlugin.Message.GetString("Message.Remove");
			this.toolBarButton2.ToolTipText = SOXPlugin.Message.GetString("Message.Remove.Tooltip");
			this.toolBarButton2.Style = ToolBarButtonStyle.PushButton;
			this.tabPage1.Text = SOXPlugin.Message.GetString("Message.Assertions");
			this.tabPage2.Text = SOXPlugin.Message.GetString("Message.ControlPoints");
			this.columnHeader2.Text = SOXPlugin.Message.GetString("Message.Name");
			this.columnHeader3.Text = SOXPlugin.Message.GetString("Message.Code");
			this.UpdateState();
		}

		public void UpdateFromList()
		{
			this.Table.TableModel.Rows.Clear();
			if ( this.Risks != null )
			{
				foreach ( Risk r in this.Risks.list )
					this.AddEntry(r);
			}
			this.UpdateState();
		}

		protected Row CreateEmptyRow()
		{
			string [] data = new string[this.Table.ColumnModel.Columns.Count];
			data.Initialize();
			return new Row( data ); 			
		}

		/// <summary>
		/// The cells are filled before the row joins the table, so filling raises no cell change.
		/// </summary>
		private void AddEntry(Risk newEntry)
		{
			Row row = this.CreateEmptyRow();
			row.Cells[(int)ColumnNames.RiskID].Text = newEntry.RiskID;
			row.Cells[(int)ColumnNames.RiskName].Text = newEntry.RiskName;
			row.Cells[(int)ColumnNames.RiskKind].Text = newEntry.RiskKind;
			row.Cells[(int)ColumnNames.Importance].Text = newEntry.Importance;
			row.Cells[(int)ColumnNames.Description].Text = newEntry.RiskDescription;
			row.Cells[(int)ColumnNames.URL].Text = newEntry.RiskURL;
			row.Tag = newEntry;
			this.Table.TableModel.Rows.Add(row);
		}

		/// <summary>
		/// One more than the highest numeric id in the list, so ids held by SOX data stay unique.
		/// </summary>
		private int NextRiskNumber()
		{
			int next = 0;
			foreach ( Risk r in this.Risks.list )
			{
				int n;
				if ( int.TryParse(r.RiskID, out n) && n >= next )
					next = n + 1;
			}
			return next;
		}

		private Risk SelectedRisk
		{
			get 
			{
				Row [] r = this.Table.TableModel.Selections.SelectedItems;
				if ( r.Length == 0 )
					return null;
				return r[0].Tag as Risk;
			}
		}

		/// <summary>
		/// Fills the tabs for the selected risk: every catalogue assertion and control point with a
		/// check box telling whether the risk refers to it, and the risk's documentation.
		/// </summary>
		private void UpdateState()
		{
			Risk risk = this.SelectedRisk;
			this.toolBarButton2.Enabled = risk != null;
			this.tabControl1.Enabled = risk != null;

			this.updating = true;
			try
			{
				this.listViewAssertions.Items.Clear();
				this.listViewControlPoints.Items.Clear();
				this.richTextBox1.Clear();
				if ( risk == null )
					return;
				foreach ( SOXAssertion a in SOXPlugin.Manager.Criteria.list )
				{
					ListViewItem item = new ListViewItem(a.Criteria);
					item.Tag = new RiskTag(a, risk);
					item.Checked = risk.Assertions.Contains(a.Id);
					this.listViewAssertions.Items.Add(item);
				}
				foreach ( ControlPoint cp in SOXPlugin.Manager.ControlPoints.Points )
				{
					ListViewItem item = new ListViewItem(cp.Name);
					item.SubItems.Add(cp.Code);
					item.Tag = new CPTag(cp, risk);
					item.Checked = risk.ControlPoints.Contains(cp.Id);
					this.listViewControlPoints.Items.Add(item);
				}
				this.SetDocumentation(risk.Documentation);
			}
			finally
			{
				this.updating = false;
			}
		}
		#endregion
		
		#region constructors

		public RiskEditorControl()
		{
			InitializeComponent();
		}

		public RiskEditorControl(RiskEditor e)
		{
			this.ed = e;
			InitializeComponent();
			TextColumn Column0 = new TextColumn(SOXPlugin.Message.GetString("RiskNumber.Name"), 60);
			Column0.Editable = false;
			Column0.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column0);

			TextColumn Column1 = new TextColumn(SOXPlugin.Message.GetString("Risk.Name"), 160);
			Column1.Editable = true;
			Column1.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column1);

			TextColumn Column2 = new TextColumn(SOXPlugin.Message.GetString("Kind.Name"), 100);
			Column2.Editable = true;
			Column2.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column2);

			ComboBoxColumn Column3 = new ComboBoxColumn(SOXPlugin.Message.GetString("Importance.Name"), 90);
			Column3.Editable = true;
			Column3.Sortable = false;
			XPTable.Editors.ComboBoxCellEditor cb1 = new XPTable.Editors.ComboBoxCellEditor();
			// The localized list is pipe-separated; the SOX view flags risks by its first three
			// entries.
			cb1.Items.AddRange(SOXPlugin.Message.GetString("Message.RiskImportances").Split(new char[] {'|'}));
			cb1.DropDownStyle = XPTable.Editors.DropDownStyle.DropDownList;
			Column3.Editor = cb1;
			this.Table.ColumnModel.Columns.Add(Column3);

			TextColumn Column4 = new TextColumn(SOXPlugin.Message.GetString("Message.Description"), 300);
			Column4.Editable = true;
			Column4.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column4);

			TextColumn Column5 = new TextColumn("URL", 150);
			Column5.Editable = true;
			Column5.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column5);

			this.Table.TableModel.RowHeight = 20;
			this.Table.NoItemsText = SOXPlugin.Message.GetString("Message.NoItemsSelected");
			this.XInit();
		}
		#endregion
		
		#region UI components event handlers

		private void table1_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
		{
			this.UpdateState();
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if ( e.Button == this.toolBarButton1 )
			{
				int number = this.NextRiskNumber();
				Risk newRisk = new Risk(number,
					string.Format(SOXPlugin.Message.GetString("Message.RisknameFormat"), number),
					SOXPlugin.Message.GetString("Message.Risk.Desc"));
				this.Risks.Add(newRisk);
				this.AddEntry(newRisk);
				this.ed.IsDirty = true;
			}
			else if ( e.Button == this.toolBarButton2 )
			{
				Row [] selItems = this.Table.TableModel.Selections.SelectedItems;
				if ( selItems.Length == 0 )
					return;
				int idx = this.Risks.list.IndexOf(selItems[0].Tag);
				if ( idx >= 0 )
					this.Risks.Remove(idx);
				this.Table.TableModel.Rows.Remove(selItems[0]);
				this.ed.IsDirty = true;
				this.UpdateState();
			}
		}

		private void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
		{
			Risk r = this.Table.TableModel.Rows[e.Row].Tag as Risk;
			if ( r == null )
				return;
			if ( e.Column == (int)ColumnNames.RiskName )
				r.RiskName = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.RiskKind )
				r.RiskKind = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.Importance )
				r.Importance = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.Description )
				r.RiskDescription = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.URL )
				r.RiskURL = e.Cell.Text;
			this.ed.IsDirty = true;
		}

		/// <summary>
		/// The item's tag pairs the assertion with the risk shown; the risk keeps assertion ids.
		/// </summary>
		private void listViewAssertions_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			RiskTag tag = e.Item.Tag as RiskTag;
			if ( this.updating || tag == null )
				return;
			Risk risk = tag.Reference as Risk;
			string id = (tag.Tag as SOXAssertion).Id;
			if ( e.Item.Checked && !risk.Assertions.Contains(id) )
				risk.Assertions.Add(id);
			else if ( !e.Item.Checked )
				risk.Assertions.Remove(id);
			this.ed.IsDirty = true;
		}

		private void listViewControlPoints_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			CPTag tag = e.Item.Tag as CPTag;
			if ( this.updating || tag == null )
				return;
			Risk risk = tag.Reference as Risk;
			string id = (tag.Tag as ControlPoint).Id;
			if ( e.Item.Checked && !risk.ControlPoints.Contains(id) )
				risk.ControlPoints.Add(id);
			else if ( !e.Item.Checked )
				risk.ControlPoints.Remove(id);
			this.ed.IsDirty = true;
		}

		private void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			Risk risk = this.SelectedRisk;
			if ( this.updating || risk == null )
				return;
			risk.Documentation = SOXPlugin.Manager.base64Encode(this.richTextBox1.Rtf);
			this.ed.IsDirty = true;
		}

		private void richTextBox1_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			Uri uri;
			if ( e.LinkText == null || !Uri.TryCreate(e.LinkText.Trim(), UriKind.Absolute, out uri) )
				return;
			// Only web and mail links are handed to the shell, as in the test editor.
			if ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps
				&& uri.Scheme != Uri.UriSchemeMailto && uri.Scheme != Uri.UriSchemeFtp )
				return;
			System.Diagnostics.Process.Start(uri.AbsoluteUri);
		}

		/// <summary>
		/// The stored value is base64-encoded RTF, as for the tests; an unreadable value shows an
		/// empty box.
		/// </summary>
		private void SetDocumentation(string documentation)
		{
			if ( documentation == null )
				documentation = "";
			try
			{
				this.richTextBox1.Rtf = SOXPlugin.Manager.base64Decode(documentation);
			}
			catch(Exception)
			{
			}
		}
		#endregion

		/// <summary>
		/// Must follow the order in which the constructor adds the columns.
		/// </summary>
		public enum ColumnNames
		{
			RiskID = 0,
			RiskName,
			RiskKind,
			Importance,
			Description,
			URL
		}
		
		#region private stuff

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			XPTable.Models.DataSourceColumnBinder dataSourceColumnBinder1 = new XPTable.Models.DataSourceColumnBinder();
			this.table1 = new XPTable.Models.Table();
			this.columnModel1 = new XPTable.Models.ColumnModel();
			this.tableModel1 = new XPTable.Models.TableModel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.listViewAssertions = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.listViewControlPoints = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
			this.panel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// table1
			// 
			this.table1.BorderColor = System.Drawing.Color.Black;
			this.table1.ColumnModel = this.columnModel1;
			this.table1.DataMember = null;
			this.table1.DataSourceColumnBinder = dataSourceColumnBinder1;
			this.table1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.table1.FullRowSelect = true;
			this.table1.GridLines = XPTable.Models.GridLines.Both;
			this.table1.Location = new System.Drawing.Point(0, 0);
			this.table1.Name = "table1";
			this.table1.Size = new System.Drawing.Size(536, 180);
			this.table1.TabIndex = 0;
			this.table1.TableModel = this.tableModel1;
			this.table1.Text = "table1";
			this.table1.UnfocusedBorderColor = System.Drawing.Color.Black;
			this.table1.CellPropertyChanged += new XPTable.Events.CellEventHandler(this.table1_CellPropertyChanged);
			this.table1.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.table1_SelectionChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.toolBar1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(536, 48);
			this.panel1.TabIndex = 1;
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton1,
            this.toolBarButton2});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(536, 42);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Text = "Add";
			this.toolBarButton1.ToolTipText = "Add new risk definition";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Name = "toolBarButton2";
			this.toolBarButton2.Text = "Remove";
			this.toolBarButton2.ToolTipText = "Remove selected item";
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(536, 176);
			this.tabControl1.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.listViewAssertions);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(528, 150);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Assertions";
			// 
			// listViewAssertions
			// 
			this.listViewAssertions.CheckBoxes = true;
			this.listViewAssertions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listViewAssertions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewAssertions.FullRowSelect = true;
			this.listViewAssertions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewAssertions.Location = new System.Drawing.Point(0, 0);
			this.listViewAssertions.Name = "listViewAssertions";
			this.listViewAssertions.Size = new System.Drawing.Size(528, 150);
			this.listViewAssertions.TabIndex = 0;
			this.listViewAssertions.View = System.Windows.Forms.View.Details;
			this.listViewAssertions.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewAssertions_ItemChecked);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Criteria";
			this.columnHeader1.Width = 300;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.listViewControlPoints);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(528, 150);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Control Points";
			// 
			// listViewControlPoints
			// 
			this.listViewControlPoints.CheckBoxes = true;
			this.listViewControlPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3});
			this.listViewControlPoints.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewControlPoints.FullRowSelect = true;
			this.listViewControlPoints.Location = new System.Drawing.Point(0, 0);
			this.listViewControlPoints.Name = "listViewControlPoints";
			this.listViewControlPoints.Size = new System.Drawing.Size(528, 150);
			this.listViewControlPoints.TabIndex = 0;
			this.listViewControlPoints.View = System.Windows.Forms.View.Details;
			this.listViewControlPoints.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewControlPoints_ItemChecked);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name";
			this.columnHeader2.Width = 250;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Code";
			this.columnHeader3.Width = 100;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.richTextBox1);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(528, 150);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Documentation";
			// 
			// richTextBox1
			// 
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(528, 150);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			this.richTextBox1.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBox1_LinkClicked);
			this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 48);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.table1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
			this.splitContainer1.Size = new System.Drawing.Size(536, 360);
			this.splitContainer1.SplitterDistance = 180;
			this.splitContainer1.TabIndex = 3;
			// 
			// RiskEditorControl
			// 
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Name = "RiskEditorControl";
			this.Size = new System.Drawing.Size(536, 408);
			((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
