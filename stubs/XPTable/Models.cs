// Stand-in for the XPTable grid library (XPTable.Models): a Table control over a DataGridView,
// showing a TableModel's rows in a ColumnModel's columns, with cell editing and selection events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;

namespace XPTable.Models
{
    /// <summary>
    /// Table wraps a DataGridView and mirrors a TableModel (rows of Cell text) and a ColumnModel
    /// into it. The Table's TableModel and ColumnModel setters give each model a back-reference,
    /// and the model calls the Table after every change. A column change rebuilds all grid columns
    /// and then all rows. Inserting or removing a row touches one grid row. A Cell.Text change
    /// updates one grid cell and raises CellPropertyChanged. Edits made in the grid flow back to
    /// Cell.Text through CellValueChanged, and a combo-box value not yet in the column's list is
    /// added to it. The syncing flag keeps model-driven grid changes from echoing back and lets
    /// them raise SelectionChanged at most once. Between BeginInit and EndInit nothing is mirrored;
    /// EndInit then rebuilds columns and rows. A click on a column header sorts the model's row
    /// list by that column's cell text, and clicking the same column again reverses the order.
    /// </summary>
    public enum GridLines { Both = 1 }

    public enum ColumnAlignment { Right = 2 }

    public class DataSourceColumnBinder { }

    public class Cell
    {
        private string text;
        internal Row Row;
        internal Cell(string text) { this.text = text; }
        public string Text
        {
            get { return text; }
            set
            {
                if (text == value) return;
                text = value;
                Row?.Model?.Table?.CellChanged(this);
            }
        }
    }

    public class CellCollection
    {
        internal readonly List<Cell> List = new List<Cell>();
        public Cell this[int index] { get { return List[index]; } }
    }

    public class Row
    {
        internal TableModel Model;
        public Row(string[] items)
        {
            foreach (string s in items)
            {
                var cell = new Cell(s) { Row = this };
                Cells.List.Add(cell);
            }
        }
        public CellCollection Cells { get; } = new CellCollection();
        public object Tag { get; set; }
        public int Index { get { return Model == null ? -1 : Model.Rows.List.IndexOf(this); } }
    }

    public class RowCollection : IEnumerable<Row>
    {
        internal readonly List<Row> List = new List<Row>();
        private readonly TableModel model;
        internal RowCollection(TableModel model) { this.model = model; }
        public Row this[int index] { get { return List[index]; } }
        public void Add(Row row) { Insert(List.Count, row); }
        public void Insert(int index, Row row)
        {
            row.Model = model;
            List.Insert(index, row);
            model.Table?.RowInserted(index, row);
        }
        public void Remove(Row row)
        {
            int index = List.IndexOf(row);
            if (index < 0) return;
            List.RemoveAt(index);
            row.Model = null;
            model.Table?.RowRemoved(index);
        }
        public void Clear()
        {
            foreach (Row row in List) row.Model = null;
            List.Clear();
            model.Table?.RowsChanged();
        }
        public IEnumerator<Row> GetEnumerator() { return List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class TableModel
    {
        internal Table Table;
        private int rowHeight = 15;
        public TableModel() { Rows = new RowCollection(this); Selections = new Selection(this); }
        public RowCollection Rows { get; }
        public Selection Selections { get; }
        public int RowHeight
        {
            get { return rowHeight; }
            set { rowHeight = value; Table?.RowsChanged(); }
        }

        public class Selection
        {
            private readonly TableModel model;
            internal Selection(TableModel model) { this.model = model; }
            public Row[] SelectedItems { get { return model.Table == null ? new Row[0] : model.Table.SelectedRows(); } }
        }
    }

    public abstract class Column
    {
        private string text;
        private int width = 75;
        private bool editable = true, sortable = true;
        private ColumnAlignment alignment;
        internal ColumnModel Model;
        protected Column() { }
        protected Column(string text, int width) { this.text = text; this.width = width; }
        protected void Changed() { Model?.Table?.ColumnsChanged(); }
        public string Text { get { return text; } set { text = value; Changed(); } }
        public int Width { get { return width; } set { width = value; Changed(); } }
        public bool Editable { get { return editable; } set { editable = value; Changed(); } }
        public bool Sortable { get { return sortable; } set { sortable = value; Changed(); } }
        public ColumnAlignment Alignment { get { return alignment; } set { alignment = value; Changed(); } }
        internal abstract DataGridViewColumn CreateGridColumn();
    }

    public class TextColumn : Column
    {
        public TextColumn() { }
        public TextColumn(string text, int width) : base(text, width) { }
        internal override DataGridViewColumn CreateGridColumn() { return new DataGridViewTextBoxColumn(); }
    }

    public class ComboBoxColumn : Column
    {
        private ComboBoxCellEditor editor;
        public ComboBoxColumn(string text, int width) : base(text, width) { }
        public ComboBoxCellEditor Editor { get { return editor; } set { editor = value; Changed(); } }
        internal override DataGridViewColumn CreateGridColumn()
        {
            var col = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, FlatStyle = FlatStyle.Flat };
            if (editor != null) col.Items.AddRange(editor.Items.Cast<object>().ToArray());
            return col;
        }
    }

