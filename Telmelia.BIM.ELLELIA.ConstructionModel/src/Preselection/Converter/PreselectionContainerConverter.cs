/*
 * Turns construction data into Container2d grids of PreselectionItem cells. The construction
 * methods here and PreselectionWorkloadFactory share one layout. A lattice with P points per axis
 * becomes a grid with 2P−1 cells per axis. Vertical edges sit at odd rows and even columns,
 * horizontal edges at even rows and odd columns, and every other cell stays null. The
 * lift-and-slide variant instead fills a three-row grid from positions the segments already carry.
 * CreatePreselectionItem and CreatePreselectionSide read an edge's section payload and its
 * surfaces' insertion payloads, using None or rail 0 for anything missing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;

public static class PreselectionContainerConverter
{
    /// <summary>
    /// From each lattice point it looks for an edge to the point in the next row and to the point
    /// in the next column. The last row has no next-row edge and the last column no next-column
    /// edge, so no lookup goes past the lattice. If several elements join two points, the first
    /// Edge is used; if none does, the cell stays null.
    /// </summary>
    public static Container2d<PreselectionItem> ConvertToPreselection(Construction construction)
    {
        if (construction == null) {
            throw new ArgumentNullException(nameof(construction));
        }

        // Adding one turns the axis length into a count of lattice points, so indices 0 to length
        // are visited; a length of 2 gives 3 points and 5 grid columns.
        var columns = construction.Size[ConstructionModel.Fields.FieldDirection.AxisX].CurrentLength + 1;
        var rows = construction.Size[ConstructionModel.Fields.FieldDirection.AxisY].CurrentLength + 1;
        var cols = (2 * columns) - 1;

        var grid = new PreselectionItem[(2 * rows) - 1, cols];

        for (var c = 0; c < columns; c++) {
            for (var r = 0; r < rows; r++) {
                if (r != rows - 1) {
                    // The last row is excluded above, so r + 1 is always below rows and the modulo
                    // never wraps.
                    var r1 = (r + 1) % rows;
                    var firstPoint = new Point(c, r);
                    var secondPoint = new Point(c, r1);

                    var candidate = construction.RootGrid
                                                .GetElements(firstPoint, secondPoint)
                                                .OfType<Core.Edge>()
                                                .DefaultIfEmpty(null)
                                                .First();

                    if (candidate != null) {
                        // Edge (c,r)-(c,r+1) lands at row 2r+1, column 2c; for example (1,0)-(1,1)
                        // goes to [1,2]. The Point handed on is (column, row).
                        var rr = (2 * r) + 1;
                        var cc = 2 * c;
                        grid[rr, cc] = CreatePreselectionItem(candidate, new(cc, rr));
                    }
                }

                if (c != columns - 1) {
                    var c1 = (c + 1) % columns;
                    var firstPoint = new Point(c, r);
                    var secondPoint = new Point(c1, r);

                    var candidate = construction.RootGrid
                                                .GetElements(firstPoint, secondPoint)
                                                .OfType<Core.Edge>()
                                                .DefaultIfEmpty(null)
                                                .First();

                    if (candidate != null) {
                        // Edge (c,r)-(c+1,r) lands at row 2r, column 2c+1; for example (0,1)-(1,1)
                        // goes to [2,1].
                        var rr = 2 * r;
                        var cc = (2 * c) + 1;
                        grid[rr, cc] = CreatePreselectionItem(candidate, new(cc, rr));
                    }
                }
            }
        }

        return new Container2d<PreselectionItem>(grid);
    }

    /// <summary>
    /// Maps a workload grid back to plain items cell by cell, leaving null cells null; the
    /// workload's CurrentSection becomes the item's section.
    /// </summary>
    public static Container2d<PreselectionItem> ConvertFromWorkLoad(Container2d<PreselectionWorkload> preselectionWorkGrid)
    {
        if (preselectionWorkGrid == null) {
            throw new ArgumentNullException(nameof(preselectionWorkGrid));
        }

        return preselectionWorkGrid.SelectContainer(
            (_, _, item) => {
                if (item == null) {
                    return null;
                }

                return new PreselectionItem(
                                            item.Guid,
                                            item.ArrayPosition,
                                            item.Alignment,
                                            item.Side1.CreatePreselectionSide(),
                                            item.Side2.CreatePreselectionSide(),
                                            item.CurrentSection
                                           );
            }
        );
    }

    /// <summary>
    /// For n segments the grid has 3 rows and 2n−1 columns, so 3 segments give 3×5 cells; an empty
    /// list gives −1 columns and the allocation throws. Each item goes to its own ArrayPosition (X
    /// as column, Y as row), and a position outside that range throws IndexOutOfRangeException. The
    /// first segment adds only its vertical item; later segments also add their two horizontal
    /// items.
    /// </summary>
    public static Container2d<PreselectionItem> ConvertLiftAndSlideVariant(IReadOnlyList<LiftAndSlideSegment> segments)
    {
        if (segments is null) {
            throw new ArgumentNullException(nameof(segments));
        }

        var cols = (2 * segments.Count) - 1;
        var grid = new PreselectionItem[3, cols];
        for (var i = 0; i < segments.Count; i++) {
            var segment = segments[i];
            var verticalItem = segment.VerticalPreselectionItem;
            grid[verticalItem.ArrayPosition.Y, verticalItem.ArrayPosition.X] = verticalItem;
            if (i > 0) {
                var horizontalSide1Item = segment.HorizontalSide1PreselectionItem;
                grid[horizontalSide1Item.ArrayPosition.Y, horizontalSide1Item.ArrayPosition.X] = horizontalSide1Item;
                var horizontalSide2Item = segment.HorizontalSide2PreselectionItem;
                grid[horizontalSide2Item.ArrayPosition.Y, horizontalSide2Item.ArrayPosition.X] = horizontalSide2Item;
            }
        }

        return new Container2d<PreselectionItem>(grid);
    }

    /// <summary>
    /// The edge must carry a SectionGridPayload, because its SectionInstance is read directly. Each
    /// section side is paired with the insertion payload of the matching surface, and a missing
    /// surface gives a null payload.
    /// </summary>
    private static PreselectionItem CreatePreselectionItem(Core.Edge edge, Point arrayPosition)
    {
        var sectionPayload = edge.GetPayload<SectionGridPayload>();

        var guid = edge.UniqueIdentifier;
        var position = arrayPosition;
        var alignment = AlignmentUtils.GetAlignment(edge);

        var side1 = CreatePreselectionSide(sectionPayload.SectionInstance.Side1, edge.SurfaceSide1?.GetPayload<InsertionGridPayload>());
        var side2 = CreatePreselectionSide(sectionPayload.SectionInstance.Side2, edge.SurfaceSide2?.GetPayload<InsertionGridPayload>());

        return new PreselectionItem(
                                    guid,
                                    position,
                                    alignment,
                                    side1,
                                    side2,
                                    sectionPayload.SectionInstance
                                   );
    }

    /// <summary>
    /// Each part falls back on its own: with no insertion payload, sash and filling are None, and
    /// with no section side, the rail is 0. A bare edge therefore yields (None, None, 0).
    /// </summary>
    private static PreselectionSide CreatePreselectionSide(SectionSide sectionSide, InsertionGridPayload insertionGridPayload)
    {
        return new PreselectionSide(
                                    insertionGridPayload?.SashType.AsDataBaseType() ?? DatabaseSashType.None,
                                    insertionGridPayload?.Filling.FillingType ?? FillingType.None,
                                    sectionSide?.Rail ?? 0
                                   );
    }
}
