/*
 * Holds, without setters, the data for one model section of the exchange. That data is the section
 * file path, the cut line and perspective, the drawing's origin and bounding, and a door or a
 * window opening with its symbol list. The two static factories are the guarded ways to build one.
 * Each requires its own opening path and symbol list to be non-null, passes null for the other
 * variant, and sets CompleteGlazing to true. The public constructor checks only path and cross
 * section line, so a section built directly may carry both variants, neither, or a false
 * CompleteGlazing.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.Utils;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    /// <summary>
    /// Describes the model exchange elements.
    /// </summary>
    public sealed class ModelSection
    {
        /// <summary>
        /// Creates an instance by door variant.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="origin"></param>
        /// <param name="crossSectionLine"></param>
        /// <param name="perspective"></param>
        /// <param name="bounding"></param>
        /// <param name="pathDoorOpening"></param>
        /// <param name="doorOpeningSymbols"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static ModelSection CreateWithDoorSwing(
            string path,
            Vector2 origin,
            CrossSectionLine crossSectionLine,
            SectionPerspective perspective,
            Rectangle2 bounding,
            string pathDoorOpening,
            IReadOnlyList<OpeningSymbol> doorOpeningSymbols)
        {
            // These checks repeat the constructor's null checks for path and cross section line,
            // and add the door-specific checks that the constructor does not make.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (crossSectionLine == null)
            {
                throw new ArgumentNullException(nameof(crossSectionLine));
            }
            if (pathDoorOpening == null)
            {
                throw new ArgumentNullException(nameof(pathDoorOpening));
            }
            if (doorOpeningSymbols == null)
            {
                throw new ArgumentNullException(nameof(doorOpeningSymbols));
            }

            // Window path and symbols are passed as null, so a door section always has
            // PathWindowOpening and WindowOpeningSymbols both null.
            return new ModelSection(
                path, origin, crossSectionLine, perspective, true, bounding, pathDoorOpening, doorOpeningSymbols, null, null);
        }

        /// <summary>
        /// Creates an instance by window variant.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="origin"></param>
        /// <param name="crossSectionLine"></param>
        /// <param name="perspective"></param>
        /// <param name="bounding"></param>
        /// <param name="pathWindowOpening"></param>
        /// <param name="windowOpeningSymbols"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static ModelSection CreateWithWindowSwing(
            string path,
            Vector2 origin,
            CrossSectionLine crossSectionLine,
            SectionPerspective perspective,
            Rectangle2 bounding,
            string pathWindowOpening,
            IReadOnlyList<OpeningSymbol> windowOpeningSymbols)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (crossSectionLine == null)
            {
                throw new ArgumentNullException(nameof(crossSectionLine));
            }
            if (pathWindowOpening == null)
            {
                throw new ArgumentNullException(nameof(pathWindowOpening));
            }
            if (windowOpeningSymbols == null)
            {
                throw new ArgumentNullException(nameof(windowOpeningSymbols));
            }

            // Mirrors the door factory: the door path and symbols are null here, and
            // CompleteGlazing is again fixed to true.
            return new ModelSection(
                path, origin, crossSectionLine, perspective, true, bounding, null, null, pathWindowOpening,
                windowOpeningSymbols);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelSection"/> class.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="origin"></param>
        /// <param name="crossSectionLine"></param>
        /// <param name="perspective"></param>
        /// <param name="completeGlazing"></param>
        /// <param name="bounding"></param>
        /// <param name="pathDoorOpening"></param>
        /// <param name="doorOpeningSymbols"></param>
        /// <param name="pathWindowOpening"></param>
        /// <param name="windowOpeningSymbols"></param>
        public ModelSection(
            string path,
            Vector2 origin,
            CrossSectionLine crossSectionLine,
            SectionPerspective perspective,
            bool completeGlazing,
            Rectangle2 bounding,
            string pathDoorOpening,
            IReadOnlyList<OpeningSymbol> doorOpeningSymbols,
            string pathWindowOpening,
            IReadOnlyList<OpeningSymbol> windowOpeningSymbols)
        {
            // Only path and cross section line are required. The opening paths and symbol lists
            // are stored as given, null included, and the lists are held by the same reference the
            // caller passed.
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Origin = origin;
            CrossSectionLine = crossSectionLine ?? throw new ArgumentNullException(nameof(crossSectionLine));
            Perspective = perspective;
            CompleteGlazing = completeGlazing;
            Bounding = bounding;
            PathDoorOpening = pathDoorOpening;
            DoorOpeningSymbols = doorOpeningSymbols;
            PathWindowOpening = pathWindowOpening;
            WindowOpeningSymbols = windowOpeningSymbols;
        }

        public string Path { get; }

        public Vector2 Origin { get; }

        public CrossSectionLine CrossSectionLine { get; }

        public SectionPerspective Perspective { get; }

        /// <summary>
        /// Both factories set this to true, so only direct construction can make it false.
        /// </summary>
        public bool CompleteGlazing { get; }

        public Rectangle2 Bounding { get; }

        /// <summary>
        /// Null for a section made by CreateWithWindowSwing, so test it, or DoorOpeningSymbols,
        /// before use.
        /// </summary>
        public string PathDoorOpening { get; }

        public IReadOnlyList<OpeningSymbol> DoorOpeningSymbols { get; }

        /// <summary>
        /// Null for a section made by CreateWithDoorSwing.
        /// </summary>
        public string PathWindowOpening { get; }

        public IReadOnlyList<OpeningSymbol> WindowOpeningSymbols { get; }
    }
}
