/*
 * Holds the preselection items for one lift-and-slide segment: an optional item for each
 * horizontal side and a required vertical item. The constructor only stores its arguments. A null
 * vertical item throws ArgumentNullException, while null horizontal items are stored as null.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
public sealed class LiftAndSlideSegment
{
    public PreselectionItem? HorizontalSide1PreselectionItem { get; }
    public PreselectionItem? HorizontalSide2PreselectionItem { get; }
    public PreselectionItem VerticalPreselectionItem { get; }
    public LiftAndSlideSegment(PreselectionItem? horizontalSide1PreselectionItem, PreselectionItem? horizontalSide2PreselectionItem, PreselectionItem verticalPreselectionItem)
    {
        HorizontalSide1PreselectionItem = horizontalSide1PreselectionItem;
        HorizontalSide2PreselectionItem = horizontalSide2PreselectionItem;
        VerticalPreselectionItem = verticalPreselectionItem ?? throw new ArgumentNullException(nameof(verticalPreselectionItem));
    }
}
