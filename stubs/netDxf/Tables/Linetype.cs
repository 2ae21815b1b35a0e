// Replacement for netDxf's Linetype (not the real netDxf library): an LTYPE table record with its dash pattern.
using System;
using System.Collections.Generic;
using System.Linq;

namespace netDxf.Tables
{
    public sealed class Linetype
    {
        public Linetype(string name)
            : this(name, Enumerable.Empty<LinetypeSegment>())
        {
        }

        public Linetype(string name, IEnumerable<LinetypeSegment> segments)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            if (segments == null)
                throw new ArgumentNullException(nameof(segments));
            Name = name;
            Segments = segments.ToList();
        }

        public string Name { get; }

        public string Description { get; set; } = string.Empty;

        public IReadOnlyList<LinetypeSegment> Segments { get; }

        /// <summary>The sum of the absolute segment lengths: the length of one repetition of the pattern.</summary>
        public double Length => Segments.Sum(segment => Math.Abs(segment.Length));

        public static Linetype ByLayer => new Linetype("ByLayer");

        public static Linetype ByBlock => new Linetype("ByBlock");

        public static Linetype Continuous => new Linetype("Continuous") { Description = "Solid line" };

        internal bool IsByLayer => string.Equals(Name, "ByLayer", StringComparison.OrdinalIgnoreCase);
    }
}
