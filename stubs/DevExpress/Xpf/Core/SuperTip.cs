// Stand-in for DevExpress WPF (not the real library): the rich tooltip, here a plain WPF ContentControl whose
// content is shown as the tooltip of the element it is assigned to.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class SuperTip : ContentControl
    {
    }
}
