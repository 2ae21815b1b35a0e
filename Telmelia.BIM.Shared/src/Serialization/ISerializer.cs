/*
 * Turns an object of type T into a string.
 */
namespace Telmelia.BIM.Shared.Serialization
{
    public interface ISerializer
    {
        string Serialize<T>(T dataModel);
    }
}
