// A replacement for Microsoft.Xaml.Behaviors.DefaultTriggerAttribute, not the real library: written from
// its callers in 005 RevitDialogs (SettingsView, ProgressIndicatorView), which create one to name the
// default trigger type for a target type.
using System;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Names the trigger type used by default for elements of a target type, with the trigger's parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DefaultTriggerAttribute : Attribute
    {
        public DefaultTriggerAttribute(Type targetType, Type triggerType, params object[] parameters)
        {
            if (targetType == null) throw new ArgumentNullException(nameof(targetType));
            if (triggerType == null) throw new ArgumentNullException(nameof(triggerType));
            if (!typeof(TriggerBase).IsAssignableFrom(triggerType))
            {
                throw new ArgumentException($"{triggerType.FullName} is no {nameof(TriggerBase)}.", nameof(triggerType));
            }
        }
    }
}
