/*
 * Collects part builders in order and turns each into a finished part when BuildTessellation runs.
 * The resulting parts keep the order of AddPart calls.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    /// <summary>
    /// Builds a <see cref="PayloadTessellation"/> from multiple <see cref="PayloadTessellationPartBuilder"/>.
    /// </summary>
    public sealed class PayloadTessellationBuilder
    {
        /// <summary>
        /// A public mutable list, so builders added to it directly are built as well.
        /// </summary>
        public List<PayloadTessellationPartBuilder> PartBuilders = new List<PayloadTessellationPartBuilder>();

        /// <summary>
        /// The new builder is returned so the caller can fill its GeometryBuilder before
        /// BuildTessellation.
        /// </summary>
        public PayloadTessellationPartBuilder AddPart(object tag = null)
        {
            var builder = new PayloadTessellationPartBuilder
            {
                Tag = tag
            };
            this.PartBuilders.Add(builder);
            return builder;
        }

        public PayloadTessellation BuildTessellation()
        {
            // Each call builds new parts from the current builders, calling Build on each of them
            // again.
            var parts = new PayloadTessellationPart[this.PartBuilders.Count];
            for (var i = 0; i < parts.Length; i++)
            {
                parts[i] = this.PartBuilders[i].BuildTessellationPart();
            }

            return new PayloadTessellation(parts);
        }
    }
}
