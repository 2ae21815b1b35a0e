namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    /// WPF settings stored in Settings-file.
    /// </summary>
    /// <typeparam name="T"><see cref="ISettings{T}"/></typeparam>
    public interface ISettings<in T>
        where T : ISettings<T>, new()
    {
        /// <summary>
        /// Update settings from already existing settings object.
        /// </summary>
        /// <param name="fromSettings">Settings from where settings are coppied.</param>
        void ApplyFrom(T fromSettings);
    }
}
