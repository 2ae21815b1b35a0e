// Stand-in for DevExpress WPF (not the real library): the list shown in a combo box editor's popup, here a plain
// WPF ListBox.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors.Popups
{
    public class PopupListBox : ListBox
    {
    }
}
