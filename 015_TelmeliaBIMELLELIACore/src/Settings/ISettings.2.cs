namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    /// <summary>
    /// Settings type that copies its values from another instance of the same type.
    /// </summary>
    public interface ISettings<in T> where T : ISettings<T>, new()
    {
        void ApplyFrom(T fromSettings);
    }
}
