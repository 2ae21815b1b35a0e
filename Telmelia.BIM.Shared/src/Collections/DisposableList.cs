using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Shared.Collections {
    /// <summary>
    /// A <see cref="List{T}"/> that also supports the <see cref="IDisposable"/> interface
    /// by disposing all held elements.
    /// </summary>
    /// <typeparam name="T">Type of the elements to be held by the list.</typeparam>
    public sealed class DisposableList<T> : List<T>, IDisposable where T : IDisposable {
        /// <summary>
        /// Disposes the elements; the list itself is not cleared.
        /// </summary>
        public void Dispose() => this.DisposeAll();
    }
}
