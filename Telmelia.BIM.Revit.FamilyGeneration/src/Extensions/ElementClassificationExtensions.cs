using System.Collections.Generic;
using Telmelia.BIM.Revit.Core.ElevationModels;

namespace Telmelia.BIM.Revit.FamilyGeneration.Extensions
{
    /// <summary>
    /// Which family categories an elevation may become. Families are generated as windows or doors; an elevation
    /// classified as a door prefers the door category, every other elevation the window category.
    /// </summary>
    public static class ElementClassificationExtensions
    {
        /// <summary>The categories an elevation of this classification may be generated as, the preferred first.</summary>
        public static IReadOnlyList<ElementClassification> GetCompatibles(this ElementClassification classification) =>
            classification == ElementClassification.Door
                ? new[] { ElementClassification.Door, ElementClassification.Window }
                : new[] { ElementClassification.Window, ElementClassification.Door };

        /// <summary>The preferred category of an elevation of this classification.</summary>
        public static ElementClassification GetCompatible(this ElementClassification classification) => classification.GetCompatibles()[0];
    }
}
