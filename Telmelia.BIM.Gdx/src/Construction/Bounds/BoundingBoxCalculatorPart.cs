using System;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Construction.Bounds
{
    /// <summary>
    /// Base class for bounding box calculators tested against the lod given at <see cref="IBoundingBoxCalculatorPart.Supports(NodePayload,LogiKalSimplificationLevel)"/>.
    /// </summary>
    /// <typeparam name="T">The type of the <see cref="NodePayload"/>-object supported by the concrete implementation</typeparam>
    public abstract class BoundingBoxCalculatorPart<T> : IBoundingBoxCalculatorPart
    {
        /// <summary>
        /// This predicate filters payloads that are already of type <typeparamref name="T"/>.
        /// </summary>
        private readonly Func<NodePayload, LogiKalSimplificationLevel, bool> _supports;

        protected BoundingBoxCalculatorPart(Func<NodePayload, LogiKalSimplificationLevel, bool> supports)
        {
            _supports = supports ?? throw new ArgumentNullException(nameof(supports));
        }

        /// <summary>
        /// Checks if the given node has to be considered by this bounding box calculator.
        /// </summary>
        /// <param name="node">The node data given by the gdx instance</param>
        /// <param name="lod">The level of detail of to base on the bounding volume calculation</param>
        /// <returns></returns>
        public bool Supports(NodePayload node, LogiKalSimplificationLevel lod)
        {
            // This checks the payload type and the predicate and does not cast. Calculate in the derived class
            // still receives T.
            return node is T && _supports(node, lod);
        }
      
        /// <summary>
        /// Hands the payload, as T, to the derived calculation; call <see cref="Supports"/> first.
        /// </summary>
        public BoundingBox Calculate(NodePayload data, LogiKalSimplificationLevel level)
        {
            return Calculate((T)(object)data, level);
        }

        /// <summary>
        /// Calculates the bounding box from the given node payload relative to its parent nodes coordinate system.
        /// </summary>
        /// <param name="profilePart"></param>
        /// <param name="lod"></param>
        /// <returns></returns>
        /// <seealso cref="CompoundWorldBoundingBoxCalculator"/>
        protected abstract BoundingBox Calculate(T profilePart, LogiKalSimplificationLevel lod);
    }
}
