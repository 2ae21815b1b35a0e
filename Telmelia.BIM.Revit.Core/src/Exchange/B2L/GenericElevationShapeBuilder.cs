using System;
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.Revit.Core.FenestrationElements;

namespace Telmelia.BIM.Revit.Core.Exchange.B2L {
    /// <summary>
    /// Represents a generic elevation shape builder.
    /// </summary>
    /// <typeparam name="T">The Revit element type.</typeparam>
    public sealed class GenericElevationShapeBuilder<T> : IElevationShapeBuilder<T> where T : class {
        #region IElevationShapeBuilder<T> Members

        /// <summary>
        /// Determines whether this instance can build the specified fenestration element.
        /// </summary>
        /// <param name="fenestrationElement">The fenestration element.</param>
        /// <returns>True if this instance can build the specified fenestration element, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if fenestrationElement is null.
        /// </exception>
        public bool CanBuild(FenestrationElement<T> fenestrationElement) {
            if (fenestrationElement == null) {
                throw new ArgumentNullException(nameof(fenestrationElement));
            }

            // Width and height must both be strictly greater than 1, so a 1 by 1 element or a
            // zero-sized one is rejected, not only negative sizes.
            return fenestrationElement.ElementId.IsValid() && fenestrationElement.ElementHeight > 1 && fenestrationElement.ElementWidth > 1;
        }

        /// <summary>
        /// Builds an elevation shape of the specified fenestration element.
        /// </summary>
        /// <param name="fenestrationElement">The fenestration element.</param>
        /// <returns>The elevation shape.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if fenestrationElement is null.
        /// </exception>
        /// <exception cref="System.Exception">
        /// Thrown if the shape cannot be built.
        /// </exception>
        public ElevationShape Build(FenestrationElement<T> fenestrationElement) {
            if (fenestrationElement == null) {
                throw new ArgumentNullException(nameof(fenestrationElement));
            }
            // Build repeats the CanBuild rule so a caller that skips CanBuild still gets an
            // exception instead of a degenerate shape.
            if (!CanBuild(fenestrationElement)) {
                throw new Exception("Unable to build elevation grid.");
            }

            // The outline is local to the element: it starts at the origin with width along X and
            // height along Y, and Z is always 0.
            var bottomLeft = Vector3.Zero;
            // The doubles are narrowed to float, so very large or finely fractional sizes lose
            // precision.
            var bottomRight = bottomLeft + new Vector3((float)fenestrationElement.ElementWidth, 0, 0);
            var topRight = bottomRight + new Vector3(0, (float)fenestrationElement.ElementHeight, 0);
            var topLeft = topRight - new Vector3((float)fenestrationElement.ElementWidth, 0, 0);

            // Four segments run counter-clockwise, each ending where the next begins. For width
            // 1000 and height 2000: (0,0) to (1000,0) to (1000,2000) to (0,2000) and back to
            // (0,0).
            var lines = new List<IReadOnlyList<Vector3>> {
                new[] { bottomLeft, bottomRight },
                new[] { bottomRight, topRight },
                new[] { topRight, topLeft },
                new[] { topLeft, bottomLeft }
            };

            return new ElevationShape(lines);
        }

        #endregion
    }
}
