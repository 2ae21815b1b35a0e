using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Extensions
{
    public static class ElementExtensions
    {
        /// <summary>The type of the element (an instance's symbol, a wall's wall type); null for elements without type.</summary>
        public static ElementType GetElementType(this Element element)
        {
            if (element is null)
                throw new ArgumentNullException(nameof(element));

            var typeId = element.GetTypeId();
            return typeId == ElementId.InvalidElementId ? null : element.Document.GetElement(typeId) as ElementType;
        }

        /// <summary>
        /// What hosts the element's family: read from the family of a family instance or symbol. Elements that are no
        /// family elements (walls, for one) have no host.
        /// </summary>
        public static FamilyHostingBehavior GetHostingBehavior(this Element element)
        {
            if (element is null)
                throw new ArgumentNullException(nameof(element));

            Family family;
            switch (element)
            {
                case FamilyInstance familyInstance:
                    family = familyInstance.Symbol.Family;
                    break;
                case FamilySymbol familySymbol:
                    family = familySymbol.Family;
                    break;
                case Family ownFamily:
                    family = ownFamily;
                    break;
                default:
                    return FamilyHostingBehavior.None;
            }

            var parameter = family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
            return parameter is null ? FamilyHostingBehavior.None : (FamilyHostingBehavior)parameter.AsInteger();
        }
    }
}
