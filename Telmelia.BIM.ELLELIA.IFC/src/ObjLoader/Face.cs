/*
 * Holds the corner indices of one OBJ face in the order they appear in the file.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.IFC.ObjLoader
{
    public sealed class Face
    {
        public List<Index> Indices { get; } = new List<Index>();
    }
}
