/*
 * Builds a construction's elevation for tests and renders it to a bitmap. The constructor fully
 * updates an ElevationBridge and offers each fenestration element to every render factory that
 * supports it, gathering all results in one container. It then sizes a Skia surface to the
 * container's bounding box plus a margin, draws the container and exports the bitmap. Tests read
 * elements by type or sample pixels at drawing coordinates through the same coordinate system.
 * Dispose releases the bitmap and any pictures left in the dictionary shared with the restriction
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Renderer.Factory;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.ELLELIA.Renderer.Skia;

namespace Telmelia.BIM.ELLELIA.Renderer.Tests
{
    /// <summary>
    /// The render elements of a construction collected as the editor's ElevationRenderer collects them (the
    /// fenestration elements of an ElevationBridge, given to the same render factories in the same order), and drawn
    /// by SkiaRenderCanvas onto a surface the size of their bounding box, as its Render pass draws them.
    /// </summary>
    internal sealed class RenderedElevation : IDisposable
    {
        /// <summary>
        /// Empty margin in pixels on every side of the drawing, so it is added twice to each
        /// surface dimension.
        /// </summary>
        private const int Border = 10;
        /// <summary>
        /// Handed to RestrictionRenderFactory; whatever pictures end up in it are disposed in
        /// Dispose, not by the factory's caller.
        /// </summary>
        private readonly Dictionary<Guid, SKPicture> _cachedPictures = new Dictionary<Guid, SKPicture>();

        public RenderedElevation(Construction construction, SectionPerspective perspective, float scale)
        {
            var bridge = new ElevationBridge(construction);
            // The bridge's fenestration elements are read only after this full update, so the
            // factories see the evaluated construction.
            bridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);

            var renderFactories = new List<IRenderFactory<FenestrationElement>>
            {
                new ProfileRenderFactory(false, false),
                new FillingRenderFactory(),
                new SymbolRenderFactory(SymbolView.HandleBasedEurope),
                new MeasureLineRenderFactory(),
                new RestrictionRenderFactory(_cachedPictures),
                new ProfileDistanceRenderFactory()
            };
            // Each element goes to every supporting factory in list order, so one element can
            // yield profiles, symbols and measure lines together.
            foreach (var element in bridge.FenestrationElements)
            {
                foreach (var renderFactory in renderFactories.Where(factory => factory.SupportsRenderData(element)))
                {
                    // UnionWith merges into the container's element set, so an element equal to
                    // one already present is not added twice.
                    Container.Elements.UnionWith(renderFactory.CreateRenderElements(element, perspective));
                }
            }

            var box = Container.BoundingBox();
            // The X offset puts the box's left edge P0.X at Border pixels, and the Y offset uses
            // the top edge P1.Y because drawing Y runs up while bitmap rows run down. For example,
            // with scale 2 and a box from (100, 0) to (600, 400), the X offset is 10 - 200 = -190,
            // the Y offset is 10 + 800 = 810, and the surface is 1020 by 820.
            CoordinateSystem = new RenderCoordinateSystem(scale, Border - box.P0.X * scale, Border + box.P1.Y * scale);
            // The casts truncate fractional pixels. The surface is disposed when the constructor
            // ends, after ExportAsBitmap has copied the drawing.
            using var surface = SKSurface.Create(new SKImageInfo((int)(box.Width * scale) + 2 * Border, (int)(box.Height * scale) + 2 * Border));
            var canvas = new SkiaRenderCanvas(surface, CoordinateSystem, new Dictionary<Guid, SKShader>());
            Container.Draw(canvas, perspective);
            Bitmap = canvas.ExportAsBitmap();
        }

        public RenderElementContainer Container { get; } = new RenderElementContainer();

        public RenderCoordinateSystem CoordinateSystem { get; }

        public Bitmap Bitmap { get; }

        public IReadOnlyList<T> Elements<T>() where T : RenderElement => Container.Elements.OfType<T>().ToList();

        /// <summary>The pixel drawn at a point of the drawing (millimetres, Y up).</summary>
        public Color PixelAt(Vector2 point)
        {
            var local = CoordinateSystem.GlobalToLocal(point);
            // Fractional local coordinates truncate toward zero, and a point that maps outside the
            // bitmap makes GetPixel throw.
            return Bitmap.GetPixel((int)local.X, (int)local.Y);
        }

        public void Dispose()
        {
            Bitmap.Dispose();
            foreach (var picture in _cachedPictures.Values)
                picture.Dispose();
        }
    }
}
