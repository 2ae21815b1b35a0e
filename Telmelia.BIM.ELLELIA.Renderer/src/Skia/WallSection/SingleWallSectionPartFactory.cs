/*
 * Builds the render elements for the four sides of a single wall section. Each Create method reads
 * its side's profile from the shared Container and returns an empty list when that profile is not
 * valid. Otherwise it draws a wall rectangle sized by OverallStrength and DefaultWallHeight, adds
 * lettered measurement lines, and moves the profile's blocks to an origin placed beyond the wall
 * and the interior offset. The base class supplies the chamfer-based translation helpers, the
 * ceiling and floor variants and the sill helpers. Top and bottom check their ceiling or floor
 * flag before the zero-strength case, so those flags win even when there is no wall thickness.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

public sealed class SingleWallSectionPartFactory : WallSectionPartFactory
{
    /// <summary>
    /// Keeps no state of its own; every side reads WallInformation, SillInformation and Container
    /// through the base class.
    /// </summary>
    public SingleWallSectionPartFactory(
        WallInformation wallInformation,
        SillInformation sillInformation,
        SectionElementSynchronizedContainer container) : base(wallInformation, sillInformation, container)
    {
    }

    /// <summary>
    /// The wall extends from the origin toward +X by DefaultWallHeight and toward -Y by
    /// OverallStrength, and the blocks start to the right of it.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateLeft(Vector2 origin)
    {
        var profile = Container.Left;
        // An invalid profile produces an empty list rather than an error, so this side simply
        // draws nothing.
        if (!profile.IsValid())
        {
            return new List<RenderElement>();
        }
        var elements = profile.Blocks;
        
        // With zero strength there is no wall rectangle or measurement, and the blocks are placed
        // at the origin itself.
        if (WallInformation.OverallStrength == 0)
        {
            return GetTranslatedSectionRenderElement(elements, origin);
        }
        
        // The chamfer points are the wall's inner edge at x = origin.X + DefaultWallHeight,
        // running from origin.Y - OverallStrength to origin.Y; the base helper combines them with
        // the profile depth to get the blocks' Y.
        var transformedChamferStart = new Vector2(origin.X + WallInformation.DefaultWallHeight, origin.Y - WallInformation.OverallStrength);
        var transformedChamferEnd = new Vector2(origin.X + WallInformation.DefaultWallHeight, origin.Y);
        // Example: origin (100, 200), DefaultWallHeight 20, OverallStrength 30 and InteriorLeft 5
        // give the rectangle (100,200), (100,170), (120,170), (120,200) and a block origin X of
        // 125.
        var translatedX = origin.X + WallInformation.DefaultWallHeight + WallInformation.InteriorLeft;
        var translatedY = CalculateYTranslationSection(transformedChamferStart, transformedChamferEnd, profile.Depth);
        var translatedOrigin = new Vector2(translatedX, translatedY);

        var renderElements = new List<RenderElement>();
        
        var points = new List<Vector2>
        {
            new(origin.X, origin.Y),
            new(origin.X, origin.Y - WallInformation.OverallStrength),
            new(origin.X + WallInformation.DefaultWallHeight, origin.Y - WallInformation.OverallStrength),
            new(origin.X + WallInformation.DefaultWallHeight, origin.Y)
        };
        renderElements.Add(new WallRenderElement(points));
        // "E" spans the interior gap along origin.Y, from the block origin X back to the wall
        // edge: 125 to 120 in the example.
        renderElements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X + WallInformation.DefaultWallHeight + WallInformation.InteriorLeft, origin.Y), new Vector2(origin.X + WallInformation.DefaultWallHeight, origin.Y), "E"));
        // "A" crosses the full strength halfway along the wall: x = 110, from y = 170 to 200 in
        // the example.
        renderElements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X + WallInformation.DefaultWallHeight / 2, origin.Y - WallInformation.OverallStrength),
            new Vector2(origin.X + WallInformation.DefaultWallHeight / 2, origin.Y), "A"));

        var sectionRenderElements = GetTranslatedSectionRenderElement(elements, translatedOrigin);
        renderElements.AddRange(sectionRenderElements);
        return renderElements;
    }

    /// <summary>
    /// The top side is turned a quarter: the wall extends +X by OverallStrength and upward (-Y) by
    /// DefaultWallHeight. The blocks sit above it at origin.Y - DefaultWallHeight - InteriorTop,
    /// with their X taken from the chamfer along the wall's top edge.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateTop(Vector2 origin)
    {
        var profile = Container.Top;
        if (!profile.IsValid())
        {
            return new List<RenderElement>();
        }
        var elements = profile.Blocks;

        var transformedChamferStart = new Vector2(origin.X + WallInformation.OverallStrength, origin.Y - WallInformation.DefaultWallHeight);
        var transformedChamferEnd = new Vector2(origin.X, origin.Y - WallInformation.DefaultWallHeight);

        // The ceiling reference is checked before the zero-strength case, so it takes over even
        // when OverallStrength is 0.
        if (WallInformation.UseCeilingReference)
        {
            return CreateTopCeiling(origin, transformedChamferStart, transformedChamferEnd);
        }
        
        if (WallInformation.OverallStrength == 0)
        {
            return GetTranslatedSectionRenderElement(elements, origin);
        }

        var translatedY = origin.Y - WallInformation.DefaultWallHeight - WallInformation.InteriorTop;
        var translatedX = CalculateXTranslationSection(transformedChamferStart, transformedChamferEnd, profile.Depth);
        var translatedOrigin = new Vector2(translatedX, translatedY);
        
        var renderElements = new List<RenderElement>();
        
        var points = new List<Vector2>()
        {
            new(origin.X, origin.Y),
            new(origin.X + WallInformation.OverallStrength, origin.Y),
            new(origin.X + WallInformation.OverallStrength, origin.Y - WallInformation.DefaultWallHeight),
            new(origin.X, origin.Y - WallInformation.DefaultWallHeight)
        };
        
        renderElements.Add(new WallRenderElement(points));
        // "I" measures the interior top gap on the origin's X, from the wall's top edge up to the
        // blocks' Y.
        renderElements.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(origin.X, origin.Y - WallInformation.DefaultWallHeight),
            new Vector2(origin.X, origin.Y - WallInformation.DefaultWallHeight - WallInformation.InteriorTop),
            "I"));
        
        renderElements.AddRange(GetTranslatedSectionRenderElement(elements, translatedOrigin));
        return renderElements;
    }

    /// <summary>
    /// Mirror of CreateLeft toward -X, with the blocks at origin.X - DefaultWallHeight -
    /// InteriorRight; unlike the left side, no "A" strength line is added.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateRight(Vector2 origin)
    {
        var profile = Container.Right;
        if (!profile.IsValid())
        {
            return new List<RenderElement>();
        }
        var elements = profile.Blocks;
        
        if (WallInformation.OverallStrength == 0)
        {
            return GetTranslatedSectionRenderElement(elements, origin);
        }
        
        var transformedChamferStart = new Vector2(origin.X - WallInformation.DefaultWallHeight, origin.Y - WallInformation.OverallStrength);
        var transformedChamferEnd = new Vector2(origin.X - WallInformation.DefaultWallHeight, origin.Y);
        var translatedX = origin.X - WallInformation.DefaultWallHeight - WallInformation.InteriorRight;
        var translatedY = CalculateYTranslationSection(transformedChamferStart, transformedChamferEnd, profile.Depth);
        var translatedOrigin = new Vector2(translatedX, translatedY);

        var renderElements = new List<RenderElement>();
        
        var points = new List<Vector2>()
        {
            new(origin.X, origin.Y),
            new(origin.X, origin.Y - WallInformation.OverallStrength),
            new(origin.X - WallInformation.DefaultWallHeight, origin.Y - WallInformation.OverallStrength),
            new(origin.X - WallInformation.DefaultWallHeight, origin.Y)
        };
        renderElements.Add(new WallRenderElement(points));
        // "G" runs outward from the wall edge by InteriorRight, toward the blocks.
        renderElements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X - WallInformation.DefaultWallHeight, origin.Y), new Vector2(origin.X - WallInformation.DefaultWallHeight - WallInformation.InteriorRight, origin.Y), "G"));
        
        var sectionRenderElements = GetTranslatedSectionRenderElement(elements, translatedOrigin);
        renderElements.AddRange(sectionRenderElements);

        return renderElements;
    }

    /// <summary>
    /// The bottom side extends downward (+Y) by DefaultWallHeight and is the only side that adds
    /// sill blocks and sill measurements.
    /// </summary>
    public override IReadOnlyList<RenderElement> CreateBottom(Vector2 origin)
    {
        var profile = Container.Bottom;
        if (!profile.IsValid())
        {
            return new List<RenderElement>();
        }
        
        var transformedChamferStart = new Vector2(origin.X + WallInformation.OverallStrength, origin.Y + WallInformation.DefaultWallHeight);
        var transformedChamferEnd = new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight);

        if (WallInformation.UseFloorReference)
        {
            return CreateBottomFloor(origin, transformedChamferStart, transformedChamferEnd);
        }
        
        // The sill blocks are rotated a quarter turn (PI / 2) and appended to the profile blocks,
        // so both move by the same origin. They are built before the zero-strength branch, so they
        // are drawn even without a wall.
        var placeholders = profile.Blocks.Concat(CreateSillBlockElements(Matrix3x2.CreateRotation(MathF.PI / 2))).ToList();
        
        var translatedY =origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom;
        var translatedX = CalculateXTranslationSection(transformedChamferStart, transformedChamferEnd, profile.Depth);
        var translatedOrigin = new Vector2(translatedX, translatedY);

        var renderElements = new List<RenderElement>();
        
        // Without a wall, the sill measurements use the chamfer-derived X with origin.Y, while the
        // blocks are placed at the untranslated origin.
        if (WallInformation.OverallStrength == 0)
        {
            translatedOrigin = new Vector2(translatedX, origin.Y);
            if (SillInformation.LedgeAvailable)
            {
                CreateSillMeasurements(renderElements, translatedOrigin);
            }
            renderElements.AddRange(GetTranslatedSectionRenderElement(placeholders, origin));
            return renderElements;
        }

        // The sill measurements are added before the wall rectangle, so they come first in the
        // returned list.
        if (SillInformation.LedgeAvailable)
        {
            CreateSillMeasurements(renderElements, translatedOrigin);
        }
        
        var points = new List<Vector2>()
        {
            new(origin.X, origin.Y),
            new(origin.X + WallInformation.OverallStrength, origin.Y),
            new(origin.X + WallInformation.OverallStrength, origin.Y + WallInformation.DefaultWallHeight),
            new(origin.X, origin.Y + WallInformation.DefaultWallHeight)
        };
        renderElements.Add(new WallRenderElement(points));
        // "K" measures InteriorBottom on the origin's X, from the blocks' Y back up to the wall's
        // lower edge.
        renderElements.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom), 
            new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight), 
            "K"));
        
        renderElements.AddRange(GetTranslatedSectionRenderElement(placeholders, translatedOrigin));

        // A zero rebate adds no "D" line.
        if (WallInformation.RebateDistance == 0)
        {
            return renderElements;
        }
        // "D" sits on the blocks' Y and runs inward by RebateDistance from the exterior face
        // (origin.X) or from the interior face (origin.X + OverallStrength). Example: strength 36
        // and rebate 6 give 0 to 6 past origin.X, or otherwise 30 to 36.
        if (WallInformation.UseExteriorReference)
        {
            renderElements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X, origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom), 
                new Vector2(origin.X + WallInformation.RebateDistance, origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom), 
                "D"));
        }
        else
        {
            renderElements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(origin.X + WallInformation.OverallStrength - WallInformation.RebateDistance, origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom), 
                new Vector2(origin.X + WallInformation.OverallStrength, origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom), 
                "D"));
        }

        return renderElements;
    }
}
