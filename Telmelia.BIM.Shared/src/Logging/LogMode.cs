/*
 * Output targets for logging: none, debug, trace or console.
 */
namespace Telmelia.BIM.Shared.Logging
{
    public enum LogMode
    {
        None,
        Debug,
        Trace,
        Console
    }
}
