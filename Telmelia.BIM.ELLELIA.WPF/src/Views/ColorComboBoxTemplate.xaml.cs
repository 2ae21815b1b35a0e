/*
 * Keeps the ComboBoxEdit's selection in step with keyboard and mouse use. Opening the popup by Tab
 * or click, or pressing Enter, records the current selection; Escape puts the recorded one back.
 * Arrow keys copy the popup list's highlighted item into the editor. Both handlers accept only a
 * ComboBoxEdit sender and throw otherwise.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Popups;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for ColorComboBoxTemplate.xaml.
/// </summary>
public partial class ColorComboBoxTemplate : UserControl
{
    /// <summary>
    /// The selection that Escape returns to. It stays null until Tab, Enter or a click first
    /// records one.
    /// </summary>
    private object _selectedItem;

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorComboBoxTemplate"/> class.
    /// </summary>
    public ColorComboBoxTemplate() => InitializeComponent();

    private void OnPreviewKeyUp(object sender, KeyEventArgs e)
    {
        if (sender is not ComboBoxEdit comboBoxEdit)
        {
            throw new InvalidCastException();
        }

        switch (e.Key)
        {
            case Key.Escape:
                comboBoxEdit.SelectedItem = _selectedItem;
                break;

            case Key.Tab:
                comboBoxEdit.ShowPopup();
                _selectedItem = comboBoxEdit.SelectedItem;
                break;

            case Key.Enter:
                _selectedItem = comboBoxEdit.SelectedItem;
                break;

            case Key.Up:
            case Key.Down:
                // Acts only while the popup element is a PopupListBox; otherwise arrow keys leave
                // the selection as it is.
                if (comboBoxEdit.PopupElement is PopupListBox list)
                {
                    comboBoxEdit.SelectedItem = list.SelectedItem;
                }

                break;
        }
    }

    private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (sender is not ComboBoxEdit comboBoxEdit)
        {
            throw new InvalidCastException();
        }

        comboBoxEdit.Focus();
        comboBoxEdit.SelectAll();
        comboBoxEdit.ShowPopup();
        _selectedItem = comboBoxEdit.SelectedItem;
    }
}
