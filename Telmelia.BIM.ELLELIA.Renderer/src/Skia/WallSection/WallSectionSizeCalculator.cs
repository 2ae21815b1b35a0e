/*
 * Computes a bounding rectangle and an insertion point for each of the four sections (left, top,
 * right, bottom) held by the container. The inputs are the block bounds of each section and the
 * strengths, offsets and rebate distance in WallInformation. A section that is not valid yields
 * Rectangle2.Empty with a zero insertion point, and a zero OverallStrength yields a plain
 * depth-by-block-size box. Otherwise left and right go through CalculateVerticalSize and top and
 * bottom through CalculateHorizontalSize, while the ceiling and floor references send top and
 * bottom to CalculateSpecialSize instead. Every path uses the combined section depth and
 * CalculateOffsets.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

using System;

public sealed class WallSectionSizeCalculator
{
    private readonly WallInformation _wallInformation;
    private readonly SectionElementSynchronizedContainer _container;

    public WallSectionSizeCalculator(WallInformation wallInformation, SectionElementSynchronizedContainer container)
    {
        this._wallInformation = wallInformation ?? throw new ArgumentNullException(nameof(wallInformation));
        this._container = container ?? throw new ArgumentNullException(nameof(container));
    }

    /// <summary>
    /// Sizes the top or bottom section under the ceiling or floor reference. It starts from
    /// CalculateHorizontalSize with an outside offset of 0, then shifts the insertion point along X
    /// by DefaultWallHeight, adjusted by the rebate distance and, for a split wall, the exterior
    /// strength. The width is reset to the depth plus twice DefaultWallHeight minus the block's
    /// right edge.
    /// </summary>
    private Rectangle2 CalculateSpecialSize(float insideOffset, bool topOriginSide, out Vector2 insertPoint)
    {
        insertPoint = Vector2.Zero;
        var wallSectionProfile = topOriginSide ? _container.Top : _container.Bottom;
        if (!wallSectionProfile.IsValid())
        {
            return Rectangle2.Empty;
        }

        var blockBounding = wallSectionProfile.Blocks.CalculateBoundings();
        // The combined depth is the maximal min Z minus the minimal max Z; for example, 300 and
        // 100 give 200.
        var combinedSectionDepth = _container.GetMaximalMinZ() - _container.GetMinimalMaxZ();
        if (_wallInformation.OverallStrength == 0)
        {
            // This zero-strength case matches CalculateTopSize and CalculateBottomSize. Because
            // depth = maxMinZ − minMaxZ, the X value here equals −GetMinimalMaxZ(), and Y is 0 for
            // top or minus the block height for bottom.
            insertPoint = new Vector2(combinedSectionDepth - _container.GetMaximalMinZ(), topOriginSide ? 0 : -blockBounding.Height);
            return new Rectangle2(Vector2.Zero, new Vector2(combinedSectionDepth, -blockBounding.Height));
        }

        // The callers pass topOriginSide so that CalculateHorizontalSize detects the ceiling or
        // floor reference and uses insideOffset alone, with no split-wall maximum.
        var crossSectionLineRect = CalculateHorizontalSize(combinedSectionDepth, blockBounding, insideOffset, 0, topOriginSide, out insertPoint);
        float lcWidth;
        if (_wallInformation.UseExteriorReference)
        {
            // A negative rebate that reaches past the exterior strength adds only
            // DefaultWallHeight; for example, rebate -50 with exterior strength 30 takes this
            // branch. Otherwise the rebate is subtracted as well and, for a split wall, the
            // exterior strength too.
            if (_wallInformation.RebateDistance < 0 &&
                -_wallInformation.RebateDistance > _wallInformation.ExteriorStrength)
            {
                insertPoint = new Vector2(insertPoint.X + WallInformation.DefaultWallHeight, insertPoint.Y);
            }
            else
            {
                insertPoint = new Vector2(
                    insertPoint.X + WallInformation.DefaultWallHeight - _wallInformation.RebateDistance -
                    (_wallInformation.WallSplit ? _wallInformation.ExteriorStrength : 0), insertPoint.Y);
            }
            lcWidth = combinedSectionDepth + 2 * WallInformation.DefaultWallHeight - blockBounding.P1.X;
            return new Rectangle2(new Vector2(crossSectionLineRect.P0.X, crossSectionLineRect.P0.Y), new Vector2(lcWidth, crossSectionLineRect.P1.Y));
        }

        // offsetX is how far the overall strength plus the block's right edge exceeds the depth.
        // The insertion point moves left by offsetX and then right by DefaultWallHeight plus the
        // smaller of the rebate and offsetX. Example: strength 300, depth 200 and right edge 50
        // give offsetX 150, and a rebate of 40 gives a net shift of DefaultWallHeight − 110.
        var offsetX = _wallInformation.OverallStrength - combinedSectionDepth + blockBounding.P1.X;
        var xWithOffset = insertPoint.X - offsetX;
        insertPoint = _wallInformation.RebateDistance < offsetX ? new Vector2(xWithOffset + WallInformation.DefaultWallHeight + _wallInformation.RebateDistance, insertPoint.Y) : new Vector2(xWithOffset + WallInformation.DefaultWallHeight + offsetX, insertPoint.Y);

        lcWidth = combinedSectionDepth + 2 * WallInformation.DefaultWallHeight - blockBounding.P1.X;
        return new Rectangle2(crossSectionLineRect.P0, new Vector2(lcWidth, crossSectionLineRect.P1.Y));
    }

    public Rectangle2 CalculateLeftSize(out Vector2 insertPoint)
    {
        insertPoint = Vector2.Zero;
        if (!_container.Left.IsValid())
        {
            return Rectangle2.Empty;
        }

        var blockBounding = _container.Left.Blocks.CalculateBoundings();
        var combinedSectionDepth = _container.GetMaximalMinZ() - _container.GetMinimalMaxZ();
        if (_wallInformation.OverallStrength == 0)
        {
            // Because depth = maxMinZ − minMaxZ, this Y equals GetMinimalMaxZ(). The right side
            // uses the same Y but starts at the block width instead of 0.
            insertPoint = new Vector2(0, -combinedSectionDepth + _container.GetMaximalMinZ());
            return new Rectangle2(Vector2.Zero, new Vector2(blockBounding.Width, -combinedSectionDepth));
        }

        // The exterior offset counts only for a split wall; otherwise 0 is passed, so only the
        // interior offset takes effect.
        return CalculateVerticalSize(combinedSectionDepth, blockBounding,
            _wallInformation.InteriorLeft,
            _wallInformation.WallSplit ? _wallInformation.ExteriorLeft : 0, true, out insertPoint);
    }

    public Rectangle2 CalculateTopSize(out Vector2 insertPoint)
    {
        insertPoint = Vector2.Zero;
        if (!_container.Top.IsValid())
        {
            return Rectangle2.Empty;
        }

        // The ceiling reference replaces the whole normal path, including the zero-strength case
        // below.
        if (_wallInformation.UseCeilingReference)
        {
            return CalculateSpecialSize(_wallInformation.InteriorTop, true, out insertPoint);
        }

        var blockBounding = _container.Top.Blocks.CalculateBoundings();
        var combinedSectionDepth = _container.GetMaximalMinZ() - _container.GetMinimalMaxZ();
        if (_wallInformation.OverallStrength == 0)
        {
            insertPoint = new Vector2(combinedSectionDepth - _container.GetMaximalMinZ(), 0);
            return new Rectangle2(Vector2.Zero, new Vector2(combinedSectionDepth, -blockBounding.Height));
        }

        return CalculateHorizontalSize(combinedSectionDepth, blockBounding, _wallInformation.InteriorTop,
            _wallInformation.WallSplit ? _wallInformation.ExteriorTop : 0, true, out insertPoint);
    }

    public Rectangle2 CalculateRightSize(out Vector2 insertPoint)
    {
        insertPoint = Vector2.Zero;
        if (!_container.Right.IsValid())
        {
            return Rectangle2.Empty;
        }

        var blockBounding = _container.Right.Blocks.CalculateBoundings();
        var combinedSectionDepth = _container.GetMaximalMinZ() - _container.GetMinimalMaxZ();
        if (_wallInformation.OverallStrength == 0)
        {
            insertPoint = new Vector2(blockBounding.Width, -combinedSectionDepth + _container.GetMaximalMinZ());
            return new Rectangle2(Vector2.Zero, new Vector2(blockBounding.Width, -combinedSectionDepth));
        }

        return CalculateVerticalSize(combinedSectionDepth, blockBounding,
            _wallInformation.InteriorRight,
            _wallInformation.WallSplit ? _wallInformation.ExteriorRight : 0, false, out insertPoint);
    }

    public Rectangle2 CalculateBottomSize(out Vector2 insertPoint)
    {
        insertPoint = Vector2.Zero;
        if (!_container.Bottom.IsValid())
        {
            return Rectangle2.Empty;
        }

        if (_wallInformation.UseFloorReference)
        {
            return CalculateSpecialSize(_wallInformation.InteriorBottom, false, out insertPoint);
        }

        var blockBounding = _container.Bottom.Blocks.CalculateBoundings();
        var combinedSectionDepth = _container.GetMaximalMinZ() - _container.GetMinimalMaxZ();
        if (_wallInformation.OverallStrength == 0)
        {
            insertPoint = new Vector2(combinedSectionDepth - _container.GetMaximalMinZ(), -blockBounding.Height);
            return new Rectangle2(Vector2.Zero, new Vector2(combinedSectionDepth, -blockBounding.Height));
        }

        return CalculateHorizontalSize(combinedSectionDepth, blockBounding, _wallInformation.InteriorBottom,
            _wallInformation.WallSplit ? _wallInformation.ExteriorBottom : 0, false, out insertPoint);
    }

    /// <summary>
    /// Works out the horizontal extent s of a left or right section: DefaultWallHeight plus the
    /// block width plus the larger offset, or only the inside offset if the wall is not split.
    /// Example for an unsplit wall with width 80 and inside offset -30: s = DefaultWallHeight + |30
    /// − 80| = DefaultWallHeight + 50, the same as the initial formula. An inside offset below
    /// -width leaves s at DefaultWallHeight alone.
    /// </summary>
    private Rectangle2 CalculateVerticalSize(float combinedSectionDepth, Rectangle2 blockBounding, float insideOffset, float outsideOffset, bool leftOriginSide, out Vector2 insertPoint)
    {
        var p1 = Vector2.Zero;
        var insideMaxOffset = _wallInformation.WallSplit ? Math.Max(insideOffset, outsideOffset) : insideOffset;
        var s = WallInformation.DefaultWallHeight + blockBounding.Width + insideMaxOffset;
        if (WallInformation.DefaultWallHeight + insideMaxOffset < 0)
        {
            s = WallInformation.DefaultWallHeight + insideMaxOffset;
        }

        // offsetX keeps the negative part of the initial s, so it is unaffected when the branches
        // below replace s.
        var offsetX = s < 0 ? s : 0;

        if (_wallInformation.WallSplit)
        {
            if (insideOffset < -blockBounding.Width || outsideOffset < -blockBounding.Width)
            {
                s = WallInformation.DefaultWallHeight + Math.Abs(insideOffset - outsideOffset);
            }
            else if (insideOffset < 0 && outsideOffset < 0)
            {
                s = WallInformation.DefaultWallHeight + Math.Abs(insideOffset - outsideOffset) + Math.Abs(-Math.Min(insideOffset, outsideOffset) - blockBounding.Width);
            }
        }
        else if (insideOffset < -blockBounding.Width)
        {
            s = WallInformation.DefaultWallHeight;
        }
        else if (insideOffset < 0)
        {
            s = WallInformation.DefaultWallHeight + Math.Abs(-insideOffset - blockBounding.Width);
        }

        // CalculateOffsets returns (y, x), which lands here as (topOffset, width).
        // CalculateHorizontalSize unpacks the same pair as (width, topOffset).
        var (topOffset, width) = CalculateOffsets(combinedSectionDepth);
        float lcWidth;
        // The box height is the overall strength when the depth fits inside it and the depth
        // otherwise. The insertion Y becomes +width or −width to match.
        if (combinedSectionDepth <= _wallInformation.OverallStrength)
        {
            lcWidth = _wallInformation.OverallStrength;
            insertPoint = new Vector2(p1.X - offsetX, p1.Y + width);
        }
        else
        {
            lcWidth = combinedSectionDepth;
            insertPoint = new Vector2(p1.X - offsetX, p1.Y - width);
        }

        // For the right side the insertion X ends at exactly s, since −offsetX + s + offsetX = s.
        if (!leftOriginSide)
        {
            insertPoint = new Vector2(insertPoint.X + s + offsetX, insertPoint.Y);
        }

        // The box runs downward from the origin. Subtracting a negative offsetX widens it by the
        // overhang.
        return new Rectangle2(p1, p1 + new Vector2(s - offsetX, -lcWidth + topOffset));
    }

    private Rectangle2 CalculateHorizontalSize(float combinedSectionDepth, Rectangle2 blockBounding, float insideOffset, float outsideOffset, bool topOriginSide, out Vector2 insertPoint)
    {
        var p1 = Vector2.Zero;

        // && binds tighter than ||, so the flag is true only for top with the ceiling reference or
        // bottom with the floor reference.
        var specialOffset = _wallInformation.UseCeilingReference && topOriginSide || _wallInformation.UseFloorReference && !topOriginSide;
        var insideMaxOffset = _wallInformation.WallSplit && !specialOffset ? Math.Max(insideOffset, outsideOffset) : insideOffset;
        var s = WallInformation.DefaultWallHeight + blockBounding.Height + insideMaxOffset;
        if (WallInformation.DefaultWallHeight + insideMaxOffset < 0)
        {
            s = WallInformation.DefaultWallHeight + insideMaxOffset;
        }

        var offsetX = s < 0 ? s : 0;

        if (_wallInformation.WallSplit && !specialOffset)
        {
            if (insideOffset < -blockBounding.Height || outsideOffset < -blockBounding.Height)
            {
                s = WallInformation.DefaultWallHeight + Math.Abs(insideOffset - outsideOffset);
            }
            else if (insideOffset < 0 && outsideOffset < 0)
            {
                s = WallInformation.DefaultWallHeight + Math.Abs(insideOffset - outsideOffset) + Math.Abs(-Math.Min(insideOffset, outsideOffset) - blockBounding.Height);
            }
        }
        else if (insideOffset < -blockBounding.Height)
        {
            s = WallInformation.DefaultWallHeight;
        }
        else if (insideOffset < 0)
        {
            s = WallInformation.DefaultWallHeight + Math.Abs(-insideOffset - blockBounding.Height);
        }

        // Here width receives CalculateOffsets' y and topOffset receives its x.
        var (width, topOffset) = CalculateOffsets(combinedSectionDepth);
        float lcWidth;
        if (combinedSectionDepth <= _wallInformation.OverallStrength)
        {
            lcWidth = _wallInformation.OverallStrength;
            // The insertion X is −topOffset when the depth fits within the strength and +topOffset
            // otherwise. Y carries the negative overhang offsetX.
            insertPoint = new Vector2(p1.X - topOffset, p1.Y + offsetX);
        }
        else
        {
            lcWidth = combinedSectionDepth;
            insertPoint = new Vector2(p1.X + topOffset, p1.Y + offsetX);
        }

        // For the bottom side the insertion point moves down by s + offsetX.
        if (!topOriginSide)
        {
            insertPoint = new Vector2(insertPoint.X, insertPoint.Y - s - offsetX);
        }

        return new Rectangle2(p1, p1 + new Vector2(lcWidth - width, -s + offsetX));
    }

    /// <summary>
    /// Derives the pair returned as (y, x) from three things: whether the depth fits within the
    /// overall strength, the sign of the rebate, and the exterior reference. Exterior strength
    /// counts only for a split wall. Any component a branch does not set stays 0.
    /// </summary>
    private (float, float) CalculateOffsets(float combinedSectionDepth)
    {
        var exteriorStrength = _wallInformation.WallSplit ? _wallInformation.ExteriorStrength : 0;
        var overallStrength = _wallInformation.OverallStrength;
        var rebateDistance = _wallInformation.RebateDistance;
        var useExteriorReference = _wallInformation.UseExteriorReference;
        var combinedSectionDepthMaxMinZ = _container.GetMaximalMinZ();
        var x = 0.0f;
        var y = 0.0f;
        if (combinedSectionDepth <= overallStrength)
        {
            var exteriorDepth = exteriorStrength + combinedSectionDepth + rebateDistance;
            if (rebateDistance < 0)
            {
                if (useExteriorReference)
                {
                    if (exteriorDepth > overallStrength)
                    {
                        // Example: strength 300, exterior 50, depth 280 and rebate -10 give an
                        // exterior depth of 320, so y = −(280 − 250 − 10) = −20.
                        y = -(combinedSectionDepth - (overallStrength - exteriorStrength) + rebateDistance);
                    }
                    else if (exteriorStrength < -rebateDistance)
                    {
                        // Reached when the negative rebate exceeds the exterior strength; for
                        // example, exterior 20 and rebate -50 give x = y = −30.
                        x = exteriorStrength + rebateDistance;
                        y = x;
                    }
                }
                else
                    y = rebateDistance - combinedSectionDepthMaxMinZ;
            }
            else
            {
                if (useExteriorReference)
                {
                    if (exteriorDepth > overallStrength)
                    {
                        y = overallStrength - exteriorDepth;
                    }
                }
                else if (combinedSectionDepth + rebateDistance > overallStrength)
                {
                    // Example: strength 300, depth 280, rebate 40 and maxMinZ 10 give x = y = 300
                    // − 320 + 10 = −10.
                    x = overallStrength - (combinedSectionDepth + rebateDistance) + combinedSectionDepthMaxMinZ;
                    y = x;
                }
                else if (rebateDistance <= combinedSectionDepthMaxMinZ)
                    y = -combinedSectionDepthMaxMinZ + rebateDistance;
            }
        }
        else if (rebateDistance < 0)
        {
            if (useExteriorReference)
            {
                if (exteriorStrength < -rebateDistance)
                {
                    // overlap is how far the negative rebate exceeds the exterior strength; for
                    // example, exterior 20 and rebate -50 give 30. Both branches set x to this
                    // value, and only the first also sets y.
                    var overlap = -exteriorStrength - rebateDistance;
                    if (overlap + overallStrength > combinedSectionDepth)
                    {
                        x = overlap;
                        // Example: strength 300 and depth 320 give 30 + 300 > 320, so y = −(300 −
                        // 20 + 50 − 320) = −10.
                        y = -(overallStrength - exteriorStrength - rebateDistance - combinedSectionDepth);
                    }
                    else
                    {
                        x = -exteriorStrength - rebateDistance;
                    }
                }
                else
                {
                    y = -exteriorStrength - rebateDistance;
                }
            }
            else if (combinedSectionDepth - combinedSectionDepthMaxMinZ - overallStrength >= -rebateDistance)
            {
                x = combinedSectionDepth - overallStrength + rebateDistance - combinedSectionDepthMaxMinZ;
            }
            else
            {
                y = rebateDistance - overallStrength + combinedSectionDepth - combinedSectionDepthMaxMinZ;
            }
        }
        else
        {
            if (useExteriorReference)
            {
                y = -exteriorStrength - rebateDistance;
            }
            else
            {
                x = combinedSectionDepth - overallStrength + rebateDistance - combinedSectionDepthMaxMinZ;
                // y stays 0 while the rebate is at most maxMinZ; beyond that it becomes maxMinZ −
                // rebate.
                y = rebateDistance <= combinedSectionDepthMaxMinZ ? 0 : -rebateDistance + combinedSectionDepthMaxMinZ;
            }
        }

        // The order is (y, x), and the two callers unpack it under different names.
        return (y, x);
    }
}
