// Stand-in for DevExpress WPF (not the real library): the ribbon, here a plain WPF TabControl whose tabs are the
// ribbon pages and whose tab contents hold the page's groups and items.
using System.Windows.Controls;

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonControl : TabControl
    {
    }
}
