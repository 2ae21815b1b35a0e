// Stand-in for DevExpress WPF (not the real library): the content template of the stand-in's bar and gallery
// items: the item's shown glyph above its content.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Bars
{
    internal static class GlyphTemplate
    {
        public static DataTemplate Create(Type ownerType, DependencyProperty shownGlyphProperty)
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(FrameworkElement.MaxHeightProperty, 32.0);
            image.SetBinding(Image.SourceProperty, new Binding { Path = new PropertyPath(shownGlyphProperty), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, ownerType, 1) });
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, new Binding());
            content.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            panel.AppendChild(image);
            panel.AppendChild(content);
            return new DataTemplate { VisualTree = panel };
        }
    }
}
