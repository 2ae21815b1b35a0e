/*
 * Immutable pair of a minimum and a maximum; the constructor stores both as given, without
 * checking their order.
 */
using System;

namespace Telmelia.BIM.Shared.DataModel {
    public readonly struct Range<T> where T : struct {
        public T Minimum { get; }
        public T Maximum { get; }

        public Range(T minimum, T maximum) {
            Minimum = minimum;
            Maximum = maximum;
        }
    }
}
