using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml
{
    /// <summary>
    /// Struct controlling the definition of vertexes.
    /// - Circle vertex : PointOnArc != 0 , IsArc = true
    /// </summary>
    public struct LKVertex
    {
        #region Constructor
        public LKVertex(Point3D endPoint)
        {
            EndPoint = endPoint;
            // PointOnArc is set to the zero point only as a filler for straight corners; test
            // IsArc rather than comparing PointOnArc to zero, since an arc may legitimately pass
            // through the origin.
            PointOnArc = Point3D.ZeroPoint3D;
            IsArc = false;
        }

        /// <summary>
        /// Any corner built with a point on its arc is marked as an arc, even when that point is
        /// the zero point.
        /// </summary>
        public LKVertex(Point3D endPoint, Point3D pointOnArc)
        {
            EndPoint = endPoint;
            PointOnArc = pointOnArc;
            IsArc = true;
        }
        #endregion
        #region Property
        /// <summary>
        ///  End point of vertex.
        /// </summary>
        public Point3D EndPoint { get; }

        /// <summary>
        ///  Point on arc of vertex. PointOnArc == 0, means vertex without circle
        /// </summary>
        public Point3D PointOnArc { get; }

        /// <summary>
        /// is circle vertex
        /// </summary>
        public bool IsArc { get; }

        #endregion



    }
}
