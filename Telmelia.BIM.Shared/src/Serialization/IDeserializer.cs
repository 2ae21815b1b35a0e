/*
 * Turns a string back into an object of the requested type.
 */
namespace Telmelia.BIM.Shared.Serialization
{
    public interface IDeserializer
    {
        T Deserialize<T>(string data);
    }
}
