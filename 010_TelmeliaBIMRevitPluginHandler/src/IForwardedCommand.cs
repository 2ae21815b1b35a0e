using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.PluginHandler.Environment;

namespace Telmelia.BIM.Revit.PluginHandler {

    /// <summary>
    /// Interface for classes which are forwarded to by the <see cref="StartForwarding"/> function.
    /// </summary>
    public interface IForwardedCommand {
        /// <summary>
        /// Executes the forwarded command.
        /// </summary>
        /// <param name="parameter">The including parameter.</param>
        /// <returns>The result of the action.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="parameter"/> is <c>null</c>.</exception>
        /// <exception cref="TelmeliaException"> An telmelia exception occurred during the execution.</exception>
        ForwardedCommandResult Execute(ForwardedCommandParameter parameter);

        /// <summary>
        /// Checks if the forwarded command is available for current <see cref="ForwardedCommandParameter"/>.
        /// </summary>
        /// <param name="parameter">The including parameter.</param>
        /// <returns><c>true</c> if the command is available, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="parameter"/> is <c>null</c>.</exception>
        bool IsCommandAvailable(ForwardedCommandParameter parameter);
    }
}
