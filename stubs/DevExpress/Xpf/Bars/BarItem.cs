// Stand-in for DevExpress WPF (not the real library): a bar/ribbon item, here a plain WPF Button that shows its
// glyph (the large one if set, else the medium or small one) above its content.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public class BarItem : Button
    {
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null, OnGlyphChanged));
        public static readonly DependencyProperty MediumGlyphProperty = DependencyProperty.Register(nameof(MediumGlyph), typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null, OnGlyphChanged));
        public static readonly DependencyProperty LargeGlyphProperty = DependencyProperty.Register(nameof(LargeGlyph), typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null, OnGlyphChanged));

        private static readonly DependencyPropertyKey ShownGlyphPropertyKey = DependencyProperty.RegisterReadOnly(nameof(ShownGlyph), typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null));
        public static readonly DependencyProperty ShownGlyphProperty = ShownGlyphPropertyKey.DependencyProperty;

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public ImageSource MediumGlyph
        {
            get => (ImageSource)GetValue(MediumGlyphProperty);
            set => SetValue(MediumGlyphProperty, value);
        }

        public ImageSource LargeGlyph
        {
            get => (ImageSource)GetValue(LargeGlyphProperty);
            set => SetValue(LargeGlyphProperty, value);
        }

        public ImageSource ShownGlyph => (ImageSource)GetValue(ShownGlyphProperty);

        public BarItem()
        {
            ContentTemplate = GlyphTemplate.Create(typeof(BarItem), ShownGlyphProperty);
        }

        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (BarItem)d;
            item.SetValue(ShownGlyphPropertyKey, item.LargeGlyph ?? item.MediumGlyph ?? item.Glyph);
        }
    }
}
