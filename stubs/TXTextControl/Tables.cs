// Stand-in for the TX Text Control .NET library: tables of a TextControl. A table is a run of
// RTF table rows in the control's document; each row is one line of the control's Text, with
// its cells separated by tabs. Changes rewrite the rows in the RTF.
using System;
using System.Collections.Generic;
using System.Text;

namespace TXTextControl
{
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

        // Grid lines are drawn as thin cell borders; switching them rewrites every table.
        public bool GridLines
        {
            get { return gridLines; }
            set
            {
                gridLines = value;
                if (!tc.Document.Blocks.Exists(b => b.IsRow)) return;
                tc.EditDocument(doc =>
                {
                    foreach (RtfBlock block in doc.Blocks)
                    {
                        if (!block.IsRow) continue;
                        RtfRow row = RtfRow.Parse(block.Rtf);
                        row.SetBorders(value);
                        block.Rtf = row.ToString();
                    }
                }, tc.CaretLine);
            }
        }

        // The table at the input position, or null.
        public Table GetItem()
        {
            List<RtfBlock> blocks = tc.Document.Blocks;
            int line = tc.CaretLine;
            if (line >= blocks.Count || !blocks[line].IsRow) return null;
            int first = line, last = line;
            while (first > 0 && blocks[first - 1].IsRow) first--;
            while (last + 1 < blocks.Count && blocks[last + 1].IsRow) last++;
            return new Table(tc, first, last);
        }

        public void Add(int rows, int columns)
        {
            if (rows < 1 || columns < 1) return;
            int width = Math.Max(tc.ClientSize.Width * TextControl.TwipsPerPixel - 600, 600 * columns) / columns;
            var sb = new StringBuilder(@"{\rtf1\ansi ");
            for (int r = 0; r < rows; r++)
            {
                sb.Append(@"\trowd\trgaph108 ");
                for (int c = 1; c <= columns; c++) sb.Append(gridLines ? RtfRow.Borders : "").Append(@"\cellx").Append(c * width).Append(' ');
                sb.Append(@"\pard\intbl ");
                for (int c = 0; c < columns; c++) sb.Append(@"\cell ");
                sb.Append("\\row\r\n");
            }
            tc.SelectedRtf = sb.Append(@"\pard}").ToString();
        }

        public void Remove()
        {
            Table table = GetItem();
            if (table != null) tc.EditDocument(doc => doc.Blocks.RemoveRange(table.First, table.Last - table.First + 1), table.First);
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
            int at = Control.CaretLine + (position == TableAddPosition.Below ? 1 : 0);
            Control.EditDocument(doc => doc.Blocks.Insert(at, new RtfBlock("\\pard\\par\r\n", false)), at);
        }

        public void Select()
        {
            Control.SelectLines(First, Last);
        }

        // Changes every row of this table; a row whose edit returns null is removed.
        internal void EditRows(Func<RtfRow, RtfRow> edit, int caretLine)
        {
            Control.EditDocument(doc =>
            {
                for (int i = Last; i >= First; i--)
                {
                    RtfRow row = edit(RtfRow.Parse(doc.Blocks[i].Rtf));
                    if (row == null) doc.Blocks.RemoveAt(i);
                    else doc.Blocks[i].Rtf = row.ToString();
                }
            }, caretLine);
        }

        internal RtfRow CaretRow => RtfRow.Parse(Control.Document.Blocks[Control.CaretLine].Rtf);

        internal void Format(int column, int width, bool borders)
        {
            EditRows(row =>
            {
                List<int> widths = row.Widths();
                if (column < widths.Count) { widths[column] = width; row.SetWidths(widths); }
                row.SetBorders(borders);
                return row;
            }, Control.CaretLine);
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

        public void Add(TableAddPosition position)
        {
            int column = table.Control.CaretColumn;
            table.EditRows(row =>
            {
                int like = Math.Min(column, row.Defs.Count - 1);
                if (like >= 0) row.InsertColumn(position == TableAddPosition.Right ? like + 1 : like, like);
                return row;
            }, table.Control.CaretLine);
        }

        public void Remove()
        {
            int column = table.Control.CaretColumn;
            table.EditRows(row =>
            {
                if (row.Defs.Count <= 1) return null;
                row.RemoveColumn(Math.Min(column, row.Defs.Count - 1));
                return row;
            }, table.Control.CaretLine);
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
            int line = table.Control.CaretLine;
            string empty = table.CaretRow.EmptyCopy();
            int at = position == TableAddPosition.Below ? line + 1 : line;
            table.Control.EditDocument(doc =>
            {
                for (int i = 0; i < count; i++) doc.Blocks.Insert(at, new RtfBlock(empty, true));
            }, at);
        }

        public void Remove()
        {
            int line = table.Control.CaretLine;
            table.Control.EditDocument(doc => doc.Blocks.RemoveAt(line), line);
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
            string text = tc.Text;
            int start = TextControl.LineStart(text, line), end = TextControl.LineEnd(text, line);
            for (int c = 0; c < column; c++)
            {
                int tab = text.IndexOf('\t', start, end - start);
                if (tab < 0) break;
                start = tab + 1;
            }
            int next = text.IndexOf('\t', start, end - start);
            tc.Select(start, (next < 0 ? end : next) - start);
        }
    }
}
