/*
 * Declares internally the attribute C# uses to mark read-only declarations such as the readonly
 * struct Rectangle2, applicable once per target, not inherited, and kept only in DEBUG or RELEASE
 * builds.
 */
using System;
using System.Diagnostics;

namespace System.Runtime.CompilerServices
{
    [CLSCompliant(false)]
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Field
        | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property
        | AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false)]
    [Conditional("DEBUG")]
    [Conditional("RELEASE")]
    internal sealed class IsReadOnlyAttribute : Attribute
    {
        public IsReadOnlyAttribute()
        {
        }   
    }
}
