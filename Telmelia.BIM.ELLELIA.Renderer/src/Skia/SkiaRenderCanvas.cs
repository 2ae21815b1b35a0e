/*
 * Draws building-model geometry onto a SkiaSharp surface, converting global points to surface
 * coordinates through the shared RenderCoordinateSystem. Public methods check their arguments and
 * build SKPath or point lists in local coordinates. They then hand the result to private helpers
 * that set up an SKPaint and draw. Block elements are drawn by recursive dispatch over polygons,
 * lines and arcs. Texture shaders are built once per texture key and kept in a dictionary supplied
 * by the caller, so they outlive a single canvas. ExportAsBitmap reads back whatever has been
 * drawn so far.
 */
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.Shared.Math;
using SkiaSharp;
using Math = System.Math;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia;

public sealed class SkiaRenderCanvas : IRenderCanvas
{
  private readonly SKSurface _surface;
  /// <summary>
  /// Shared with the caller and keyed by Texture.UniqueKey; this class adds entries but never
  /// removes or disposes them.
  /// </summary>
  private readonly Dictionary<Guid, SKShader> _cachedShaders;
  private readonly RenderCoordinateSystem _coordinateSystem;
  /// <summary>
  /// Converts a texture's DPI-based size into millimetres.
  /// </summary>
  private const float OneInchInMm = 25.4F;

  /// <summary>
  /// All three dependencies are required; the shader dictionary is not copied, so several canvases
  /// given the same instance share one cache.
  /// </summary>
  public SkiaRenderCanvas(SKSurface surface, RenderCoordinateSystem coordinateSystem, Dictionary<Guid, SKShader> cachedShaders)
  {
    _surface = surface ?? throw new ArgumentNullException(nameof(surface));
    _coordinateSystem = coordinateSystem ?? throw new ArgumentNullException(nameof(coordinateSystem));
    _cachedShaders = cachedShaders ?? throw new ArgumentNullException(nameof(cachedShaders));
  }

  #region Draw Methods
  public void DrawColoredPolygon(Color fillColor, params IReadOnlyList<Vector2>[] contours)
  {
    if (contours == null)
    {
      throw new ArgumentNullException(nameof(contours));
    }

    if (!contours.Any())
    {
      throw new ArgumentException("Value cannot be an empty collection.", nameof(contours));
    }

    // Each contour becomes a closed sub-path of one even-odd path, so inner contours lying inside
    // an outer one are drawn as holes.
    using var path = CreatePolygonPath(contours);
    DrawColoredPolygon(path, fillColor.ConvertToSkColor());
  }

  public void DrawTexturedPolygon(Texture texture, Vector2 textureDirection, params IReadOnlyList<Vector2>[] contours)
  {
    if (texture == null)
    {
      throw new ArgumentNullException(nameof(texture));
    }

    if (contours == null)
    {
      throw new ArgumentNullException(nameof(contours));
    }

    if (!contours.Any())
    {
      throw new ArgumentException("Value cannot be an empty collection.", nameof(contours));
    }

    using var path = CreatePolygonPath(contours);
    // Takes the component-wise minimum over every point of every contour, which is the lower-left
    // corner of the combined bounding box, and uses it as the texture's tile origin. For example,
    // the points (2,5) and (4,1) give (2,1). If all contours are empty, Aggregate throws
    // InvalidOperationException.
    var position = contours.SelectMany(contour => contour).Aggregate(Vector2.Min);
    DrawTexturedPolygon(path, texture, position, textureDirection);
  }

