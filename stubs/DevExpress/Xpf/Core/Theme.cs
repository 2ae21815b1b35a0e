// Stand-in for DevExpress WPF (not the real library): a named application theme. Only the Windows 11 themes the
// product selects (012 App, 023 ThemeAssignment) are known.
namespace DevExpress.Xpf.Core
{
    public sealed class Theme
    {
        public static readonly Theme Win11Light = new Theme("Win11Light");
        public static readonly Theme Win11Dark = new Theme("Win11Dark");
        public static readonly Theme Win11System = new Theme("Win11System");

        private Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
