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
	public class RiskEditorControl : TabbedGridEditorControl
	{
		private RiskEditor ed;

		#region properties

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
		protected override void UpdateState()
		{
			Risk risk = this.SelectedRisk;
			this.toolBarButton2.Enabled = risk != null;
			this.tabControl1.Enabled = risk != null;

			this.updating = true;
			try
			{
				this.listView1.Items.Clear();
				this.listView2.Items.Clear();
				this.richTextBox1.Clear();
				if ( risk == null )
					return;
				foreach ( SOXAssertion a in SOXPlugin.Manager.Criteria.list )
				{
					ListViewItem item = new ListViewItem(a.Criteria);
					item.Tag = new RiskTag(a, risk);
					item.Checked = risk.Assertions.Contains(a.Id);
					this.listView1.Items.Add(item);
				}
				foreach ( ControlPoint cp in SOXPlugin.Manager.ControlPoints.Points )
				{
					ListViewItem item = new ListViewItem(cp.Name);
					item.SubItems.Add(cp.Code);
					item.Tag = new CPTag(cp, risk);
					item.Checked = risk.ControlPoints.Contains(cp.Id);
					this.listView2.Items.Add(item);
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
			: base("RiskEditorControl", "Add new risk definition", "listViewAssertions", "Assertions", "Criteria", "listViewControlPoints", "Control Points")
		{
		}

		public RiskEditorControl(RiskEditor e)
			: this()
		{
			this.ed = e;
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
			this.Table.NoItemsText = SOXPlugin.Message.GetString("Message.Risk.NoItems");
			this.XInit("Message.Risk", "Message.Assertions", "Message.ControlPoints", "Message.Name");
			this.UpdateState();
		}
		#endregion
		
		#region UI components event handlers

		protected override void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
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

		protected override void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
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
		protected override void listView1_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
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

		protected override void listView2_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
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

		protected override void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			Risk risk = this.SelectedRisk;
			if ( this.updating || risk == null )
				return;
			risk.Documentation = SOXPlugin.Manager.base64Encode(this.richTextBox1.Rtf);
			this.ed.IsDirty = true;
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
	}
}
