/*
 * Computes area-weighted heat transfer values for a construction. Each surface of the root grid
 * adds its edges' section U-values, weighted by edge area, to the profile value. Its filling
 * U-value, weighted by surface area, and its psi value, weighted by spacer length, go to the
 * all-fillings figures and to either the glass or the panel figures. Sums are gathered in
 * millimetres and converted to metres at the end. The overall U-value is the profile loss plus the
 * filling loss plus the spacer loss, divided by the total area.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using static Telmelia.BIM.ELLELIA.ConstructionModel.Core.GridElementExtensions;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;

[PublicAPI]
public static class HeatTransferValueCalculator
{
    public static HeatTransferValue Calculate(Construction construction)
    {
        if (construction == null) throw new ArgumentNullException(nameof(construction));

        // surface related calculation
        float profileArea = 0.0f;
        float profileUValue = 0.0f;

        float fillingArea = 0.0f;
        float fillingUValue = 0.0f;
        float fillingSpacerLength = 0.0f;
        float fillingPsiValue = 0.0f;

        float glassArea = 0.0f;
        float glassUValue = 0.0f;
        float glassSpacerLength = 0.0f;
        float glassPsiValue = 0.0f;

        float panelArea = 0.0f;
        float panelUValue = 0.0f;
        float panelSpacerLength = 0.0f;
        float panelPsiValue = 0.0f;

        // Absolute positions are computed once and shared by every surface and edge in the loop.
        FieldAbsolutes absolutes = construction.Size.CalculateAbsolutes();

        foreach (Surface surface in construction.RootGrid.Elements.OfType<Surface>()) {
            Filling filling = surface.GetPayload<InsertionGridPayload>().Filling;

            // Surface items are shrunk by the total width of each related section side, so the
            // spacer length and area below are measured inside the sections.
            SurfaceItemContainer<EdgeSectionRelation> surfaceItems =
                SurfaceItemContainerFactory
                    .CreateFromInsertion(absolutes, surface)
                    .CloneShrinked(surfaceItem => surfaceItem.Parameter.RelatedSectionSide.GetTotalWidth());

            // The spacer length of this surface is the sum of the shrunk item lengths.
            float psiLength = surfaceItems.Sum(surfaceGlassItem =>
                System.Math.Abs((surfaceGlassItem.Start.Absolute - surfaceGlassItem.End.Absolute).Length()));

            // edges
            foreach (Core.Edge edge in surface.Edges) {
                SectionInstance sectionInstance = edge.GetPayload<SectionGridPayload>().SectionInstance;

                // A section with a U-value of about zero stops the whole calculation.
                if (sectionInstance.Section.UValue.AlmostEqual(0.0f))
                    throw new Exception("Invalid heat transfer value.");

                var edgeLength = (absolutes[edge.StartNode] - absolutes[edge.EndNode]).Length();
                // The edge area uses the largest value of the section's range on the side facing
                // this surface.
                float edgeSurfaceSideHeight = sectionInstance.InstanceSide(edge.GetSurfaceSideNumber(surface)).GetRange().Maximum;
                float edgeSurfaceArea = edgeLength * edgeSurfaceSideHeight;

                float sectionUValue = sectionInstance.Section.UValue;

                // Running weighted mean: with 2.0 over 100 so far and 4.0 over 300 new, the value
                // becomes (200 + 1200) / 400 = 3.5. The check skips the update only when both
                // areas are about zero, which would divide 0 by 0.
                if (!profileArea.AlmostEqual(0.0f) || !edgeSurfaceArea.AlmostEqual(0.0f))
                    profileUValue = (profileUValue * profileArea + sectionUValue * edgeSurfaceArea) / (profileArea + edgeSurfaceArea);

                profileArea += edgeSurfaceArea;
            }

            float surfaceArea = AreaCalculator.Calculate(surfaceItems.GetContour());

            if (!fillingArea.AlmostEqual(0.0f) || !surfaceArea.AlmostEqual(0.0f))
                fillingUValue = (fillingUValue * fillingArea + filling.UValue * surfaceArea) / (fillingArea + surfaceArea);

            fillingArea += surfaceArea;

            FillingType fillingType = filling.FillingType;

            // Each surface counts toward exactly one of glass or panel, besides the all-fillings
            // figures above and below; any other filling type throws.
            switch (fillingType) {
                case FillingType.Glass:
                    if (!glassArea.AlmostEqual(0.0f) || !surfaceArea.AlmostEqual(0.0f))
                        glassUValue = (glassUValue * glassArea + filling.UValue * surfaceArea) / (glassArea + surfaceArea);

                    glassArea += surfaceArea;

                    if ( !glassSpacerLength.AlmostEqual(0.0f) || !psiLength.AlmostEqual(0.0f) )
                        glassPsiValue = (glassPsiValue * glassSpacerLength + filling.Psi * psiLength) / (glassSpacerLength + psiLength);

                    glassSpacerLength += psiLength;

                    break;
                case FillingType.Panel:
                    if (!panelArea.AlmostEqual(0.0f) || !surfaceArea.AlmostEqual(0.0f))
                        panelUValue = (panelUValue * panelArea + filling.UValue * surfaceArea) / (panelArea + surfaceArea);

                    panelArea += surfaceArea;

                    if ( !panelSpacerLength.AlmostEqual(0.0f) || !psiLength.AlmostEqual(0.0f) )
                        panelPsiValue = (panelPsiValue * panelSpacerLength + filling.Psi * psiLength) / (panelSpacerLength + psiLength);

                    panelSpacerLength += psiLength;

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fillingType), fillingType, null);
            }

            if (!fillingSpacerLength.AlmostEqual(0.0f) || !psiLength.AlmostEqual(0.0f))
                fillingPsiValue = (fillingPsiValue * fillingSpacerLength + filling.Psi * psiLength) / (fillingSpacerLength + psiLength);

            fillingSpacerLength += psiLength;
        }

        // mm2 -> m2
        profileArea = profileArea / 1000.0f / 1000.0f;
        // Weighted means do not change with the unit change, so only areas and lengths are
        // converted; U-value times area gives the profile loss in W/K.
        float profileUArea = profileUValue * profileArea;

        // mm2 -> m2
        fillingArea = fillingArea / 1000.0f / 1000.0f;

        // mm2 -> m2
        glassArea = glassArea / 1000.0f / 1000.0f;

        // mm2 -> m2
        panelArea = panelArea / 1000.0f / 1000.0f;

        // mm -> m
        fillingSpacerLength /= 1000.0f;

        // mm -> m
        glassSpacerLength /= 1000.0f;

        // mm -> m
        panelSpacerLength /= 1000.0f;

        float fillingUArea = fillingUValue * fillingArea;
        // Spacer loss is the psi value times the spacer length in metres, added to the area losses
        // below.
        float fillingPsiLength = fillingSpacerLength * fillingPsiValue;

        float valueTotalArea = profileArea + fillingArea;
        float valueTotalUArea = profileUArea + fillingUArea + fillingPsiLength;
        // Example: profile 1.5 × 2 m² = 3, filling 1.0 × 6 m² = 6 and spacer 0.05 × 20 m = 1 give
        // (3 + 6 + 1) / 8 = 1.25.
        float valueTotalUValue = valueTotalUArea / valueTotalArea;

        var totalFillingValue = new HeatTransferFillingValue(
            fillingUValue,
            fillingSpacerLength,
            fillingPsiValue,
            fillingArea
        );

        var fillingGlassValue = new HeatTransferFillingValue(
            glassUValue,
            glassSpacerLength,
            glassPsiValue,
            glassArea
        );

        var fillingPanelValue = new HeatTransferFillingValue(
            panelUValue,
            panelSpacerLength,
            panelPsiValue,
            panelArea
        );

        // The overall U-value includes spacer losses, while the profile value is returned as the
        // area-weighted mean of the sections.
        return new HeatTransferValue(
            valueTotalUValue,
            valueTotalArea,
            profileUValue,
            profileArea,
            totalFillingValue,
            fillingGlassValue,
            fillingPanelValue
        );
    }
}
