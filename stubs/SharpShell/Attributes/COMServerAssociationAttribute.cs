// Stand-in for SharpShell's COMServerAssociationAttribute (not the real SharpShell library): records which
// files a shell server is registered for. Nothing here registers anything with a shell.
using System;
using System.Collections.Generic;

namespace SharpShell.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            AssociationType = associationType;
            Associations = associations ?? new string[0];
        }

        public AssociationType AssociationType { get; }

        public IReadOnlyList<string> Associations { get; }
    }
}
