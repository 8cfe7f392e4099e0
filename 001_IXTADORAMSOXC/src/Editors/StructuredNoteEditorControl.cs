/*
 * A WinForms control that edits a two-level list of structured notes, top-level points and their
 * sub-points, shown as rows of an XPTable grid above two rich-text tabs. Each row's Tag holds the
 * StructuredNote it shows, and the cell, toolbar and text-change handlers go through that Tag to
 * write edits back into the notes and then set IsDirty on the owning StructuredNoteEditor. The
 * note list comes from the plugin manager through Notes, and UpdateFromList rebuilds every row
 * from it. Selecting a row loads that note's Documentation and Specifications, kept as
 * base64-encoded RTF, into the two text boxes. Typing in those boxes writes the re-encoded RTF
 * back to the selected note. Cells are addressed by ColumnNames values, so the columns must be
 * added in that enum's order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Built with the editor constructor, which adds the columns and then runs XInit; the
	/// parameterless constructor only lays out the designer controls, with no columns, toolbar
	/// images or owning editor.
	/// </summary>
	public class StructuredNoteEditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Each row's Tag is the StructuredNote it shows, and handlers map rows back to notes only
		/// through that Tag.
		/// </summary>
		private XPTable.Models.Table table1;
		private XPTable.Models.TableModel tableModel1;
		private XPTable.Models.ColumnModel columnModel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		/// <summary>
		/// Owning editor: its EditorInput decides whether Notes is available, and its IsDirty is
		/// set after every change made here.
		/// </summary>
		private StructuredNoteEditor ed;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.RichTextBox richTextBox2;
		private System.Windows.Forms.SplitContainer splitContainer1;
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
		/// EditorInput is cast to FileEditorInput, and the note list is given only when that file's
		/// URI is neither null nor empty; the list itself comes from SOXPlugin.Manager, not from
		/// the file object.
		/// </summary>
		public StructuredNoteBag Notes
		{
			get
			{
				if (( this.ed.EditorInput as IXTADOR.AM.GUI.Editors.FileEditorInput).File.URI != null && ( this.ed.EditorInput as IXTADOR.AM.GUI.Editors.FileEditorInput).File.URI != "")
					return SOXPlugin.Manager.WeaknessPoints;
				return null;
			}
		}


		#endregion

		#region private methods

		/// <summary>
		/// Must run after InitializeComponent, since it sets images and localized texts on the
		/// buttons created there; both add buttons get the Add icon. The closing UpdateState call
		/// finds no selection, so it disables Remove and Add sub-point.
		/// </summary>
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
			this.UpdateState();
		}

		/// <summary>
		/// Rebuilds the rows from scratch, each point followed by its sub-points in SubNotes order;
		/// for example, P1 with S1 and S2, then P2, gives rows P1, S1, S2, P2. With no Notes, the
		/// existing rows are left as they are.
		/// </summary>
		public void UpdateFromList()
		{
			if ( this.Notes == null )
				return;
			this.Table.TableModel.Rows.Clear();
			int i = 0;
			while ( i < this.Notes.Count )
			{
				StructuredNote n = this.Notes.Notes[i++] as StructuredNote;

				this.AddEntry(n as StructuredNote);
				foreach ( StructuredNote subNote in n.SubNotes )
				{
					this.AddEntry(subNote as StructuredNote);
				}
			}
		}

		/// <summary>
		/// The row gets one cell per entry of a string array sized to the column count, with every
		/// entry left null, so cells can then be indexed by ColumnNames values.
		/// </summary>
		protected Row CreateEmptyRow()
		{
			string [] data = new string[this.Table.ColumnModel.Columns.Count];
			data.Initialize();
			return new Row( data ); 			
		}

		/// <summary>
		/// Used for new sub-points: it fills only the name, Code and Description cells and inserts
		/// at the given position instead of appending.
		/// </summary>
		private void InsertEntry(StructuredNote newEntry, int index)
		{
			Row row = this.CreateEmptyRow();
			// A null or empty ParentId marks a top-level point, whose name goes in the Test
			// column; any other note shows its name in the Sub test column.
			if ( newEntry.ParentId == null || newEntry.ParentId == "")
			{
				row.Cells[(int)ColumnNames.Test].Text = newEntry.Name;
				row.Cells[(int)ColumnNames.Code].Text = newEntry.Code;
				row.Cells[(int)ColumnNames.Description].Text = newEntry.Description;
			}
			else
			{
				row.Cells[(int)ColumnNames.SubTest].Text = newEntry.Name;
				row.Cells[(int)ColumnNames.Code].Text = newEntry.Code;
				row.Cells[(int)ColumnNames.Description].Text = newEntry.Description;
			}
			row.Tag = newEntry;
			this.Table.TableModel.Rows.Insert(index, row);
		}

		private void AddEntry(StructuredNote newEntry)
		{
			Row row = this.CreateEmptyRow();
			if ( newEntry.ParentId == null || newEntry.ParentId == "")
			{
				row.Cells[(int)ColumnNames.Test].Text = newEntry.Name;
				row.Cells[(int)ColumnNames.Code].Text = newEntry.Code;
				row.Cells[(int)ColumnNames.Description].Text = newEntry.Description;
			}
			else
			{
				row.Cells[(int)ColumnNames.SubTest].Text = newEntry.Name;
				row.Cells[(int)ColumnNames.Code].Text = newEntry.Code;
				row.Cells[(int)ColumnNames.Description].Text = newEntry.Description;
			}
			// Numbers are shown through int.ToString, so a count of 0 shows as "0", not as an
			// empty cell.
			row.Cells[(int)ColumnNames.ControlPattern].Text = newEntry.ControlPattern;
			row.Cells[(int)ColumnNames.NumberOfSamples].Text = newEntry.NumberOfSamples.ToString();
			row.Cells[(int)ColumnNames.CheckingMethod].Text = newEntry.CheckingMethod;
			row.Cells[(int)ColumnNames.SampleErrors].Text = newEntry.SampleErrors.ToString();

			row.Tag = newEntry;
			this.Table.TableModel.Rows.Add(row);
		
		}
		#endregion
		
		#region constructors

		public StructuredNoteEditorControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The columns are added in the order Test, Sub test, Code, control pattern, checking
		/// method, sample count, sample errors, Description, and that order fixes the cell indexes
		/// named by ColumnNames.
		/// </summary>
		public StructuredNoteEditorControl(IXTADOR.AM.SOXC.Editors.StructuredNoteEditor e)
		{
			this.ed=e;
			// Separator for the localized option lists; a resource value such as "A|B|C" becomes
			// three drop-down items.
			char[] w = new char[] {'|'};
			InitializeComponent();
			TextColumn Column0 = new TextColumn("Test", 120);
			Column0.Editable = true;
			Column0.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column0);
			TextColumn Column1 = new TextColumn("Sub test", 120);
			Column1.Editable = true;
			Column1.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column1);
			TextColumn Column2 = new TextColumn(SOXPlugin.Message.GetString("StructuredNote.Prop.Code"), 100);
			Column2.Editable = true;
			Column2.Sortable = false;
			this.Table.ColumnModel.Columns.Add(Column2);
			
			ComboBoxColumn Column3 = new ComboBoxColumn(SOXPlugin.Message.GetString("Message.Test.ControlPattern"), 120);
			Column3.Editable = true;
			Column3.Sortable = false;
			XPTable.Editors.ComboBoxCellEditor cb1 = new XPTable.Editors.ComboBoxCellEditor();
			string controlPatterns = SOXPlugin.Message.GetString("Message.Test.ControlPatterns");
			cb1.Items.AddRange(controlPatterns.Split(w));
			// DropDownList limits the cell to one of the listed values, with no free text.
			cb1.DropDownStyle = XPTable.Editors.DropDownStyle.DropDownList;
			Column3.Editor = cb1;
			this.Table.ColumnModel.Columns.Add(Column3);
			
			ComboBoxColumn Column4 = new ComboBoxColumn(SOXPlugin.Message.GetString("Message.Test.CheckingMethod"), 120);
			Column4.Editable = true;
			Column4.Sortable = false;
			XPTable.Editors.ComboBoxCellEditor cb2 = new XPTable.Editors.ComboBoxCellEditor();
			string checkingMethods = SOXPlugin.Message.GetString("Message.Test.CheckingMethods");
			cb2.Items.AddRange(checkingMethods.Split(w));
			cb2.DropDownStyle = XPTable.Editors.DropDownStyle.DropDownList;
			Column4.Editor = cb2;
			this.Table.ColumnModel.Columns.Add(Column4);
			
			string sampleCount = SOXPlugin.Message.GetString("Message.SampleCount");
		
			TextColumn textCol3 = new TextColumn(sampleCount, 110);
			textCol3.Editable = true;
			textCol3.Sortable = false;
			textCol3.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.Table.ColumnModel.Columns.Add(textCol3);
			
			string sampleErrors = SOXPlugin.Message.GetString("Message.SampleErrors");
					
			TextColumn textCol4 = new TextColumn(sampleErrors, 110);
			textCol4.Editable = true;
			textCol4.Sortable = false;
			textCol4.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.Table.ColumnModel.Columns.Add(textCol4);
			
			TextColumn textCol5 = new TextColumn();
			textCol5.Editable = true;
			textCol5.Text = SOXPlugin.Message.GetString("StructuredNote.Prop.Description");
			textCol5.Sortable = false;
			textCol5.Width = 350;
			this.Table.ColumnModel.Columns.Add(textCol5);
			
			this.Table.TableModel.RowHeight = 20;
			this.Table.NoItemsText = SOXPlugin.Message.GetString("Message.NoItemsSelected");
			
			this.XInit();
		}
		#endregion
		
		#region UI components event handlers

		/// <summary>
		/// Removes n from the model by reference. A sub-point is looked up under the point whose Id
		/// equals its ParentId and dropped from that point's SubNotes, while a point is dropped
		/// from Notes by index. When nothing matches, the model stays unchanged.
		/// </summary>
		private void RemoveNote(StructuredNote n)
		{
			if ( n.ParentId != null && n.ParentId != "")
			{
				for ( int i = 0; i < this.Notes.Count; i++ )
				{
					StructuredNote theParent = this.Notes.Notes[i] as StructuredNote;

					if ( theParent != null && theParent.Id == n.ParentId )
					{
						for ( int j = 0; j < theParent.SubNotes.Count; j++ )
						{
							StructuredNote theSub = (theParent.SubNotes[j] as StructuredNote);
							if ( theSub == n )
							{
								theParent.SubNotes.Remove(n);
								return;
							}
						}
					}
				}
			}
			else
			{
				for( int i = 0; i < this.Notes.Count; i++ )
				{
					StructuredNote theNote = this.Notes.Notes[i] as StructuredNote;

					if ( theNote == n)
					{
						this.Notes.Remove(i);
						// Sub-points have rows of their own, so removing a point with any
						// sub-points rebuilds the table from the list, which drops their rows
						// along with the point's.
						if ( n.SubNotes.Count > 0)
							this.UpdateFromList();
						return;
					}
				}
		
			}
		}

		/// <summary>
		/// The note leaves the model before the row leaves the table; if RemoveNote has rebuilt the
		/// rows, this row object is no longer among them.
		/// </summary>
		private void RemoveRow(Row row)
		{
			if ( row == null )
				return;
			this.RemoveNote(row.Tag as StructuredNote);
			this.Table.TableModel.Rows.Remove(row);
			this.ed.IsDirty = true;
			}

		private void table1_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
		{
			this.UpdateState();
		}

		/// <summary>
		/// Only the first selected row counts; the result is null with no selection or when that
		/// row's Tag is not a StructuredNote.
		/// </summary>
		private StructuredNote SelectedNote
		{
			get 
			{
				StructuredNote selNote = null;
				Row [] r = this.Table.TableModel.Selections.SelectedItems;
				if ( r.Length == 0 )
				{
					return null;
				}
				selNote = r[0].Tag as StructuredNote;
				return selNote;			
			}
		}
		
		/// <summary>
		/// Runs on every selection change: it sets which toolbar buttons are enabled and loads the
		/// selected note's two rich-text fields.
		/// </summary>
		private void UpdateState()
		{
			StructuredNote selNote = this.SelectedNote;
			if ( selNote != null )
			{
				// Sub-points can be added only under a top-level point, which keeps the list two
				// levels deep.
				this.toolBarButton3.Enabled = selNote.ParentId == null || selNote.ParentId == "";
				this.toolBarButton2.Enabled = true;
				// Assigning Rtf raises TextChanged, and that handler writes the re-encoded text
				// back into this note and sets IsDirty; the flag is put back, since selecting a
				// row is no edit.
				bool dirty = this.ed.IsDirty;
				this.SetDocumentation(selNote.Documentation);
				this.SetSpecifications(selNote.Specifications);
				this.ed.IsDirty = dirty;
			}
			else
			{
				// With no selection the text boxes keep the last note's text, but their
				// TextChanged handlers then find no selected row and store nothing.
				this.toolBarButton2.Enabled = false;
				this.toolBarButton3.Enabled = false;
			}

		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			StructuredNote newNote = null;

			// Cases go by button position in toolBar1.Buttons, which InitializeComponent fills as
			// Add, Add sub-point, Remove, so index 1 is toolBarButton3 and index 2 is
			// toolBarButton2.
			switch( this.toolBar1.Buttons.IndexOf(e.Button) )
			{
				case (int)0:
					newNote = new StructuredNote();
					newNote.Name = SOXPlugin.Message.GetString("StructuredNote.NewPoint");
					// The code is the hash of a fresh GUID string, printed as upper-case hex of at
					// most eight characters; a negative hash prints in two's complement, so -1
					// gives FFFFFFFF.
					newNote.Code = Guid.NewGuid().ToString().GetHashCode().ToString("x").ToUpper();
					newNote.Description = SOXPlugin.Message.GetString("StructuredNote.NewPoint.Desc");

					// The point goes to the end of Notes and its row to the end of the table, the
					// same place UpdateFromList would give it.
					this.Notes.Add(newNote);
					this.AddEntry(newNote);
					this.ed.IsDirty = true;
					break;

				case (int)2:
					Row [] selItems = this.Table.TableModel.Selections.SelectedItems;
					if ( selItems.Length == 0 )
						return;

					Row sel = selItems[0];
					this.RemoveRow(sel);
					this.ed.IsDirty = true;
					break;
				case (int)1:
					newNote = new StructuredNote();
					newNote.Name = SOXPlugin.Message.GetString("StructuredNote.NewSubPoint");
					newNote.Code = Guid.NewGuid().ToString().GetHashCode().ToString("x").ToUpper();
					newNote.Description = SOXPlugin.Message.GetString("StructuredNote.NewSubPoint.Desc");
					// Relies on a selected top-level point, which UpdateState requires before it
					// enables this button.
					newNote.ParentId = this.SelectedNote.Id;

					this.SelectedNote.SubNotes.Add(newNote);

					Row [] selRows = this.Table.TableModel.Selections.SelectedItems;
					// The row goes directly under the selected point, while the note goes to the
					// end of its SubNotes. Adding C under a point with A and B shows point, C, A,
					// B until UpdateFromList rebuilds the rows as point, A, B, C.
					this.InsertEntry(newNote, selRows[0].Index + 1);

					this.ed.IsDirty = true;
					break;
			}
		}


		private void table1_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
		{
			// e.Row indexes the table model's rows; a row whose Tag is not a StructuredNote maps
			// to no note and is ignored.
			StructuredNote sn = this.Table.TableModel.Rows[e.Row].Tag as StructuredNote;
			if ( sn == null )
				return;
			if ( sn.ParentId == null || sn.ParentId == "" )
			{
				// A top-level point stores its name only from the Test column, so an edit to its
				// Sub test cell is not kept. Empty or non-numeric text such as "12a" stores 0, and
				// the cell is set back to that 0.
				if ( e.Column == (int)ColumnNames.Test)
					sn.Name = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.Code )
					sn.Code = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.Description )
					sn.Description = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.CheckingMethod )
					sn.CheckingMethod = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.ControlPattern )
					sn.ControlPattern = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.NumberOfSamples )
				{
					if ( !int.TryParse(e.Cell.Text, out sn.NumberOfSamples) )
						e.Cell.Text = sn.NumberOfSamples.ToString();
				}
				else if ( e.Column == (int)ColumnNames.SampleErrors )
				{
					if ( !int.TryParse(e.Cell.Text, out sn.SampleErrors) )
						e.Cell.Text = sn.SampleErrors.ToString();
				}
			}
			else
			{
				// A sub-point stores its name only from the Sub test column, so an edit to its
				// Test cell is not kept. The same number rules apply.
				if ( e.Column == (int)ColumnNames.SubTest)
					sn.Name = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.Code )
					sn.Code = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.Description )
					sn.Description = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.CheckingMethod )
					sn.CheckingMethod = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.ControlPattern )
					sn.ControlPattern = e.Cell.Text;
				else if ( e.Column == (int)ColumnNames.NumberOfSamples )
				{
					if ( !int.TryParse(e.Cell.Text, out sn.NumberOfSamples) )
						e.Cell.Text = sn.NumberOfSamples.ToString();
				}
				else if ( e.Column == (int)ColumnNames.SampleErrors )
				{
					if ( !int.TryParse(e.Cell.Text, out sn.SampleErrors) )
						e.Cell.Text = sn.SampleErrors.ToString();
				}
			}
			// Any change to a tagged row marks the editor dirty, even a change to a column the
			// note does not keep.
			this.ed.IsDirty = true;
		}
		#endregion

		/// <summary>
		/// Values are cell indexes and must follow the order in which the constructor adds columns;
		/// reordering either one sends edits to the wrong note fields.
		/// </summary>
		public enum ColumnNames
		{
			Test = 0,
			SubTest,
			Code,
			ControlPattern,
			CheckingMethod,
			NumberOfSamples,
			SampleErrors,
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
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.richTextBox2 = new System.Windows.Forms.RichTextBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
			this.panel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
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
			this.toolBarButton1.ToolTipText = "Add new risk definition";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Name = "toolBarButton3";
			this.toolBarButton3.Text = "Add step";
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
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(536, 176);
			this.tabControl1.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.richTextBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(528, 150);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Documentation";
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
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.richTextBox2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(528, 75);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Specifications";
			// 
			// richTextBox2
			// 
			this.richTextBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox2.Location = new System.Drawing.Point(0, 0);
			this.richTextBox2.Name = "richTextBox2";
			this.richTextBox2.Size = new System.Drawing.Size(528, 75);
			this.richTextBox2.TabIndex = 0;
			this.richTextBox2.Text = "";
			this.richTextBox2.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBox2_LinkClicked);
			this.richTextBox2.TextChanged += new System.EventHandler(this.richTextBox2_TextChanged);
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
			// StructuredNoteEditorControl
			// 
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Name = "StructuredNoteEditorControl";
			this.Size = new System.Drawing.Size(536, 408);
			((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		/// <summary>
		/// Null is treated as empty text before decoding. Text that is not accepted as RTF throws,
		/// and the exception is dropped, so the box keeps showing what it held before.
		/// </summary>
		private void SetSpecifications(string description)
		{
			if ( description == null )
				description = "";
			string decodedDescription = SOXPlugin.Manager.base64Decode(description);
			try
			{
				this.richTextBox2.Rtf = decodedDescription;
			}
			catch(Exception)
			{
			}
		}
				
		/// <summary>
		/// Encodes the box's full RTF markup in the same form SetSpecifications decodes, so a
		/// note's text round-trips between the two.
		/// </summary>
		private string GetSpecifications()
		{
			string theEncoded = SOXPlugin.Manager.base64Encode(this.richTextBox2.Rtf);
			return theEncoded;
		}

		/// <summary>
		/// Same decoding and error handling as SetSpecifications, here for the Documentation tab.
		/// </summary>
		private void SetDocumentation(string description)
		{
			if ( description == null )
				description = "";
			string decodedDescription = SOXPlugin.Manager.base64Decode(description);
			try
			{
				this.richTextBox1.Rtf = decodedDescription;
			}
			catch(Exception)
			{
			}
		}

		private string GetDocumentation()
		{
			string theEncoded = SOXPlugin.Manager.base64Encode(this.richTextBox1.Rtf);
			return theEncoded;
		}

		/// <summary>
		/// Fires for typing and for Rtf assignments from SetDocumentation alike. Either way the
		/// first selected note gets the re-encoded text, and with no selection nothing is stored.
		/// </summary>
		private void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			Row [] selRows = this.table1.TableModel.Selections.SelectedItems;
			if ( selRows.Length > 0 )
			{
				if ( selRows[0].Tag is StructuredNote )
				{
					( selRows[0].Tag as StructuredNote).Documentation = this.GetDocumentation();
					this.ed.IsDirty = true;		
				}
			}			
		}

		private void richTextBox1_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			this.OpenLink(e.LinkText);
		}

		/// <summary>
		/// Only absolute http, https, mailto and ftp links are started with the shell. Link text
		/// with no scheme, such as text starting with www, fails the absolute check and is ignored,
		/// as are file and all other schemes.
		/// </summary>
		private void OpenLink(string linkText)
		{
			Uri uri;
			if ( linkText == null || !Uri.TryCreate(linkText.Trim(), UriKind.Absolute, out uri) )
				return;
			if ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps
				&& uri.Scheme != Uri.UriSchemeMailto && uri.Scheme != Uri.UriSchemeFtp )
				return;
			System.Diagnostics.Process.Start(uri.AbsoluteUri);
		}

		/// <summary>
		/// Mirrors richTextBox1_TextChanged for the Specifications tab, writing into the selected
		/// note's Specifications.
		/// </summary>
		private void richTextBox2_TextChanged(object sender, System.EventArgs e)
		{
			Row [] selRows = this.table1.TableModel.Selections.SelectedItems;
			if ( selRows.Length > 0 )
			{
				if ( selRows[0].Tag is StructuredNote )
				{
					( selRows[0].Tag as StructuredNote).Specifications = this.GetSpecifications();
					this.ed.IsDirty = true;		
				}
			}
		}

		private void richTextBox2_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			this.OpenLink(e.LinkText);
		}
	}
}
