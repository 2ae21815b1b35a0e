/*
 * Builds the render elements for the four sides of a two-layer wall section drawing, one side per
 * override: left and right lay the wall along the x axis, top and bottom along the y axis. Each
 * side reads its profile from the shared Container and returns an empty list when that profile is
 * not valid. When OverallStrength is zero, a side returns only its block elements, translated to
 * origin. Otherwise it draws an exterior and an interior wall rectangle and adds lettered
 * measurement lines. It then appends the profile's blocks, translated to a section origin placed
 * past the wall height plus the larger of that side's interior and exterior offsets. Top and
 * bottom first hand off to ceiling or floor variants when the matching reference flag is set, and
 * bottom also merges rotated sill blocks into its profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

/// <summary>
/// Draws the wall as two separate layers: the exterior layer at the origin edge and the interior
/// layer at the far edge of OverallStrength.
/// </summary>
public sealed class TwoWallSectionPartFactory : WallSectionPartFactory
{
    /// <summary>
    /// Passes all inputs straight to the base; the side methods read them back through
    /// WallInformation, SillInformation and Container.
    /// </summary>
    public TwoWallSectionPartFactory(WallInformation wallInformation, SillInformation sillInformation, SectionElementSynchronizedContainer container)
        : base(wallInformation, sillInformation, container)
    {
    }

    /// <summary>
    /// Lays the left section out toward larger x. The wall runs from origin.X over
    /// DefaultWallHeight. The exterior layer spans y from origin.Y toward smaller y by
    /// ExteriorStrength, and the interior layer spans from origin.Y minus OverallStrength back
    /// toward origin.Y by InteriorStrength.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateLeft(Vector2 origin)
    {
        WallSectionProfile wallSectionProfile = Container.Left;
        if (!wallSectionProfile.IsValid())
        {
            // An invalid profile yields an empty list rather than null.
            return new List<RenderElement>();
        }

        IReadOnlyList<BlockElement> blocks = wallSectionProfile.Blocks;

        // Block elements wall only
        if (WallInformation.OverallStrength == 0)
        {
            // With no wall thickness only the profile is drawn: its blocks are placed directly at
            // origin, with no wall rectangles or measurements.
            return GetTranslatedSectionRenderElement(blocks, origin);
        }

        // Both reference points sit at the wall end in x and differ only in y: one at the full
        // thickness, one at the exterior layer's inner edge. The base helper uses them with the
        // profile depth to give the section's y start.
        Vector2 maxPoint = new Vector2(origin.X + WallInformation.DefaultWallHeight, origin.Y - WallInformation.OverallStrength);
        Vector2 minPoint = new Vector2(origin.X + WallInformation.DefaultWallHeight, origin.Y - WallInformation.ExteriorStrength);
        // The section starts past the wall end by the larger of the two left offsets, so the block
        // profile clears whichever layer's offset is longer.
        float xOffsetSectionStart = origin.X + WallInformation.DefaultWallHeight + Math.Max(WallInformation.InteriorLeft, WallInformation.ExteriorLeft);
        float yOffsetSectionStart = CalculateYTranslationSection(maxPoint, minPoint, wallSectionProfile.Depth);
        Vector2 newOrigin = new Vector2(xOffsetSectionStart, yOffsetSectionStart);

        // Paint wall and measurements
        List<RenderElement> retVal = new List<RenderElement>();

        // Interior only
        int maxOffset = Math.Max(WallInformation.InteriorLeft, WallInformation.ExteriorLeft);
        // Each layer is lengthened by the gap between the larger offset and its own, so that layer
        // end plus its own offset lands on the section start. Example: InteriorLeft 10 and
        // ExteriorLeft 30 give maxOffset 30, interiorOffset 20 and exteriorOffset 0. The interior
        // layer then ends at height+20 and measures 10 more, while the exterior ends at height and
        // measures 30, so both reach height+30.
        int interiorOffset = maxOffset - WallInformation.InteriorLeft;
        // The interior layer's reference corner lies at the far side of the full thickness, and
        // its rectangle grows back toward origin.Y.
        Vector2 interiorWallOrigin = new Vector2(origin.X, origin.Y - WallInformation.OverallStrength);
        List<Vector2> interiorWallElement = new List<Vector2>
            {
                new(interiorWallOrigin.X, interiorWallOrigin.Y),
                new(interiorWallOrigin.X, interiorWallOrigin.Y + WallInformation.InteriorStrength),
                new(interiorWallOrigin.X + WallInformation.DefaultWallHeight + interiorOffset, interiorWallOrigin.Y + WallInformation.InteriorStrength),
                new(interiorWallOrigin.X + WallInformation.DefaultWallHeight + interiorOffset, interiorWallOrigin.Y)
            };
        retVal.Add(new WallRenderElement(interiorWallElement));

        // Exterior only
        int exteriorOffset = maxOffset - WallInformation.ExteriorLeft;
        List<Vector2> exteriorWallElement = new List<Vector2>
            {
                new(origin.X, origin.Y),
                new(origin.X, origin.Y - WallInformation.ExteriorStrength),
                new(origin.X + WallInformation.DefaultWallHeight + exteriorOffset, origin.Y - WallInformation.ExteriorStrength),
                new(origin.X + WallInformation.DefaultWallHeight + exteriorOffset, origin.Y)
            };
        retVal.Add(new WallRenderElement(exteriorWallElement));

        // A measures the full thickness at mid wall height, from origin.Y minus OverallStrength to
        // origin.Y, whatever the two layer strengths add up to.
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X + WallInformation.DefaultWallHeight / 2f, origin.Y - WallInformation.OverallStrength), new Vector2(origin.X + WallInformation.DefaultWallHeight / 2f, origin.Y), "A"));
        // E and F run along each layer's outer y edge, from the section start back to that layer's
        // end, so they show InteriorLeft and ExteriorLeft respectively.
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(interiorWallOrigin.X + WallInformation.DefaultWallHeight + interiorOffset + WallInformation.InteriorLeft, interiorWallOrigin.Y), new Vector2(interiorWallOrigin.X + WallInformation.DefaultWallHeight + interiorOffset, interiorWallOrigin.Y), "E"));
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X + WallInformation.DefaultWallHeight + exteriorOffset + WallInformation.ExteriorLeft, origin.Y), new Vector2(origin.X + WallInformation.DefaultWallHeight + exteriorOffset, origin.Y), "F"));

        // Blocks are appended after the walls and measurements, positioned at newOrigin rather
        // than origin.
        IReadOnlyList<RenderElement> blockElements = GetTranslatedSectionRenderElement(blocks, newOrigin);
        retVal.AddRange(blockElements);

        return retVal;
    }

    /// <summary>
    /// Same scheme as the left side, turned onto the y axis. The layers span x from origin.X, with
    /// the exterior layer over ExteriorStrength and the interior layer ending at OverallStrength.
    /// The wall runs toward smaller y over DefaultWallHeight.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateTop(Vector2 origin)
    {
        WallSectionProfile wallSectionProfile = Container.Top;
        if (!wallSectionProfile.IsValid())
        {
            return new List<RenderElement>();
        }

        IReadOnlyList<BlockElement> blocks = wallSectionProfile.Blocks;
        // These points are computed before the ceiling check because CreateTopCeiling receives
        // them as well.
        Vector2 maxPoint = new Vector2(origin.X + WallInformation.OverallStrength, origin.Y - WallInformation.DefaultWallHeight);
        Vector2 minPoint = new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y - WallInformation.DefaultWallHeight);

        // The ceiling reference is checked before the zero-thickness case, so a set flag returns
        // the ceiling variant even when OverallStrength is zero.
        if (WallInformation.UseCeilingReference)
        {
            return CreateTopCeiling(origin, maxPoint, minPoint);
        }

        // Block elements wall only
        if (WallInformation.OverallStrength == 0)
        {
            return GetTranslatedSectionRenderElement(blocks, origin);
        }

        // The section's y start lies beyond the wall end by the larger of InteriorTop and
        // ExteriorTop. Its x start comes from the base helper, using the two layer edges at the
        // wall end.
        float yOffsetSectionStart = origin.Y - WallInformation.DefaultWallHeight - Math.Max(WallInformation.InteriorTop, WallInformation.ExteriorTop);
        float xOffsetSectionStart = CalculateXTranslationSection(maxPoint, minPoint, wallSectionProfile.Depth);

        // For wall section and wall, translate in body y direction for length of the wall height
        Vector2 newOrigin = new Vector2(xOffsetSectionStart, yOffsetSectionStart);

        List<RenderElement> retVal = new List<RenderElement>();

        // For visuals create Wall and Section height dimension
        int maxOffset = Math.Max(WallInformation.InteriorTop, WallInformation.ExteriorTop);
        // This is the same equalising rule as on the left side: each layer is extended so that its
        // end, minus its own top offset, reaches the section's y start.
        int interiorOffset = maxOffset - WallInformation.InteriorTop;
        Vector2 interiorWallOrigin = new Vector2(origin.X + WallInformation.OverallStrength, origin.Y);
        List<Vector2> interiorWallElement = new List<Vector2>
            {
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y),
                new Vector2(interiorWallOrigin.X - WallInformation.InteriorStrength, interiorWallOrigin.Y),
                new Vector2(interiorWallOrigin.X - WallInformation.InteriorStrength, interiorWallOrigin.Y - WallInformation.DefaultWallHeight - interiorOffset),
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y - WallInformation.DefaultWallHeight - interiorOffset),
            };
        retVal.Add(new WallRenderElement(interiorWallElement));


        int exteriorOffset = maxOffset - WallInformation.ExteriorTop;
        List<Vector2> exteriorWallElement = new List<Vector2>
            {
                new Vector2(origin.X, origin.Y),
                new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y),
                new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y - WallInformation.DefaultWallHeight - exteriorOffset),
                new Vector2(origin.X, origin.Y - WallInformation.DefaultWallHeight - exteriorOffset),
            };
        retVal.Add(new WallRenderElement(exteriorWallElement));

        retVal.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y - WallInformation.DefaultWallHeight - interiorOffset),
            new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y - WallInformation.DefaultWallHeight - interiorOffset - WallInformation.InteriorTop), "I"));

        retVal.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(origin.X, origin.Y - WallInformation.DefaultWallHeight - exteriorOffset),
            new Vector2(origin.X, origin.Y - WallInformation.DefaultWallHeight - exteriorOffset - WallInformation.ExteriorTop), "J"));

        // Blocks are appended last, at the section origin.
        retVal.AddRange(GetTranslatedSectionRenderElement(blocks, newOrigin));
        return retVal;
    }

    /// <summary>
    /// Mirrors the top case toward larger y. It also merges sill blocks into the profile and can
    /// add sill and rebate measurements.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateBottom(Vector2 origin)
    {
        WallSectionProfile wallSectionProfile = Container.Bottom;
        if (!wallSectionProfile.IsValid())
        {
            return new List<RenderElement>();
        }

        // These points are computed before the floor check because CreateBottomFloor receives them
        // as well.
        Vector2 maxPoint = new Vector2(origin.X + WallInformation.OverallStrength, origin.Y + WallInformation.DefaultWallHeight);
        Vector2 minPoint = new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y + WallInformation.DefaultWallHeight);

        // The floor reference is checked before the zero-thickness path, so a set flag returns the
        // floor variant and skips the sill merge below.
        if (WallInformation.UseFloorReference)
        {
            return CreateBottomFloor(origin, maxPoint, minPoint);
        }

        IReadOnlyList<BlockElement> blocks = wallSectionProfile.Blocks;
        // Sill blocks are created with a rotation of PI/2 radians and appended after the profile's
        // own blocks. Both the zero-thickness path and the normal path use this combined list.
        List<BlockElement> augmentedBlocks = [.. blocks, .. CreateSillBlockElements(Matrix3x2.CreateRotation(MathF.PI/2))];

        //Maximum X point of element profile
        float xOffsetSectionStart = CalculateXTranslationSection(maxPoint, minPoint, wallSectionProfile.Depth);
        // The section's y start lies past the wall end by the larger of InteriorBottom and
        // ExteriorBottom.
        float yOffsetSectionStart = origin.Y + WallInformation.DefaultWallHeight + Math.Max(WallInformation.InteriorBottom, WallInformation.ExteriorBottom);

        // For wall section and wall, translate in body y direction for length of the wall height
        Vector2 newOrigin = new Vector2(xOffsetSectionStart, yOffsetSectionStart);

        // Paint wall and measurements
        List<RenderElement> retVal = new List<RenderElement>();

        // Block elements wall only
        if (WallInformation.OverallStrength == 0)
        {
            // In the zero-thickness path, the sill measurements are anchored at the section's x
            // start but at origin.Y, while the augmented blocks themselves are placed at origin.
            newOrigin = new Vector2(xOffsetSectionStart, origin.Y);
            if (SillInformation.LedgeAvailable)
            {
                CreateSillMeasurements(retVal, newOrigin);
            }

            retVal.AddRange(GetTranslatedSectionRenderElement(augmentedBlocks, origin));
            return retVal;
        }

        // Sill measurements enter the list before the wall rectangles, and only when a ledge is
        // available.
        if (SillInformation.LedgeAvailable)
        {
            CreateSillMeasurements(retVal, newOrigin);
        }
        var maxOffset = Math.Max(WallInformation.InteriorBottom, WallInformation.ExteriorBottom);

        var interiorOffset = maxOffset - WallInformation.InteriorBottom;
        // As on top, the interior layer is anchored at x equal to OverallStrength and extends back
        // by InteriorStrength.
        Vector2 interiorWallOrigin = new Vector2(origin.X + WallInformation.OverallStrength, origin.Y);
        List<Vector2> interiorWallElement = new List<Vector2>
            {
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y),
                new Vector2(interiorWallOrigin.X - WallInformation.InteriorStrength, interiorWallOrigin.Y),
                new Vector2(interiorWallOrigin.X - WallInformation.InteriorStrength, interiorWallOrigin.Y + WallInformation.DefaultWallHeight + interiorOffset),
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y + WallInformation.DefaultWallHeight + interiorOffset),
            };
        retVal.Add(new WallRenderElement(interiorWallElement));

        // Each layer is extended by the gap between maxOffset and its own bottom offset, so its
        // end plus that offset meets the section's y start.
        int exteriorOffset = maxOffset - WallInformation.ExteriorBottom;
        List<Vector2> exteriorWallElement = new List<Vector2>
            {
                new Vector2(origin.X, origin.Y),
                new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y),
                new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y + WallInformation.DefaultWallHeight + exteriorOffset),
                new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight + exteriorOffset),
            };
        retVal.Add(new WallRenderElement(exteriorWallElement));

        // K and L run along each layer's outer x edge, from the section start back to that layer's
        // end.
        retVal.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y + WallInformation.DefaultWallHeight + interiorOffset + WallInformation.InteriorBottom),
            new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y + WallInformation.DefaultWallHeight + interiorOffset), "K"));

        retVal.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight + exteriorOffset + WallInformation.ExteriorBottom),
            new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight + exteriorOffset), "L"));

        // D shows RebateDistance at the layer ends. With the exterior reference it is measured
        // from x = ExteriorStrength toward larger x, at the exterior layer's end y. Otherwise it
        // is measured back from x = OverallStrength toward smaller x, at the interior layer's end
        // y.
        if (WallInformation.UseExteriorReference)
        {
            retVal.Add(WallMeasurementRenderElement.CreateLine(
                new Vector2(origin.X + WallInformation.ExteriorStrength, origin.Y + WallInformation.DefaultWallHeight + exteriorOffset),
                new Vector2(origin.X + WallInformation.ExteriorStrength + WallInformation.RebateDistance, origin.Y + WallInformation.DefaultWallHeight + exteriorOffset), "D"));
        }
        else
        {
            retVal.Add(WallMeasurementRenderElement.CreateLine(
                new Vector2(interiorWallOrigin.X - WallInformation.RebateDistance, interiorWallOrigin.Y + WallInformation.DefaultWallHeight + interiorOffset), 
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y + WallInformation.DefaultWallHeight + interiorOffset), "D"));
        }

        // Profile and sill blocks are appended last, at the section origin.
        retVal.AddRange(GetTranslatedSectionRenderElement(augmentedBlocks, newOrigin));

        return retVal;
    }

    /// <summary>
    /// Mirror of the left side toward smaller x. The wall runs from origin.X back over
    /// DefaultWallHeight, and the section sits beyond it by the larger of InteriorRight and
    /// ExteriorRight.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateRight(Vector2 origin)
    {
        WallSectionProfile wallSectionProfile = Container.Right;
        if (!wallSectionProfile.IsValid())
        {
            return new List<RenderElement>();
        }

        IReadOnlyList<BlockElement> blocks = wallSectionProfile.Blocks;

        // Block elements wall only
        if (WallInformation.OverallStrength == 0)
        {
            return GetTranslatedSectionRenderElement(blocks, origin);
        }

        // As on the left, both points share the wall-end x and feed the base helper for the
        // section's y start.
        Vector2 maxPoint = new Vector2(origin.X - WallInformation.DefaultWallHeight, origin.Y - WallInformation.OverallStrength);
        Vector2 minPoint = new Vector2(origin.X - WallInformation.DefaultWallHeight, origin.Y - WallInformation.ExteriorStrength);
        float xOffsetSectionStart = origin.X - WallInformation.DefaultWallHeight - Math.Max(WallInformation.InteriorRight, WallInformation.ExteriorRight);
        float yOffsetSectionStart = CalculateYTranslationSection(maxPoint, minPoint, wallSectionProfile.Depth);

        // For wall section and wall, translate in body y direction for length of the wall height
        Vector2 newOrigin = new Vector2(xOffsetSectionStart, yOffsetSectionStart);
        // Paint wall and measurements
        List<RenderElement> retVal = new List<RenderElement>();

        // Interior only
        int maxOffset = Math.Max(WallInformation.InteriorRight, WallInformation.ExteriorRight);
        // The same equalising rule applies toward smaller x: each layer end minus its own right
        // offset lands on xOffsetSectionStart.
        int interiorOffset = maxOffset - WallInformation.InteriorRight;
        Vector2 interiorWallOrigin = new Vector2(origin.X, origin.Y - WallInformation.OverallStrength);
        List<Vector2> interiorWallElement = new List<Vector2>
            {
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y),
                new Vector2(interiorWallOrigin.X, interiorWallOrigin.Y + WallInformation.InteriorStrength),
                new Vector2(interiorWallOrigin.X - WallInformation.DefaultWallHeight - interiorOffset, interiorWallOrigin.Y + WallInformation.InteriorStrength),
                new Vector2(interiorWallOrigin.X - WallInformation.DefaultWallHeight - interiorOffset, interiorWallOrigin.Y)
            };
        retVal.Add(new WallRenderElement(interiorWallElement));

        // Exterior only
        int exteriorOffset = maxOffset - WallInformation.ExteriorRight;
        List<Vector2> exteriorWallElement = new List<Vector2>
            {
                new Vector2(origin.X, origin.Y),
                new Vector2(origin.X, origin.Y - WallInformation.ExteriorStrength),
                new Vector2(origin.X - WallInformation.DefaultWallHeight - exteriorOffset, origin.Y - WallInformation.ExteriorStrength),
                new Vector2(origin.X - WallInformation.DefaultWallHeight - exteriorOffset, origin.Y)
            };
        retVal.Add(new WallRenderElement(exteriorWallElement));

        // B and C measure the interior and exterior strengths separately at mid wall height, where
        // the left side draws the single overall line A instead.
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(interiorWallOrigin.X - WallInformation.DefaultWallHeight / 2f, interiorWallOrigin.Y), new Vector2(interiorWallOrigin.X - WallInformation.DefaultWallHeight / 2f, interiorWallOrigin.Y + WallInformation.InteriorStrength), "B"));
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X - WallInformation.DefaultWallHeight / 2f, origin.Y - WallInformation.ExteriorStrength), new Vector2(origin.X - WallInformation.DefaultWallHeight / 2f, origin.Y), "C"));

        // G and H run along each layer's outer y edge, from that layer's end across its own right
        // offset to the section start.
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(interiorWallOrigin.X - WallInformation.DefaultWallHeight - interiorOffset, interiorWallOrigin.Y), new Vector2(interiorWallOrigin.X - WallInformation.DefaultWallHeight - interiorOffset - WallInformation.InteriorRight, interiorWallOrigin.Y), "G"));
        retVal.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X - WallInformation.DefaultWallHeight - exteriorOffset, origin.Y), new Vector2(origin.X - WallInformation.DefaultWallHeight - exteriorOffset - WallInformation.ExteriorRight, origin.Y), "H"));

        // Blocks are appended after all wall and measurement elements, at the section origin.
        retVal.AddRange(GetTranslatedSectionRenderElement(blocks, newOrigin));
        return retVal;
    }
}
