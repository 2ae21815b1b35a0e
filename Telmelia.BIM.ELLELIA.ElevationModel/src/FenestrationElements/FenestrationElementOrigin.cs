/*
 * Records where an element came from: the grid elements it was derived from and a status Guid.
 * Both are stored as given; a default Guid is accepted, and the collection is held by reference,
 * not copied.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class FenestrationElementOrigin
{
    #region Constructors

    public FenestrationElementOrigin(IReadOnlyCollection<IReadableGridElement> affectedData, Guid statusData)
    {
        AffectedData = affectedData ?? throw new ArgumentNullException(nameof(affectedData));
        StatusData = statusData;
    }

    #endregion

    #region Properties

    public IReadOnlyCollection<IReadableGridElement> AffectedData { get; }
    public Guid StatusData { get; }

    #endregion
}
