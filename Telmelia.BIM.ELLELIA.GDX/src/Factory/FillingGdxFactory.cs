/*
 * Turns a filling element into one glass node that holds one pane node per pane width. The contour
 * is mapped into the given coordinate system once, and the pane thicknesses are copied onto a
 * Glass payload. A depth cursor then walks from the outer face inwards to place each pane. Because
 * CreateNodes is an iterator, its argument checks run only when the result is enumerated, not when
 * the method is called.
 */
using System.Numerics;

using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

using Path = Telmelia.BIM.Gdx.Construction.Geometry.Path;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

public sealed class FillingGdxFactory : IFenestrationElementGdxFactory
{
    public FillingGdxFactory(SectionGeometryGdxConverter sectionGeometryConverter)
    {
        if (sectionGeometryConverter is null)
        {
            throw new ArgumentNullException(nameof(sectionGeometryConverter));
        }
    }

    public bool Supports(FenestrationElement fenestrationElement)
    {
        return fenestrationElement is FillingElement;
    }

    public IEnumerable<Node> CreateNodes(Matrix3x2 coordinateSystem, FenestrationElement fenestrationElement)
    {
        if (fenestrationElement is null)
        {
            throw new ArgumentNullException(nameof(fenestrationElement));
        }

        if (fenestrationElement is not FillingElement fillingElement)
        {
            throw new ArgumentNullException(nameof(fillingElement));
        }

        Filling filling = fillingElement.Filling;

        int totalThickness = filling.TotalThickness;
        IReadOnlyList<int> paneWidths = filling.PaneWidths;
        IReadOnlyList<int> gapWidths = filling.GapWidths;

        // Only one to three panes are accepted; zero panes or more than three throw before any
        // node is built.
        if (paneWidths.Count is > 3 or 0)
        {
            throw new ArgumentOutOfRangeException(nameof(paneWidths.Count), paneWidths.Count, "Unsupported count of glasspanes.");
        }

        Glass glass = new()
        {
            Thickness = totalThickness
        };

        // Pane widths fill the inside, center and outside thicknesses in list order, and a pane
        // that is absent leaves its property unset.
        if (paneWidths.Count > 0)
        {
            glass.InsidePaneThickness = paneWidths[0];
        }

        if (paneWidths.Count > 1)
        {
            glass.CenterPaneThickness = paneWidths[1];
        }

        if (paneWidths.Count > 2)
        {
            glass.OutsidePaneThickness = paneWidths[2];
        }

        // The contour is transformed once up front, so every pane reuses the same projected
        // outline.
        List<Vector2> contour = fillingElement.FillingContour
            .Select(point => Vector2.Transform(point, coordinateSystem))
            .ToList();

        PayloadNode<Glass> glassNode = new(Guid.NewGuid(), glass);
        // Depth starts at the depth axis plus the full thickness and falls pane by pane. With axis
        // 0, thickness 24, panes 4 and 4 and gap 16, pane 0 spans 24 to 20, the cursor drops to 4,
        // and pane 1 spans 4 to 0.
        float depth = fillingElement.LayerData.DepthAxis + totalThickness;

        for (int i = 0; i < paneWidths.Count; i++)
        {
            float depthForward = depth - paneWidths[i];
            // The front path sits at the current depth and the back path one pane width further
            // in.
            Path contourPath = ValueGdxConverter.ContourToPath(contour, depth, true);
            Path contourBackwardPath = ValueGdxConverter.ContourToPath(contour, depthForward, true);

            Material material;
            SurfaceColor materialColor;
            switch (fillingElement)
            {
                case GlassFillingElement:
                    glass.IsTransparent = true;
                    glass.Type = Shared.LogiKal.LogiKalFillingType.DefaultGlass;
                    material = Material.Glass;
                    materialColor = ValueGdxConverter.ConvertToColor(ColorDefaults.ColorMaterialGlass);
                    break;

                case PanelFillingElement panelFillingElement:
                    glass.IsTransparent = false;
                    glass.Type = Shared.LogiKal.LogiKalFillingType.Panel;
                    material = ValueGdxConverter.ConvertToMaterial(panelFillingElement.MaterialData.Material);

                    // The first pane takes the exterior color, the last pane the interior color
                    // and any middle pane the neutral color. With a single pane the first branch
                    // wins, so that pane is colored as exterior.
                    if (i == 0)
                    {
                        materialColor = ValueGdxConverter.ConvertToColor(panelFillingElement.MaterialData, SectionPerspective.Exterior);
                    }
                    else if (i == paneWidths.Count - 1)
                    {
                        materialColor = ValueGdxConverter.ConvertToColor(panelFillingElement.MaterialData, SectionPerspective.Interior);
                    }
                    else
                    {
                        materialColor = ValueGdxConverter.ConvertToColor(panelFillingElement.MaterialData);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(filling.FillingType), filling.FillingType, null);
            }

            GlassPane glassPane = new(contourPath, contourBackwardPath, material, materialColor, false);
            PayloadNode<GlassPane> glassPaneNode = new(Guid.NewGuid(), glassPane);

            glassNode.Controller.Children.Add(glassPaneNode);

            depth -= paneWidths[i];

            // Gaps are consumed only between panes, so gapWidths needs at least one entry fewer
            // than paneWidths.
            if (i < paneWidths.Count - 1)
            {
                depth -= gapWidths[i];
            }
        }

        yield return glassNode;
    }
}
