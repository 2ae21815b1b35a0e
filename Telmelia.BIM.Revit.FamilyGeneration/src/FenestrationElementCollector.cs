/*
 * Turns Revit elements into fenestration elements. Each element is classified as window, door or
 * curtain wall, then its identifiers, origin, marks, size in millimetres and the plug-in's hidden
 * family data are read through an ElementParameterController. Unknown, null or invalid elements
 * are dropped. Each result is tied to an ElementDocument holding its document's project
 * information and levels; the batch path builds that once per document, while the single-element
 * path builds it anew on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.IdentifierObjects;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Reads windows, doors and curtain walls of a document as fenestration elements: what they are, where they come
    /// from (the origin the generator wrote into their family) and their sizes in millimetres.
    /// </summary>
    public static class FenestrationElementCollector
    {
        /// <summary>All placed windows, doors and curtain walls of the document.</summary>
        public static IEnumerable<FenestrationElement<Element>> Collect(Document document)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            // The filter with false keeps placed elements, not types; plain walls pass it but are
            // dropped later, because Classify gives them Unknown.
            return Collect(document.CollectElements(FilterFactory.CreateElevationFilter(false)));
        }

        /// <summary>The fenestration elements among <paramref name="elements"/>; the others are left out.</summary>
        public static IEnumerable<FenestrationElement<T>> Collect<T>(IEnumerable<T> elements) where T : Element
        {
            if (elements is null)
                throw new ArgumentNullException(nameof(elements));

            // Caches one ElementDocument per document, so the project data and the level scan run
            // once per document even when the elements come from several documents.
            var documents = new Dictionary<Document, ElementDocument>();
            var result = new List<FenestrationElement<T>>();
            foreach (var element in elements)
            {
                if (element is null || !element.IsValidObject)
                    continue;

                if (!documents.TryGetValue(element.Document, out var elementDocument))
                    documents[element.Document] = elementDocument = CreateElementDocument(element.Document);

                if (TryCollect(element, elementDocument, out var fenestrationElement))
                    result.Add(fenestrationElement);
            }

            // The result is a finished list, so the input is enumerated once and later
            // enumerations do not query Revit again.
            return result;
        }

        /// <summary>
        /// Single-element variant: it builds a new ElementDocument, with project data and all
        /// levels, on every call, so collecting many elements is cheaper through Collect&lt;T&gt;.
        /// </summary>
        public static bool TryCollect<T>(T element, out FenestrationElement<T> fenestrationElement) where T : Element
        {
            if (element is null || !element.IsValidObject)
            {
                fenestrationElement = null;
                return false;
            }

            return TryCollect(element, CreateElementDocument(element.Document), out fenestrationElement);
        }

        /// <summary>
        /// What the element is: a curtain wall, or by category a window or a door (instances and their types alike);
        /// anything else is unknown.
        /// </summary>
        public static ElementClassification Classify(Element element)
        {
            if (element is null)
                throw new ArgumentNullException(nameof(element));

            // Walls are decided by their wall type alone: only the curtain kind counts, and a wall
            // without a type is Unknown. A wall type is not a Wall, so it falls to the category
            // switch, where the Walls category gives Unknown.
            if (element is Wall wall)
                return wall.WallType?.Kind == WallKind.Curtain ? ElementClassification.CurtainWall : ElementClassification.Unknown;

            // A null category gives a null switch value and so ends in the default, Unknown.
            switch (element.Category?.BuiltInCategory)
            {
                case BuiltInCategory.OST_Windows:
                    return ElementClassification.Window;
                case BuiltInCategory.OST_Doors:
                    return ElementClassification.Door;
                default:
                    return ElementClassification.Unknown;
            }
        }

        private static bool TryCollect<T>(T element, ElementDocument elementDocument, out FenestrationElement<T> fenestrationElement) where T : Element
        {
            fenestrationElement = null;
            if (!element.IsValidObject)
                return false;

            var classification = Classify(element);
            if (classification == ElementClassification.Unknown)
                return false;

            var document = element.Document;
            var parameters = new ElementParameterController(element);
            // For a curtain wall neither cast succeeds, so symbol is null and the family and
            // symbol identifiers come out as ElementIdentifier.Empty.
            var symbol = element as FamilySymbol ?? (element as FamilyInstance)?.Symbol;
            // A type is its own type; for an instance GetElementType may give null, which also
            // yields an empty identifier.
            Element type = element is ElementType ? element : element.GetElementType();

            GetSize(element, parameters, out var width, out var height);

            // The constructor takes height before width, unlike GetSize's out order; swapping them
            // would swap the stored sizes. Missing strings become empty, missing GUIDs Guid.Empty,
            // and a missing or valueless family version 0, so a family the plug-in did not make
            // still yields an element.
            fenestrationElement = new FenestrationElement<T>(
                element,
                elementDocument,
                classification,
                ElementIdentifierFactory.Create(element),
                ElementIdentifierFactory.Create(element.Category),
                ElementIdentifierFactory.Create(type),
                ElementIdentifierFactory.Create(document.GetElement(element.LevelId)),
                ElementIdentifierFactory.Create(symbol?.Family),
                ElementIdentifierFactory.Create(symbol),
                ReadOrigin(parameters),
                ReadString(parameters, UnlinkedParameterDefinitionType.ElementMark),
                ReadString(parameters, UnlinkedParameterDefinitionType.ElementTypeMark),
                height,
                width,
                ReadGuid(parameters, UnlinkedParameterDefinitionType.ElementCreatorPlugin),
                ReadGuid(parameters, UnlinkedParameterDefinitionType.ProjectGuid),
                ReadString(parameters, UnlinkedParameterDefinitionType.DraftingViewIdentifier),
                ReadString(parameters, UnlinkedParameterDefinitionType.FamilyTimeStamp),
                parameters.TryGetParameter(UnlinkedParameterDefinitionType.FamilyVersion, out var version) && version.HasValue ? version.Integer : 0);

            return true;
        }

        /// <summary>
        /// A curtain wall measures its length and height; other elements the design size of their family, or, where their
        /// family has none (the plug-in did not make it), their type's own width and height.
        /// </summary>
        private static void GetSize(Element element, ElementParameterController parameters, out double width, out double height)
        {
            // Only a wall placed along a curve takes this path; its length in feet becomes the
            // width, e.g. a 10 ft wall gives 3048 mm, and a missing user height gives 0.
            if (element is Wall wall && wall.Location is LocationCurve locationCurve)
            {
                width = UnitConverter.FeetToMillimeter(locationCurve.Curve.Length);
                height = UnitConverter.FeetToMillimeter(wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 0);
                return;
            }

            // Everything else, a wall without a location curve included, reads the design size and
            // falls back to the type's built-in width and height; ReadLength falls back only when
            // the design parameter is absent, while one present without a value gives 0.
            var type = element as ElementType ?? element.GetElementType();
            width = ReadLength(parameters, UnlinkedParameterDefinitionType.DesignWidthIdentifier, type, BuiltInParameter.FAMILY_WIDTH_PARAM);
            height = ReadLength(parameters, UnlinkedParameterDefinitionType.DesignHeightIdentifier, type, BuiltInParameter.FAMILY_HEIGHT_PARAM);
        }

        private static IElementOrigin ReadOrigin(ElementParameterController parameters)
        {
            // The stored integer is cast without a range check; a value matching no named origin
            // kind leads, like a missing parameter, to UnknownElementOrigin.
            var originType = parameters.TryGetParameter(UnlinkedParameterDefinitionType.ElementOriginType, out var type) && type.HasValue
                ? (OriginType)type.Integer
                : OriginType.Unknown;

            switch (originType)
            {
                case OriginType.LogiKal:
                    // The seven GUIDs are read in the constructor's argument order; each missing
                    // or unparsable one becomes Guid.Empty rather than failing.
                    return new LogiKalElementOrigin(
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.ElevationIdentifier),
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.ElevationVersionGuid),
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.ElevationPreviousVersionGuid),
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.ElevationOriginGuid),
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.ElevationEplGuid),
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.ProjectGuid),
                        ReadGuid(parameters, UnlinkedParameterDefinitionType.InstanceGuid));
                case OriginType.SimpleAsBim:
                    // This origin kind carries only the grid XML, which is empty when absent.
                    return new SimpleAsBimElementOrigin(ReadString(parameters, UnlinkedParameterDefinitionType.GridXml));
                default:
                    return new UnknownElementOrigin();
            }
        }

        /// <summary>
        /// Never returns null: an absent parameter, one without a value, or a null string all give
        /// an empty string.
        /// </summary>
        private static string ReadString(ElementParameterController parameters, UnlinkedParameterDefinitionType type) =>
            parameters.TryGetParameter(type, out var parameter) && parameter.HasValue ? parameter.String ?? string.Empty : string.Empty;

        /// <summary>
        /// Guid.TryParse accepts the usual GUID text forms; an empty or malformed value gives
        /// Guid.Empty.
        /// </summary>
        private static Guid ReadGuid(ElementParameterController parameters, UnlinkedParameterDefinitionType type) =>
            Guid.TryParse(ReadString(parameters, type), out var guid) ? guid : Guid.Empty;

        /// <summary>The plug-in's length parameter in millimetres; where the family has none, the type's own built-in one.</summary>
        private static double ReadLength(ElementParameterController parameters, UnlinkedParameterDefinitionType type, Element elementType, BuiltInParameter typeLength) =>
            parameters.TryGetParameter(type, out var parameter)
                ? parameter.HasValue ? UnitConverter.FeetToMillimeter(parameter.Double) : 0d
                : UnitConverter.FeetToMillimeter(elementType?.get_Parameter(typeLength)?.AsDouble() ?? 0);

        /// <summary>The document as the exchange formats describe it: its project data and levels (heights in millimetres).</summary>
        private static ElementDocument CreateElementDocument(Document document)
        {
            var projectInfo = document.ProjectInformation;
            var uniqueId = projectInfo?.UniqueId ?? string.Empty;
            // A GUID in its hyphenated form is 36 characters, so only the first 36 characters of
            // the unique id are parsed; a shorter or missing id, or one whose start is no GUID,
            // gives Guid.Empty.
            var documentGuid = uniqueId.Length >= 36 && Guid.TryParse(uniqueId.Substring(0, 36), out var guid) ? guid : Guid.Empty;

            // Without project information the project is named after the document title, and all
            // other fields are empty.
            var project = projectInfo is null
                ? new ElementProject(ElementIdentifier.Empty, document.Title, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                    string.Empty, string.Empty, string.Empty, string.Empty)
                : new ElementProject(ElementIdentifierFactory.Create(projectInfo), projectInfo.Name, projectInfo.OrganizationName,
                    projectInfo.OrganizationDescription, projectInfo.BuildingName, projectInfo.Author, projectInfo.Number, projectInfo.Address,
                    projectInfo.ClientName, projectInfo.Status, projectInfo.IssueDate);

            // Every level of the document is taken, not only the ones the elements use, with both
            // elevations converted from feet to millimetres.
            var levels = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>()
                .Select(level => new ElementLevel(ElementIdentifierFactory.Create(level), UnitConverter.FeetToMillimeter(level.Elevation),
                    UnitConverter.FeetToMillimeter(level.ProjectElevation)))
                .ToList();

            return new ElementDocument(documentGuid, project, levels);
        }
    }
}
