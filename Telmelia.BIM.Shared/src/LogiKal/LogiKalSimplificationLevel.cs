/*
 * Levels from Original (0) to Five (5), so each name matches its numeric value.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    public enum LogiKalSimplificationLevel
    {
        Original,
        One,
        Two,
        Three,
        Four,
        Five
    }
}
