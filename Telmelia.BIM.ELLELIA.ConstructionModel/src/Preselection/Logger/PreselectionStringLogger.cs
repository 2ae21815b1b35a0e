/*
 * Buffers one text line per reported section and writes them all to the shared logger as a single
 * message headed "Preselection" when OnCompleted is called. The buffer is then cleared, so one
 * instance can log several runs in a row.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Logger
{
    public sealed class PreselectionStringLogger : IObserver<PreselectionSectionArgument>
    {
        private readonly Shared.Logging.Logger _logger;
        private readonly List<string> _logMessages = new List<string>();

        public PreselectionStringLogger(Shared.Logging.Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void OnNext(PreselectionSectionArgument value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // The dash count grows with the loop level, e.g. LoopListCounter 2 gives "---", so
            // nested sections appear indented.
            var marginText = new string('-', value.LoopListCounter + 1);
            var sectionText = " Section";
            var specificItems = $" Id={value.SectionId} IsInstanceMirrored={value.IsInstanceMirrored} LoopListIndex={value.LoopListCounter}";
            var message = marginText + sectionText + specificItems + $" Row={value.ArrayPosition.Y} Column={value.ArrayPosition.X} Success={value.Success}";

            _logMessages.Add(message);
        }

        public void OnError(Exception error)
        {
            // Rethrows the reported error instead of logging it.
            throw error;
        }

        public void OnCompleted()
        {
            _logger.AddMessage("Preselection" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, _logMessages), LoggerPriority.Standard);
            _logMessages.Clear();
        }
    }
}
