/*
 * Base ItemsControl for settings groups, carrying a string GroupTitle dependency property and a
 * default style looked up under this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.Revit.Dialogs.Settings.Controls
{
    /// <summary>
    /// Defines a shared style for partial settings.
    /// </summary>
    public abstract class PartialSettingsControl : ItemsControl
    {
        public static readonly DependencyProperty GroupTitleProperty;

        static PartialSettingsControl()
        {
            // Registered as attached, yet the GroupTitle wrapper below reads and writes it on the
            // control instance itself.
            GroupTitleProperty = DependencyProperty.RegisterAttached(nameof(GroupTitle), typeof(string), typeof(PartialSettingsControl), new FrameworkPropertyMetadata());

            // Derived types inherit this metadata, so they also use the PartialSettingsControl
            // style unless they override the key again.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PartialSettingsControl), new FrameworkPropertyMetadata(typeof(PartialSettingsControl)));
        }

        public string GroupTitle
        {
            get => (string)GetValue(GroupTitleProperty);
            set => SetValue(GroupTitleProperty, value);
        }
    }
}
