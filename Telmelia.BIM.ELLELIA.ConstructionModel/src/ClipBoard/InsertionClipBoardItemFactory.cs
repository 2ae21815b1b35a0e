/*
 * Captures the insertion settings of a single selected surface together with the construction's
 * current suite, which InsertionClipBoardItem later compares with the paste target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public sealed class InsertionClipBoardItemFactory : ClipBoardItemFactory
{
    public override bool CanCreateFrom(Construction construction, IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (construction == null)
            throw new ArgumentNullException(nameof(construction));
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        // Needs exactly one element, and it must be a Surface; an empty selection or several
        // surfaces return false.
        return elements.Count == 1 && elements.First() is Surface;
    }

    public override ClipBoardItem CreateFrom(Construction construction, IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (construction == null)
            throw new ArgumentNullException(nameof(construction));
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        // Single throws unless exactly one Surface is present, so this depends on CanCreateFrom
        // having returned true first.
        var surface = elements.OfType<Surface>().Single();
        return new InsertionClipBoardItem(construction.ElevationGridPayload.SystemContainer.Suite, surface.SashProfile(), surface.GetColorOverrides(), surface.GetSashType(), surface.GetFilling().FillingType);
    }
}
