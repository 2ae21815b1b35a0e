/*
 * Code-behind for a DevExpress themed window whose constructor only loads its XAML layout and adds
 * nothing else.
 */
using System.Windows;
using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for ThirdPartyLicenseInformationView.xaml.
/// </summary>
public partial class ThirdPartyLicenseInformationView : ThemedWindow
{
    public ThirdPartyLicenseInformationView() { this.InitializeComponent(); }
}
