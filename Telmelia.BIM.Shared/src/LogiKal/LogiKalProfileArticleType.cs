/*
 * Profile article roles, numbered implicitly from Unknown = 0. InsertionProfileOld (3) and
 * InsertionProfileNew (5) are separate values.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    public enum LogiKalProfileArticleType
    {
        Unknown,
        BaseProfile,
        SashProfile,
        InsertionProfileOld,
        BottomProfile,
        InsertionProfileNew,
        Coupling,
        Doubling,
        WallConnection,
        WoodProfile,
        Substructure,
        WallConnectionSupplier
    }
}
