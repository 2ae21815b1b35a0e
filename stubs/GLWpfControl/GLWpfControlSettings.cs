// Stand-in for OpenTK's GLWpfControlSettings (not the real OpenTK GLWpfControl library): the OpenGL context
// version a GLWpfControl is started with.
namespace OpenTK.Wpf
{
    public sealed class GLWpfControlSettings
    {
        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }
    }
}
