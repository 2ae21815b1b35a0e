using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Construction.Bounds
{
    /// <summary>
    /// A compound class with a collection of <see cref="IBoundingBoxCalculatorPart"/>-implementations to calculate
    /// the bounding volume of all <see cref="NodePayload"/> supported by their <see cref="IBoundingBoxCalculatorPart.Supports"/> function given a computer graph <see cref="Node"/>.
    /// </summary>
    public sealed class CompoundWorldBoundingBoxCalculator : IEnumerable<IBoundingBoxCalculatorPart>
    {
        /// <summary>
        /// A HashSet, so adding the same part twice has no effect, and the order in which parts run
        /// is not defined.
        /// </summary>
        private readonly HashSet<IBoundingBoxCalculatorPart> _calculators = new HashSet<IBoundingBoxCalculatorPart>();

        /// <summary>
        /// Calculates the bounding volume from a computer graph <see cref="Node"/>
        /// based on a given <see cref="LogiKalSimplificationLevel"/>.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="level">The level of detail.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <c>null</c>.</exception>
        public BoundingBox Calculate(Node node, LogiKalSimplificationLevel level)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // Every payload in the node's controller tree is visited, not only the given node's
            // subtree.
            IEnumerable<NodePayload> payloads = node.Controller.Tree.Select(item => item.Payload);

            BoundingBox result = null;

            // One payload may be handled by several parts, and every box they return is merged.
            foreach (NodePayload payload in payloads)
            {
                foreach (IBoundingBoxCalculatorPart calculator in _calculators)
                {
                    if(!calculator.Supports(payload, level))
                        continue;

                    BoundingBox boundingBox = calculator.Calculate(payload, level);
                    if (boundingBox == null)
                        continue;

                    // Part boxes are in parent space and are moved to world space before merging,
                    // so all merged boxes share one space.
                    boundingBox.Transform(payload.WorldMatrix);

                    // The first box is used directly as the accumulator and is changed by later
                    // merges.
                    if (result != null)
                        result.Merge(boundingBox);
                    else
                        result = boundingBox;
                }
            }

            // Returns null if no part supports any payload or every part returns null.
            return result;
        }

        #region IEnumerable / IEnumerable<IBoundingBoxCalculatorPart>

        public IEnumerator<IBoundingBoxCalculatorPart> GetEnumerator()
        {
            return _calculators.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _calculators.GetEnumerator();
        }
        #endregion

        /// <summary>
        ///  Adds the given bounding volume calculator part implementation to this compound.
        /// </summary>
        /// <param name="data">The calculator part implementation</param>
        /// <exception cref="ArgumentNullException"><see cref="IBoundingBoxCalculatorPart"/> is <c>null</c>.</exception>
        public void Add(IBoundingBoxCalculatorPart data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            _calculators.Add(data);
        }


        /// <summary>
        /// Removes the given bounding volume calculator part implementation from this compound.
        /// </summary>
        /// <param name="data">The calculator part implementation</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"><see cref="IBoundingBoxCalculatorPart"/> is <c>null</c>.</exception>
        public bool Remove(IBoundingBoxCalculatorPart data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            return _calculators.Remove(data);
        }

        /// <summary>
        /// Removes calculator parts from this comound matching by the specified <paramref name="match"/> function.
        /// </summary>
        /// <param name="match">The predicate function</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"><paramref name="match" /> is <c>null</c>.</exception>
        public int Remove(Predicate<IBoundingBoxCalculatorPart> match)
        {
            if (match == null)
                throw new ArgumentNullException(nameof(match));

            return _calculators.RemoveWhere(match);
        }

        /// <summary>
        /// Removes all calculators from the compound.
        /// </summary>
        public void Clear()
        {
            _calculators.Clear();
        }

        /// <summary>
        /// The number of bounding volume calculators inside this compound.
        /// </summary>
        public int Count => _calculators.Count;

    }
}
