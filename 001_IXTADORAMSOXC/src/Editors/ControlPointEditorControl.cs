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
	public class ControlPointEditorControl : TabbedGridEditorControl
	{
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private ControlPointEditor ed;

		#region properties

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
			IXTADOR.AM.GUI.Resources.ImageListImageRegistry imageReg = this.XInit("Message.ControlPoint", "Message.COSO", "Message.TestPoints", "Message.Test");
			this.toolBarButton3.ImageIndex = (imageReg.GetImageDescriptor("Add") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			this.toolBarButton3.Text = SOXPlugin.Message.GetString("Message.ControlPoint.AddSubPoint");
			this.toolBarButton3.ToolTipText = SOXPlugin.Message.GetString("Message.ControlPoint.AddSubPoint.Tooltip");
			this.toolBarButton3.Style = ToolBarButtonStyle.PushButton;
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
		protected override void UpdateState()
		{
			ControlPoint cp = this.SelectedPoint;
			this.toolBarButton2.Enabled = cp != null;
			this.toolBarButton3.Enabled = cp != null && (cp.ParentId == null || cp.ParentId == "");
			this.tabControl1.Enabled = cp != null;

			this.updating = true;
			try
			{
				this.listView1.Items.Clear();
				this.listView2.Items.Clear();
				this.richTextBox1.Clear();
				if ( cp == null )
					return;
				foreach ( SOXAssertion coso in SOXPlugin.Manager.Cosos.list )
				{
					ListViewItem item = new ListViewItem(coso.Criteria);
					item.Tag = new CPTag(coso, cp);
					item.Checked = cp.Cosos.Contains(coso.Id);
					this.listView1.Items.Add(item);
				}
				foreach ( StructuredNote test in SOXPlugin.Manager.WeaknessPoints.Notes )
				{
					ListViewItem item = new ListViewItem(test.Name);
					item.SubItems.Add(test.Code);
					item.Tag = new CPTag(test, cp);
					item.Checked = cp.Tests.Contains(test.Id);
					this.listView2.Items.Add(item);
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

		/// <summary>
		/// The Add sub point button goes between Add and Remove.
		/// </summary>
		public ControlPointEditorControl()
			: base("ControlPointEditorControl", "Add new control point", "listViewCosos", "COSO", "COSO component", "listViewTests", "Tests")
		{
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3.Name = "toolBarButton3";
			this.toolBarButton3.Text = "Add sub point";
			this.toolBar1.Buttons.Clear();
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton1,
            this.toolBarButton3,
            this.toolBarButton2});
		}

		public ControlPointEditorControl(ControlPointEditor e)
			: this()
		{
			this.ed = e;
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
			this.Table.NoItemsText = SOXPlugin.Message.GetString("Message.ControlPoint.NoItems");
			this.XInit();
		}
		#endregion
		
		#region UI components event handlers

		protected override void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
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
		protected override void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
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
		protected override void listView1_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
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

		protected override void listView2_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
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

		protected override void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			ControlPoint cp = this.SelectedPoint;
			if ( this.updating || cp == null )
				return;
			cp.Documentation = SOXPlugin.Manager.base64Encode(this.richTextBox1.Rtf);
			this.ed.IsDirty = true;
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
	}
}
