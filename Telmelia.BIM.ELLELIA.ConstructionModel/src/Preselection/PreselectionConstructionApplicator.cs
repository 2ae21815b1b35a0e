/*
 * Writes a preselection grid onto the construction's edges and the surfaces beside them. For n
 * node columns and m node rows, the container must have 2n-1 columns and 2m-1 rows. Nodes sit at
 * even indices, and the edge between two nodes sits at the odd index between them. The first loop
 * visits edges between vertically neighbouring nodes, and the second visits edges between
 * horizontally neighbouring ones. Each edge found gets the item's section, and each surface beside
 * it gets its filling and sash type adjusted to that side's preselection.
 */
using System.Drawing;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection
{
    public static class PreselectionConstructionApplicator
    {
        /// <summary>
        /// The size check throws before anything is changed. A missing item later throws after
        /// earlier edges have already been updated.
        /// </summary>
        public static void ApplyToCurrentConstruction(Construction construction, Container2d<PreselectionItem> preselectionContainer)
        {
            if (construction is null)
            {
                throw new ArgumentNullException(nameof(construction));
            }

            if (preselectionContainer is null)
            {
                throw new ArgumentNullException(nameof(preselectionContainer));
            }

            ElevationGridPayload elevationGridPayload = construction.ElevationGridPayload;
            // There is one more node than there are fields: two fields along X give three node
            // columns, so the container needs 3 + 3 - 1 = 5 columns.
            int countColumns = construction.Size[FieldDirection.AxisX].CurrentLength + 1;
            int countRows = construction.Size[FieldDirection.AxisY].CurrentLength + 1;

            int expectedColumns = countColumns + countColumns - 1;
            int expectedRows = countRows + countRows - 1;

            if (expectedRows != preselectionContainer.Rows || expectedColumns != preselectionContainer.Columns)
            {
                throw new InvalidOperationException("It is not possible to map the preselectionGrid on the construction");
            }

            # region Horizontal Iteration

            for (int horizontalIndex = 0; horizontalIndex < countColumns; horizontalIndex++)
            {
                // Starting at 1 pairs node verticalIndex - 1 with node verticalIndex in the same
                // column.
                for (int verticalIndex = 1; verticalIndex < countRows; verticalIndex++)
                {
                    Point startNode = new Point(horizontalIndex, verticalIndex - 1);
                    Point endNode = new Point(horizontalIndex, verticalIndex);

                    // DefaultIfEmpty yields null when no edge joins the two nodes, and that pair
                    // is skipped.
                    Edge edge = construction.RootGrid.GetElements(startNode, endNode).OfType<Edge>().DefaultIfEmpty().First();

                    if (edge is null)
                    {
                        continue;
                    }

                    // The row is the odd index between the nodes and the column is the node
                    // column's even index, so the edge from (1,0) to (1,1) reads item [1, 2].
                    int row = verticalIndex + verticalIndex - 1;
                    int column = 2 * horizontalIndex;

                    PreselectionItem preselectionItem = preselectionContainer[row, column] ?? throw new InvalidOperationException("Missing PreselectionItem");

                    ApplyPreselectionToEdge(elevationGridPayload, edge, preselectionItem);
                }
            }

            #endregion

            # region Vertical Iteration

            for (int verticalIndex = 0; verticalIndex < countRows; verticalIndex++)
            {
                for (int horizontalIndex = 1; horizontalIndex < countColumns; horizontalIndex++)
                {
                    Point startNode = new Point(horizontalIndex - 1, verticalIndex);
                    Point endNode = new Point(horizontalIndex, verticalIndex);

                    Edge edge = construction.RootGrid.GetElements(startNode, endNode).OfType<Edge>().DefaultIfEmpty().First();

                    if (edge is null)
                    {
                        continue;
                    }

                    // The row is the node row's even index and the column is the odd index between
                    // the nodes, so the edge from (0,2) to (1,2) reads item [4, 1].
                    int row = 2 * verticalIndex;
                    int column = horizontalIndex + horizontalIndex - 1;

                    PreselectionItem preselectionItem = preselectionContainer[row, column] ?? throw new InvalidOperationException("Missing PreselectionItem");

                    ApplyPreselectionToEdge(elevationGridPayload, edge, preselectionItem);
                }
            }

            #endregion
        }

        /// <summary>
        /// The edge's section payload is always replaced, but each side of the item is applied only
        /// where the edge has a surface on that side.
        /// </summary>
        private static void ApplyPreselectionToEdge(ElevationGridPayload elevationGridPayload, Edge edge, PreselectionItem preselectionItem)
        {
            edge.SetPayload(new SectionGridPayload(preselectionItem.Section));

            Surface? surfaceSide1 = edge.SurfaceSide1;
            if (surfaceSide1 is not null)
            {
                ApplyPreselectionToSide(elevationGridPayload, surfaceSide1, preselectionItem.Side1);
            }

            Surface? surfaceSide2 = edge.SurfaceSide2;
            if (surfaceSide2 is not null)
            {
                ApplyPreselectionToSide(elevationGridPayload, surfaceSide2, preselectionItem.Side2);
            }
        }

        /// <summary>
        /// Writes the insertion payload at most once, and only when the filling or the sash type
        /// has to change.
        /// </summary>
        private static void ApplyPreselectionToSide(ElevationGridPayload elevationGridPayload, Surface surfaceSide, PreselectionSide preselectionSide)
        {
            bool changed = false;
            Suite seriesSuite = elevationGridPayload.SystemContainer.Suite.Item;
            InsertionGridPayload insertionGridPayload = surfaceSide.GetPayload<InsertionGridPayload>();

            Filling? filling = insertionGridPayload.Filling;
            // On a type mismatch, the filling is looked up by the preselected type, then by
            // glazing as a fallback, and this throws if neither is assigned.
            if (filling.FillingType != preselectionSide.FillingType)
            {
                if (!elevationGridPayload.FillingAssignment.TryGetFilling(preselectionSide.FillingType, out filling))
                {
                    if (!elevationGridPayload.FillingAssignment.TryGetFilling(FillingType.Glazing, out filling))
                    {
                        throw new Exception("Unable to adjust fillingType based on Preselection.");
                    }
                }

                changed = true;
            }

            SashType sashType = insertionGridPayload.SashType;
            // If the filling allows the preselected sash type, the current sash type is kept when
            // it is in that type's UsedSashTypes, otherwise the first entry is taken. If the
            // filling does not allow it, the filling's default is used, so the result need not
            // equal the preselected sash type.
            if (seriesSuite.UsedFillingSashTypes[filling.Id].Contains(preselectionSide.SashType))
            {
                IReadOnlyCollection<SashType> usedWindowSashTypes = seriesSuite.UsedSashTypes[preselectionSide.SashType];
                if (!usedWindowSashTypes.Contains(sashType))
                {
                    sashType = usedWindowSashTypes.First();
                    changed = true;
                }
            }
            else
            {
                sashType = seriesSuite.DefaultFillingSashTypes[filling.Id];
                changed = true;
            }

            if (changed)
            {
                // The with expression copies the payload and sets both Filling and SashType, even
                // when only one of them changed.
                surfaceSide.UpdatePayload((InsertionGridPayload payload) => payload with { Filling = filling, SashType = sashType });
            }
        }
    }
}
