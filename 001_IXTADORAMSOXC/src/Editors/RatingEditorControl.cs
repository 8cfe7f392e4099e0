using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of the rating list held by the plugin manager: one row per rating with its criteria
	/// and description. Every change goes straight into the manager's list and marks the editor
	/// dirty; the editor writes the list out on save.
	/// </summary>
	public class RatingEditorControl : System.Windows.Forms.UserControl
	{
		private XPTable.Models.Table table1;
		private XPTable.Models.TableModel tableModel1;
		private XPTable.Models.ColumnModel columnModel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private RatingEditor ed;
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
		/// Read through the manager each time, because loading a file replaces the bag.
		/// </summary>
		public RatingBag Ratings
		{
			get
			{
				return SOXPlugin.Manager.Ratings;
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
			this.UpdateState();
		}

		public void UpdateFromList()
		{
			this.Table.TableModel.Rows.Clear();
			if ( this.Ratings == null )
				return;
			foreach ( Rating r in this.Ratings.list )
				this.AddEntry(r);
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
		private Row AddEntry(Rating newEntry)
		{
			Row row = this.CreateEmptyRow();
			row.Cells[(int)ColumnNames.Criteria].Text = newEntry.Criteria;
			row.Cells[(int)ColumnNames.Description].Text = newEntry.Description;
			row.Tag = newEntry;
			this.Table.TableModel.Rows.Add(row);
			return row;
		}

		private Rating SelectedRating
		{
			get 
			{
				Row [] r = this.Table.TableModel.Selections.SelectedItems;
				if ( r.Length == 0 )
					return null;
				return r[0].Tag as Rating;
			}
		}
		
		private void UpdateState()
		{
			this.toolBarButton2.Enabled = this.SelectedRating != null;
		}
		#endregion
		
		#region constructors

		public RatingEditorControl()
		{
			InitializeComponent();
		}

		public RatingEditorControl(RatingEditor e)
		{
			this.ed = e;
			InitializeComponent();
			TextColumn Column0 = new TextColumn("Rating", 200);
			Column0.Editable = true;
			Column0.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column0);

			TextColumn Column1 = new TextColumn(SOXPlugin.Message.GetString("Message.Description"), 400);
			Column1.Editable = true;
			Column1.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column1);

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
				Rating newRating = new Rating("New rating", "");
				this.Ratings.Add(newRating);
				this.AddEntry(newRating);
				this.ed.IsDirty = true;
			}
			else if ( e.Button == this.toolBarButton2 )
			{
				Row [] selItems = this.Table.TableModel.Selections.SelectedItems;
				if ( selItems.Length == 0 )
					return;
				int idx = this.Ratings.list.IndexOf(selItems[0].Tag);
				if ( idx >= 0 )
					this.Ratings.Remove(idx);
				this.Table.TableModel.Rows.Remove(selItems[0]);
				this.ed.IsDirty = true;
				this.UpdateState();
			}
		}

		private void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
		{
			Rating r = this.Table.TableModel.Rows[e.Row].Tag as Rating;
			if ( r == null )
				return;
			if ( e.Column == (int)ColumnNames.Criteria )
				r.Criteria = e.Cell.Text;
			else if ( e.Column == (int)ColumnNames.Description )
				r.Description = e.Cell.Text;
			this.ed.IsDirty = true;
		}
		#endregion

		/// <summary>
		/// Must follow the order in which the constructor adds the columns.
		/// </summary>
		public enum ColumnNames
		{
			Criteria = 0,
			Description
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
			this.toolBarButton1.ToolTipText = "Add new rating";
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
			// RatingEditorControl
			// 
			this.Controls.Add(this.table1);
			this.Controls.Add(this.panel1);
			this.Name = "RatingEditorControl";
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
