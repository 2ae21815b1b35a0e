/*
 * Combines four wall-section profiles into shared Z limits and a depth reference, counting only
 * profiles whose IsValid returns true. Each result is computed on its first request and cached in
 * a nullable field. Later changes to the profiles are therefore not reflected.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

public sealed class SectionElementSynchronizedContainer
{
  private float? _minimalMaxZ;
  private float? _maximalMinZ;
  private float? _reference;

  public WallSectionProfile Left { get; }
  public WallSectionProfile Top { get; }
  public WallSectionProfile Right { get; }
  public WallSectionProfile Bottom { get; }

  public SectionElementSynchronizedContainer(WallSectionProfile left, WallSectionProfile top, WallSectionProfile right, WallSectionProfile bottom)
  {
    Left = left ?? throw new ArgumentNullException(nameof(left));
    Top = top ?? throw new ArgumentNullException(nameof(top));
    Right = right ?? throw new ArgumentNullException(nameof(right));
    Bottom = bottom ?? throw new ArgumentNullException(nameof(bottom));
  }

  public float GetMinimalMaxZ()
  {
    if (_minimalMaxZ.HasValue)
    {
      return _minimalMaxZ.Value;
    }

    // This takes the smallest MaxZ among the valid profiles. If none is valid, the result stays
    // float.MinValue.
    var minimalMax = float.MinValue;
    // For example, with Left valid at MaxZ 5, Top invalid and Right valid at 3, the result is 3.
    minimalMax = Left.IsValid() && (minimalMax == float.MinValue || Left.MaxZ < minimalMax) ? Left.MaxZ : minimalMax;
    minimalMax = Top.IsValid() && (minimalMax == float.MinValue || Top.MaxZ < minimalMax) ? Top.MaxZ : minimalMax;
    minimalMax = Right.IsValid() && (minimalMax == float.MinValue || Right.MaxZ < minimalMax) ? Right.MaxZ : minimalMax;
    minimalMax = Bottom.IsValid() && (minimalMax == float.MinValue || Bottom.MaxZ < minimalMax) ? Bottom.MaxZ : minimalMax;
    _minimalMaxZ = minimalMax;
    return _minimalMaxZ.Value;
  }

  public float GetMaximalMinZ()
  {
    if (_maximalMinZ.HasValue)
    {
      return _maximalMinZ.Value;
    }

    // Takes the largest MinZ among the valid profiles. For example, MinZ values 1 and 2 give 2,
    // and with no valid profile the result stays float.MinValue.
    var maximalMin = float.MinValue;
    maximalMin = Left.IsValid() && Left.MinZ > maximalMin ? Left.MinZ : maximalMin;
    maximalMin = Top.IsValid() && Top.MinZ > maximalMin ? Top.MinZ : maximalMin;
    maximalMin = Right.IsValid() && Right.MinZ > maximalMin ? Right.MinZ : maximalMin;
    maximalMin = Bottom.IsValid() && Bottom.MinZ > maximalMin ? Bottom.MinZ : maximalMin;
    _maximalMinZ = maximalMin;
    return _maximalMinZ.Value;
  }

  /// <summary>
  /// Offsets are measured from the deepest valid profile, so any valid profile's own depth gives
  /// zero or a negative value.
  /// </summary>
  public float CalculateOffsetByDepth(float currentDepth)
  {
    if (_reference.HasValue)
    {
      return currentDepth - _reference.Value;
    }

    var depths = new List<float>();

    if (Left.IsValid())
    {
      depths.Add(Left.Depth);
    }

    if (Top.IsValid())
    {
      depths.Add(Top.Depth);
    }

    if (Right.IsValid())
    {
      depths.Add(Right.Depth);
    }

    if (Bottom.IsValid())
    {
      depths.Add(Bottom.Depth);
    }

    // For example, valid depths 10 and 40 set the reference to 40, and a current depth of 10 then
    // returns −30. With no valid profile, Max throws InvalidOperationException and the reference
    // stays unset.
    _reference = depths.Max();
    return currentDepth - _reference.Value;
  }
}
