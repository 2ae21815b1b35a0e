namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Members after None take consecutive implicit values, so the order fixes their numbers.
    /// </summary>
    public enum ProfileUsageType
    {
        None = 0,
        MainProfile,
        Gasket,
        Accessory,
        Glass,
        OtherProfile,
        GlazingBeads,
        InsertionProfile,
        SashProfile,
        BottomConfiguration,
        // Names other parts use for the same values. 017: elements by usage (ProfileElement: Frame, Ground, Arch,
        // Mullion, Transom, Panel, Glazing), connection sides keyed by usage (ProfileConnectionFactory), geometry
        // axes, debug colours; 021 wall sections; 023 bottom profiles.
        Base = MainProfile,
        BaseProfile = MainProfile,
        BASE_PROFILE = MainProfile,
        Frame = MainProfile,
        FrameProfile = MainProfile,
        Primary = MainProfile,
        BoundaryLayerOutside = MainProfile,
        WALL_POST = MainProfile,
        Ground = BottomConfiguration,
        Metal = BottomConfiguration,
        BOTTOM_PLATE = BottomConfiguration,
        CoumpoundThreshold = BottomConfiguration,
        Arch = OtherProfile,
        Floor = OtherProfile,
        Mullion = SashProfile,
        Profile_Sash = SashProfile,
        BoundaryLayerInside = SashProfile,
        LockedSide = SashProfile,
        CompatibilityFurthest = SashProfile,
        CEILING_PLATE = SashProfile,
        Wing = SashProfile,
        Transom = GlazingBeads,
        GlazingBead = GlazingBeads,
        GlazingBeadProfile = GlazingBeads,
        HEADER = GlazingBeads,
        Panel = InsertionProfile,
        Insertion = InsertionProfile,
        ReferenceConstruction = InsertionProfile,
        GlazingBeadProfileInside = InsertionProfile,
        Glazing = Glass,
    }
}
