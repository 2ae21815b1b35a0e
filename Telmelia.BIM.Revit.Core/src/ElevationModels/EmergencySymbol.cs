using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    /// <summary>
    /// Emergency symbol.
    /// </summary>
    public sealed class EmergencySymbol
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="emergencySymbolType">The symbol that is referenced by this instance.</param>
        public EmergencySymbol(EmergencySymbolType emergencySymbolType)
        {
            // The symbol type is stored without validation. Drawings starts empty and is filled
            // afterwards by callers, so the rule of at least one entry is not enforced here.
            EmergencySymbolType = emergencySymbolType;
        }

        /// <summary>
        /// Gets the referenced symbol.
        /// </summary>
        public EmergencySymbolType EmergencySymbolType { get; }

        /// <summary>
        /// Gets the drawing file entries that describe this point or symbol.
        /// At least one entry is to be provided.
        /// </summary>
        public List<FileEntry> Drawings { get; } = new List<FileEntry>();
    }
}
