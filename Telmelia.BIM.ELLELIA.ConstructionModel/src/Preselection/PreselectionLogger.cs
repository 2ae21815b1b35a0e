/*
 * Collects one text line per observed preselection step and, on completion, writes them all to the
 * logger as a single Info message. Lines build up in a list across OnNext calls. OnCompleted emits
 * and clears that list, so one instance can serve several runs, while OnError rethrows the
 * exception it receives.
 */
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection
{
    public sealed class PreselectionLogger : IObserver<PreselectionLoggerArgument>
    {
        private readonly Telmelia.BIM.Shared.Logging.Logger _logger;

        private readonly List<string> _logMessages = new List<string>();

        public PreselectionLogger(Telmelia.BIM.Shared.Logging.Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void OnNext(PreselectionLoggerArgument value)
        {
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Uses one dash more than the loop counter, so a counter of 2 gives "---".
            string loopListCounterSeperator = new string('-', value.LoopListCounter + 1);

            string sectionText = " Section";

            string basicValuesMessage = $" Id={value.SectionId} IsInstanceMirrored={value.IsInstanceMirrored} LoopListIndex={value.LoopListCounter}";

            // Row is taken from the point's Y and Column from its X.
            string locationValues = $" Row={value.ArrayPosition.Y} Column={value.ArrayPosition.X} Success={value.Success}";

            string logMessage = loopListCounterSeperator + sectionText + basicValuesMessage + locationValues;

            _logMessages.Add(logMessage);
        }

        public void OnError(Exception error)
        {
            throw error;
        }

        public void OnCompleted()
        {
            // The message starts with "Preselection" and a blank line, followed by the collected
            // lines, one per line.
            _logger.AddMessage("Preselection" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, _logMessages), LoggerPriority.Info);
            _logMessages.Clear();
        }
    }
}
