/*
 * Builds the render elements for a wall section drawing around window profiles. The static factory
 * picks a two-wall or single-wall subclass, and each subclass supplies the four sides. The shared
 * helpers work in three steps: they translate the container's top and bottom profile blocks, draw
 * a rectangular wall polygon with labelled measurement lines, and add sill profile and ledge
 * blocks to the bottom. Positions come from interior or exterior reference points, shifted by the
 * rebate distance, the container's minimal max Z and a depth-dependent offset.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Math = System.Math;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

public abstract class WallSectionPartFactory
{
    protected SectionElementSynchronizedContainer Container { get; }
    protected WallInformation WallInformation { get; }
    protected SillInformation SillInformation { get; }
    /// <summary>
    /// Public, and built once in the constructor from the same wall information and container that
    /// the factory uses.
    /// </summary>
    public WallSectionSizeCalculator SizeCalculator { get; }

    protected WallSectionPartFactory(WallInformation wallInformation,
        SillInformation sillInformation,
        SectionElementSynchronizedContainer container)
    {
        WallInformation = wallInformation ?? throw new ArgumentNullException(nameof(wallInformation));
        SillInformation = sillInformation ?? throw new ArgumentNullException(nameof(sillInformation));
        Container = container ?? throw new ArgumentNullException(nameof(container));
        // This uses the already null-checked Container, so a null container throws before the
        // calculator is built.
        SizeCalculator = new(wallInformation, Container);
    }

    /// <summary>
    /// Only wall and sill are checked here; a null container is rejected by the base constructor.
    /// When WallSplit is true the two-wall factory is returned, otherwise the single-wall one.
    /// </summary>
    public static WallSectionPartFactory CreateControllerByConfiguration(
        WallInformation wallInformation,
        SillInformation sillInformation,
        SectionElementSynchronizedContainer container)
    {
        if (wallInformation == null) throw new ArgumentNullException(nameof(wallInformation));
        if (sillInformation == null) throw new ArgumentNullException(nameof(sillInformation));
        return wallInformation.WallSplit
            ? new TwoWallSectionPartFactory(wallInformation, sillInformation, container)
            : new SingleWallSectionPartFactory(wallInformation, sillInformation, container);
    }

    public abstract IReadOnlyList<RenderElement> CreateLeft(Vector2 origin);
    public abstract IReadOnlyList<RenderElement> CreateTop(Vector2 origin);
    public abstract IReadOnlyList<RenderElement> CreateRight(Vector2 origin);
    public abstract IReadOnlyList<RenderElement> CreateBottom(Vector2 origin);

    /// <summary>
    /// Exterior mode adds minimalMaxZ and subtracts the rebate; interior mode adds the rebate. Both
    /// modes add the depth offset. Example: exterior.Y 100, minimalMaxZ 70, rebate 10, offset 5
    /// gives 165; interior.Y 20 with the same rebate and offset gives 35.
    /// </summary>
    protected float CalculateYTranslationSection(
        Vector2 interior,
        Vector2 exterior,
        float depth)
    {
        var minimalMaxZ = Container.GetMinimalMaxZ();
        var offsetY = Container.CalculateOffsetByDepth(depth);
        return WallInformation.UseExteriorReference
            ? exterior.Y + minimalMaxZ - WallInformation.RebateDistance + offsetY
            : interior.Y + WallInformation.RebateDistance + offsetY;
    }

    /// <summary>
    /// This is the Y calculation with the minimalMaxZ and rebate signs reversed, but the depth
    /// offset is still added. Example: exterior.X 100, minimalMaxZ 70, rebate 10, offset 5 gives
    /// 45; interior.X 20 gives 15.
    /// </summary>
    protected float CalculateXTranslationSection(
        Vector2 interior,
        Vector2 exterior,
        float depth)
    {
        var minimalMaxZ = Container.GetMinimalMaxZ();
        var offsetY = Container.CalculateOffsetByDepth(depth);
        return WallInformation.UseExteriorReference
            ? exterior.X - minimalMaxZ + WallInformation.RebateDistance + offsetY
            : interior.X - WallInformation.RebateDistance + offsetY;
    }

    protected IEnumerable<Block> CreateSillBlocks(Matrix3x2 transformMatrix)
    {
        // System.Numerics uses row vectors, so the point reflection through the origin is applied
        // first and the caller's matrix second. With the π/2 rotation from CreateBottomFloor, the
        // net effect is a rotation by 3π/2.
        var totalTransformMatrix = Matrix3x2.CreateScale(-1, -1) * transformMatrix;

        var sillGeometryFactory = new SillGeometryFactory(SillInformation);
        // The method is lazy, so nothing runs until the result is enumerated. Profile blocks come
        // before ledge blocks. Either part is skipped when its Try call returns false, so the
        // sequence can be empty.
        if (sillGeometryFactory.TryCreateProfileSectionGeometry(out var geometry))
        {
            foreach (var block in geometry.SectionBlocks)
            {
                yield return block.CloneTransformed(totalTransformMatrix);
            }
        }

        if (sillGeometryFactory.TryCreateLedgeSectionGeometry(out var ledge))
        {
            foreach (var block in ledge.SectionBlocks)
            {
                yield return block.CloneTransformed(totalTransformMatrix);
            }
        }
    }

    protected IEnumerable<BlockElement> CreateSillBlockElements(Matrix3x2 transformMatrix)
    {
        // Flattens each sill block into its elements, keeping the same order, and is still
        // evaluated lazily.
        return CreateSillBlocks(transformMatrix).SelectMany(block => block.Elements);
    }

    protected IReadOnlyList<RenderElement> CreateTopCeiling(Vector2 origin, Vector2 interior, Vector2 exterior)
    {
        var topProfile = Container.Top;
        var sectionTransformedTop = topProfile.Blocks;
        // With zero overall strength no wall or measurement is drawn. The ceiling blocks are
        // translated by the origin itself, skipping the rebate-based placement.
        if (WallInformation.OverallStrength == 0)
        {
            return GetTranslatedSectionRenderElement(sectionTransformedTop, origin);
        }

        // The ceiling section sits above the wall and the interior top gap. Example: origin.Y 500,
        // wall height 20, InteriorTop 15 gives 465.
        var yTranslationPosition = origin.Y - WallInformation.DefaultWallHeight - WallInformation.InteriorTop;
        var xTranslation = CalculateXTranslationSection(interior, exterior, topProfile.Depth);
        var translationPoint = new Vector2(xTranslation, yTranslationPosition);

        var renderElements = new List<RenderElement>();

        // 1. Создание стены (Polygon)
        var minimalMaxZ = Container.GetMinimalMaxZ();
        // The names are crossed: the first value is derived from exterior and used in exterior
        // mode. Example: exterior.X 100 and rebate 10 give 110; with minimalMaxZ 70 and height 20,
        // the polygon spans x 60 to 90, from origin.Y up to origin.Y minus height.
        var internalReferencePositionX = exterior.X + WallInformation.RebateDistance;
        var externalReferencePositionX = interior.X - WallInformation.RebateDistance;
        if (WallInformation.UseExteriorReference)
        {
            var wallPoints = new List<Vector2>
            {
                new(internalReferencePositionX - minimalMaxZ + WallInformation.DefaultWallHeight, origin.Y),
                new(internalReferencePositionX - WallInformation.DefaultWallHeight, origin.Y),
                new(internalReferencePositionX - WallInformation.DefaultWallHeight, origin.Y - WallInformation.DefaultWallHeight),
                new(internalReferencePositionX - minimalMaxZ + WallInformation.DefaultWallHeight, origin.Y - WallInformation.DefaultWallHeight)
            };
            renderElements.Add(new WallRenderElement(wallPoints));
        }
        else
        {
            var wallPoints = new List<Vector2>
            {
                new(externalReferencePositionX + minimalMaxZ - WallInformation.DefaultWallHeight, origin.Y),
                new(externalReferencePositionX + WallInformation.DefaultWallHeight, origin.Y),
                new(externalReferencePositionX + WallInformation.DefaultWallHeight, origin.Y - WallInformation.DefaultWallHeight),
                new(externalReferencePositionX + minimalMaxZ - WallInformation.DefaultWallHeight, origin.Y - WallInformation.DefaultWallHeight)
            };
            renderElements.Add(new WallRenderElement(wallPoints));
        }

        // Line "I" is vertical at the section's X and runs from the section's Y down to the wall's
        // top edge, so its length is InteriorTop.
        var linePoint = new Vector2(xTranslation, origin.Y - WallInformation.DefaultWallHeight - WallInformation.InteriorTop);
        renderElements.Add(WallMeasurementRenderElement.CreateLine(linePoint,
            new Vector2(xTranslation, origin.Y - WallInformation.DefaultWallHeight), "I"));

        // 2. Создание сечения потолка
        renderElements.AddRange(GetTranslatedSectionRenderElement(sectionTransformedTop, translationPoint));

        return renderElements;
    }

    protected IReadOnlyList<RenderElement> CreateBottomFloor(Vector2 origin, Vector2 interior, Vector2 exterior)
    {
        var bottomProfile = Container.Bottom;
        // Сначала получаем блоки под ногами (Base), затем через LINQ получаем блоки от оконного отлива
        var sectionTransformedBottom = bottomProfile.Blocks
            .Concat(CreateSillBlockElements(Matrix3x2.CreateRotation((float)(Math.PI / 2))))
            .ToList();

        // Mirrors the top: the floor section sits below the wall and the interior bottom gap.
        // Example: origin.Y 500, height 20, InteriorBottom 15 gives 535.
        var yTranslationPosition = origin.Y + WallInformation.DefaultWallHeight + WallInformation.InteriorBottom;
        var xTranslation = CalculateXTranslationSection(interior, exterior, bottomProfile.Depth);
        var translationPoint = new Vector2(xTranslation, yTranslationPosition);

        var renderElements = new List<RenderElement>();

        // In this branch the sill measurements use the computed X at origin.Y, while the blocks
        // are translated by origin itself. The two therefore need not share the same X.
        if (WallInformation.OverallStrength == 0)
        {
            // Если нет силовой секции — чертеж строится от уровня пола без отрисовки стен
            var singleOrientationTranslation = new Vector2(xTranslation, origin.Y);

            if (SillInformation.LedgeAvailable)
            {
                CreateSillMeasurements(renderElements, singleOrientationTranslation);
            }

            renderElements.AddRange(GetTranslatedSectionRenderElement(sectionTransformedBottom, origin));
            return renderElements;
        }

        // Measurements are added before the wall polygon and the blocks, so they come first in the
        // returned list.
        if (SillInformation.LedgeAvailable)
        {
            CreateSillMeasurements(renderElements, translationPoint);
        }

        // 1. Создание стены (Polygon)
        var minimalMaxZ = Container.GetMinimalMaxZ();
        var internalReferencePositionX = exterior.X + WallInformation.RebateDistance;
        var externalReferencePositionX = interior.X - WallInformation.RebateDistance;
        if (WallInformation.UseExteriorReference)
        {
            var wallPoints = new List<Vector2>
            {
                new(internalReferencePositionX - minimalMaxZ + WallInformation.DefaultWallHeight, origin.Y),
                new(internalReferencePositionX - WallInformation.DefaultWallHeight, origin.Y),
                new(internalReferencePositionX - WallInformation.DefaultWallHeight, origin.Y + WallInformation.DefaultWallHeight),
                new(internalReferencePositionX - minimalMaxZ + WallInformation.DefaultWallHeight, origin.Y + WallInformation.DefaultWallHeight)
            };
            renderElements.Add(new WallRenderElement(wallPoints));
        }
        else
        {
            var wallPoints = new List<Vector2>
            {
                new(externalReferencePositionX + minimalMaxZ - WallInformation.DefaultWallHeight, origin.Y),
                new(externalReferencePositionX + WallInformation.DefaultWallHeight, origin.Y),
                new(externalReferencePositionX + WallInformation.DefaultWallHeight, origin.Y + WallInformation.DefaultWallHeight),
                new(externalReferencePositionX + minimalMaxZ - WallInformation.DefaultWallHeight, origin.Y + WallInformation.DefaultWallHeight)
            };
            renderElements.Add(new WallRenderElement(wallPoints));
        }
        // Line "K" starts at origin.Y plus wall height, the wall's bottom edge, and ends at the
        // section point, so its length is InteriorBottom.
        renderElements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(xTranslation, yTranslationPosition - WallInformation.InteriorBottom),
            translationPoint, "K"));
        renderElements.AddRange(GetTranslatedSectionRenderElement(sectionTransformedBottom, translationPoint));

        return renderElements;
    }

    /// <summary>
    /// Adds line "M" for profile height at X+10, line "N" for profile depth 10 below the profile,
    /// and line "O" for ledge depth just off the profile's mid-height. Arc "P" is added only when
    /// the ledge tilt gives a positive rise.
    /// </summary>
    protected void CreateSillMeasurements(List<RenderElement> elements, Vector2 translation)
    {
        // Example: OffsetHeight 5 and ProfileHeight 30 give markY 20, the profile's mid-height
        // above the translation point.
        var markY = SillInformation.OffsetHeight + (float)SillInformation.ProfileHeight / 2;
        var ledgeBottomX = SillInformation.LedgeDepth - SillInformation.LedgeThickness;
        // The tilt is converted from degrees for Math.Tan. Example: LedgeDepth 40 and thickness 2
        // give 38; at 5° the rise is about 3.32. A zero or negative tilt gives no arc.
        var ledgeHeightWithTilt =
            (float)(ledgeBottomX * Math.Tan(SillInformation.LedgeTilt * Math.PI / 180));

        elements.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(translation.X + 10, translation.Y - SillInformation.OffsetHeight -
                                            SillInformation.ProfileHeight),
            new Vector2(translation.X + 10, translation.Y - SillInformation.OffsetHeight), "M"));

        elements.Add(WallMeasurementRenderElement.CreateLine(new Vector2(translation.X - SillInformation.ProfileDepth,
            translation.Y - SillInformation.OffsetHeight - SillInformation.ProfileHeight - 10),
            new Vector2(translation.X, translation.Y - SillInformation.OffsetHeight - SillInformation.ProfileHeight - 10),
            "N"));

        elements.Add(WallMeasurementRenderElement.CreateLine(
            new Vector2(translation.X - SillInformation.OffsetDepth - SillInformation.ProfileDepth -
                        SillInformation.LedgeDepth, translation.Y - markY + 5),
            new Vector2(translation.X - SillInformation.OffsetDepth - SillInformation.ProfileDepth, translation.Y - markY + 5),
            "O"));

        if (ledgeHeightWithTilt > 0)
        {
            elements.Add(WallMeasurementRenderElement.CreateArc(
                new Vector2(translation.X - 2 - SillInformation.OffsetDepth - SillInformation.ProfileDepth -
                            SillInformation.LedgeDepth, translation.Y - markY),
                new Vector2(translation.X - 2 - SillInformation.OffsetDepth - SillInformation.ProfileDepth -
                            SillInformation.LedgeDepth, translation.Y - markY - ledgeHeightWithTilt), "P", true));
        }
    }

    /// <summary>
    /// Each element is cloned with the translation and wrapped with DepthSpan.Zero, 1 and false.
    /// The result is a new list in input order.
    /// </summary>
    protected IReadOnlyList<RenderElement> GetTranslatedSectionRenderElement(IReadOnlyList<BlockElement> blockElements,
        Vector2 translationVector)
    {
        var translationMatrix = Matrix3x2.CreateTranslation(translationVector);
        return blockElements
            .Select(blockElement => blockElement.CloneTransformed(translationMatrix))
            .Select(transformedElement =>
                new BlockRenderElement(transformedElement, DepthSpan.Zero, 1, false))
            .ToList();
    }
}
