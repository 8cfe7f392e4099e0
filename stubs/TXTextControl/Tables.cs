// Stand-in for the TX Text Control .NET library: tables of a TextControl. A table is a run of
// lines of the control's Text whose paragraphs are table rows (see RtfDocument); the cells of a
// row are separated by tabs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TXTextControl
{
    /// <summary>
    /// Tables are found from the input position: GetItem widens the caret line to the run of
    /// neighbouring paragraphs that have a Row. Table, its collections, TableRow and TableCell hold
    /// only line and column numbers into the control, so they describe the text only as it was when
    /// they were made. Each change goes through TextControl.Edit, which applies the edit to Text
    /// and Paragraphs without raising events, then moves the caret to the start of a chosen line
    /// and reports the change.
    /// </summary>
    public enum TableAddPosition { Above, Below, Left, Right }

    public class TableCollection
    {
        private readonly TextControl tc;
        private bool gridLines = true;

        internal TableCollection(TextControl tc)
        {
            this.tc = tc;
        }

        public bool CanAdd => !tc.ReadOnly && GetItem() == null;

        // Grid lines are drawn as thin cell borders; switching them changes every table.
        public bool GridLines
        {
            get { return gridLines; }
            set
            {
                gridLines = value;
                tc.Paragraphs.ForEach(p => p.Row?.SetBorders(value));
                tc.Edit(() => { }, tc.CaretLine);
            }
        }

        // The table at the input position, or null.
        public Table GetItem()
        {
            List<Paragraph> paragraphs = tc.Paragraphs;
            int line = tc.CaretLine;
            if (paragraphs[line].Row == null) return null;
            int first = line, last = line;
            while (first > 0 && paragraphs[first - 1].Row != null) first--;
            while (last + 1 < paragraphs.Count && paragraphs[last + 1].Row != null) last++;
            return new Table(tc, first, last);
        }

        // The table goes before the rest of the line at the input position.
        public void Add(int rows, int columns)
        {
            if (rows < 1 || columns < 1) return;
            int width = Math.Max(tc.ClientSize.Width * TextControl.TwipsPerPixel - 600, 600 * columns) / columns;
            int line = tc.CaretLine, at = tc.SelectionStart;
            bool inLine = at > TextControl.LineStart(tc.Text, line);
            tc.Edit(() =>
            {
                if (inLine) tc.Replace(at, tc.SelectionLength, "\n");
                tc.InsertLines(line + (inLine ? 1 : 0), false, Enumerable.Repeat(new string('\t', columns - 1), rows).ToArray(), () => new Paragraph { Row = RtfRow.New(columns, width, gridLines) });
            }, line + (inLine ? 1 : 0));
        }

        public void Remove()
        {
            Table table = GetItem();
            if (table != null) tc.Edit(() => tc.DeleteLines(table.First, table.Last), table.First);
        }
    }

    public class Table
    {
        internal readonly TextControl Control;
        internal readonly int First, Last;

        internal Table(TextControl tc, int first, int last)
        {
            Control = tc;
            First = first;
            Last = last;
            Columns = new TableColumnCollection(this);
            Rows = new TableRowCollection(this);
            Cells = new TableCellCollection(this);
        }

        public TableColumnCollection Columns { get; }
        public TableRowCollection Rows { get; }
        public TableCellCollection Cells { get; }
        public bool CanSplit => Last > First;

        // Splitting puts an empty paragraph above or below the row at the input position.
        public void Split(TableAddPosition position)
        {
            int line = Control.CaretLine;
            Control.Edit(() => Control.InsertLines(line, position == TableAddPosition.Below, new[] { "" }, () => new Paragraph()), line + (position == TableAddPosition.Below ? 1 : 0));
        }

        public void Select()
        {
            Control.SelectLines(First, Last);
        }

        internal RtfRow CaretRow => Control.Paragraphs[Control.CaretLine].Row;

        internal void Format(int column, int width, bool borders)
        {
            for (int line = First; line <= Last; line++)
            {
                RtfRow row = Control.Paragraphs[line].Row;
                List<int> widths = row.Widths();
                if (column < widths.Count) { widths[column] = width; row.SetWidths(widths); }
                row.SetBorders(borders);
            }
            Control.Edit(() => { }, Control.CaretLine);
        }
    }

    public class TableColumnCollection
    {
        private readonly Table table;

        internal TableColumnCollection(Table table)
        {
            this.table = table;
        }

        public bool CanAdd => !table.Control.ReadOnly;
        public bool CanRemove => !table.Control.ReadOnly;

        // Each row gets an empty cell beside the cell at the input position's column.
        public void Add(TableAddPosition position)
        {
            TextControl tc = table.Control;
            int column = tc.CaretColumn;
            tc.Edit(() =>
            {
                for (int line = table.Last; line >= table.First; line--)
                {
                    RtfRow row = tc.Paragraphs[line].Row;
                    int like = Math.Min(column, row.Defs.Count - 1), at = position == TableAddPosition.Right ? like + 1 : like;
                    row.InsertColumn(at, like);
                    tc.CellBounds(line, Math.Max(0, at - 1), out int start, out int end);
                    tc.Replace(at == 0 ? start : end, 0, "\t");
                }
            }, tc.CaretLine);
        }

        // A row left without cells is removed.
        public void Remove()
        {
            TextControl tc = table.Control;
            int column = tc.CaretColumn;
            tc.Edit(() =>
            {
                for (int line = table.Last; line >= table.First; line--)
                {
                    RtfRow row = tc.Paragraphs[line].Row;
                    if (row.Defs.Count <= 1) { tc.DeleteLines(line, line); continue; }
                    int at = Math.Min(column, row.Defs.Count - 1);
                    row.RemoveColumn(at);
                    tc.CellBounds(line, at, out int start, out int end);
                    if (at > 0) tc.Replace(start - 1, end - start + 1, "");
                    else tc.Replace(start, Math.Min(end + 1, TextControl.LineEnd(tc.Text, line)) - start, "");
                }
            }, tc.CaretLine);
        }
    }

    public class TableRowCollection
    {
        private readonly Table table;

        internal TableRowCollection(Table table)
        {
            this.table = table;
        }

        public bool CanAdd => !table.Control.ReadOnly;
        public bool CanRemove => !table.Control.ReadOnly;

        public void Add(TableAddPosition position, int count)
        {
            TextControl tc = table.Control;
            int line = tc.CaretLine;
            RtfRow row = table.CaretRow;
            bool below = position == TableAddPosition.Below;
            tc.Edit(() => tc.InsertLines(line, below, Enumerable.Repeat(new string('\t', row.Defs.Count - 1), count).ToArray(), () => new Paragraph { Row = row.Copy() }), below ? line + 1 : line);
        }

        public void Remove()
        {
            int line = table.Control.CaretLine;
            table.Control.Edit(() => table.Control.DeleteLines(line, line), line);
        }

        public TableRow GetItem() => new TableRow(table.Control, table.Control.CaretLine);
    }

    public class TableRow
    {
        private readonly TextControl tc;
        private readonly int line;

        internal TableRow(TextControl tc, int line)
        {
            this.tc = tc;
            this.line = line;
        }

        public void Select()
        {
            tc.SelectLines(line, line);
        }
    }

    public class TableCellCollection
    {
        private readonly Table table;

        internal TableCellCollection(Table table)
        {
            this.table = table;
        }

        public TableCell GetItem()
        {
            int column = table.Control.CaretColumn;
            return column < table.CaretRow.Defs.Count ? new TableCell(table.Control, table.Control.CaretLine, column) : null;
        }
    }

    public class TableCell
    {
        private readonly TextControl tc;
        private readonly int line, column;

        internal TableCell(TextControl tc, int line, int column)
        {
            this.tc = tc;
            this.line = line;
            this.column = column;
        }

        public void Select()
        {
            tc.CellBounds(line, column, out int start, out int end);
            tc.Select(start, end - start);
        }
    }
}
