/*
 * Pairs an old and a new value for change events. Changed compares references, so for a value-type
 * TType the two separately boxed copies always differ.
 */
using System;

namespace Telmelia.BIM.Shared.MVVM
{
    public sealed class ObjectInterchangedArguments<TType> : EventArgs
    {
        public ObjectInterchangedArguments(TType previousObject, TType replacingObject)
        {
            PreviousObject = previousObject;
            ReplacingObject = replacingObject;
        }

        public TType PreviousObject { get; }

        public TType ReplacingObject { get; }

        public bool Changed()
        {
            return !ReferenceEquals(PreviousObject, ReplacingObject);
        }
    }
}
