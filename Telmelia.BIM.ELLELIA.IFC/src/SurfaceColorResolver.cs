/*
 * Builds one IFC4 surface style per OBJ material inside the given model. The styles are keyed by
 * material id, so TesselateModel can attach a style to a group's face set through the group's
 * MaterialId. Each style wraps a rendering whose colour and transparency come from the material's
 * Color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.BIM.ELLELIA.IFC.ObjLoader;
using Xbim.Ifc;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MaterialResource;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationAppearanceResource;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class SurfaceColorResolver
    {
        private readonly IfcStore _model;
        public SurfaceColorResolver(IfcStore model)
        {
            _model = model ?? throw new ArgumentNullException(nameof(model));
        }

        public IReadOnlyDictionary<string, IfcSurfaceStyle> ConvertToSurfaceStyle(IReadOnlyList<ObjLoader.Material> sceneMaterials)
        {
            Dictionary<string, IfcSurfaceStyle> surfaceStyles = new Dictionary<string, IfcSurfaceStyle>();

            foreach (var sceneMaterial in sceneMaterials)
            {
                // When ids repeat, the first material wins and the later ones create no style.
                if (!surfaceStyles.ContainsKey(sceneMaterial.Id))
                {
                    surfaceStyles.Add(sceneMaterial.Id, CreateStyledItem(sceneMaterial.Color));
                }
            }
            return surfaceStyles;
        }

        private IfcSurfaceStyle CreateStyledItem(Color color)
        {
            IfcSurfaceStyleRendering rendering = _model.Instances.New<IfcSurfaceStyleRendering>();

            rendering.SurfaceColour = _model.Instances.New<IfcColourRgb>();
            // Channels become 0..1 ratios, so R 128 gives 128/255, about 0.502.
            rendering.SurfaceColour.Red = (IfcNormalisedRatioMeasure)((double)color.R / byte.MaxValue);
            rendering.SurfaceColour.Green = (IfcNormalisedRatioMeasure)((double)color.G / byte.MaxValue);
            rendering.SurfaceColour.Blue = (IfcNormalisedRatioMeasure)((double)color.B / byte.MaxValue);

            // IFC transparency is the inverse of alpha: A 255 gives 0 (opaque), and A 128 gives
            // about 0.498.
            rendering.Transparency = new IfcNormalisedRatioMeasure(1 - (double)color.A / byte.MaxValue);

            IfcSurfaceStyle surfaceStyle = _model.Instances.New<IfcSurfaceStyle>();
            surfaceStyle.Styles.Add(rendering);

            return surfaceStyle;
        }
    }
}
