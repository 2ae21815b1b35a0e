/*
 * Immutable record of one section attempt during preselection, handed to the preselection loggers
 * through OnNext.
 */
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Logger
{
    public sealed class PreselectionSectionArgument
    {
        public int SectionId { get; }
        public bool IsInstanceMirrored { get; }
        public int LoopListCounter { get; }
        public Guid Guid { get; }
        /// <summary>
        /// The loggers read X as the column and Y as the row.
        /// </summary>
        public Point ArrayPosition { get; }
        public bool Success { get; }

        public PreselectionSectionArgument(int sectionId, bool isInstanceMirrored, int loopListCounter, Guid guid, Point arrayPosition, bool success)
        {
            SectionId = sectionId;
            IsInstanceMirrored = isInstanceMirrored;
            LoopListCounter = loopListCounter;
            Guid = guid;
            ArrayPosition = arrayPosition;
            Success = success;
        }
    }
}
