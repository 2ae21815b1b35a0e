/*
 * Code-behind for a DevExpress SuperTip that loads its XAML. It adds an object-valued
 * SuperTipViewData property with no change callback for the tip's content to use.
 */
using System.Windows;
using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views
{
    public partial class TooltipView : SuperTip
    {
        public TooltipView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is registered as attached, so other elements can carry it, while the
        /// wrapper below reads and writes it on this tip.
        /// </summary>
        public static readonly DependencyProperty SuperTipViewDataProperty = DependencyProperty.RegisterAttached("SuperTipViewData", typeof(object), typeof(TooltipView), new FrameworkPropertyMetadata(
            (PropertyChangedCallback)null));

        public object SuperTipViewData
        {
            get => GetValue(SuperTipViewDataProperty);
            set => SetValue(SuperTipViewDataProperty, value);
        }
    }
}
