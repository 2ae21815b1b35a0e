// Replacement for netDxf's Layer (not the real netDxf library): a LAYER table record.
using System;

namespace netDxf.Tables
{
    public sealed class Layer
    {
        public Layer(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            Name = name;
        }

        public string Name { get; }

        /// <summary>AutoCAD colour index of the layer (7: white/black).</summary>
        public short Color { get; set; } = 7;

        public Linetype Linetype { get; set; } = Linetype.Continuous;

        /// <summary>The layer "0" every drawing has; entities are placed on it unless told otherwise.</summary>
        public static Layer Default => new Layer("0");
    }
}
