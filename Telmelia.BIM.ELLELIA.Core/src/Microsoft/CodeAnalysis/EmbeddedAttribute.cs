/*
 * Declares an internal attribute in the platform's own namespace; being conditional on DEBUG and
 * RELEASE, its uses are kept only in builds defining either symbol.
 */
using System;
using System.Diagnostics;

namespace Microsoft.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false)]
// ReSharper disable once RedundantNameQualifier
    [Conditional("DEBUG"), Conditional("RELEASE")]
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
