using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.FenestrationElements;

namespace Telmelia.BIM.Revit.FamilyGeneration.IdentifierObjects
{
    /// <summary>The identifiers (id, unique id, name) the plug-in's models keep of Revit elements.</summary>
    public static class ElementIdentifierFactory
    {
        /// <summary>The identifier of the element; <see cref="ElementIdentifier.Empty"/> for none.</summary>
        public static ElementIdentifier Create(Element element) =>
            element is null ? ElementIdentifier.Empty : new ElementIdentifier(element.Id.Value, element.UniqueId ?? string.Empty, element.Name ?? string.Empty);

        /// <summary>Categories have no unique id; theirs is empty.</summary>
        public static ElementIdentifier Create(Category category) =>
            category is null ? ElementIdentifier.Empty : new ElementIdentifier(category.Id.Value, string.Empty, category.Name ?? string.Empty);
    }
}
