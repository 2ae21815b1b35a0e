using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.ElevationModel
{
    /// <summary>
    /// Represents a single entry in the <see cref="ElevationDepthMap"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class ElevationDepthMapItem
    {
        /// <summary>
        /// Immutable pair of a pane surface and the glass position worked out for it. Insertion may
        /// not be null, while the position may be any float, including negative values.
        /// </summary>
        public ElevationDepthMapItem(Surface insertion, float glassPosition)
        {
            Insertion = insertion ?? throw new ArgumentNullException(nameof(insertion));
            GlassPosition = glassPosition;
        }

        /// <summary>
        /// The insertion around which the current glass depth is (still) linked.
        /// </summary>
        public Surface Insertion { get; }

        /// <summary>
        /// The current glass depth.
        /// </summary>
        public float GlassPosition { get; }

        public override string ToString() => $"Insertion: {Insertion}, GlassPosition: {GlassPosition}";
    }
}
