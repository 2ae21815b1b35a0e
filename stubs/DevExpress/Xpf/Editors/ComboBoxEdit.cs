// Stand-in for DevExpress WPF (not the real library): the combo box editor, here a plain WPF ComboBox with the
// DevExpress calls the product makes (open the popup, select the edit text, the element shown in the popup).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
        /// <summary>
        /// The element shown in the open popup, or null while it is closed.
        /// </summary>
        public FrameworkElement PopupElement => IsDropDownOpen ? (GetTemplateChild("PART_Popup") as Popup)?.Child as FrameworkElement : null;

        public void ShowPopup()
        {
            IsDropDownOpen = true;
        }

        public void SelectAll()
        {
            (GetTemplateChild("PART_EditableTextBox") as TextBox)?.SelectAll();
        }
    }
}
