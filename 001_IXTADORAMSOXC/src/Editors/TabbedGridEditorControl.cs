/*
 * Provides the shared layout for the list editors: a toolbar with Add and Remove over a split pane
 * holding the grid and three tabs (two check-box lists and a rich text box). The constructor
 * builds the controls from the names passed in; the subclass then adds its columns and calls XInit
 * for icons and translated texts. A grid selection change calls UpdateState, where the subclass
 * refills the tabs while updating is set. Edits in the grid, the lists and the text box reach the
 * subclass's abstract handlers, which are wired in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using XPTable.Models;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of a list held by the plugin manager with tabs below it: two lists with check boxes
	/// that assign other catalogue entries to the selected row, and the row's documentation. The
	/// subclass adds the columns, fills the grid and the tabs and handles the edits.
	/// </summary>
	public abstract class TabbedGridEditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Protected members are the ones subclasses fill and read directly; the designer parts
		/// only this class touches stay private.
		/// </summary>
		protected XPTable.Models.Table table1;
		private XPTable.Models.TableModel tableModel1;
		private XPTable.Models.ColumnModel columnModel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		protected System.Windows.Forms.ToolBar toolBar1;
		protected System.Windows.Forms.ToolBarButton toolBarButton1;
		protected System.Windows.Forms.ToolBarButton toolBarButton2;
		protected System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		protected System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		protected System.Windows.Forms.ListView listView2;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		protected System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set while the tabs are filled for a newly selected row, so the check and text handlers
		/// do not take the filling for an edit.
		/// </summary>
		protected bool updating = false;

		#region properties

		public Table Table
		{
			get
			{
				return this.table1;
			}
		}

		#endregion

		#region constructors

		/// <summary>
		/// The texts are the designer defaults of the tabs; XInit puts the translated ones in.
		/// </summary>
		protected TabbedGridEditorControl(string name, string addToolTip, string firstListName, string firstTab, string firstColumn, string secondListName, string secondTab)
		{
			InitializeComponent(name, addToolTip, firstListName, firstTab, firstColumn, secondListName, secondTab);
		}
		#endregion

		#region private methods

		/// <summary>
		/// Sets up the Add and Remove buttons from the editor's own keys (entryKey + ".Add",
		/// ".Add.Tooltip", ".Remove.Tooltip") and the translated tab texts; the registry is
		/// returned for further buttons. The subclass calls UpdateState afterwards.
		/// </summary>
		protected IXTADOR.AM.GUI.Resources.ImageListImageRegistry XInit(string entryKey, string firstTabKey, string secondTabKey, string secondColumnKey)
		{
			// The registry must be an ImageListImageRegistry, since its image list and descriptors
			// are read below.
			IXTADOR.AM.GUI.Resources.ImageListImageRegistry imageReg = 
				IXTADOR.AM.GUI.Plugin.GUIPlugin.Instance.GetImageRegistry("IXTADOR.AM.SOXC.ToolIcons") as IXTADOR.AM.GUI.Resources.ImageListImageRegistry;
			// The toolbar switches to the registry's list, so the indices from GetImageDescriptor
			// point into the list the buttons use.
			this.imageList1 = imageReg.ImageList;
			this.imageList1.TransparentColor = Color.Transparent;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBarButton1.ImageIndex = (imageReg.GetImageDescriptor("Add") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			// With entryKey "Message.Risk" the keys read are "Message.Risk.Add",
			// "Message.Risk.Add.Tooltip" and "Message.Risk.Remove.Tooltip".
			this.toolBarButton1.Text = SOXPlugin.Message.GetString(entryKey + ".Add");
			this.toolBarButton1.ToolTipText = SOXPlugin.Message.GetString(entryKey + ".Add.Tooltip");
			this.toolBarButton1.Style = ToolBarButtonStyle.PushButton;
			this.toolBarButton2.ImageIndex = (imageReg.GetImageDescriptor("Delete") as IXTADOR.AM.GUI.Resources.ImageListImageDescriptor).ImageIndex;
			// The Remove label comes from a key common to all editors; only its tooltip is
			// specific to the editor.
			this.toolBarButton2.Text = SOXPlugin.Message.GetString("Message.Remove");
			this.toolBarButton2.ToolTipText = SOXPlugin.Message.GetString(entryKey + ".Remove.Tooltip");
			this.toolBarButton2.Style = ToolBarButtonStyle.PushButton;
			this.tabPage1.Text = SOXPlugin.Message.GetString(firstTabKey);
			this.tabPage2.Text = SOXPlugin.Message.GetString(secondTabKey);
			// The first list's header keeps the constructor's firstColumn text, as that list hides
			// its header row.
			this.columnHeader2.Text = SOXPlugin.Message.GetString(secondColumnKey);
			this.columnHeader3.Text = SOXPlugin.Message.GetString("Message.Code");
			return imageReg;
		}

		protected Row CreateEmptyRow()
		{
			// One empty text per column present now, so the subclass must add its columns before
			// creating rows.
			string [] data = new string[this.Table.ColumnModel.Columns.Count];
			data.Initialize();
			return new Row( data ); 			
		}

		/// <summary>
		/// Enables the buttons for the selected row and fills the tabs for it.
		/// </summary>
		protected abstract void UpdateState();

		/// <summary>
		/// The stored value is base64-encoded RTF, as for the tests; an unreadable value shows an
		/// empty box.
		/// </summary>
		protected void SetDocumentation(string documentation)
		{
			// Null is read as empty; a value that fails to decode leaves the box as UpdateState
			// cleared it.
			if ( documentation == null )
				documentation = "";
			try
			{
				// Setting Rtf raises TextChanged, so callers set updating first to keep the
				// handler from storing it back as an edit.
				this.richTextBox1.Rtf = SOXPlugin.Manager.base64Decode(documentation);
			}
			catch(Exception)
			{
			}
		}
		#endregion

		#region UI components event handlers

		/// <summary>
		/// A new selection refills the tabs and the Remove button state for the row now selected.
		/// </summary>
		private void table1_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
		{
			this.UpdateState();
		}

		protected abstract void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e);

		protected abstract void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e);

		/// <summary>
		/// Adding checked items while filling also raises this event, so implementations must check
		/// updating.
		/// </summary>
		protected abstract void listView1_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e);

		protected abstract void listView2_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e);

		protected abstract void richTextBox1_TextChanged(object sender, System.EventArgs e);

		private void richTextBox1_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			Uri uri;
			// A link without a scheme fails the absolute parse and is ignored; surrounding spaces
			// are trimmed first.
			if ( e.LinkText == null || !Uri.TryCreate(e.LinkText.Trim(), UriKind.Absolute, out uri) )
				return;
			// Only web and mail links are handed to the shell, as in the test editor.
			if ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps
				&& uri.Scheme != Uri.UriSchemeMailto && uri.Scheme != Uri.UriSchemeFtp )
				return;
			// Opens the link with the shell's default handler for its scheme.
			System.Diagnostics.Process.Start(uri.AbsoluteUri);
		}
		#endregion

		#region private stuff

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the designer's image list; the registry's list that XInit puts
				// in its place is not in it and is not disposed here.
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
		private void InitializeComponent(string name, string addToolTip, string firstListName, string firstTab, string firstColumn, string secondListName, string secondTab)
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
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.listView2 = new System.Windows.Forms.ListView();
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
			this.tabPage1.Controls.Add(this.listView1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(528, 150);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = firstTab;
			// 
			// listView1
			// 
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.FullRowSelect = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = firstListName;
			this.listView1.Size = new System.Drawing.Size(528, 150);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = firstColumn;
			this.columnHeader1.Width = 300;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.listView2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(528, 150);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = secondTab;
			// 
			// listView2
			// 
			this.listView2.CheckBoxes = true;
			this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3});
			this.listView2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView2.FullRowSelect = true;
			this.listView2.Location = new System.Drawing.Point(0, 0);
			this.listView2.Name = secondListName;
			this.listView2.Size = new System.Drawing.Size(528, 150);
			this.listView2.TabIndex = 0;
			this.listView2.View = System.Windows.Forms.View.Details;
			this.listView2.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView2_ItemChecked);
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
			// TabbedGridEditorControl
			// 
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Name = name;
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
