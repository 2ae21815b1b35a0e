// Stand-in for DevExpress WPF (not the real library): an item of a ribbon gallery, here a plain WPF ListBoxItem
// showing its glyph (the hover glyph while the mouse is over it) above its content.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public class GalleryItem : ListBoxItem
    {
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(GalleryItem), new PropertyMetadata(null, OnGlyphChanged));
        public static readonly DependencyProperty HoverGlyphProperty = DependencyProperty.Register("HoverGlyph", typeof(ImageSource), typeof(GalleryItem), new PropertyMetadata(null, OnGlyphChanged));

        private static readonly DependencyPropertyKey ShownGlyphPropertyKey = DependencyProperty.RegisterReadOnly("ShownGlyph", typeof(ImageSource), typeof(GalleryItem), new PropertyMetadata(null));
        private static readonly DependencyProperty ShownGlyphProperty = ShownGlyphPropertyKey.DependencyProperty;

        public GalleryItem()
        {
            ContentTemplate = GlyphTemplate.Create(typeof(GalleryItem), ShownGlyphProperty);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateShownGlyph(true);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateShownGlyph(false);
        }

        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (GalleryItem)d;
            item.UpdateShownGlyph(item.IsMouseOver);
        }

        private void UpdateShownGlyph(bool hovered)
        {
            object hoverGlyph = GetValue(HoverGlyphProperty);
            SetValue(ShownGlyphPropertyKey, hovered && hoverGlyph != null ? hoverGlyph : GetValue(GlyphProperty));
        }
    }
}
