/*
 * Builds a toolbar-over-grid editor whose rows mirror a list owned by the plugin manager. A
 * subclass constructor calls the editor-taking base constructor, which adds the two columns, sets
 * localized texts from the entry key and fills the toolbar icons. UpdateFromList then loads one
 * row per entry, tagging each row with its entry. The toolbar adds or removes an entry in the
 * manager's list and the matching row, and cell edits are written back through SetCell; both mark
 * the owning editor dirty. Row tags are how every handler finds the entry behind a row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of a list held by the plugin manager whose entries each have a criteria and a
	/// description: one row per entry. The subclass says which list is shown and how an entry is
	/// made, read and written. Every change goes straight into the manager's list and marks the
	/// editor dirty; the editor writes the list out on save.
	/// </summary>
	public abstract class CriteriaListControl<T> : System.Windows.Forms.UserControl where T : class
	{
		/// <summary>
		/// Protected so subclasses can reach the grid directly, besides the Table property.
		/// </summary>
		protected XPTable.Models.Table table1;
		private XPTable.Models.TableModel tableModel1;
		private XPTable.Models.ColumnModel columnModel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar toolBar1;
		protected System.Windows.Forms.ToolBarButton toolBarButton1;
		protected System.Windows.Forms.ToolBarButton toolBarButton2;
		/// <summary>
		/// Set only by the editor-taking constructor; the handlers below use it to mark the editor
		/// dirty.
		/// </summary>
		protected IXTADOR.AM.GUI.Workbench.Editor ed;
		private System.ComponentModel.IContainer components;

		#region properties

		public Table Table
		{
			get
			{
				return this.table1;
			}
		}

		/// <summary>
		/// The entries of the manager's list, null when there is no list.
		/// </summary>
		protected abstract IList Entries { get; }

		#endregion

		#region subclass parts

		/// <summary>
		/// Makes a new entry and adds it to the manager's list.
		/// </summary>
		protected abstract T AddNewEntry();

		protected abstract void RemoveEntry(int idx);

		protected abstract void FillRow(Row row, T entry);

		protected abstract void SetCell(T entry, int column, string text);

		#endregion

		#region private methods

		/// <summary>
		/// Builds resource keys from entryKey, so "Message.Coso" reads "Message.Coso.Add" and
		/// "Message.Coso.Add.Tooltip"; the Remove text uses a shared key. The image list shown
		/// comes from the registry, not the designer's.
		/// </summary>
		private void XInit(string entryKey)
		{
			IXTADOR.AM.GUI.Resources.ImageListImageRegistry imageReg = 
				IXTADOR.AM.GUI.Plugin.GUIPlugin.Instance.GetImageRegistry("IXTADOR.AM.SOXC.ToolIcons") as IXTADOR.AM.GUI.Resources.ImageListImageRegistry;
			this.imageList1 = imageReg.ImageList;
			this.imageList1.TransparentColor = Color.Transparent;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBarButton1.ImageIndex = (imageReg.GetImageDescriptor("Add") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			this.toolBarButton1.Text = SOXPlugin.Message.GetString(entryKey + ".Add");
			this.toolBarButton1.ToolTipText = SOXPlugin.Message.GetString(entryKey + ".Add.Tooltip");
			this.toolBarButton1.Style = ToolBarButtonStyle.PushButton;
			this.toolBarButton2.ImageIndex = (imageReg.GetImageDescriptor("Delete") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			this.toolBarButton2.Text = SOXPlugin.Message.GetString("Message.Remove");
			this.toolBarButton2.ToolTipText = SOXPlugin.Message.GetString(entryKey + ".Remove.Tooltip");
			this.toolBarButton2.Style = ToolBarButtonStyle.PushButton;
			this.UpdateState();
		}

		/// <summary>
		/// Clearing first keeps repeated calls from doubling rows; with no list the grid stays
		/// empty and the button state is left as it was.
		/// </summary>
		public void UpdateFromList()
		{
			this.Table.TableModel.Rows.Clear();
			IList entries = this.Entries;
			if ( entries == null )
				return;
			foreach ( T r in entries )
				this.AddEntry(r);
			this.UpdateState();
		}

		/// <summary>
		/// One cell per column, so this must run after the columns are added or rows come out too
		/// short.
		/// </summary>
		protected Row CreateEmptyRow()
		{
			string [] data = new string[this.Table.ColumnModel.Columns.Count];
			data.Initialize();
			return new Row( data ); 			
		}

		/// <summary>
		/// The cells are filled before the row joins the table, so filling raises no cell change.
		/// </summary>
		private Row AddEntry(T newEntry)
		{
			Row row = this.CreateEmptyRow();
			this.FillRow(row, newEntry);
			row.Tag = newEntry;
			this.Table.TableModel.Rows.Add(row);
			return row;
		}

		/// <summary>
		/// Only the first selected row counts; a row whose tag is not a T reads as no selection.
		/// </summary>
		private T SelectedEntry
		{
			get 
			{
				Row [] r = this.Table.TableModel.Selections.SelectedItems;
				if ( r.Length == 0 )
					return null;
				return r[0].Tag as T;
			}
		}
		
		/// <summary>
		/// Remove is enabled only while a row is selected.
		/// </summary>
		private void UpdateState()
		{
			this.toolBarButton2.Enabled = this.SelectedEntry != null;
		}
		#endregion
		
		#region constructors

		/// <summary>
		/// Adds no columns and sets no editor.
		/// </summary>
		protected CriteriaListControl(string name, string addToolTip)
		{
			InitializeComponent(name, addToolTip);
		}

		/// <summary>
		/// The first column shows the criteria, the second the description. The button texts and
		/// the empty-grid text come from the editor's own keys, which start with entryKey.
		/// </summary>
		protected CriteriaListControl(IXTADOR.AM.GUI.Workbench.Editor e, string name, string addToolTip, string criteriaTitle, string entryKey)
		{
			// Stored before the controls are built, ahead of any event that marks the editor
			// dirty.
			this.ed = e;
			InitializeComponent(name, addToolTip);
			TextColumn Column0 = new TextColumn(criteriaTitle, 200);
			Column0.Editable = true;
			Column0.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column0);

			TextColumn Column1 = new TextColumn(SOXPlugin.Message.GetString("Message.Description"), 400);
			Column1.Editable = true;
			Column1.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column1);

			this.Table.TableModel.RowHeight = 20;
			this.Table.NoItemsText = SOXPlugin.Message.GetString(entryKey + ".NoItems");
			// Runs last, since it needs the toolbar built by InitializeComponent and ends by
			// updating the button state.
			this.XInit(entryKey);
		}
		#endregion
		
		#region UI components event handlers

		private void table1_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
		{
			this.UpdateState();
		}

		/// <summary>
		/// Add appends the new entry's row at the end, matching AddNewEntry's append to the
		/// manager's list.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if ( e.Button == this.toolBarButton1 )
			{
				this.AddEntry(this.AddNewEntry());
				this.ed.IsDirty = true;
			}
			else if ( e.Button == this.toolBarButton2 )
			{
				Row [] selItems = this.Table.TableModel.Selections.SelectedItems;
				if ( selItems.Length == 0 )
					return;
				// The entry is found by reference in the manager's list; if it is not there (index
				// -1), only the row is removed.
				int idx = this.Entries.IndexOf(selItems[0].Tag);
				if ( idx >= 0 )
					this.RemoveEntry(idx);
				this.Table.TableModel.Rows.Remove(selItems[0]);
				this.ed.IsDirty = true;
				this.UpdateState();
			}
		}

		/// <summary>
		/// e.Row indexes the table's rows, so the tag gives the entry; SetCell ignores unknown
		/// columns, yet the editor is still marked dirty.
		/// </summary>
		private void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
		{
			T r = this.Table.TableModel.Rows[e.Row].Tag as T;
			if ( r == null )
				return;
			this.SetCell(r, e.Column, e.Cell.Text);
			this.ed.IsDirty = true;
		}
		#endregion

		/// <summary>
		/// Must follow the order in which the constructor adds the columns.
		/// </summary>
		public enum ColumnNames
		{
			/// <summary>
			/// Column indexes: criteria is 0 and description is 1.
			/// </summary>
			Criteria = 0,
			Description
		}
		
		#region private stuff

		/// <summary>
		/// The components container owns the designer's image list, so disposing it releases that
		/// list.
		/// </summary>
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
		private void InitializeComponent(string name, string addToolTip)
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
			((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
			this.panel1.SuspendLayout();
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
			this.table1.Location = new System.Drawing.Point(0, 48);
			this.table1.Name = "table1";
			this.table1.Size = new System.Drawing.Size(536, 360);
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
			this.toolBarButton1.ToolTipText = addToolTip;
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
			// CriteriaListControl
			// 
			this.Controls.Add(this.table1);
			this.Controls.Add(this.panel1);
			this.Name = name;
			this.Size = new System.Drawing.Size(536, 408);
			((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
