// Stand-in for the XPTable grid library (XPTable.Editors): the drop-down list a ComboBoxColumn edits with.
using System.Collections.Generic;

namespace XPTable.Editors
{
    public enum DropDownStyle { DropDownList = 2 }

    public class ComboBoxCellEditor
    {
        public List<string> Items { get; } = new List<string>();
        public DropDownStyle DropDownStyle { get; set; }
    }
}
