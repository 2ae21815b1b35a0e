/*
 * Glass filling that adds nothing to FillingElement; its type alone sets it apart from
 * PanelFillingElement, which also requires MaterialData.
 */
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class GlassFillingElement : FillingElement
{
    #region Constructors

    public GlassFillingElement(
        FenestrationElementOrigin origin,
        LayerData layerData,
        Filling filling,
        IReadOnlyList<Vector2> fillingContour) : base(origin, layerData, filling, fillingContour)
    {
    }

    #endregion
}
