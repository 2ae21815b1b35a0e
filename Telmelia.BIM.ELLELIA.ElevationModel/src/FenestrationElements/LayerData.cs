/*
 * Holds a depth position and per-perspective depth span values. DepthAxis is not range-checked,
 * and an empty override dictionary is accepted; only a null dictionary is rejected.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class LayerData
{
    #region Constructors

    public LayerData(float depthAxis, IReadOnlyDictionary<SectionPerspective, float> depthSpanOverride)
    {
        DepthAxis = depthAxis;
        DepthSpanOverride = depthSpanOverride ?? throw new ArgumentNullException(nameof(depthSpanOverride));
    }

    #endregion

    #region Properties

    public float DepthAxis { get; }
    public IReadOnlyDictionary<SectionPerspective, float> DepthSpanOverride { get; }

    #endregion
}
