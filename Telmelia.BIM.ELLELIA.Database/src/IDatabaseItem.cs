/*
 * Contract for database-backed items that expose an integer Id.
 */
namespace Telmelia.BIM.ELLELIA.Database
{
    public interface IDatabaseItem
    {
        int Id { get; }
    }
}
