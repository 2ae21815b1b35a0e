/*
 * Marker attribute with no members or data, placed only on assemblies.
 */
using System;

namespace Telmelia.BIM.Shared.Windows
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyReferenceAttribute : Attribute
    {
        public AssemblyReferenceAttribute()
        {
        }
    }
}
