using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of the control point list held by the plugin manager, with each point's sub control
	/// points in the rows below it. The tabs below the grid assign COSO components and tests to the
	/// selected point (stored as their ids) and hold its documentation. Every change goes straight
	/// into the manager's list and marks the editor dirty; the editor writes the list out on save.
	/// </summary>
	public class ControlPointEditorControl : System.Windows.Forms.UserControl
	{
		private XPTable.Models.Table table1;
		private XPTable.Models.TableModel tableModel1;
		private XPTable.Models.ColumnModel columnModel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private ControlPointEditor ed;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ListView listViewCosos;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView listViewTests;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set while the tabs are filled for a newly selected point, so the check and text handlers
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
		public ControlPointBag Points
		{
			get
			{
				return SOXPlugin.Manager.ControlPoints;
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
			this.toolBarButton3.ImageIndex = (imageReg.GetImageDescriptor("Add") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			this.toolBarButton3.Text = SOXPlugin.Message.GetString("Message.AddSubPoint");
			this.toolBarButton3.ToolTipText = SOXPlugin.Message.GetString("Message.AddSubPoint.Tooltip");
			this.toolBarButton3.Style = ToolBarButtonStyle.PushButton;
			this.tabPage1.Text = SOXPlugin.Message.GetString("Message.COSO");
			this.tabPage2.Text = SOXPlugin.Message.GetString("Message.TestPoints");
			this.columnHeader2.Text = SOXPlugin.Message.GetString("Message.Test");
			this.columnHeader3.Text = SOXPlugin.Message.GetString("Message.Code");
			this.UpdateState();
		}

		/// <summary>
		/// Each sub control point row follows its parent's row, which is where a new sub point is
		/// inserted too.
		/// </summary>
		public void UpdateFromList()
		{
			this.Table.TableModel.Rows.Clear();
			if ( this.Points != null )
			{
				foreach ( ControlPoint cp in this.Points.Points )
				{
					this.AddEntry(cp);
					foreach ( object sub in cp.SubNotes )
					{
						if ( sub is ControlPoint )
							this.AddEntry(sub as ControlPoint);
					}
				}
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
		/// A top-level point shows its name under Control point, a sub point under Sub point. The
		/// cells are filled before the row joins the table, so filling raises no cell change.
		/// </summary>
		private Row CreateEntryRow(ControlPoint newEntry)
		{
			Row row = this.CreateEmptyRow();
			if ( newEntry.ParentId == null || newEntry.ParentId == "" )
				row.Cells[(int)ColumnNames.ControlPoint].Text = newEntry.Name;
			else
				row.Cells[(int)ColumnNames.SubPoint].Text = newEntry.Name;
			row.Cells[(int)ColumnNames.Code].Text = newEntry.Code;
			row.Cells[(int)ColumnNames.ControlType].Text = newEntry.ControlType;
			row.Cells[(int)ColumnNames.Frequency].Text = newEntry.Frequency;
			row.Cells[(int)ColumnNames.ImportanceDegree].Text = newEntry.ImportanceDegree.ToString();
			row.Cells[(int)ColumnNames.Description].Text = newEntry.Description;
			row.Cells[(int)ColumnNames.URL].Text = newEntry.URL;
			row.Cells[(int)ColumnNames.WorkflowURL].Text = newEntry.WorkflowURL;
			row.Cells[(int)ColumnNames.Comments].Text = newEntry.Comments;
			row.Tag = newEntry;
			return row;
		}

		private void InsertEntry(ControlPoint newEntry, int index)
		{
			this.Table.TableModel.Rows.Insert(index, this.CreateEntryRow(newEntry));
		}

		private void AddEntry(ControlPoint newEntry)
		{
			this.Table.TableModel.Rows.Add(this.CreateEntryRow(newEntry));
		}

		private ControlPoint FindParent(ControlPoint cp)
		{
			if ( cp.ParentId == null || cp.ParentId == "" )
				return null;
			foreach ( ControlPoint p in this.Points.Points )
			{
				if ( p.Id == cp.ParentId )
					return p;
			}
			return null;
		}

		private ControlPoint SelectedPoint
		{
			get 
			{
				Row [] r = this.Table.TableModel.Selections.SelectedItems;
				if ( r.Length == 0 )
					return null;
				return r[0].Tag as ControlPoint;
			}
		}

		/// <summary>
		/// Fills the tabs for the selected point: every COSO component and every top-level test
		/// with a check box telling whether the point refers to it, and the point's documentation.
		/// </summary>
		private void UpdateState()
		{
			ControlPoint cp = this.SelectedPoint;
			this.toolBarButton2.Enabled = cp != null;
			this.toolBarButton3.Enabled = cp != null && (cp.ParentId == null || cp.ParentId == "");
			this.tabControl1.Enabled = cp != null;

			this.updating = true;
			try
			{
				this.listViewCosos.Items.Clear();
				this.listViewTests.Items.Clear();
				this.richTextBox1.Clear();
				if ( cp == null )
					return;
				foreach ( SOXAssertion coso in SOXPlugin.Manager.Cosos.list )
				{
					ListViewItem item = new ListViewItem(coso.Criteria);
					item.Tag = new CPTag(coso, cp);
					item.Checked = cp.Cosos.Contains(coso.Id);
					this.listViewCosos.Items.Add(item);
				}
				foreach ( StructuredNote test in SOXPlugin.Manager.WeaknessPoints.Notes )
				{
					ListViewItem item = new ListViewItem(test.Name);
					item.SubItems.Add(test.Code);
					item.Tag = new CPTag(test, cp);
					item.Checked = cp.Tests.Contains(test.Id);
					this.listViewTests.Items.Add(item);
				}
				this.SetDocumentation(cp.Documentation);
			}
			finally
			{
				this.updating = false;
			}
		}
		#endregion
		
		#region constructors

		public ControlPointEditorControl()
		{
			InitializeComponent();
		}

		public ControlPointEditorControl(ControlPointEditor e)
		{
			this.ed = e;
			InitializeComponent();
			TextColumn Column0 = new TextColumn("Control point", 140);
			Column0.Editable = true;
			Column0.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column0);

			TextColumn Column1 = new TextColumn("Sub point", 120);
			Column1.Editable = true;
			Column1.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column1);

			TextColumn Column2 = new TextColumn(SOXPlugin.Message.GetString("Message.Code"), 80);
			Column2.Editable = true;
			Column2.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column2);

			// The choices come from the same converters that list control types and frequencies
			// elsewhere in the plug-in.
			ComboBoxColumn Column3 = new ComboBoxColumn(SOXPlugin.Message.GetString("PropertyNames.ControlType"), 90);
			Column3.Editable = true;
			Column3.Sortable = false;
			XPTable.Editors.ComboBoxCellEditor cb1 = new XPTable.Editors.ComboBoxCellEditor();
			foreach ( object o in new ControlTypesConverter().GetStandardValues(null) )
				cb1.Items.Add(o as string);
			cb1.DropDownStyle = XPTable.Editors.DropDownStyle.DropDownList;
			Column3.Editor = cb1;
			this.Table.ColumnModel.Columns.Add(Column3);

			ComboBoxColumn Column4 = new ComboBoxColumn(SOXPlugin.Message.GetString("PropertyNames.Frequency"), 90);
			Column4.Editable = true;
			Column4.Sortable = false;
			XPTable.Editors.ComboBoxCellEditor cb2 = new XPTable.Editors.ComboBoxCellEditor();
			foreach ( object o in new FrequencyConverter().GetStandardValues(null) )
				cb2.Items.Add(o as string);
			cb2.DropDownStyle = XPTable.Editors.DropDownStyle.DropDownList;
			Column4.Editor = cb2;
			this.Table.ColumnModel.Columns.Add(Column4);

			TextColumn Column5 = new TextColumn(SOXPlugin.Message.GetString("Importance.Name"), 80);
			Column5.Editable = true;
			Column5.Sortable = false;
			Column5.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.Table.ColumnModel.Columns.Add(Column5);

			TextColumn Column6 = new TextColumn(SOXPlugin.Message.GetString("Message.Description"), 250);
			Column6.Editable = true;
			Column6.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column6);

			TextColumn Column7 = new TextColumn("URL", 120);
			Column7.Editable = true;
			Column7.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column7);

			TextColumn Column8 = new TextColumn(SOXPlugin.Message.GetString("PropertyNames.StartWorkflowItem"), 120);
			Column8.Editable = true;
			Column8.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column8);

			TextColumn Column9 = new TextColumn("Comments", 200);
			Column9.Editable = true;
			Column9.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column9);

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
			ControlPoint newPoint = null;
			if ( e.Button == this.toolBarButton1 )
			{
				newPoint = new ControlPoint();
				newPoint.Name = "New control point";
				newPoint.Code = Guid.NewGuid().ToString().GetHashCode().ToString("x").ToUpper();
				this.Points.Add(newPoint);
				this.AddEntry(newPoint);
				this.ed.IsDirty = true;
			}
			else if ( e.Button == this.toolBarButton3 )
			{
				// Only enabled for a top-level point. The constructor appends the new point to the
				// parent's sub points, so its row goes after the parent's last sub point row.
				ControlPoint parent = this.SelectedPoint;
				Row [] selRows = this.Table.TableModel.Selections.SelectedItems;
				if ( parent == null || selRows.Length == 0 )
					return;
				newPoint = new ControlPoint(parent);
				newPoint.Name = "New sub point";
				newPoint.Code = Guid.NewGuid().ToString().GetHashCode().ToString("x").ToUpper();
				newPoint.Bag = this.Points;
				this.InsertEntry(newPoint, selRows[0].Index + parent.SubNotes.Count);
				this.ed.IsDirty = true;
			}
			else if ( e.Button == this.toolBarButton2 )
			{
				Row [] selItems = this.Table.TableModel.Selections.SelectedItems;
				if ( selItems.Length == 0 )
					return;
				ControlPoint cp = selItems[0].Tag as ControlPoint;
				ControlPoint parent = this.FindParent(cp);
				if ( parent != null )
				{
					parent.SubNotes.Remove(cp);
					this.Table.TableModel.Rows.Remove(selItems[0]);
				}
				else
				{
					int idx = this.Points.Points.IndexOf(cp);
					if ( idx >= 0 )
						this.Points.Remove(idx);
					// The sub point rows go with their parent, so the grid is rebuilt.
					this.UpdateFromList();
				}
				this.ed.IsDirty = true;
				this.UpdateState();
			}
		}

		/// <summary>
		/// A top-level point takes its name only from the Control point column and a sub point only
		/// from the Sub point column. An importance that is not a whole number is ignored.
		/// </summary>
		private void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
		{
			ControlPoint cp = this.Table.TableModel.Rows[e.Row].Tag as ControlPoint;
			if ( cp == null )
				return;
			bool topLevel = cp.ParentId == null || cp.ParentId == "";
			if ( e.Column == (int)ColumnNames.ControlPoint && topLevel )
				cp.Name = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.SubPoint && !topLevel )
				cp.Name = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.Code )
				cp.Code = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.ControlType )
				cp.ControlType = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.Frequency )
				cp.Frequency = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.ImportanceDegree )
			{
				int degree;
				if ( !int.TryParse(e.Cell.Text, out degree) )
					return;
				cp.ImportanceDegree = degree;
			}
			else if ( e.Column == (int)ColumnNames.Description )
				cp.Description = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.URL )
				cp.URL = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.WorkflowURL )
				cp.WorkflowURL = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.Comments )
				cp.Comments = e.Cell.Text;
			else
				return;
			this.ed.IsDirty = true;
		}

		/// <summary>
		/// The item's tag pairs the COSO component with the point shown; the point keeps ids.
		/// </summary>
		private void listViewCosos_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			CPTag tag = e.Item.Tag as CPTag;
			if ( this.updating || tag == null )
				return;
			ControlPoint cp = tag.Reference as ControlPoint;
			string id = (tag.Tag as SOXAssertion).Id;
			if ( e.Item.Checked && !cp.Cosos.Contains(id) )
				cp.Cosos.Add(id);
			else if ( !e.Item.Checked )
				cp.Cosos.Remove(id);
			this.ed.IsDirty = true;
		}

		private void listViewTests_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			CPTag tag = e.Item.Tag as CPTag;
			if ( this.updating || tag == null )
				return;
			ControlPoint cp = tag.Reference as ControlPoint;
			string id = (tag.Tag as StructuredNote).Id;
			if ( e.Item.Checked && !cp.Tests.Contains(id) )
				cp.Tests.Add(id);
			else if ( !e.Item.Checked )
				cp.Tests.Remove(id);
			this.ed.IsDirty = true;
		}

		private void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			ControlPoint cp = this.SelectedPoint;
			if ( this.updating || cp == null )
				return;
			cp.Documentation = SOXPlugin.Manager.base64Encode(this.richTextBox1.Rtf);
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
			ControlPoint = 0,
			SubPoint,
			Code,
			ControlType,
			Frequency,
			ImportanceDegree,
			Description,
			URL,
			WorkflowURL,
			Comments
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
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.listViewCosos = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.listViewTests = new System.Windows.Forms.ListView();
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
            this.toolBarButton3,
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
			this.toolBarButton1.ToolTipText = "Add new control point";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Name = "toolBarButton3";
			this.toolBarButton3.Text = "Add sub point";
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
			this.tabPage1.Controls.Add(this.listViewCosos);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(528, 150);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "COSO";
			// 
			// listViewCosos
			// 
			this.listViewCosos.CheckBoxes = true;
			this.listViewCosos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listViewCosos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewCosos.FullRowSelect = true;
			this.listViewCosos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewCosos.Location = new System.Drawing.Point(0, 0);
			this.listViewCosos.Name = "listViewCosos";
			this.listViewCosos.Size = new System.Drawing.Size(528, 150);
			this.listViewCosos.TabIndex = 0;
			this.listViewCosos.View = System.Windows.Forms.View.Details;
			this.listViewCosos.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewCosos_ItemChecked);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "COSO component";
			this.columnHeader1.Width = 300;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.listViewTests);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(528, 150);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Tests";
			// 
			// listViewTests
			// 
			this.listViewTests.CheckBoxes = true;
			this.listViewTests.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3});
			this.listViewTests.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewTests.FullRowSelect = true;
			this.listViewTests.Location = new System.Drawing.Point(0, 0);
			this.listViewTests.Name = "listViewTests";
			this.listViewTests.Size = new System.Drawing.Size(528, 150);
			this.listViewTests.TabIndex = 0;
			this.listViewTests.View = System.Windows.Forms.View.Details;
			this.listViewTests.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewTests_ItemChecked);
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
			// ControlPointEditorControl
			// 
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Name = "ControlPointEditorControl";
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
