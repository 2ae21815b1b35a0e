using System;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.ElevationModel
{
    /// <summary>
    /// Represents an update to a <see cref="IReadableElevationElement"/> (or one of its derivatives).
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class UpdateElement<T>
        where T : class
    {
        /// <summary>
        /// Pairs an element with its update state. Element may not be null, so ToString can format
        /// it without checks.
        /// </summary>
        public UpdateElement(UpdateState state, T element)
        {
            State = state;
            Element = element ?? throw new ArgumentNullException(nameof(element));
        }

        /// <summary>
        /// Gets the affected <see cref="IReadableElevationElement"/>.
        /// </summary>
        public T Element { get; }

        /// <summary>
        /// The <see cref="UpdateState"/> of the current <see cref="Element"/>.
        /// </summary>
        public UpdateState State { get; }

        public override string ToString()
        {
            // Uses the name of the enum member, so an unnamed numeric State value would give null
            // here.
            string stateName = Enum.GetName(State.GetType(), State)!;
            string elementText = Element.ToString()!;
            return $"{stateName} {elementText}";
        }
    }
}
