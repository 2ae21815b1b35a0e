// Stand-in for SharpShell's AssociationType (not the real SharpShell library): the kinds of shell association
// a server can be registered for. Only the kind the preview handler names is given.
namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        /// <summary>The server is associated with one or more file extensions (e.g. ".L2B").</summary>
        FileExtension
    }
}
