/*
 * Produces the drawing blocks for a cross-section view. BuildByCut asks ConstructionElementFinder
 * for the edges crossed by a line. It turns each edge's section blocks into positioned blocks
 * through one shared GlassPointBuilder, which carries glass points from edge to edge. It then
 * appends mirrored sill blocks when the first edge runs south-north and the sill has a profile.
 * CompleteGlazing decides how the sections are spaced: either at their real start-node positions,
 * or packed side by side with a gap. CompleteGlazing is read during BuildByCut, so set it before
 * calling. The static CreateTransformation overloads build the rotation, mirror and translation
 * matrices that map a drawing into elevation or plan orientation.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

namespace Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;

/// <summary>
/// Provides functionality to create the blocks of a cross-section
/// to visualize it as a cross-section view.
/// </summary>
public sealed class CrossSectionBuilder
{
    /// <exception cref="ArgumentNullException"/>
    public CrossSectionBuilder(Construction construction)
    {
        if(construction == null) {
            throw new ArgumentNullException(nameof(construction));
        }

        _construction = construction;
    }

    /// <summary>
    /// Gets or sets whether a complete glazing rendering should be used.
    /// </summary>
    public bool CompleteGlazing { get; set; } = true;

    public IReadOnlyList<Block> BuildByCut(Vector2 lineStart, Vector2 lineEnd)
    {
        ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;
        SillInformation sillInformation = elevationGridPayload.SillInformation;
        IDataAccessor dataAccessor =
            elevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
        FieldAbsolutes constructionAbsolutes = _construction.Size.CalculateAbsolutes();

        ConstructionElementFinder finder = new ConstructionElementFinder(_construction, constructionAbsolutes);
        List<Edge> edgesOrdered = finder.GetEdgesByCut(lineStart, lineEnd);

        List<Block> resultBlocks = new List<Block>();
        // When the cut crosses no edges, an empty list is returned and no sill blocks are added
        // either.
        if(edgesOrdered.Count == 0) {
            return resultBlocks;
        }

        IEnumerable<Block> elevationBlocks = CreateElevationBlocks(edgesOrdered, dataAccessor, constructionAbsolutes);
        resultBlocks.AddRange(elevationBlocks);

        // Only the first edge's alignment is checked; sill geometry is drawn only for south-north
        // cuts.
        if(AlignmentUtils.GetAlignment(edgesOrdered[0]) == Alignment.SouthNorth &&
            sillInformation.HasProfile()) {
            resultBlocks.AddRange(CreateSillBlocks(sillInformation));
        }

        return resultBlocks;
    }

    private IEnumerable<Block> CreateElevationBlocks(
        IReadOnlyList<Edge> edgesOrdered,
        IDataAccessor dataAccessor,
        FieldAbsolutes constructionAbsolutes)
    {
        float movingX = 0;
        // Carried to the next iteration so glass lines can join two neighbouring edges with their
        // own mirroring.
        bool previousMirrored = false;

        IReadOnlyList<GlassPoint>? lastRowGlassPoints = null;

        GlassPointBuilder glassPointBuilder = new GlassPointBuilder();
        for(int i = 0; i < edgesOrdered.Count; i++) {
            Edge edge = edgesOrdered[i];
            Alignment alignment = edge.GetAlignment();
            SectionInstance sectionInstance = edge.GetSection();
            // XOR means south-north alignment inverts the instance's own mirroring. For example, a
            // mirrored instance on a south-north edge is drawn unmirrored.
            bool currentMirrored = sectionInstance.IsInstanceMirrored ^ alignment == Alignment.SouthNorth;

            List<Block> blockCollection = BlockTransformer
                .GetBlocksTransformed(dataAccessor, sectionInstance.Section.BlockRefs)
                .Values.ToList();
            IReadOnlyList<GlassPoint>? currentGlassPoints;
            if(CompleteGlazing) {
                Vector2 startNodeAbsolute = constructionAbsolutes[edge.StartNode];
                // Uses the start node's real coordinate, X for west-east and Y for south-north, so
                // sections keep their true spacing.
                movingX = GetPosition(alignment, startNodeAbsolute);

                currentGlassPoints = glassPointBuilder.AddBlocks(blockCollection, CompleteGlazing,
                    currentMirrored, movingX);
                // The first edge, or any edge without glass points, breaks the chain, so no glass
                // line is drawn across that gap.
                if(lastRowGlassPoints != null && currentGlassPoints != null) {
                    glassPointBuilder.AddGlassLines(lastRowGlassPoints, previousMirrored, currentGlassPoints, currentMirrored);
                }
            } else {
                Rectangle2 rectangle = blockCollection.CalculateBoundings();

                // Packed layout: the offset is shifted so the block's left bound lands at movingX.
                // A mirrored block's left bound is -P1.X. For example, with movingX 40 and an
                // unmirrored P0.X of -15, the offset becomes 55. The first edge stays at 0.
                movingX -= i == 0 ? 0 : currentMirrored ? -rectangle.P1.X : rectangle.P0.X;
                currentGlassPoints = glassPointBuilder.AddBlocks(blockCollection, CompleteGlazing,
                    currentMirrored, movingX);
                // Advances movingX to the placed block's right bound, which is P1.X, or -P0.X when
                // mirrored. With movingX 0 and P1.X 30, it advances to 30.
                movingX += currentMirrored ? -rectangle.P0.X : rectangle.P1.X;
                // Leaves a fixed 10-unit gap before the next section. In the example above,
                // movingX ends at 40.
                movingX += 10;
            }

            previousMirrored = currentMirrored;
            lastRowGlassPoints = currentGlassPoints;
        }

        return glassPointBuilder.Blocks;
    }

    private static IEnumerable<Block> CreateSillBlocks(
        SillInformation sillInformation)
    {
        // Mirrors the sill geometry horizontally (x becomes -x).
        Matrix3x2 transformMatrix = Matrix3x2.CreateScale(-1, 1);
        SillGeometryFactory sillGeometryFactory = new SillGeometryFactory(sillInformation);
        if(sillGeometryFactory.TryCreateProfileSectionGeometry(out SectionGeometry profileGeometry)) {
            foreach(Block item in profileGeometry.SectionBlocks) {
                yield return item.CloneTransformed(transformMatrix);
            }
        }

        // Profile and ledge are built independently, so either one may be missing from the result.
        if(sillGeometryFactory.TryCreateLedgeSectionGeometry(out SectionGeometry ledgeGeometry)) {
            foreach(Block item in ledgeGeometry.SectionBlocks) {
                yield return item.CloneTransformed(transformMatrix);
            }
        }
    }

    private static float GetPosition(
        Alignment alignment,
        Vector2 location)
    {
        // Any alignment other than west-east or south-north throws.
        return alignment switch
        {
            Alignment.WestEast => location.X,
            Alignment.SouthNorth => location.Y,
            _ => throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null)
        };
    }

    /// <summary>
    /// Creates an affine matrix to transform a draw-rendering
    /// to elevation and plan state.
    /// </summary>
    public static Matrix3x2 CreateTransformation(
        Alignment alignment,
        SectionPerspective perspective)
    {
        Matrix3x2 matrix = Matrix3x2.Identity;

        if(alignment == Alignment.WestEast) {
            // System.Numerics uses row vectors, so each *= applies the new transform after the
            // previous ones. Plan rotates by -90 degrees and elevation by +90 degrees.
            matrix *= perspective == SectionPerspective.Plan ?
                Matrix3x2.CreateRotation(-MathF.PI / 2) :
                Matrix3x2.CreateRotation(MathF.PI / 2);
        }

        if(perspective == SectionPerspective.Plan) {
            // Plan always flips Y. South-north plans also flip X.
            matrix *= Matrix3x2.CreateScale(
                alignment == Alignment.SouthNorth ? -1 : 1,
                -1);
        }

        return matrix;
    }

    /// <summary>
    /// Creates an affine matrix to transform a draw-rendering
    /// to elevation and plan state.
    /// </summary>
    public static Matrix3x2 CreateTransformation(
        Alignment alignment,
        SectionPerspective perspective,
        Vector2 translation)
    {
        Matrix3x2 matrix = CreateTransformation(alignment, perspective);

        if(perspective == SectionPerspective.Plan &&
            alignment == Alignment.SouthNorth) {
            // Translation applies only in plan view and comes after rotation and scaling.
            // Elevation views ignore the translation argument.
            matrix *= Matrix3x2.CreateTranslation(new Vector2(translation.X, 0));
        } else if(perspective == SectionPerspective.Plan &&
            alignment == Alignment.WestEast) {
            // After the west-east rotation, the Y offset lies along the X axis, hence the negated
            // Y.
            matrix *= Matrix3x2.CreateTranslation(new Vector2(-translation.Y, 0));
        }

        return matrix;
    }

    private readonly Construction _construction;
}
