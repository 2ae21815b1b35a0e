/*
 * Logger.Subscribe sends this to a new observer, carrying only the Logger.
 */
namespace Telmelia.BIM.Shared.Logging
{
    public sealed class SubscribedLogArgument : LogArgument
    {
        public SubscribedLogArgument(Logger logger)
            : base(logger)
        {
        }
    }
}
