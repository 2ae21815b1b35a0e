using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide
{
    /// <summary>
    /// Stores multiple <see cref="LiftAndSlideVariant"/>s that only differentiates in the <see cref="FillingAssignment"/>.
    /// </summary>
    public sealed class LiftAndSlideVariantGroup : IUniqueIdentifiable
    {
        /// <summary>
        /// Gets the overall unique identifier, that insures that no other <see cref="LiftAndSlideVariantGroup"/> overwrites anything from this instance.
        /// The unique identifier didn't capture the difference of filling assignments.
        /// </summary>
        public Guid UniqueIdentifier { get; }

        /// <summary>
        /// Gets the type of the variant.
        /// </summary>
        public LiftAndSlideType Type { get; }

        /// <summary>
        /// Gets the <see cref="LiftAndSlideConfiguration"/>.
        /// </summary>
        public LiftAndSlideConfiguration LiftAndSlideConfiguration { get; }

        /// <summary>
        /// Gets all <see cref="LiftAndSlideVariant"/>s of this group.
        /// </summary>
        public IReadOnlyList<LiftAndSlideVariant> LiftAndSlideVariants { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiftAndSlideVariantGroup"/> class.
        /// </summary>
        /// <param name="uniqueIdentifier">The unique identifier.</param>
        /// <param name="type">The type.</param>
        /// <param name="liftAndSlideConfiguration">The configuration.</param>
        /// <param name="liftAndSlideVariants">The variants.</param>
        public LiftAndSlideVariantGroup(Guid uniqueIdentifier, LiftAndSlideType type, LiftAndSlideConfiguration liftAndSlideConfiguration, IReadOnlyList<LiftAndSlideVariant> liftAndSlideVariants)
        {
            // The identifier leaves filling assignments out, so every variant in the group shares
            // it. The factory only groups variants that agree on it.
            UniqueIdentifier = uniqueIdentifier;
            Type = type;
            LiftAndSlideConfiguration = liftAndSlideConfiguration ?? throw new ArgumentNullException(nameof(liftAndSlideConfiguration));
            LiftAndSlideVariants = liftAndSlideVariants ?? throw new ArgumentNullException(nameof(liftAndSlideVariants));
        }
    }
}
