/*
 * Base of every elevation element: each keeps a required FenestrationElementOrigin and gets a
 * fresh random Guid at construction, so elements built from the same origin still differ.
 */
using System;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public abstract class FenestrationElement : IUniqueIdentifiable
{
    #region Constructors

    protected FenestrationElement(FenestrationElementOrigin origin)
    {
        Origin = origin ?? throw new ArgumentNullException(nameof(origin));
    }

    #endregion

    #region Methods

    public override string ToString()
    {
        var type = GetType().Name;
        // Format "B" puts the hyphenated Guid inside braces, after the runtime type name.
        var guid = UniqueIdentifier.ToString("B");
        return $"{type} {guid}";
    }

    #endregion

    #region Properties

    public FenestrationElementOrigin Origin { get; }

    public Guid UniqueIdentifier { get; } = Guid.NewGuid();

    #endregion
}
