using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Placement
{
    public enum PlacementUpdateType
    {
        /// <summary>The element was placed.</summary>
        Added,

        /// <summary>An existing element took over the generated type.</summary>
        Changed,
    }

    /// <summary>An element a placement touched, with the type it had right after.</summary>
    public sealed class PlacementElement
    {
        public PlacementElement(ElementType elementType, Element element)
        {
            ElementType = elementType;
            Element = element ?? throw new ArgumentNullException(nameof(element));
        }

        public ElementType ElementType { get; }

        public Element Element { get; }
    }

    /// <summary>What one placement did to one element.</summary>
    public sealed class PlacementUpdate
    {
        private PlacementUpdate(PlacementUpdateType updateType, PlacementElement element)
        {
            UpdateType = updateType;
            Element = element ?? throw new ArgumentNullException(nameof(element));
        }

        public PlacementUpdateType UpdateType { get; }

        public PlacementElement Element { get; }

        public static PlacementUpdate CreateAdded(PlacementElement element) => new PlacementUpdate(PlacementUpdateType.Added, element);

        public static PlacementUpdate CreateChanged(PlacementElement element) => new PlacementUpdate(PlacementUpdateType.Changed, element);
    }
}
