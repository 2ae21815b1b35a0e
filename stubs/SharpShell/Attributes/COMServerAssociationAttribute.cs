// Stand-in for SharpShell's COMServerAssociationAttribute (not the real SharpShell library): names the files a
// shell server is registered for. Nothing here registers anything with a shell.
using System;

namespace SharpShell.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
        }
    }
}
