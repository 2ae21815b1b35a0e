/*
 * Contract for settings that copy their state from another instance of the same type. Clone
 * creates an instance with the required parameterless constructor and fills it through ApplyFrom.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{

    public interface ISettings<in T>
        where T : ISettings<T>, new()
    {
        void ApplyFrom(T fromSettings);
    }

    public static class SettingsExtensions
    {
        public static T Clone<T>(this T fromSettings) where T : ISettings<T>, new()
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            var settings = new T();
            settings.ApplyFrom(fromSettings);

            return settings;
        }
    }
}
