using System.Collections.Generic;

using JetBrains.Annotations;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    /// <summary>
    /// <see cref="SwingSymbolType"/> related symbol information.
    /// </summary>
    public sealed class OpeningIndicatorSymbolInformation
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="swingSymbolType">The symbol type that is referenced by this instance.</param>
        public OpeningIndicatorSymbolInformation(SwingSymbolType swingSymbolType)
        {
            // Only the symbol type is fixed at construction. Origin defaults to Location.Zero, and
            // Drawings and DrawingEntities start as empty instances that callers fill in place.
            // Origin may be replaced later but should never be set to null, and the rule of at
            // least one drawing is not checked by this class.
            SwingSymbolType = swingSymbolType;
        }

        /// <summary>
        /// Gets the <see cref="SwingSymbolType"/> that is covered by this information object.
        /// </summary>
        public SwingSymbolType SwingSymbolType { get; }

        /// <summary>
        /// Gets or sets the origin of the swing symbol.
        /// </summary>
        [NotNull]
        public Location Origin { get; set; } = Location.Zero;

        /// <summary>
        /// Gets the drawing file entries that describe this point or symbol.
        /// At least one entry is to be provided.
        /// </summary>
        [NotNull, ItemNotNull]
        public List<FileEntry> Drawings { get; } = new List<FileEntry>();

        /// <summary>
        /// Gets the drawing entities with their internal reference names.
        /// </summary>
        [NotNull]
        public DrawingEntityContainer DrawingEntities { get; } = new DrawingEntityContainer();
    }
}