  public void DrawLines(IReadOnlyList<Vector2> contour, Color lineColor, float lineWidth, bool close, IReadOnlyList<float>? linePattern = null)
  {
    if (contour == null)
    {
      throw new ArgumentNullException(nameof(contour));
    }

    var points = contour
      .Select(point => _coordinateSystem.GlobalToLocal(point))
      .Select(point => point.ToSkPoint())
      .ToList();

    // The closing segment is added only when the ends differ, which avoids a zero-length segment.
    // Here an empty contour throws on contour[0], but with close false it simply draws nothing.
    if (close && !contour[0].AlmostEqual(contour[^1]))
    {
      points.Add(points[0]);
    }

    using var paint = new SKPaint();
    paint.IsAntialias = true;
    paint.Color = lineColor.ConvertToSkColor();
    paint.StrokeWidth = lineWidth;

    if (linePattern is not null)
    {
      // Dash lengths are multiplied by the coordinate-system scale so the pattern keeps its size
      // in global units, while lineWidth is used unscaled.
      var scaledLinePattern = linePattern.Select(linePatternSegment => linePatternSegment * _coordinateSystem.Scale).ToArray();
      paint.PathEffect = SKPathEffect.CreateDash(scaledLinePattern, 0);
    }

    // Each segment is a separate DrawLine call, so a dash pattern restarts at phase 0 on every
    // segment instead of running along the whole polyline.
    for (var index = 1; index <= points.Count - 1; index++)
    {
      var from = points[index - 1];
      var to = points[index];

      _surface.Canvas.DrawLine(from, to, paint);
    }
  }

  public void DrawTextOnPath(IReadOnlyList<Vector2> contour, Color color, float textSize, float textOffset, string text)
  {
    if (contour == null)
    {
      throw new ArgumentNullException(nameof(contour));
    }

    var skColor = color.ConvertToSkColor();
    // Only the first and last points are used; intermediate points of the contour are ignored and
    // the text runs along the straight line between the ends.
    var firstPoint = _coordinateSystem.GlobalToLocal(contour[0]);
    var lastPoint = _coordinateSystem.GlobalToLocal(contour[^1]);

    using var paint = new SKPaint();
    var polylineLength = (lastPoint - firstPoint).Length();
    // This is twice the text width measured with a fresh default paint, minus the line length. For
    // example, a width of 30 on a line of length 40 gives 20, so each end is pushed outward by 20
    // and the line becomes 80 long.
    var textLength = paint.MeasureText(text) * 2f - polylineLength;

    if (textLength > 0)
    {
      firstPoint += textLength * Vector2.Normalize(firstPoint - lastPoint);
      // The direction is recomputed from the already moved first point, but it still points along
      // the same line, so both ends move symmetrically.
      lastPoint += textLength * Vector2.Normalize(lastPoint - firstPoint);
    }

    paint.IsAntialias = true;
    paint.TextAlign = SKTextAlign.Center;
    paint.TextSize = textSize * _coordinateSystem.Scale;
    paint.Color = skColor;

    using var path = new SKPath();
    path.MoveTo(firstPoint.ToSkPoint());
    path.LineTo(lastPoint.ToSkPoint());
    // The vertical offset is scaled like the text size, so the offset is given in global units and
    // shifts the text perpendicular to the line.
    _surface.Canvas.DrawTextOnPath(text, path, 0, textOffset * _coordinateSystem.Scale, paint);
  }

  public void DrawBlockElement(BlockElement blockElement, float lineWidth, bool drawDebugElements)
  {
    if (blockElement == null)
    {
      throw new ArgumentNullException(nameof(blockElement));
    }

    switch (blockElement)
    {
      // A glass point produces no drawing of its own.
      case GlassPoint:
        // Requirement is satisfied because of the glass separator that draws a line.
        break;
      case GlassSeparator glassSeparator:
        DrawLines(new List<Vector2> { glassSeparator.StartPoint, glassSeparator.EndPoint }, glassSeparator.Color, lineWidth, false);
        break;
      // Die Reihenfolge der Abfrage darf nicht geändert werden, da sonst Fehler auftreten können
      case Database.Model.BlockElements.Polygon polygon:
        // Each child is drawn through its own dispatch and therefore gets its own path and paint;
        // the children are not joined into one continuous path.
        foreach (var element in polygon.Elements)
        {
          DrawBlockElement(element, lineWidth, drawDebugElements);
        }

        break;
      case PolygonArc polygonArc:
        DrawPolygonArc(polygonArc, lineWidth);

        // Debug overlays are drawn only for arcs and only when requested.
        if (!drawDebugElements)
        {
          break;
        }

        DrawPolygonArcDebug(polygonArc);
        break;
      case PolygonLine polygonLine:
        DrawPolygonLine(polygonLine, lineWidth);
        break;
      default:
        // Any block element type not matched above is rejected.
        throw new ArgumentOutOfRangeException(nameof(blockElement));
    }
  }

