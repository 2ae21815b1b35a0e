using System.Drawing;
using System.Numerics;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;

/// <summary>
/// Represents a single line to cut a 3-Dimensional model.
/// </summary>
public sealed class CrossSectionLine : IEquatable<CrossSectionLine>
{
    public CrossSectionLine(Alignment alignment)
    {
        Alignment = alignment;
    }

    /// <summary>
    /// Gets the alignment of the line.
    /// </summary>
    public Alignment Alignment { get; }

    /// <summary>
    /// Gets or sets the position of the line in its current alignment.
    /// </summary>
    public int Position { get; set; }

    /// <summary>
    /// Transforms the line by defined value.
    /// </summary>
    /// <param name="delta">The transformation value.</param>
    public void Transform(Point delta)
    {
        // Only the component across the line moves it. A west-east line moves by X and a
        // south-north line by Y.
        switch(Alignment) {
            case Alignment.WestEast:
                Position += delta.X;
                break;
            case Alignment.SouthNorth:
                Position += delta.Y;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(Alignment), Alignment, null);
        }
    }

    /// <summary>
    /// Gets the values of the line.
    /// </summary>
    public void GetSectionLineValues(
        Vector2 constructionSize,
        out Vector2 start,
        out Vector2 end,
        float resizeValue = 0)
    {
        // Negative sizes are rejected. Zero is allowed and gives a line of length 2 × resizeValue.
        if(constructionSize.X < 0 ||
            constructionSize.Y < 0) {
            throw new ArgumentNullException(nameof(constructionSize));
        }

        // The line is stretched past both construction borders by resizeValue. Example: width 1000
        // and resizeValue 50 give a cut from -50 to 1050.
        switch(Alignment) {
            case Alignment.WestEast:
                start = new Vector2(Position, -resizeValue);
                end = new Vector2(start.X, constructionSize.Y + resizeValue);
                break;
            case Alignment.SouthNorth:
                start = new Vector2(-resizeValue, Position);
                end = new Vector2(constructionSize.X + resizeValue, start.Y);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(Alignment), Alignment, null);
        }
    }

    /// <inheritdoc />
    public bool Equals(CrossSectionLine? other)
    {
        if(other == null) {
            return false;
        }

        if(ReferenceEquals(this, other)) {
            return true;
        }

        // Lines are equal when alignment and position match. The hash covers alignment only, so
        // lines sharing an alignment share a bucket while still comparing unequal.
        return Alignment == other.Alignment &&
               Position == other.Position;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        if(ReferenceEquals(this, obj)) {
            return true;
        }

        return obj is CrossSectionLine other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return HashCodeHelper.Generate(Alignment);
    }
}
