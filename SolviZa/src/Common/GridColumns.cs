using System.Linq;
using System.Windows.Forms;

namespace SolviZa.Common
{
    /// <summary>
    /// Width of a grid's columns, summed here because Mono's GetColumnsWidth always returns 0.
    /// </summary>
    internal static class GridColumns
    {
        public static int VisibleColumnsWidth(this DataGridViewColumnCollection columns)
        {
            return columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Sum(c => c.Width);
        }
    }
}