  private void DrawPolygonLine(PolygonLine polygonLine, float lineWidth)
  {
    using var path = new SKPath();
    SetPolygonLineValues(path, polygonLine);

    using var paint = new SKPaint();
    paint.IsAntialias = true;
    paint.StrokeWidth = lineWidth;
    paint.Style = SKPaintStyle.Stroke;
    paint.Color = polygonLine.Color.ConvertToSkColor();

    _surface.Canvas.DrawPath(path, paint);
  }

  private void SetPolygonLineValues(SKPath path, PolygonLine polygonLine)
  {
    // MoveTo is issued only on an empty path, so the same helper could append consecutive segments
    // to one path; here each line gets a fresh path.
    if (path.PointCount == 0)
    {
      path.MoveTo(_coordinateSystem.GlobalToLocal(polygonLine.StartPoint).ToSkPoint());
    }

    path.LineTo(_coordinateSystem.GlobalToLocal(polygonLine.EndPoint).ToSkPoint());
  }

  private void DrawPolygonArc(PolygonArc polygonArc, float lineWidth)
  {
    using var path = new SKPath();
    SetPolygonArcValues(path, polygonArc);

    using var paint = new SKPaint();
    paint.IsAntialias = true;
    paint.StrokeWidth = lineWidth;
    paint.Style = SKPaintStyle.Stroke;
    paint.Color = polygonArc.Color.ConvertToSkColor();

    _surface.Canvas.DrawPath(path, paint);
  }

  private void SetPolygonArcValues(SKPath path, PolygonArc polygonArc)
  {
    // It is necessary to clone the PolygonArc because the transformation of the SkiaPath
    // has a wrong transformation
    var cloneTransformed = (PolygonArc)polygonArc.CloneTransformed(_coordinateSystem.Transformation);

    // Any case in which the arc yields no bounding oval raises a plain Exception rather than being
    // skipped.
    if (!cloneTransformed.TryGetBoundingOval(out var minBoundingPoint, out var maxBoundingPoint))
    {
      throw new Exception("Unable to create boundingbox.");
    }

    var startPoint = cloneTransformed.StartPoint;
    var endPoint = cloneTransformed.EndPoint;

    if (path.PointCount == 0)
    {
      path.MoveTo(startPoint.X, startPoint.Y);
    }

    // The radii are half the extents of the transformed bounding oval. For example, corners (0,0)
    // and (10,6) give rx 5 and ry 3. Rotation is 0, so the ellipse axes are taken as aligned with
    // the surface axes.
    var radiusX = (maxBoundingPoint.X - minBoundingPoint.X) / 2;
    var radiusY = (maxBoundingPoint.Y - minBoundingPoint.Y) / 2;
    var arcSize = cloneTransformed.IsLargeArc ? SKPathArcSize.Large : SKPathArcSize.Small;
    // The sweep flag is deliberately inverted: an arc marked clockwise in the model is drawn with
    // Skia's counter-clockwise direction.
    var sweepDirection = cloneTransformed.IsClockWise ? SKPathDirection.CounterClockwise : SKPathDirection.Clockwise;
    path.ArcTo(
      rx: radiusX,
      ry: radiusY,
      xAxisRotate: 0,
      largeArc: arcSize,
      sweep: sweepDirection,
      x: endPoint.X,
      y: endPoint.Y);
  }