    public class ColumnCollection
    {
        private readonly List<Column> list = new List<Column>();
        private readonly ColumnModel model;
        internal ColumnCollection(ColumnModel model) { this.model = model; }
        internal Column this[int index] { get { return list[index]; } }
        public int Count { get { return list.Count; } }
        public void Add(Column column) { AddRange(new[] { column }); }
        public void AddRange(Column[] columns)
        {
            foreach (Column c in columns) { c.Model = model; list.Add(c); }
            model.Table?.ColumnsChanged();
        }
    }

    public class ColumnModel
    {
        internal Table Table;
        public ColumnModel() { Columns = new ColumnCollection(this); }
        public ColumnCollection Columns { get; }
    }

    public class Table : Control, ISupportInitialize
    {
        private readonly DataGridView grid = new DataGridView();
        private TableModel tableModel;
        private ColumnModel columnModel;
        private bool initializing, syncing, fullRowSelect, sortDescending;
        private int sortColumn = -1;
        private string noItemsText = "There are no items in this view";
        private Color borderColor = Color.Black, unfocusedBorderColor = Color.Black;

        public event CellEventHandler CellPropertyChanged;
        public event SelectionEventHandler SelectionChanged;

        public Table()
        {
            grid.Dock = DockStyle.Fill;
            grid.BorderStyle = BorderStyle.None;
            grid.BackgroundColor = SystemColors.Window;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.CellValueChanged += (s, e) =>
            {
                if (syncing || e.RowIndex < 0) return;
                object v = grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                CellOf(e.RowIndex, e.ColumnIndex).Text = v == null ? null : Convert.ToString(v);
            };
            grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (grid.CurrentCell is DataGridViewComboBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            grid.DataError += (s, e) => e.ThrowException = false;
            grid.SelectionChanged += (s, e) => { if (!syncing) SelectionChanged?.Invoke(this, new SelectionEventArgs()); };
            grid.ColumnHeaderMouseClick += (s, e) => Sort(e.ColumnIndex);
            grid.Paint += (s, e) => Renderers.NoItemsRenderer.Paint(grid, e.Graphics, noItemsText);
            grid.Enter += (s, e) => Invalidate();
            grid.Leave += (s, e) => Invalidate();
            Padding = new Padding(1);
            Controls.Add(grid);
        }

        public TableModel TableModel
        {
            get { return tableModel; }
            set
            {
                if (tableModel != null) tableModel.Table = null;
                tableModel = value;
                if (value != null) value.Table = this;
                RowsChanged();
            }
        }

        public ColumnModel ColumnModel
        {
            get { return columnModel; }
            set
            {
                if (columnModel != null) columnModel.Table = null;
                columnModel = value;
                if (value != null) value.Table = this;
                ColumnsChanged();
            }
        }

        public string DataMember { get; set; }
        public DataSourceColumnBinder DataSourceColumnBinder { get; set; }
        public GridLines GridLines
        {
            get { return grid.CellBorderStyle == DataGridViewCellBorderStyle.Single ? GridLines.Both : 0; }
            set { grid.CellBorderStyle = value == GridLines.Both ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None; }
        }
        public bool FullRowSelect
        {
            get { return fullRowSelect; }
            set { fullRowSelect = value; grid.SelectionMode = value ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect; }
        }
        public string NoItemsText { get { return noItemsText; } set { noItemsText = value; grid.Invalidate(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
        public Color UnfocusedBorderColor { get { return unfocusedBorderColor; } set { unfocusedBorderColor = value; Invalidate(); } }

        void ISupportInitialize.BeginInit() { initializing = true; }
        void ISupportInitialize.EndInit() { initializing = false; ColumnsChanged(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(ContainsFocus ? borderColor : unfocusedBorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        // At least what the font needs (as WinForms' own default row height): lower rows show no text.
        private int RowHeight { get { return Math.Max(tableModel.RowHeight, grid.Font.Height + 9); } }

        private Cell CellOf(int rowIndex, int col) { return tableModel.Rows[rowIndex].Cells[col]; }

        internal Row[] SelectedRows()
        {
            return grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderBy(i => i)
                .Select(i => (Row)grid.Rows[i].Tag).ToArray();
        }

        // Runs a model-driven change of the grid without echoing it back to the model. Rows added while
        // nothing was selected stay unselected, and one SelectionChanged is raised if the selected rows changed.
        private void Sync(Action action)
        {
            Row[] before = SelectedRows();
            bool was = syncing;
            syncing = true;
            try { action(); if (before.Length == 0) grid.ClearSelection(); }
            finally { syncing = was; }
            if (!was && !before.SequenceEqual(SelectedRows())) SelectionChanged?.Invoke(this, new SelectionEventArgs());
        }

        private object[] GridValues(Row row)
        {
            var values = new object[grid.Columns.Count];
            for (int i = 0; i < values.Length && i < row.Cells.List.Count; i++)
            {
                string text = row.Cells[i].Text;
                if (grid.Columns[i] is DataGridViewComboBoxColumn combo && !string.IsNullOrEmpty(text) && !combo.Items.Contains(text))
                    combo.Items.Add(text);
                values[i] = string.IsNullOrEmpty(text) && grid.Columns[i] is DataGridViewComboBoxColumn ? null : text;
            }
            return values;
        }

        internal void RowInserted(int index, Row row)
        {
            if (initializing || grid.Columns.Count == 0) return;
            Sync(() =>
            {
                grid.Rows.Insert(index, GridValues(row));
                grid.Rows[index].Tag = row;
                grid.Rows[index].Height = RowHeight;
            });
        }

        internal void RowRemoved(int index)
        {
            if (initializing || index >= grid.Rows.Count) return;
            Sync(() => grid.Rows.RemoveAt(index));
        }

        internal void RowsChanged()
        {
            if (initializing) return;
            Sync(() =>
            {
                grid.Rows.Clear();
                if (tableModel == null) return;
                grid.RowTemplate.Height = RowHeight;
                for (int i = 0; i < tableModel.Rows.List.Count; i++) RowInserted(i, tableModel.Rows[i]);
            });
            grid.Invalidate();
        }

        internal void ColumnsChanged()
        {
            if (initializing) return;
            Sync(() =>
            {
                grid.Columns.Clear();
                for (int i = 0; columnModel != null && i < columnModel.Columns.Count; i++)
                {
                    Column c = columnModel.Columns[i];
                    DataGridViewColumn gc = c.CreateGridColumn();
                    gc.HeaderText = c.Text;
                    gc.Width = Math.Max(c.Width, gc.MinimumWidth);
                    gc.ReadOnly = !c.Editable;
                    gc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    if (c.Alignment == ColumnAlignment.Right) gc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    grid.Columns.Add(gc);
                }
            });
            RowsChanged();
        }

        internal void CellChanged(Cell cell)
        {
            int rowIndex = cell.Row.Index, col = cell.Row.Cells.List.IndexOf(cell);
            if (!initializing && rowIndex >= 0 && rowIndex < grid.Rows.Count && col < grid.Columns.Count)
            {
                object value = GridValues(cell.Row)[col];
                if (!Equals(grid.Rows[rowIndex].Cells[col].Value, value)) Sync(() => grid.Rows[rowIndex].Cells[col].Value = value);
            }
            CellPropertyChanged?.Invoke(this, new CellEventArgs(cell, col, rowIndex));
        }

        // A click on a sortable column's header reorders the model's rows by that column's text.
        private void Sort(int col)
        {
            if (tableModel == null || columnModel == null || col >= columnModel.Columns.Count || !columnModel.Columns[col].Sortable) return;
            sortDescending = sortColumn == col && !sortDescending;
            sortColumn = col;
            Func<Row, string> key = r => col < r.Cells.List.Count ? r.Cells[col].Text ?? "" : "";
            List<Row> sorted = (sortDescending ? tableModel.Rows.List.OrderByDescending(key, StringComparer.CurrentCultureIgnoreCase)
                : tableModel.Rows.List.OrderBy(key, StringComparer.CurrentCultureIgnoreCase)).ToList();
            tableModel.Rows.List.Clear();
            tableModel.Rows.List.AddRange(sorted);
            RowsChanged();
            grid.Columns[col].HeaderCell.SortGlyphDirection = sortDescending ? SortOrder.Descending : SortOrder.Ascending;
        }
    }
}
