using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

namespace Telmelia.BIM.Revit.Core.Exchange.B2L
{
    /// <summary>
    /// Describes a 3D grid represented by a collection of edges, where its endpoints are described by Vector3.
    /// </summary>
    public sealed class ElevationShape
    {
        /// <summary>
        /// Gets the lines connected as nodes described by 3D positional vectors.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<Vector3>> Lines { get; }



        /// <summary>
        /// Initializes a new instance of the <see cref="ElevationShape"/> class.
        /// </summary>
        /// <param name="lines">This grid's nodes.</param>
        /// <exception cref="ArgumentNullException">lines</exception>
        public ElevationShape(IReadOnlyList<IReadOnlyList<Vector3>> lines)
        {
            // Only the outer list is checked for null; the inner lines are taken as given.
            Lines = lines ?? throw new ArgumentNullException(nameof(lines));
        }

        /// <summary>
        /// An empty shape containing no lines.
        /// </summary>
        public static ElevationShape Empty { get; } = new ElevationShape(Array.Empty<IReadOnlyList<Vector3>>());
    }
}
