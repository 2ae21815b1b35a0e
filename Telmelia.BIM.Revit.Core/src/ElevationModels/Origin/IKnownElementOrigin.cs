using System;

using JetBrains.Annotations;

namespace Telmelia.BIM.Revit.Core.ElevationModels.Origin
{
    /// <summary>
    /// Indicates that a revit element has a dedicated origin of a known state.
    /// </summary>
    [UsedImplicitly]
    public interface IKnownElementOrigin : IElementOrigin
    {
        /// <summary>
        /// Gets the Id of the plugin version that creates the parameters that define this origin.
        /// </summary>
        Guid ElementCreatorPlugin { get; }

        /// <summary>
        /// Gets the timestamp of the plugin version that creates the parameters that define this origin.
        /// </summary>
        [NotNull]
        string ElementCreationTimestamp { get; }

        /// <summary>
        /// Gets the plugin version that created the element.
        /// </summary>
        int ElementVersion { get; }
    }
}