  /// <summary>
  /// Draws in global coordinates, since it passes the untransformed arc to DrawLines and
  /// DrawTextOnPath, which convert every point themselves.
  /// </summary>
  private void DrawPolygonArcDebug(PolygonArc polygonArc)
  {
    var center = polygonArc.CenterPoint;
    DrawLines(new List<Vector2> { polygonArc.StartPoint, center }, Color.Green, 1f, false);
    DrawLines(new List<Vector2> { polygonArc.EndPoint, center }, Color.DeepPink, 1f, false);

    // Bounding box MinMax
    if (!polygonArc.TryGetBoundingOval(out var minPoint, out var maxPoint))
    {
      throw new Exception("Unable to create boundingbox from: min max");
    }

    // Five points that trace the oval's bounding rectangle and return to the start; the last point
    // closes it, so close is false.
    var contour = new List<Vector2> { minPoint, new(minPoint.X, maxPoint.Y), maxPoint, new(maxPoint.X, minPoint.Y), minPoint };
    DrawLines(contour, Color.SaddleBrown, 1f, false);

    var startAngle = polygonArc.StartPoint - polygonArc.CenterPoint;
    // Atan2 gives the angle in radians, in the range −π to π, measured from the positive X axis
    // around the arc centre.
    var startAngleInRadian = Math.Atan2(startAngle.Y, startAngle.X);
    var endAngle = polygonArc.EndPoint - polygonArc.CenterPoint;
    var endAngleInRadian = Math.Atan2(endAngle.Y, endAngle.X);
    var radiusX = Math.Abs((minPoint.X - maxPoint.X) / 2);
    var radiusY = Math.Abs((minPoint.Y - maxPoint.Y) / 2);

    // All labels share one baseline running from one unit left to four units right of the centre.
    // They are stacked by vertical offsets from 0 to 1 in steps of 0.2, which matches the 0.2 text
    // size.
    var location = new[] { new Vector2(center.X - 1f, center.Y), new Vector2(center.X + 4f, center.Y) };
    DrawTextOnPath(location, Color.Green, .2f, 0, "rx: " + Math.Round(radiusX, 2));
    DrawTextOnPath(location, Color.Green, .2f, .2f, "ry: " + Math.Round(radiusY, 2));
    DrawTextOnPath(location, Color.Green, .2f, .4f, $"{polygonArc.IsLargeArc}");
    DrawTextOnPath(location, Color.Green, .2f, .6f, $"{polygonArc.IsClockWise}");
    DrawTextOnPath(location, Color.Green, .2f, .8f, "StartAngle: " + startAngleInRadian);
    DrawTextOnPath(location, Color.Green, .2f, 1f, "EndAngle: " + endAngleInRadian);
  }

  private void DrawTexturedPolygon(SKPath path, Texture texture, Vector2 textureLocation, Vector2 textureDirection)
  {
    // Create shader if not already created. If a texture is resized by the user, there will be new skia shader.
    // To reduce memory usage, it is stored in a dictionary
    if (!_cachedShaders.ContainsKey(texture.UniqueKey))
    {
      // Resize the texture bitmap to its size in millimeters
      var bitmap = SKBitmap.Decode(texture.Content);
      // Halves the pixel count, then converts it to millimetres. For example, 600 px at 300 dpi
      // gives 600 / 2 / 300 × 25.4 = 25.4, which truncates to 25 px, so one shader pixel stands
      // for about one millimetre.
      var widthInMm = (float)bitmap.Width / 2 / texture.Dpi * OneInchInMm;
      var heightInMm = (float)bitmap.Height / 2 / texture.Dpi * OneInchInMm;
      var bitmapImageInfo = new SKImageInfo((int)widthInMm, (int)heightInMm);
      var shaderBitmap = bitmap.Resize(bitmapImageInfo, SKFilterQuality.High);

      _cachedShaders[texture.UniqueKey] = SKShader.CreateBitmap(shaderBitmap, SKShaderTileMode.Repeat, SKShaderTileMode.Repeat, SKMatrix.Identity);
      bitmap.Dispose();
      shaderBitmap.Dispose();
    }

    // Uses the same translation and scale components as the coordinate-system transformation,
    // offset by the polygon's lower-left corner. This makes the texture's tile origin follow the
    // polygon.
    var matrix = SKMatrix.Identity;
    matrix.TransX = _coordinateSystem.Transformation.M31 + textureLocation.X * _coordinateSystem.Scale;
    matrix.TransY = _coordinateSystem.Transformation.M32 + textureLocation.Y * _coordinateSystem.Scale;
    matrix.ScaleX = _coordinateSystem.Scale;
    matrix.ScaleY = _coordinateSystem.Scale;

    var angleRad = GeometricalFunctions.CalculateAngleBetweenTwoVectors(Vector2.UnitX, textureDirection);

    if (!angleRad.AlmostEqual(0))
    {
      // Concat(matrix, rotation) applies the rotation first, so the texture turns about its own
      // origin before it is scaled and moved. Angles close to zero skip the extra matrix.
      matrix = SKMatrix.Concat(matrix, SKMatrix.CreateRotation(angleRad));
    }

    // WithLocalMatrix returns a new shader for this draw, which is disposed afterwards; the cached
    // base shader stays in the dictionary.
    using var skShader = _cachedShaders[texture.UniqueKey].WithLocalMatrix(matrix);
    using var paint = new SKPaint();
    paint.IsAntialias = true;
    paint.Style = SKPaintStyle.Fill;
    paint.Shader = skShader;
    _surface.Canvas.DrawPath(path, paint);
  }

