using System.Windows;

// The generic theme (Themes/Generic.xaml) holds the style of PartialSettingsControl, which the settings
// sections find through its DefaultStyleKey.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
