using System;

namespace Telmelia.BIM.Shared
{
    /// <summary>
    /// Contains functionality for locating types in reference assemblies
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyReferenceAttribute : Attribute
    {
        /// <summary>
        /// The attribute carries no data and is used only as a marker on an assembly.
        /// </summary>
        public AssemblyReferenceAttribute()
        { }
    }
}
