using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Status
{
    /// <summary>
    /// Object storing all the relations between <see cref="ConstructionModel.Core.IReadableGridElement.UniqueIdentifier"/>,
    /// which are not the same as the <see cref="ConstructionModel.Core.IUniqueIdentifiable.UniqueIdentifier"/> in <see cref="ConstructionModel.Core.IReadableGridElement"/>,
    /// and <see cref="FenestrationElement.StatusData"/>. This is stored in a separate class because the creation of these
    /// font elements cannot be reused all the time as they are immutable but we still need to keep track of what
    /// <see cref="ConstructionModel.Core.IReadableGridElement.UniqueIdentifier"/> has been used.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class StatusRelations
    {
        /// <summary>
        /// Shared empty instance used as the starting point for a first build. Its dictionaries are
        /// never filled through this class.
        /// </summary>
        public static StatusRelations Empty { get; } = new StatusRelations(
            new Dictionary<Guid, Guid>(),
            new Dictionary<Guid, IReadOnlyCollection<Guid>>());

        /// <summary>
        /// ElementIds maps each element id to one status id. StatusIds maps each status id back to
        /// the group of element ids that share it.
        /// </summary>
        public StatusRelations(IReadOnlyDictionary<Guid, Guid> elementIds, IReadOnlyDictionary<Guid, IReadOnlyCollection<Guid>> statusIds)
        {
            ElementIds = elementIds ?? throw new ArgumentNullException(nameof(elementIds));
            StatusIds = statusIds ?? throw new ArgumentNullException(nameof(statusIds));
        }

        /// <summary>
        /// Gets the relation between the <see cref="ConstructionModel.Core.IReadableGridElement.UniqueIdentifier"/> and <see cref="StatusData"/>.
        /// </summary>
        public IReadOnlyDictionary<Guid, Guid> ElementIds { get; }

        /// <summary>
        /// Gets the relation between the <see cref="StatusData"/> and <see cref="ConstructionModel.Core.IReadableGridElement.UniqueIdentifier"/>.
        /// </summary>
        public IReadOnlyDictionary<Guid, IReadOnlyCollection<Guid>> StatusIds { get; }
    }
}
