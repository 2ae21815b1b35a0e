/*
 * Holds one object read from a Wavefront OBJ file: its built geometry, group names, material in
 * use, material library files and object name, all starting out empty.
 */
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Core.Geometry;

namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Reader
{
    public sealed class ObjElement
    {
        public GeometryLookup Geometry { get; set; } = GeometryLookup.Empty();

        public List<string> GroupNames { get; } = new List<string>();

        public string Material { get; set; } = string.Empty;

        public List<string> MaterialFiles { get; } = new List<string>();

        public string ObjectName { get; set; } = string.Empty; 
    }
}