  private void DrawColoredPolygon(SKPath path, SKColor color)
  {
    using var paint = new SKPaint();
    // Solid fills are drawn without antialiasing, unlike the textured fills and lines.
    paint.IsAntialias = false;
    paint.Style = SKPaintStyle.Fill;
    paint.Color = color;

    _surface.Canvas.DrawPath(path, paint);
  }

  /// <summary>
  /// The caller owns and must dispose the returned path.
  /// </summary>
  private SKPath CreatePolygonPath(params IReadOnlyList<Vector2>[] contours)
  {
    var path = new SKPath { FillType = SKPathFillType.EvenOdd };

    foreach (var contour in contours)
    {
      var transformedSkPoints = contour
        .Select(point => _coordinateSystem.GlobalToLocal(point))
        .Select(point => point.ToSkPoint())
        .ToArray();

      path.AddPoly(transformedSkPoints, true);
    }

    return path;
  }
  #endregion

  public void DrawSkPicture(SKPicture bitmap, SKMatrix imageTransformation)
  {
    if (bitmap == null)
    {
      throw new ArgumentNullException(nameof(bitmap));
    }

    var scaledTransformation = SKMatrix.Identity;

    // skPicture has a wrong position. To overcome this problem, it is moved in the positive y-axis before transformation
    var translateY = _coordinateSystem.Scale * imageTransformation.ScaleX * bitmap.CullRect.Height * -1f;
    scaledTransformation = SKMatrix.Concat(scaledTransformation, SKMatrix.CreateTranslation(0, translateY));

    var transformation = new Vector2(imageTransformation.TransX, imageTransformation.TransY);
    var transformationScaled = _coordinateSystem.GlobalToLocal(transformation);
    // The image translation is treated as a global point and converted with GlobalToLocal, so it
    // picks up the coordinate system's scale and offset.
    scaledTransformation = SKMatrix.Concat(scaledTransformation, SKMatrix.CreateTranslation(transformationScaled.X, transformationScaled.Y));

    var scale = new Vector2(_coordinateSystem.Scale * imageTransformation.ScaleY, _coordinateSystem.Scale * imageTransformation.ScaleY);
    // With Concat(a, b) the right-hand matrix acts first, so a point is scaled, then moved to the
    // image position, then shifted by translateY. Both scale factors use
    // imageTransformation.ScaleY.
    scaledTransformation = SKMatrix.Concat(scaledTransformation, SKMatrix.CreateScale(scale.X, scale.Y));

    _surface.Canvas.DrawPicture(bitmap, ref scaledTransformation, null);
  }

  public Bitmap ExportAsBitmap()
  {
    // Captures the current surface contents and encodes them as PNG.
    using var image = _surface.Snapshot();
    using var data = image.Encode(SKEncodedImageFormat.Png, 100);
    using var stream = data.AsStream();
    using var streamBitmap = new Bitmap(stream);
    // The stream-backed Bitmap is copied into a new Bitmap so the returned image stays usable
    // after the stream and its data are disposed.
    return new Bitmap(streamBitmap);
  }
}
