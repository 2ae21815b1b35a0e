/*
 * Names SimpleAsBim database parameters with fixed numbers from 1 to 43.
 */
namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data;

/// <summary>
/// No member has the value 0, so default(SimpleAsBimDatabaseParameterValue) has no name.
/// Enum.IsDefined returns false for it.
/// </summary>
public enum SimpleAsBimDatabaseParameterValue
{
    Subseries = 1,
    GlazingVar = 2,
    GasketVar = 3,
    RulePackage = 4,
    BaseProfile = 5,
    SashProfileLeft = 6,
    SashProfileRight = 7,
    FrameInsertionLeft = 8,
    FrameInsertionRight = 9,
    FrameInsertion2Left = 10,
    FrameInsertion2Right = 11,
    SashInsertionLeft = 12,
    SashInsertionRight = 13,
    SashInsertion2Left = 14,
    SashInsertion2Right = 15,
    SashTypeLeft = 16,
    SashTypeRight = 17,
    GlassLeft = 18,
    GlassRight = 19,
    CwProfile1 = 20,
    CwProfile2 = 21,
    CwProfile3 = 22,
    CwProfile4 = 23,
    CwProfile5 = 24,
    CwProfile6 = 25,
    CwProfile7 = 26,
    CwProfile8 = 27,
    CwProfile9 = 28,
    CwProfile10 = 29,
    CwProfile11 = 30,
    CwProfile12 = 31,
    CwProfile13 = 32,
    CwProfile14 = 33,
    CwProfile15 = 34,
    CwProfile16 = 35,
    SupplierShort = 36,
    SupplierFq = 37,
    Material = 38,
    PanelLeft = 39,
    PanelRight = 40,
    Rmg = 41,
    GlazingVar2 = 42,
    BottomConfiguration = 43
}
