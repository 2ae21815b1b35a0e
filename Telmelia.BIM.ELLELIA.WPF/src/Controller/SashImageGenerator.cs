/*
 * Draws one or more sash types side by side into a WPF bitmap by pointing a SkiaSharp surface at
 * the bitmap's back buffer. The image is split into equal columns, one per sash type. Each column
 * gets a frame, either a profile band filled in ProfileColor or a plain border, and then the
 * symbol paths that SymbolFactory generates for the inner area and the requested view. The section
 * perspective picks the front or back line pattern and, for the interior, mirrors the symbols
 * horizontally. The size, stroke and colour properties are read on each call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Color = System.Drawing.Color;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

public sealed class SashImageGenerator
{
    public bool AntiAlias { get; set; }

    public int ImageDpi { get; set; } = 96;

    public int ImageWidth { get; set; } = 128;

    public int ImageHeight { get; set; } = 128;

    public int SymbolStrokeWidth { get; set; } = 2;

    public Color SymbolColor { get; set; } = Color.Black;

    public float SymbolPatternScale { get; set; } = 0.65f;

    public int BorderStrokeWidth { get; set; } = 2;

    public Color BorderColor { get; set; } = Color.Black;

    public int ProfileWidth { get; set; } = 10;

    public Color ProfileColor { get; set; } = Color.FromArgb(138, 138, 140);

    public BitmapSource CreateImageFromSashTypes(IReadOnlyList<SashType> sashTypes,
        SectionPerspective sectionPerspective, SymbolView symbolView)
    {
        if (sashTypes == null)
        {
            throw new ArgumentNullException(nameof(sashTypes));
        }

        // The bitmap stays locked while Skia writes into its back buffer; the dirty rectangle and
        // Unlock at the end make WPF pick up the new pixels.
        WriteableBitmap writeableBitmap = new WriteableBitmap(ImageWidth, ImageHeight, ImageDpi, ImageDpi, PixelFormats.Pbgra32, null);
        writeableBitmap.Lock();

        // With 128 pixels and 2 sash types, each column is 64 wide. An empty list gives an
        // infinite width, but the loop then never runs and a blank bitmap is returned.
        float sashWidth = ImageWidth / (float)sashTypes.Count;

        using (SKSurface surface =
               SKSurface.Create(new SKImageInfo(ImageWidth, ImageHeight), writeableBitmap.BackBuffer,
                   writeableBitmap.BackBufferStride))
        {
            for (int i = 0; i < sashTypes.Count; i++)
            {
                // bufferWidthLimit is the column's top-left corner and bufferHeightLimit its
                // bottom-right corner.
                Vector2 bufferWidthLimit = new Vector2(i * sashWidth, 0);
                Vector2 bufferHeightLimit = new Vector2((i + 1) * sashWidth, ImageHeight);

                Vector2 fieldMin;
                Vector2 fieldMax;
                
                SashType sashType = sashTypes[i];
                
                if (HasProfiles(sashType))
                {
                    // The profile band is ProfileWidth thick on all four sides, and the symbol is
                    // fitted inside it.
                    Vector2 profileMin = new Vector2(bufferWidthLimit.X + ProfileWidth, bufferWidthLimit.Y + ProfileWidth);
                    Vector2 profileMax = new Vector2(bufferHeightLimit.X - ProfileWidth, bufferHeightLimit.Y - ProfileWidth);

                    DrawProfileSashRectangle(surface.Canvas, bufferWidthLimit, bufferHeightLimit, profileMin, profileMax);
                    
                    fieldMin = profileMin;
                    fieldMax = profileMax;
                }
                else
                {
                    DrawSashRectangle(surface.Canvas, bufferWidthLimit, bufferHeightLimit);

                    fieldMin = bufferWidthLimit;
                    fieldMax = bufferHeightLimit;
                }
                
                SymbolGeometry symbolGeometry = SymbolFactory.GenerateSymbolDescription(fieldMin, fieldMax, sashType).SymbolGeometry[symbolView];
                
                foreach (IReadOnlyList<Vector2> path in symbolGeometry.Path)
                {
                    float[] linePatternSegments = CanvasLinePatternTranslator.ConvertToCanvasSchemeByType(sectionPerspective == SectionPerspective.Exterior ? symbolGeometry.FrontPattern : symbolGeometry.BackPattern);
                    DrawPath(surface.Canvas, path, linePatternSegments, sectionPerspective);
                }
            }
        }

        writeableBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, ImageWidth, ImageHeight));
        writeableBitmap.Unlock();

        return writeableBitmap;
    }

    /// <summary>
    /// Only the three Dividable types are drawn without a profile band; every other sash type gets
    /// one.
    /// </summary>
    private static bool HasProfiles(SashType sashType)
    {
        switch (sashType)
        {
            case SashType.Dividable:
            case SashType.DividableNoHandle:
            case SashType.DividableElectric:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// The even-odd fill of the outer and inner rectangles paints only the ring between them, and
    /// the same path is then stroked to draw both edges of the band.
    /// </summary>
    private void DrawProfileSashRectangle(SKCanvas canvas, Vector2 minField, Vector2 maxField, Vector2 minProfile, Vector2 maxProfile)
    {
        using SKPath path = new SKPath();

        path.FillType = SKPathFillType.EvenOdd;

        // Rectangles are inset by half the stroke width because a stroke is centred on its path:
        // with width 2, an inset of 1 keeps the whole line inside the column.
        float halfBorderWidthStrokeWidth = BorderStrokeWidth / 2.0f;
        
        path.AddRect(new SKRect(minField.X + halfBorderWidthStrokeWidth, minField.Y + halfBorderWidthStrokeWidth, maxField.X - halfBorderWidthStrokeWidth, maxField.Y - halfBorderWidthStrokeWidth));
        path.AddRect(new SKRect(minProfile.X + halfBorderWidthStrokeWidth, minProfile.Y + halfBorderWidthStrokeWidth, maxProfile.X - halfBorderWidthStrokeWidth, maxProfile.Y - halfBorderWidthStrokeWidth));

        using (SKPaint paint = new SKPaint
               {
                   Style = SKPaintStyle.Fill,
                   Color = ProfileColor.ConvertToSkColor(),
                   IsAntialias = AntiAlias
               })
        {
            canvas.DrawPath(path, paint);
        }

        using (SKPaint paint = new SKPaint
               {
                   Style = SKPaintStyle.Stroke,
                   Color = BorderColor.ConvertToSkColor(),
                   IsAntialias = AntiAlias,
                   StrokeWidth = BorderStrokeWidth
               })
        {
            canvas.DrawPath(path, paint);
        }
    }

    private void DrawSashRectangle(SKCanvas canvas, System.Numerics.Vector2 minField, System.Numerics.Vector2 maxField)
    {
        using SKPath path = new SKPath();

        path.FillType = SKPathFillType.EvenOdd;
        
        float halfBorderWidthStrokeWidth = BorderStrokeWidth / 2.0f;
        
        path.AddRect(new SKRect(minField.X + halfBorderWidthStrokeWidth, minField.Y + halfBorderWidthStrokeWidth, maxField.X - halfBorderWidthStrokeWidth, maxField.Y - halfBorderWidthStrokeWidth));

        using SKPaint paint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = BorderColor.ConvertToSkColor(),
            IsAntialias = AntiAlias,
            StrokeWidth = BorderStrokeWidth
        };

        canvas.DrawPath(path, paint);
    }

    private void DrawPath(SKCanvas canvas, IReadOnlyList<Vector2> points, float[] linePatternSegments,
        SectionPerspective perspective)
    {
        using SKPaint paint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SymbolColor.ConvertToSkColor(),
            IsAntialias = AntiAlias,
            StrokeWidth = SymbolStrokeWidth
        };

        // Mapping each y to min.Y + max.Y - y turns the path upside down within its own bounding
        // box: with y running from 10 to 50, 10 becomes 50.
        Vector2 min = points.Aggregate(Vector2.Min);
        Vector2 max = points.Aggregate(Vector2.Max);

        float height = max.Y + min.Y;
        
        // For the interior view, x is mirrored across the whole image width, so with width 128 a
        // point at x 10 moves to 118.
        bool invertVerticalAxis = perspective == SectionPerspective.Interior;

        List<SKPoint> skPoints = points
            .Select(vector => new SKPoint((invertVerticalAxis ? ImageWidth - vector.X : vector.X), (-vector.Y) + height))
            .ToList();

        // A pattern with more than one segment becomes a dash scaled by SymbolPatternScale;
        // otherwise the line is solid.
        if (linePatternSegments.Length > 1)
        {
            float[] dashPattern = linePatternSegments
                .Select(linePatternSegment => linePatternSegment * SymbolPatternScale)
                .ToArray();

            paint.PathEffect = SKPathEffect.CreateDash(dashPattern, 0);
        }

        // Each pair of consecutive points is drawn as one line, so a path with fewer than two
        // points draws nothing.
        for (int i = 1; i <= skPoints.Count - 1; i++)
        {
            SKPoint current = skPoints[i - 1];
            SKPoint previous = skPoints[i];

            canvas.DrawLine(current, previous, paint);
        }
    }
}
