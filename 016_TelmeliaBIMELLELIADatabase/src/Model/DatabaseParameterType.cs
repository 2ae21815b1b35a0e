namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Numbering starts at 1, so each member's value follows from its position; inserting members
    /// shifts all later values.
    /// </summary>
    public enum DatabaseParameterType
    {
        Subseries = 1,
        GlazingVar,
        GasketVar,
        RulePackage,
        BaseProfile,
        SashProfileLeft,
        SashProfileRight,
        FrameInsertionLeft,
        FrameInsertionRight,
        FrameInsertion2Left,
        FrameInsertion2Right,
        SashInsertionLeft,
        SashInsertionRight,
        SashInsertion2Left,
        SashInsertion2Right,
        SashTypeLeft,
        SashTypeRight,
        GlassLeft,
        GlassRight,
        CwProfile1,
        CwProfile2,
        CwProfile3,
        CwProfile4,
        CwProfile5,
        CwProfile6,
        CwProfile7,
        CwProfile8,
        CwProfile9,
        CwProfile10,
        CwProfile11,
        CwProfile12,
        CwProfile13,
        CwProfile14,
        CwProfile15,
        CwProfile16,
        SupplierShort,
        SupplierFq,
        Material,
        PanelLeft,
        PanelRight,
        Rmg,
        GlazingVar2,
        BottomConfiguration
    }
}
