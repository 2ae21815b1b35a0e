/*
 * Abstract base for fillings, adding depth layer data, the Filling record and its outline to the
 * origin and identity from FenestrationElement. All three are required; the contour's point count
 * is not checked, so an empty outline is accepted.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public abstract class FillingElement : FenestrationElement
{
    #region Constructors

    protected FillingElement(
        FenestrationElementOrigin origin,
        LayerData layerData,
        Filling filling,
        IReadOnlyList<Vector2> fillingContour) : base(origin)
    {
        LayerData = layerData ?? throw new ArgumentNullException(nameof(layerData));
        Filling = filling ?? throw new ArgumentNullException(nameof(filling));
        FillingContour = fillingContour ?? throw new ArgumentNullException(nameof(fillingContour));
    }

    #endregion

    #region Properties

    public LayerData LayerData { get; }
    public Filling Filling { get; }
    public IReadOnlyList<Vector2> FillingContour { get; }

    #endregion
}
