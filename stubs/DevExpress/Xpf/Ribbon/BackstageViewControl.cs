// Stand-in for DevExpress WPF (not the real library): the backstage (file) menu, here a plain WPF TabControl
// whose tabs are the backstage entries, listed on the left.
using System.Windows.Controls;

namespace DevExpress.Xpf.Ribbon
{
    public class BackstageViewControl : TabControl
    {
        public BackstageViewControl()
        {
            TabStripPlacement = Dock.Left;
        }
    }
}
