// Stand-in for DevExpress WPF (not the real library): the XAML namespaces the product's views use, mapped to the
// stand-in's CLR namespaces, so that views written with dx:, dxr:, dxb: and dxe: prefixes compile against it.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Utils.Themes")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core/themekeys", "DevExpress.Xpf.Utils.Themes")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Xpf.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Popups")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/core", "dx")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "dxr")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/bars", "dxb")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/editors", "dxe")]
