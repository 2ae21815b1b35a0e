/*
 * Pairs an MTL material id, which must not be null, with its colour, including the alpha set by a
 * d line.
 */
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.IFC.ObjLoader
{
    public sealed class Material
    {
        public string Id { get; }

        public Color Color { get; }

        public Material(string id, Color color)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Color = color;
        }
    }
}
