namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    /// <summary>The tessellation result type.</summary>
    internal enum ElementType
    {
        /// <summary>A standard tesselation of polygons. Will use 3 vertices per polygon.</summary>
        Polygons = 0,

        /// <summary>Same as Polygons, but the data will also contain the polygon adjacency graph.</summary>
        ConnectedPolygons = 1,

        /// <summary>Returns a list of contours with the shape outline.</summary>
        BoundaryContours = 2
    }
}
