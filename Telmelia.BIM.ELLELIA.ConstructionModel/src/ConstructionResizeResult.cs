/*
 * Carries the outcome of a resize: lists of affected field indices for each direction and the
 * affected elements, both of which must be non-null.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public sealed class ConstructionResizeResult
    {
        public ConstructionResizeResult(
            IReadOnlyDictionary<FieldDirection, IReadOnlyList<int>> affectedFields,
            IReadOnlyList<IReadableGridElement> affectedElements)
        {
            AffectedFields = affectedFields ?? throw new ArgumentNullException(nameof(affectedFields));
            AffectedElements = affectedElements ?? throw new ArgumentNullException(nameof(affectedElements));
        }

        public IReadOnlyDictionary<FieldDirection, IReadOnlyList<int>> AffectedFields { get; }

        public IReadOnlyList<IReadableGridElement> AffectedElements { get; }

        /// <summary>
        /// Field changes alone do not count, so AxisX fields changing while no elements are
        /// affected gives false.
        /// </summary>
        public bool ChangedConstruction => AffectedElements.Count > 0;

        /// <summary>
        /// Each call returns a new dictionary, so filling one leaves others untouched, and both
        /// axes start with the shared empty array.
        /// </summary>
        public static Dictionary<FieldDirection, IReadOnlyList<int>> CreateEmptyFields() =>
            new Dictionary<FieldDirection, IReadOnlyList<int>>
            {
                {FieldDirection.AxisX, Array.Empty<int>()},
                {FieldDirection.AxisY, Array.Empty<int>()}
            };
    }
}
