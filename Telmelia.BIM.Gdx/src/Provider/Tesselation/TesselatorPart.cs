/*
 * Provides the shared tessellation pipeline for one payload type. A node is checked, converted to
 * T by the transformer, tessellated by the subclass into a builder, cleaned up, optionally changed
 * by a caller delegate and then built. Support checks go to the supports function given to the
 * constructor.
 */
using System;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Diagnostics;
using Telmelia.BIM.Gdx.Provider.Tesselation.Manipulation;
using Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
  /// <summary>
  /// Lets callers edit the builder after the built-in cleanup and wireframe step and before the
  /// tessellation is built.
  /// </summary>
  public delegate void MeshManipulation<in T>(T data, PayloadTessellationBuilder builder);

  public abstract class TesselatorPart<T> : ITesselatorPart
  {
    readonly Func<NodePayload, LogiKalSimplificationLevel, bool> _supports;
    readonly Func<NodePayload, T> _transformer;

    #region Constructors

    protected TesselatorPart(Func<NodePayload, LogiKalSimplificationLevel, bool> supports, Func<NodePayload, T> transformer)
    {
      _supports = supports ?? throw new ArgumentNullException(nameof(supports));
      _transformer = transformer ?? throw new ArgumentNullException(nameof(transformer));
    }

    #endregion

    #region Tessellation

    public PayloadTessellation Tesselate(NodePayload node, LogiKalSimplificationLevel level)
    {
      if (node == null)
        throw new ArgumentNullException(nameof(node));
      if (!Enum.IsDefined(typeof(LogiKalSimplificationLevel), level))
        throw new ArgumentOutOfRangeException(nameof(level), "Value should be defined in the LevelOfDetail enum.");

      NodeLog.Instance.Debug($"Begin tessellation of {node}");

      T data = _transformer(node);
      PayloadTessellationBuilder builder = new PayloadTessellationBuilder();
      // The order matters: the subclass fills the builder first, Manipulate then cleans it, and
      // the optional Manipulator sees the cleaned result before the tessellation is built.
      Tesselate(data, level, builder);
      Manipulate(data, level, builder);
      Manipulator?.Invoke(data, builder);
      PayloadTessellation rv = builder.BuildTessellation();

      NodeLog.Instance.Debug($"End tessellation of {node}. Result: {rv}.");
      // An empty result is still returned; it is only logged as a warning.
      if (rv.IsEmpty)
        NodeLog.Instance.Warning($"Suspicious data: {node}. Empty geometry.");
      return rv;
    }

    protected abstract void Tesselate(T data, LogiKalSimplificationLevel lod, PayloadTessellationBuilder builder);

    #endregion

    #region Manipulation

    protected virtual void Manipulate(T data, LogiKalSimplificationLevel lod, PayloadTessellationBuilder builder)
    {
      // Each part's mesh first has its vertices merged within 0.001 and its degenerate faces
      // removed, before any wireframe lines are added.
      foreach (PayloadTessellationPartBuilder partBuilder in builder.PartBuilders)
      {
        MeshManipulator manipulator = new MeshManipulator(partBuilder.GeometryBuilder);
        manipulator.MergeDuplicateVertices(0.001);
        manipulator.RemoveDegenerateFaces();
      }
      
      // A null property or a null strategy skips wireframe generation; by default,
      // SignificantWireframe is used for every input.
      IWireframeStrategy wfStrategy = GetWireframeStrategy?.Invoke(data);
      if (wfStrategy == null)
        return;
      foreach(PayloadTessellationPartBuilder partBuilder in builder.PartBuilders)
      {
        GeometryBuilder geometryBuilder = partBuilder.GeometryBuilder;
        wfStrategy.Modify(ref geometryBuilder);
      }
    }

    #endregion

    #region Properties

    public Func<T, IWireframeStrategy> GetWireframeStrategy { get; set; } = n => SignificantWireframe.Singleton;
    public MeshManipulation<T> Manipulator { get; set; }

    #endregion

    #region ITesselator Members

    public bool Supports(NodePayload node, LogiKalSimplificationLevel lod) =>
      _supports(node, lod);

    #endregion
  }
}
