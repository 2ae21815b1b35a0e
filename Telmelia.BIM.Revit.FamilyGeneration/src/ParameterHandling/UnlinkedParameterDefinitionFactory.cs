/*
 * Builds the fixed table of the plug-in's parameter definitions once, keyed by
 * UnlinkedParameterDefinitionType, and hands out the same shared definition objects on every
 * lookup. Most entries are plug-in parameters found by name; the few that carry a BuiltInParameter
 * map onto Revit's own parameters and are found by that instead. Type-level entries hold what a
 * generated family type carries, instance-level ones what varies per placed element, and the
 * hidden entries at the end keep the origin and family data that the collector reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>The definitions of the plug-in's parameters.</summary>
    public static class UnlinkedParameterDefinitionFactory
    {
        /// <summary>
        /// Built in the static initializer; ToDictionary throws on a duplicate type, so listing a
        /// type twice makes the class unusable from its first use, with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly IReadOnlyDictionary<UnlinkedParameterDefinitionType, UnlinkedParameterDefinition> Definitions = CreateDefinitions()
            .ToDictionary(definition => definition.Type);

        /// <summary>All definitions, in the order of <see cref="UnlinkedParameterDefinitionType"/>.</summary>
        public static IReadOnlyList<UnlinkedParameterDefinition> All { get; } = Definitions.Values.OrderBy(definition => definition.Type).ToList();

        /// <summary>
        /// A type without an entry throws ArgumentOutOfRangeException, and
        /// ElementParameterController.TryGetParameter passes that on to its caller.
        /// </summary>
        public static UnlinkedParameterDefinition Create(UnlinkedParameterDefinitionType type) =>
            Definitions.TryGetValue(type, out var definition) ? definition : throw new ArgumentOutOfRangeException(nameof(type), type, null);

        /// <summary>
        /// The null check runs at once, but Select is lazy, so an unknown type only throws when the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<UnlinkedParameterDefinition> Create(IEnumerable<UnlinkedParameterDefinitionType> types)
        {
            if (types is null)
                throw new ArgumentNullException(nameof(types));

            return types.Select(Create);
        }

        /// <summary>
        /// Iterator whose yield order does not matter for All, which sorts by the enum value.
        /// </summary>
        private static IEnumerable<UnlinkedParameterDefinition> CreateDefinitions()
        {
            var text = SpecTypeId.String.Text;
            var integer = SpecTypeId.Int.Integer;
            var length = SpecTypeId.Length;
            var number = SpecTypeId.Number;
            var identity = GroupTypeId.IdentityData;
            var data = GroupTypeId.Data;
            var geometry = GroupTypeId.Geometry;
            var construction = GroupTypeId.Construction;

            // Shorthand for a type-level plug-in parameter that is not built in, visible unless
            // told otherwise.
            UnlinkedParameterDefinition Type(UnlinkedParameterDefinitionType type, string name, ForgeTypeId spec, ForgeTypeId group, bool visible = true) =>
                new UnlinkedParameterDefinition(type, name, spec, group, false, visible);

            // The same for an instance-level parameter.
            UnlinkedParameterDefinition Instance(UnlinkedParameterDefinitionType type, string name, ForgeTypeId spec, ForgeTypeId group, bool visible = true) =>
                new UnlinkedParameterDefinition(type, name, spec, group, true, visible);

            // Placement: the sill height a type was generated for, and the one an instance has now (Revit's own).
            yield return Type(UnlinkedParameterDefinitionType.FamilySillHeight, "TELMELIA_Family_SillHeight", length, GroupTypeId.Constraints);
            // Revit's own sill height: as a built-in definition it is found by
            // INSTANCE_SILL_HEIGHT_PARAM rather than by its name, both in TryGetParameter and when
            // a Revit parameter is matched to its definition.
            yield return new UnlinkedParameterDefinition(UnlinkedParameterDefinitionType.FamilyCurrentElevationHeight, "Sill Height", length,
                GroupTypeId.Constraints, true, true, BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);

            // Mark is per instance and Type Mark per type; both are Revit's own and feed the
            // collector's mark fields.
            yield return new UnlinkedParameterDefinition(UnlinkedParameterDefinitionType.ElementMark, "Mark", text, identity, true, true,
                BuiltInParameter.ALL_MODEL_MARK);
            yield return new UnlinkedParameterDefinition(UnlinkedParameterDefinitionType.ElementTypeMark, "Type Mark", text, identity, false, true,
                BuiltInParameter.ALL_MODEL_TYPE_MARK);

            // The instance GUID is hidden, so wrappers report it as not user-visible; it is also
            // read as the last GUID of the seven-GUID origin.
            yield return Instance(UnlinkedParameterDefinitionType.InstanceGuid, "TELMELIA_Instance_Guid", text, identity, false);
            yield return Instance(UnlinkedParameterDefinitionType.Description, "TELMELIA_Instance_Description", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.Location, "TELMELIA_Instance_Location", text, identity);
            // Stored as an integer, so formatting shows it without decimals.
            yield return Instance(UnlinkedParameterDefinitionType.ElementIdIdentifier, "TELMELIA_Element_Id", integer, identity);

            // The quantity and the elevation's identifier, article number, name, description and
            // note are type-level; the instance-level entries that follow differ per placed
            // element.
            yield return Type(UnlinkedParameterDefinitionType.Quantity, "TELMELIA_Elevation_Quantity", integer, data);
            yield return Type(UnlinkedParameterDefinitionType.ElevationIdentifier, "TELMELIA_Elevation_Identifier", text, identity);
            yield return Type(UnlinkedParameterDefinitionType.ElevationArticleNumberIdentifier, "TELMELIA_Elevation_ArticleNumber", text, identity);
            yield return Type(UnlinkedParameterDefinitionType.ElevationNameIdentifier, "TELMELIA_Elevation_Name", text, identity);
            yield return Type(UnlinkedParameterDefinitionType.ElevationDescriptionIdentifier, "TELMELIA_Elevation_Description", text, identity);
            yield return Type(UnlinkedParameterDefinitionType.ElevationNoteIdentifier, "TELMELIA_Elevation_Note", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationPositionIdentifier, "TELMELIA_Elevation_Position", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationWorkspaceIdentifier, "TELMELIA_Elevation_Workspace", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationConstructionElementLabelIdentifier, "TELMELIA_Elevation_ConstructionElementLabel", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationFabricationPartNumberIdentifier, "TELMELIA_Elevation_FabricationPartNumber", text, data);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationRoomNumberIdentifier, "TELMELIA_Elevation_RoomNumber", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationRoomNameIdentifier, "TELMELIA_Elevation_RoomName", text, identity);
            yield return Instance(UnlinkedParameterDefinitionType.ElevationSidemarkIdentifier, "TELMELIA_Elevation_Sidemark", text, identity);
            // A Yes/No parameter: it is stored as an integer and shown by ParameterValueFormatter
            // as the translated yes or no text.
            yield return Instance(UnlinkedParameterDefinitionType.ElevationFabricationIncludedInPrefabricationIdentifier,
                "TELMELIA_Elevation_IncludedInPrefabrication", SpecTypeId.Boolean.YesNo, data);
            // Angles are formatted through Revit's unit formatting, like lengths and areas.
            yield return Type(UnlinkedParameterDefinitionType.AngleOpeningIdentifier, "TELMELIA_Angle_Opening", SpecTypeId.Angle, geometry);
            yield return Instance(UnlinkedParameterDefinitionType.AngleWallIdentifier, "TELMELIA_Angle_Wall", SpecTypeId.Angle, geometry);
            yield return Type(UnlinkedParameterDefinitionType.HandingIdentifier, "TELMELIA_Handing", text, construction);
            yield return Type(UnlinkedParameterDefinitionType.ProductNumberIdentifier, "TELMELIA_ProductNumber", text, identity);
            yield return Type(UnlinkedParameterDefinitionType.GlazingIdentifier, "TELMELIA_Glazing", text, construction);
            yield return Type(UnlinkedParameterDefinitionType.GlassStructureIdentifier, "TELMELIA_GlassStructure", text, construction);
            yield return Type(UnlinkedParameterDefinitionType.WindowTypeInformationIdentifier, "TELMELIA_WindowTypeInformation", text, construction);
            yield return Type(UnlinkedParameterDefinitionType.WindowProtectionTypeInformationIdentifier, "TELMELIA_WindowProtectionTypeInformation", text, construction);
            yield return Type(UnlinkedParameterDefinitionType.ConstructionWidthIdentifier, "TELMELIA_Construction_Width", length, geometry);
            yield return Type(UnlinkedParameterDefinitionType.ConstructionHeightIdentifier, "TELMELIA_Construction_Height", length, geometry);
            // The design width and height are what the collector reports as an element's size,
            // converted from feet to millimetres; without them it falls back to the type's
            // built-in family width and height.
            yield return Type(UnlinkedParameterDefinitionType.DesignWidthIdentifier, "TELMELIA_Design_Width", length, geometry);
            yield return Type(UnlinkedParameterDefinitionType.DesignHeightIdentifier, "TELMELIA_Design_Height", length, geometry);
            yield return Type(UnlinkedParameterDefinitionType.SupplierIdentifier, "TELMELIA_Supplier", text, identity);
            yield return Type(UnlinkedParameterDefinitionType.SystemIdentifier, "TELMELIA_System", text, identity);
            // Number spec: shown with at most three decimals and no unit conversion.
            yield return Type(UnlinkedParameterDefinitionType.UValueIdentifier, "TELMELIA_UValue", number, data);
            yield return Type(UnlinkedParameterDefinitionType.WeightIdentifier, "TELMELIA_Weight", number, data);
            yield return Type(UnlinkedParameterDefinitionType.CalculationPriceIdentifier, "TELMELIA_Price_Calculation", number, data);
            yield return Type(UnlinkedParameterDefinitionType.OfferPriceIdentifier, "TELMELIA_Price_Offer", number, data);
            yield return Type(UnlinkedParameterDefinitionType.CurrencyIdentifier, "TELMELIA_Price_Currency", text, data);

            // From here on every entry is a hidden type parameter; the origin kind is stored as an
            // integer, which the collector reads back and casts to choose the origin model.
            yield return Type(UnlinkedParameterDefinitionType.ElementOriginType, "TELMELIA_Origin_Type", integer, data, false);
            // The GUIDs are kept as text and parsed back with Guid.TryParse, so an unreadable
            // value becomes Guid.Empty rather than an error.
            yield return Type(UnlinkedParameterDefinitionType.ElevationVersionGuid, "TELMELIA_Origin_VersionGuid", text, data, false);
            yield return Type(UnlinkedParameterDefinitionType.ElevationPreviousVersionGuid, "TELMELIA_Origin_PreviousVersionGuid", text, data, false);
            yield return Type(UnlinkedParameterDefinitionType.ElevationOriginGuid, "TELMELIA_Origin_OriginGuid", text, data, false);
            yield return Type(UnlinkedParameterDefinitionType.ElevationEplGuid, "TELMELIA_Origin_EplGuid", text, data, false);
            yield return Type(UnlinkedParameterDefinitionType.ProjectGuid, "TELMELIA_Origin_ProjectGuid", text, data, false);
            // The grid XML carried by the other named origin kind.
            yield return Type(UnlinkedParameterDefinitionType.GridXml, "TELMELIA_Origin_GridXml", text, data, false);
            yield return Type(UnlinkedParameterDefinitionType.ElementCreatorPlugin, "TELMELIA_Family_CreatorPlugin", text, data, false);
            yield return Type(UnlinkedParameterDefinitionType.FamilyTimeStamp, "TELMELIA_Family_TimeStamp", text, data, false);
            // The family version is an integer; the collector reads 0 where it is absent or has no
            // value.
            yield return Type(UnlinkedParameterDefinitionType.FamilyVersion, "TELMELIA_Family_Version", integer, data, false);
            yield return Type(UnlinkedParameterDefinitionType.DraftingViewIdentifier, "TELMELIA_Family_DraftingView", text, data, false);
        }
    }
}
