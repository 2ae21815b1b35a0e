/*
 * Immutable pair of a component name and its license text. Both are required to be non-null.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Licenses
{
    public sealed class LegalNote
    {
        public LegalNote(string name, string note)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Note = note ?? throw new ArgumentNullException(nameof(note));
        }
        
        public string Name { get; }

        public string Note { get; }
    }
}
