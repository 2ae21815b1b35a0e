namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>
    /// The parameters the plug-in writes to and reads from Revit elements. They are "unlinked": not bound to a shared
    /// parameter file, but found on an element by their name (or, for the few Revit's own, by the built-in
    /// parameter). <see cref="UnlinkedParameterDefinitionFactory"/> holds the definition of each.
    /// </summary>
    public enum UnlinkedParameterDefinitionType
    {
        // Placement
        FamilySillHeight,
        FamilyCurrentElevationHeight,

        // Marks (Revit's own)
        ElementMark,
        ElementTypeMark,

        // Elevation instance (per placed element)
        InstanceGuid,
        Description,
        Location,
        ElementIdIdentifier,

        // Elevation (per family type)
        Quantity,
        ElevationIdentifier,
        ElevationArticleNumberIdentifier,
        ElevationNameIdentifier,
        ElevationDescriptionIdentifier,
        ElevationNoteIdentifier,
        ElevationPositionIdentifier,
        ElevationWorkspaceIdentifier,
        ElevationConstructionElementLabelIdentifier,
        ElevationFabricationPartNumberIdentifier,
        ElevationRoomNumberIdentifier,
        ElevationRoomNameIdentifier,
        ElevationSidemarkIdentifier,
        ElevationFabricationIncludedInPrefabricationIdentifier,
        AngleOpeningIdentifier,
        AngleWallIdentifier,
        HandingIdentifier,
        ProductNumberIdentifier,
        GlazingIdentifier,
        GlassStructureIdentifier,
        WindowTypeInformationIdentifier,
        WindowProtectionTypeInformationIdentifier,
        ConstructionWidthIdentifier,
        ConstructionHeightIdentifier,
        DesignWidthIdentifier,
        DesignHeightIdentifier,
        SupplierIdentifier,
        SystemIdentifier,
        UValueIdentifier,
        WeightIdentifier,
        CalculationPriceIdentifier,
        OfferPriceIdentifier,
        CurrencyIdentifier,

        // Origin and bookkeeping of generated families (hidden from the user)
        ElementOriginType,
        ElevationVersionGuid,
        ElevationPreviousVersionGuid,
        ElevationOriginGuid,
        ElevationEplGuid,
        ProjectGuid,
        GridXml,
        ElementCreatorPlugin,
        FamilyTimeStamp,
        FamilyVersion,
        DraftingViewIdentifier,
    }
}
