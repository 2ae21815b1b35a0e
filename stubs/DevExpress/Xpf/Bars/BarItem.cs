// Stand-in for DevExpress WPF (not the real library): a bar/ribbon item, here a plain WPF Button that shows its
// glyph (the large one if set, else the medium or small one) above its content.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public class BarItem : Button
    {
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null, OnGlyphChanged));
        public static readonly DependencyProperty MediumGlyphProperty = DependencyProperty.Register("MediumGlyph", typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null, OnGlyphChanged));
        public static readonly DependencyProperty LargeGlyphProperty = DependencyProperty.Register("LargeGlyph", typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null, OnGlyphChanged));

        private static readonly DependencyPropertyKey ShownGlyphPropertyKey = DependencyProperty.RegisterReadOnly("ShownGlyph", typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null));
        private static readonly DependencyProperty ShownGlyphProperty = ShownGlyphPropertyKey.DependencyProperty;

        public BarItem()
        {
            ContentTemplate = GlyphTemplate.Create(typeof(BarItem), ShownGlyphProperty);
        }

        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(ShownGlyphPropertyKey, d.GetValue(LargeGlyphProperty) ?? d.GetValue(MediumGlyphProperty) ?? d.GetValue(GlyphProperty));
        }
    }
}
