/*
 * Contract for forwarded commands: Execute runs the command with a parameter, and
 * IsCommandAvailable reports whether it can run.
 */
namespace Telmelia.BIM.Revit.PluginHandler
{
    public interface IForwardedCommand
    {  
        ForwardedCommandResult Execute(ForwardedCommandParameter parameter);

        bool IsCommandAvailable(ForwardedCommandParameter parameter);
    }
}
