using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Helper;

public sealed class CrossSectionLineManipulator
{
    private readonly FieldAbsolutes _constructionAbsolutes;

    public CrossSectionLineManipulator(FieldAbsolutes constructionAbsolutes)
    {
        _constructionAbsolutes = constructionAbsolutes ?? throw new ArgumentNullException(nameof(constructionAbsolutes));
    }

    /// <summary>
    /// This is an iterator, so the null check and the bounding box only run when enumeration
    /// starts. Example: P0.X 100 and width 900 give a position of 400, which is negated for the
    /// Right perspective. Math.Round rounds midpoints to even.
    /// </summary>
    public IEnumerable<CrossSectionLine> CreateCrossSectionLines(FillingRenderElement fillingElement, SectionPerspective perspective)
    {
        if (fillingElement == null)
            throw new ArgumentNullException(nameof(fillingElement));

        var fillingElementBoundingBox = fillingElement.BoundingBox();

        // VERTICAL
        var verticalOffset = Math.Round(fillingElementBoundingBox.Width * 1f / 3f);
        var verticalPosition = (int)(fillingElementBoundingBox.P0.X + verticalOffset);

        yield return new CrossSectionLine(Alignment.Vertical)
        {
            Position = perspective == SectionPerspective.Right ? -verticalPosition : verticalPosition,
        };

        // HORIZONTAL
        var horizontalOffset = Math.Round(fillingElementBoundingBox.Height * 1f / 3f);
        var horizontalPosition = (int)(fillingElementBoundingBox.P0.Y + horizontalOffset);

        yield return new CrossSectionLine(Alignment.Horizontal)
        {
            Position = horizontalPosition,
        };
    }

    /// <summary>
    /// Shifts the line so it sits at least 20 units inside the union box of all filling elements.
    /// An empty list throws here, and an empty union throws in Complete.
    /// </summary>
    public void KeepCrossSectionLineInElevationBounds(
        CrossSectionLine crossSectionLine,
        IReadOnlyList<FillingRenderElement> fillingElements,
        SectionPerspective perspective)
    {
        if (crossSectionLine == null)
            throw new ArgumentNullException(nameof(crossSectionLine));
        if (fillingElements == null)
            throw new ArgumentNullException(nameof(fillingElements));
        if (fillingElements.Count == 0)
            throw new ArgumentException("Value cannot be an empty collection.", nameof(fillingElements));

        var boundings = RenderElementBoundingBoxCalculator.Complete(fillingElements);

        // The x and y coordinates are mirrored in the right section view for cross section lines so that
        // the render elements are directly above or beside their cross section line peak, 
        // instead of 2mm above/616,5mm beside like we'd have to handle that scenario otherwise.
        // The above also means that if we have the right perspective camera orientation, we have to mirror the bounding box too.
        // So we do not have to mirror the cross sections lines arrows, which makes lots of things easier.
        if (perspective == SectionPerspective.Right &&
            crossSectionLine.Alignment == Alignment.Vertical)
        {
            boundings = InvertRect(boundings);
        }

        var delta = GetCrossSectionLineDelta(boundings, crossSectionLine.Alignment, crossSectionLine.Position);
        if (delta != null)
            crossSectionLine.Position += delta.Value;
    }

    private Rectangle2 InvertRect(Rectangle2 fillingRect)
    {
        var a = GeometricalFunctions.MirrorAlongYAxis(new Vector2(fillingRect.P0.X, fillingRect.P0.Y));
        var b = GeometricalFunctions.MirrorAlongYAxis(new Vector2(fillingRect.P0.X + fillingRect.Width, fillingRect.P0.Y + fillingRect.Height));
        return new Rectangle2(a, b);
    }

