/*
 * Defines an attached Glyph image property for DevExpress items. Setting it on a BarItem copies
 * the image into the small, medium and large glyphs, and on a GalleryItem into the glyph and hover
 * glyph. Other objects are ignored.
 */
using DevExpress.Xpf.Bars;

using System.Windows;
using System.Windows.Media;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.DependencyProperties;

public static class Styler
{
    /// <summary>
    /// The change callback runs only when the value changes, so assigning null to an item that
    /// still has the default null does nothing.
    /// </summary>
    public static readonly DependencyProperty GlyphProperty = DependencyProperty.RegisterAttached("Glyph", typeof(ImageSource), typeof(Styler), new UIPropertyMetadata(defaultValue: null, GlyphPropertyChanged));

    private static void GlyphPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs arguments)
    {
        // A value that is not an ImageSource becomes null here, which clears the item's glyphs.
        var imageSource = arguments.NewValue as ImageSource;

        var barItem = dependencyObject as BarItem;
        if (barItem != null)
        {
            barItem.SetValue(BarItem.GlyphProperty, imageSource);
            barItem.SetValue(BarItem.MediumGlyphProperty, imageSource);
            barItem.SetValue(BarItem.LargeGlyphProperty, imageSource);
        }
        else
        {
            var galleryItem = dependencyObject as GalleryItem;
            if (galleryItem == null)
                return;

            galleryItem.SetValue(GalleryItem.GlyphProperty, imageSource);
            galleryItem.SetValue(GalleryItem.HoverGlyphProperty, imageSource);
        }
    }

    public static ImageSource? GetGlyph(DependencyObject dependencyObject)
    {
        return dependencyObject.GetValue(GlyphProperty) as ImageSource;
    }

    public static void SetGlyph(DependencyObject dependencyObject, ImageSource value)
    {
        dependencyObject.SetValue(GlyphProperty, value);
    }
}
