using DevExpress.Xpf.Core;
using DevExpress.Xpf.Utils.Themes;
using Telmelia.Framework.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM;

/// <summary>
/// One selectable display theme: the key used to pick it, the translated name shown to users, and
/// the DevExpress theme name that gets applied.
/// </summary>
public sealed class ThemeAssignment
{
    public bool DefaultTheme { get; }
    public string Key { get; }
    public string DisplayedName { get; }
    public string ThemeName { get; }

    private ThemeAssignment(bool defaultTheme, string key, string displayedName, string themeName)
    {
        DefaultTheme = defaultTheme;
        Key = key ?? throw new ArgumentNullException(nameof(key));
        DisplayedName = displayedName ?? throw new ArgumentNullException(nameof(displayedName));
        ThemeName = themeName ?? throw new ArgumentNullException(nameof(themeName));
    }

    private static IReadOnlyList<ThemeAssignment> _themeAssignments;

    public static IReadOnlyList<ThemeAssignment> ThemeAssignments
    {
        // Built on first access and then reused, so DisplayedName keeps the translation that was
        // active at that moment.
        get { return _themeAssignments ?? (_themeAssignments = CreateThemeAssignments()); }
    }

    private static IReadOnlyList<ThemeAssignment> CreateThemeAssignments()
    {
        var translation = GlobalTranslation.Instance;

        // Exactly one entry must have DefaultTheme set, because ApplyThemeByKey falls back with
        // First, which throws if none matches; here that is Win11Light.
        return new ThemeAssignment[]
        {
            new
                (
                    defaultTheme: false,
                    key: "Win11System",
                    displayedName: translation.Tx("System", 900, 1031),
                    themeName: "Win11System"
                ),

            new
                (
                    defaultTheme: true,
                    key: "Win11Light",
                    displayedName: translation.Tx("Hell", 900, 1032),
                    themeName: "Win11Light"
                ),

            new
                (
                    defaultTheme: false,
                    key: "Win11Dark",
                    displayedName: translation.Tx("Dunkel", 900, 1033),
                    themeName: "Win11Dark"
                ),
        };
    }

    public static ThemeAssignment ApplyThemeByKey(string themeKey)
    {
        if (themeKey == null)
        {
            throw new ArgumentNullException(nameof(themeKey));
        }

        var themeAssignments = ThemeAssignments;

        // Keys are compared case-sensitively; an unknown key such as "Win11Blue" falls back to the
        // default entry instead of failing.
        ThemeAssignment selectedThemeAssignment = themeAssignments.FirstOrDefault
            (
                themeAssignment => themeAssignment.Key == themeKey
            )
            ?? themeAssignments.First
            (
                themeAssignment => themeAssignment.DefaultTheme
            );

        ApplicationThemeHelper.ApplicationThemeName = selectedThemeAssignment.ThemeName;
        return selectedThemeAssignment;
    }

    /// <summary>
    /// Tries to get the from the <see cref="ApplicationThemeHelper"/> configured main theme the background color.
    /// </summary>
    /// <returns>Returns the background color if the application has been started, otherwise nothingness.</returns>
    public static Color? TryGetThemeBackgroundColor()
    {
        return TryGetThemeBackgroundBrush()?.Color;
    }

    /// <summary>
    /// Tries to get the from the <see cref="ApplicationThemeHelper"/> configured main theme the background brush.
    /// </summary>
    /// <returns>Returns the background brush if the application has been started, otherwise nothingness.</returns>
    /// <remarks>
    /// Important for the usage <see cref="PaletteBrushThemeKeyExtension"/> must be retrieved from the WPF scoped portion in the application.
    /// </remarks>
    public static SolidColorBrush TryGetThemeBackgroundBrush()
    {
        // Bound to the theme currently applied, so after a theme switch this resolves that theme's
        // window background.
        PaletteBrushThemeKeyExtension keyExtension = new()
        {
            ResourceKey = "Window.Background",
            ThemeName = ApplicationThemeHelper.ApplicationThemeName,
        };

        // Gives null when no Application is running, or when the resource is missing or not a
        // SolidColorBrush.
        return Application.Current?.TryFindResource(keyExtension) as SolidColorBrush;
    }
}
