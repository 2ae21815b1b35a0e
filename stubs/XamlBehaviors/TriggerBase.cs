// A replacement for Microsoft.Xaml.Behaviors.TriggerBase, not the real library: the base type of triggers
// that DefaultTriggerAttribute names (the only use 005 RevitDialogs makes of it).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Base type of the triggers a <see cref="DefaultTriggerAttribute"/> can name.
    /// </summary>
    public abstract class TriggerBase : DependencyObject
    {
    }
}
