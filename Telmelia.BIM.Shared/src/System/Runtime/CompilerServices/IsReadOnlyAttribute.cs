using System;

#if NETCOREAPP3_0
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(IsReadOnlyAttribute))]
#else

namespace System.Runtime.CompilerServices
{
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
#endif
