// Stand-in for DevExpress WPF (not the real library): a plain WPF Window that takes its background and
// foreground from the palette of the application theme (ApplicationThemeHelper.ApplicationThemeName).
using System;
using System.Windows;
using DevExpress.Xpf.Utils.Themes;

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window
    {
        public ThemedWindow()
        {
            ApplyTheme();
            ApplicationThemeHelper.ApplicationThemeChanged += OnApplicationThemeChanged;
            Closed += (sender, args) => ApplicationThemeHelper.ApplicationThemeChanged -= OnApplicationThemeChanged;
        }

        private void OnApplicationThemeChanged(object sender, EventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                ApplyTheme();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(ApplyTheme));
            }
        }

        private void ApplyTheme()
        {
            string themeName = ApplicationThemeHelper.ApplicationThemeName;
            SetResourceReference(BackgroundProperty, new PaletteBrushThemeKeyExtension { ResourceKey = "Window.Background", ThemeName = themeName });
            SetResourceReference(ForegroundProperty, new PaletteBrushThemeKeyExtension { ResourceKey = "Window.Foreground", ThemeName = themeName });
        }
    }
}
