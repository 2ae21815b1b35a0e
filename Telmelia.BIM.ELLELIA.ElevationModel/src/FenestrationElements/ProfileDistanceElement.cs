/*
 * Carries material, layer data and a set of outlines, with no Filling, article key or connections,
 * unlike ProfileElement. Each inner list of Contours is one outline; the number of outlines and
 * their point counts are not checked, so empty lists are accepted.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class ProfileDistanceElement : FenestrationElement
{
    #region Constructors

    public ProfileDistanceElement(
        FenestrationElementOrigin origin,
        MaterialData materialData,
        LayerData layerData,
        IReadOnlyList<IReadOnlyList<Vector2>> contours) : base(origin)
    {
        MaterialData = materialData ?? throw new ArgumentNullException(nameof(materialData));
        LayerData = layerData ?? throw new ArgumentNullException(nameof(layerData));
        Contours = contours ?? throw new ArgumentNullException(nameof(contours));
    }

    #endregion

    #region Properties

    public MaterialData MaterialData { get; }
    public LayerData LayerData { get; }
    public IReadOnlyList<IReadOnlyList<Vector2>> Contours { get; }

    #endregion
}
