using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

/// <summary>
/// Contravariant T lets a factory for a base fenestration element type serve where one for a
/// derived type is expected.
/// </summary>
public interface IGdxFactory<in T> where T : FenestrationElement
{
    /// <summary>
    /// Matrix3x2 holds a 2D affine transform: rotation and scale plus translation.
    /// </summary>
    Matrix3x2 CoordinateSystem { get; }
    SectionGeometryGdxConverter SectionGeometryConverter { get; }
    IEnumerable<Node> CreateGdxNodes(T renderData);
}
