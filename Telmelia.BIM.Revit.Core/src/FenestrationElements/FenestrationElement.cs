/*
 * Immutable snapshot of one fenestration element. It keeps the source object it was read from
 * (type T), the owning document, the classification, six identifiers, the origin, the marks, the
 * size and several Guid, text and version values. The constructor rejects null for every reference
 * argument it checks, so a missing identifier must be passed as ElementIdentifier.Empty, not null.
 * Numeric and Guid values go in without range checks, so a zero width or Guid.Empty is stored as
 * given. FenestrationElementComparer decides equality between instances by ElementId.Id alone, so
 * two snapshots of the same element with different sizes or marks compare equal there.
 */
using System;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;

namespace Telmelia.BIM.Revit.Core.FenestrationElements
{
    /// <summary>
    /// The class constraint lets the constructor null-check Source and keeps value types from being
    /// used as T.
    /// </summary>
    public sealed class FenestrationElement<T> where T : class
    {
        public T Source { get; }
        
        public ElementDocument ElementDocument { get; }
        
        public ElementClassification Classification { get; }

        public ElementIdentifier ElementId { get; }
        
        public ElementIdentifier CategoryId { get; }

        public ElementIdentifier TypeId { get; }
        
        public ElementIdentifier LevelId { get; }
        
        public ElementIdentifier FamilyId { get; }
        
        public ElementIdentifier FamilySymbolId { get; }
        
        public IElementOrigin ElementOrigin { get; }
        
        public string ElementMark { get; }
        
        public string ElementTypeMark { get; }
        
        public double ElementHeight { get; }
        
        public double ElementWidth { get; }
        
        public Guid ElementCreatorPlugin { get; }
        
        public Guid ProjectGuid { get; }
    
        public string DraftingViewIdentifier { get; }

        public string FamilyTimeStamp { get; }
        
        public int FamilyVersion { get; }

        public FenestrationElement(T source, ElementDocument elementDocument, ElementClassification classification,
            ElementIdentifier elementId, ElementIdentifier categoryId, ElementIdentifier typeId,
            ElementIdentifier levelId, ElementIdentifier familyId, ElementIdentifier familySymbolId,
            IElementOrigin elementOrigin, string elementMark, string elementTypeMark, double elementHeight,
            double elementWidth, Guid elementCreatorPlugin, Guid projectGuid, string draftingViewIdentifier, string familyTimeStamp, int familyVersion)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
            ElementDocument = elementDocument ?? throw new ArgumentNullException(nameof(elementDocument));
            // Classification is stored without any check, unlike the identifier and text arguments
            // around it.
            Classification = classification;
            ElementId = elementId ?? throw new ArgumentNullException(nameof(elementId));
            CategoryId = categoryId ?? throw new ArgumentNullException(nameof(categoryId));
            TypeId = typeId ?? throw new ArgumentNullException(nameof(typeId));
            LevelId = levelId ?? throw new ArgumentNullException(nameof(levelId));
            FamilyId = familyId ?? throw new ArgumentNullException(nameof(familyId));
            FamilySymbolId = familySymbolId ?? throw new ArgumentNullException(nameof(familySymbolId));
            ElementOrigin = elementOrigin ?? throw new ArgumentNullException(nameof(elementOrigin));
            ElementMark = elementMark ?? throw new ArgumentNullException(nameof(elementMark));
            ElementTypeMark = elementTypeMark ?? throw new ArgumentNullException(nameof(elementTypeMark));
            // Height and width are stored as given, and no units are applied here.
            ElementHeight = elementHeight;
            ElementWidth = elementWidth;
            // Both Guids may be Guid.Empty. Nothing here rejects it.
            ElementCreatorPlugin = elementCreatorPlugin;
            ProjectGuid = projectGuid;
            DraftingViewIdentifier = draftingViewIdentifier ?? throw new ArgumentNullException(nameof(draftingViewIdentifier));
            FamilyTimeStamp = familyTimeStamp ?? throw new ArgumentNullException(nameof(familyTimeStamp));
            FamilyVersion = familyVersion;
        }
    }
}
