/*
 * Contract for turning one fenestration element into exchange graph nodes: callers check Supports
 * first, then pass the placement matrix to CreateNodes.
 */
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

public interface IFenestrationElementGdxFactory
{
    public bool Supports(FenestrationElement fenestrationElement);
    public IEnumerable<Node> CreateNodes(Matrix3x2 coordinateSystem, FenestrationElement fenestrationElement);
}
