using System;

#if NETCOREAPP3_0
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(Microsoft.CodeAnalysis.EmbeddedAttribute))]
#else

namespace Microsoft.CodeAnalysis
{
    using System.ComponentModel;

    /// <summary>
    /// Indicates that the compiler should embed this source into the compilation.
    /// Defined by the C# compiler (just like how it's implementing other pseudo-custom attributes)
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed class EmbeddedAttribute : Attribute
    {
    }
}
#endif
