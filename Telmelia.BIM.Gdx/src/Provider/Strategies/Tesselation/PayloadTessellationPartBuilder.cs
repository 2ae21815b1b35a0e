using Telmelia.BIM.Gdx.Core.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    /// <summary>
    /// Represents a single building process for a <see cref="PayloadTessellationPart"/>.
    /// </summary>
    /// <seealso cref="PayloadTessellationBuilder"/>
    public sealed class PayloadTessellationPartBuilder
    {
        public GeometryBuilder GeometryBuilder { get; } = new GeometryBuilder();
        public object Tag { get; set; }

        /// <summary>
        /// Tag is read when this is called, so later changes to Tag do not affect parts already
        /// built.
        /// </summary>
        public PayloadTessellationPart BuildTessellationPart()
        {
            return new PayloadTessellationPart(this.GeometryBuilder.Build(), this.Tag);
        }
    }
}
