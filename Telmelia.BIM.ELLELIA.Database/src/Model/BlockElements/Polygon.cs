/*
 * A polygon block element made of primitive parts: transforming clones every part with one matrix,
 * and its bounding box is the union of the parts' boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

/// <summary>
/// Defines a polygon with several elements.
/// </summary>
public sealed class Polygon : BlockElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Polygon"/> class.
    /// </summary>
    /// <param name="elements">The elements.</param>
    public Polygon(IReadOnlyList<PrimitiveElement> elements)
    {
        Elements = elements ?? throw new ArgumentNullException(nameof(elements));
    }

    /// <summary>
    /// Gets the elements.
    /// </summary>
    public IReadOnlyList<PrimitiveElement> Elements { get; }

    /// <inheritdoc />
    public override BlockElement CloneTransformed(Matrix3x2 transformationMatrix)
    {
        // OfType keeps only clones that are PrimitiveElement instances, skipping nulls, so the new
        // polygon can hold fewer parts.
        var clonedElements = Elements
            .Select(polygonPart => polygonPart.CloneTransformed(transformationMatrix))
            .OfType<PrimitiveElement>()
            .ToList();
        return new Polygon(clonedElements);
    }

    /// <inheritdoc />
    public override bool TryGetExtremeValues(out Vector2 min, out Vector2 max)
    {
        // Seeds are set to opposite extremes so the first reported box replaces them.
        min = new Vector2(float.MaxValue);
        max = new Vector2(float.MinValue);
        if (Elements.Count == 0)
        {
            return false;
        }

        foreach (var polygonPart in Elements)
        {
            if (polygonPart.TryGetExtremeValues(out var primitiveMin, out var primitiveMax))
            {
                // Example: part boxes (0,0)-(2,1) and (1,-1)-(3,0) give (0,-1)-(3,1).
                min = Vector2.Min(min, primitiveMin);
                max = Vector2.Max(max, primitiveMax);
            }
        }

        // True once the list is non-empty, even when no part reported extremes and the seeds
        // remain.
        return true;
    }
}
