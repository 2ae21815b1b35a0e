using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Status
{
    /// <summary>
    /// Arguments provided by <see cref="StatusHandler"/> to provide who the status elements were removed/added for <see cref="StatusType"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Don't document args")]
    public sealed class StatusHandlerArguments
    {
        public StatusHandlerArguments(StatusType statusType, IReadOnlyCollection<FenestrationElement> oldElements, IReadOnlyCollection<FenestrationElement> newElements)
        {
            StatusType = statusType;
            OldElements = oldElements ?? throw new ArgumentNullException(nameof(oldElements));
            NewElements = newElements ?? throw new ArgumentNullException(nameof(newElements));
        }

        /// <summary>
        /// Gets the status type of the observable.
        /// </summary>
        public StatusType StatusType { get; }

        /// <summary>
        /// Gets the elements that were removed for the status.
        /// </summary>
        public IReadOnlyCollection<FenestrationElement> OldElements { get; }

        /// <summary>
        /// Gets the elements that were added for the status.
        /// </summary>
        public IReadOnlyCollection<FenestrationElement> NewElements { get; }

        public IReadOnlyCollection<FenestrationElement> GetChangedElements()
        {
            // Symmetric difference: elements in only one of the two lists. Elements present in
            // both are left out.
            return OldElements.Except(NewElements).Union(NewElements.Except(OldElements)).ToList();
        }
    }
}
