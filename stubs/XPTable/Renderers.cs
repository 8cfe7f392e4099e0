// Stand-in for the XPTable grid library (XPTable.Renderers): paints a Table's NoItemsText while it has no rows.
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Renderers
{
    internal static class NoItemsRenderer
    {
        internal static void Paint(DataGridView grid, Graphics g, string text)
        {
            if (grid.Rows.Count > 0 || string.IsNullOrEmpty(text)) return;
            int top = grid.ColumnHeadersVisible ? grid.ColumnHeadersHeight : 0;
            var area = new Rectangle(0, top + 8, grid.ClientSize.Width, grid.ClientSize.Height - top - 8);
            TextRenderer.DrawText(g, text, grid.Font, area, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
        }
    }
}
