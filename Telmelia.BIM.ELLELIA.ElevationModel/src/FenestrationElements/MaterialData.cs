/*
 * Pairs a material type with a color for each SectionPerspective. The enum value is stored
 * unchecked, and the color dictionary may be empty but not null; it is held by reference.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class MaterialData
{
    #region Constructors

    public MaterialData(
        LogiKalMaterialType material,
        IReadOnlyDictionary<SectionPerspective, ModelColor> colors)
    {
        Material = material;
        Colors = colors ?? throw new ArgumentNullException(nameof(colors));
    }

    #endregion

    #region Properties

    public LogiKalMaterialType Material { get; }
    public IReadOnlyDictionary<SectionPerspective, ModelColor> Colors { get; }

    #endregion
}
