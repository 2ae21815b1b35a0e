// Stand-in for DevExpress WPF (not the real library): a named application theme. Only the theme 012 App selects
// through it is given; 023 ThemeAssignment names the Windows 11 themes by their text.
namespace DevExpress.Xpf.Core
{
    public sealed class Theme
    {
        public static readonly Theme Win11Light = new Theme("Win11Light");

        private Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
