/*
 * Panel filling: like GlassFillingElement it carries layer data, filling and outline, but it also
 * requires MaterialData, checked after the base constructor has validated origin, layer data,
 * filling and contour.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class PanelFillingElement : FillingElement
{
    #region Constructors

    public PanelFillingElement(
        FenestrationElementOrigin origin,
        MaterialData materialData,
        LayerData layerData,
        Filling filling,
        IReadOnlyList<Vector2> fillingContour) : base(origin, layerData, filling, fillingContour)
    {
        MaterialData = materialData ?? throw new ArgumentNullException(nameof(materialData));
    }

    #endregion

    #region Properties

    public MaterialData MaterialData { get; }

    #endregion
}
