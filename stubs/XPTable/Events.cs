// Stand-in for the XPTable grid library (XPTable.Events): the cell and selection events a Table raises.
using System;
using XPTable.Models;

namespace XPTable.Events
{
    public delegate void CellEventHandler(object sender, CellEventArgs e);

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    public class CellEventArgs : EventArgs
    {
        internal CellEventArgs(Cell cell, int column, int row) { Cell = cell; Column = column; Row = row; }
        public Cell Cell { get; }
        public int Column { get; }
        public int Row { get; }
    }

    public class SelectionEventArgs : EventArgs { }
}
