using Telmelia.BIM.Revit.Core.FenestrationElements;
using System;

namespace Telmelia.BIM.Revit.Core.Exchange.B2L
{
    /// <summary>
    /// Encapsulates an <see cref="FenestrationElement"/> and stores its ELEVATION export type.
    /// </summary>
    public sealed class ElevationXmlElement<T> where T : class
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElevationXmlElement{T}"/> class.
        /// </summary>
        /// <param name="fenestrationElement">The fenestration element to scrape.</param>
        /// <param name="explicitExported">If true it was a Logikal element, otherwise it is a mere model family(To be used in the elevation export list).</param>
        public ElevationXmlElement(FenestrationElement<T> fenestrationElement, bool explicitExported)
        {
            FenestrationElement = fenestrationElement ?? throw new ArgumentNullException(nameof(fenestrationElement));
            // This flag drives both which element of a type group becomes the template and the
            // ExplicitExported attributes written for the type and each instance.
            ExplicitExported = explicitExported;
        }

        /// <summary>
        /// Gets the fenestration element to scrape.
        /// </summary>
        public FenestrationElement<T> FenestrationElement { get; }

        /// <summary>
        /// Gets a value describing if the element contains a LogiKal-Origin or not.
        /// </summary>
        public bool ExplicitExported { get; }
    }
}