    /// <summary>
    /// Clamps to the whole elevation first, then to each element whose node extent the line
    /// crosses. Corrections accumulate in element order, so a later element can undo an earlier
    /// shift. The result is written back only once, at the end.
    /// </summary>
    public void KeepCrossSectionLineInInsertionBounds(
        CrossSectionLine crossSectionLine,
        IReadOnlyList<FillingRenderElement> fillingElements,
        SectionPerspective perspective)
    {
        if (crossSectionLine == null)
            throw new ArgumentNullException(nameof(crossSectionLine));
        if (fillingElements == null)
            throw new ArgumentNullException(nameof(fillingElements));
        if (fillingElements.Count == 0)
            throw new ArgumentException("Value cannot be an empty collection.", nameof(fillingElements));

        KeepCrossSectionLineInElevationBounds(crossSectionLine, fillingElements, perspective);

        var position = crossSectionLine.Position;
        foreach (var renderElement in fillingElements)
        {
            var surfaces = renderElement.LinkedData.OfType<Surface>().ToArray();
            // Elements without linked Surface data never constrain the line.
            if (surfaces.Length == 0)
                continue;

            var nodeIndices = PointBounds.Create(surfaces.SelectMany(element => element.GetNodes()).ToList());
            var maxNodePoint = _constructionAbsolutes[nodeIndices.Max];
            var minNodePoint = _constructionAbsolutes[nodeIndices.Min];

            var boundings = renderElement.BoundingBox();
            switch (crossSectionLine.Alignment)
            {
                case Alignment.Vertical:
                    {
                        // Bounds are exclusive: a line on or outside the node extent leaves this
                        // element alone. Inside a switch, continue moves to the next element of
                        // the foreach.
                        if (position <= minNodePoint.X || position >= maxNodePoint.X)
                            continue;

                        break;
                    }
                case Alignment.Horizontal:
                    {
                        if (position <= minNodePoint.Y || position >= maxNodePoint.Y)
                            continue;

                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(Alignment), crossSectionLine.Alignment, null);
            }

            // The x and y coordinates are mirrored in the right section view for cross section lines so that
            // the render elements are directly above or beside their cross section line peak, 
            // instead of 2mm above/616,5mm beside like we'd have to handle that scenario otherwise.
            // The above also means that if we have the right perspective camera orientation, we have to mirror the bounding box too.
            // So we do not have to mirror the cross sections lines arrows, which makes lots of things easier.
            if (perspective == SectionPerspective.Right &&
                crossSectionLine.Alignment == Alignment.Vertical)
            {
                boundings = InvertRect(boundings);
            }

            // Uses the running position, not crossSectionLine.Position, which stays stale until
            // the loop ends.
            var delta = GetCrossSectionLineDelta(boundings, crossSectionLine.Alignment, position);
            if (delta != null)
                position += delta.Value;
        }

        crossSectionLine.Position = position;
    }

    /// <summary>
    /// Returns the shift that puts the position at least spaceRestriction inside the box on the
    /// line's axis, or null if it already is. With P0.X 100 and width 500, 110 gives +10 and 590
    /// gives -10. If the box is narrower than twice the margin, the lower edge wins. The cast
    /// truncates toward zero.
    /// </summary>
    private int? GetCrossSectionLineDelta(Rectangle2 boundings, Alignment crossSectionLineAlignment, int crossSectionLinePosition, int spaceRestriction = 20)
    {
        switch (crossSectionLineAlignment)
        {
            case Alignment.Vertical:
                {
                    if (boundings.P0.X + spaceRestriction > crossSectionLinePosition)
                        return (int)(boundings.P0.X + spaceRestriction - crossSectionLinePosition);
                    if (boundings.P0.X + boundings.Width - spaceRestriction < crossSectionLinePosition)
                        return (int)(boundings.P0.X + boundings.Width - spaceRestriction - crossSectionLinePosition);
                    return null;
                }
            case Alignment.Horizontal:
                {
                    if (boundings.P0.Y + spaceRestriction > crossSectionLinePosition)
                        return (int)(boundings.P0.Y + spaceRestriction - crossSectionLinePosition);
                    if (boundings.P0.Y + boundings.Height - spaceRestriction < crossSectionLinePosition)
                        return (int)(boundings.P0.Y + boundings.Height - spaceRestriction - crossSectionLinePosition);
                    return null;
                }
        }
        throw new ArgumentOutOfRangeException(nameof(crossSectionLineAlignment), crossSectionLineAlignment, null);
    }
}
