/*
 * Builds an XML tree for one preselection run in which each section nests under the last
 * successful section one loop level up. On completion, the whole document goes to the shared
 * logger as one message. Clearing the document then lets the next OnNext begin a fresh tree.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Logger
{
    public sealed class PreselectionXmlLogger : IObserver<PreselectionSectionArgument>
    {
        private readonly Shared.Logging.Logger _logger;

        private XDocument? _currentDocument;
        /// <summary>
        /// Maps a loop level to the element that sections of the next level attach to; key -1 holds
        /// the root.
        /// </summary>
        private readonly Dictionary<int, XElement> _layer = new Dictionary<int, XElement>();

        public PreselectionXmlLogger(Shared.Logging.Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void OnNext(PreselectionSectionArgument value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            if (_currentDocument == null)
            {
                _currentDocument = new XDocument();
                _layer.Clear();

                var root = new XElement("SectionPreselection");
                _layer[-1] = root;
                _currentDocument.Add(root);
            }

            var sectionElement = new XElement("Section");
            sectionElement.Add(new XAttribute("Id", value.SectionId));
            sectionElement.Add(new XAttribute("IsInstanceMirrored", value.IsInstanceMirrored));
            sectionElement.Add(new XAttribute("LoopListIndex", value.LoopListCounter));
            sectionElement.Add(new XAttribute("ItemGuid", value.Guid));
            sectionElement.Add(new XAttribute("Row", value.ArrayPosition.Y));
            sectionElement.Add(new XAttribute("Column", value.ArrayPosition.X));
            sectionElement.Add(new XAttribute("Success", value.Success));
            // The lookup needs an entry for the level above: level 0 attaches to the root, but a
            // level-2 section that arrives before any successful level-1 section throws
            // KeyNotFoundException.
            _layer[value.LoopListCounter - 1].Add(sectionElement);

            // A failed section is written but not stored, so later deeper sections still nest
            // under the last success at this level.
            if (value.Success)
            {
                _layer[value.LoopListCounter] = sectionElement;
            }
        }

        public void OnError(Exception error)
        {
            throw error;
        }

        public void OnCompleted()
        {
            _logger.AddMessage(_currentDocument.ToString(), LoggerPriority.Standard);
            _currentDocument = null;
        }
    }
}
