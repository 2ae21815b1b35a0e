// Replacement of SkiaSharp.Extended.Svg's SKSvg (not the real SkiaSharp.Extended.Svg library, which is not served here):
// reads an SVG document and records it into an SKPicture with the served SkiaSharp. It knows the basic shapes
// (path, rect, circle, ellipse, line, polyline, polygon), groups and nested svg elements, the transform attribute,
// the viewBox (xMidYMid meet), and fill / stroke painting given as attributes or in the style attribute, inherited
// from the groups. Text, gradients, patterns, masks, clip paths and references (use) are not drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        private static readonly Regex NumberPattern = new Regex(@"[-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?", RegexOptions.Compiled);
        private static readonly Regex TransformPattern = new Regex(@"(matrix|translate|scale|rotate|skewX|skewY)\s*\(([^)]*)\)", RegexOptions.Compiled);

        /// <summary>
        /// Reads the SVG document from the stream and returns it recorded as a picture whose cull rectangle is the
        /// document's size (width / height, else the viewBox). The stream is read completely before this returns.
        /// </summary>
        public SKPicture Load(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XDocument document;
            using (XmlReader reader = XmlReader.Create(stream, settings))
                document = XDocument.Load(reader);

            XElement root = document.Root;
            if (root == null || root.Name.LocalName != "svg")
                throw new InvalidDataException("The document has no svg root element.");

            float[] viewBox = ParseNumbers((string)root.Attribute("viewBox"));
            bool hasViewBox = viewBox.Length == 4 && viewBox[2] > 0 && viewBox[3] > 0;
            float width = ParseLength((string)root.Attribute("width"), hasViewBox ? viewBox[2] : 0);
            float height = ParseLength((string)root.Attribute("height"), hasViewBox ? viewBox[3] : 0);

            using (var recorder = new SKPictureRecorder())
            {
                SKCanvas canvas = recorder.BeginRecording(new SKRect(0, 0, width, height));
                if (hasViewBox)
                {
                    SKMatrix viewBoxMatrix = CreateViewBoxMatrix(viewBox, width, height);
                    canvas.Concat(ref viewBoxMatrix);
                }

                DrawChildren(canvas, root, Style.Initial.With(root));
                // The real SKSvg also keeps the loaded picture and the canvas size in its Picture
                // and CanvasSize properties; this stub keeps no such state and only returns the
                // picture.
                return recorder.EndRecording();
            }
        }

        private static SKMatrix CreateViewBoxMatrix(float[] viewBox, float width, float height)
        {
            // preserveAspectRatio="xMidYMid meet", the default: the viewBox is scaled uniformly to fit and centred.
            float scale = Math.Min(width / viewBox[2], height / viewBox[3]);
            float offsetX = (width - viewBox[2] * scale) / 2 - viewBox[0] * scale;
            float offsetY = (height - viewBox[3] * scale) / 2 - viewBox[1] * scale;
            return new SKMatrix(scale, 0, offsetX, 0, scale, offsetY, 0, 0, 1);
        }

        private static void DrawChildren(SKCanvas canvas, XElement parent, Style style)
        {
            foreach (XElement child in parent.Elements())
                DrawElement(canvas, child, style.With(child));
        }

        private static void DrawElement(SKCanvas canvas, XElement element, Style style)
        {
            string name = element.Name.LocalName;
            if (style.Hidden || name is "defs" or "title" or "desc" or "metadata" or "style" or "symbol" or "clipPath" or "mask")
                return;

            int saveCount = canvas.Save();
            try
            {
                string transform = (string)element.Attribute("transform");
                if (!string.IsNullOrWhiteSpace(transform))
                {
                    SKMatrix matrix = ParseTransform(transform);
                    canvas.Concat(ref matrix);
                }

                if (style.Opacity < 1)
                {
                    using var layerPaint = new SKPaint { Color = SKColors.Black.WithAlpha((byte)Math.Round(style.Opacity * 255)) };
                    canvas.SaveLayer(layerPaint);
                }

                if (name is "g" or "svg" or "a" or "switch")
                {
                    DrawChildren(canvas, element, style);
                    return;
                }

                using SKPath path = CreatePath(element, name);
                if (path == null)
                    return;

                path.FillType = style.FillRule;
                if (style.Fill.HasValue && name != "line")
                {
                    using var fill = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = style.Fill.Value.WithAlpha(Alpha(style.Fill.Value, style.FillOpacity)) };
                    canvas.DrawPath(path, fill);
                }

                if (style.Stroke.HasValue && style.StrokeWidth > 0)
                {
                    using var stroke = new SKPaint
                    {
                        IsAntialias = true,
                        Style = SKPaintStyle.Stroke,
                        Color = style.Stroke.Value.WithAlpha(Alpha(style.Stroke.Value, style.StrokeOpacity)),
                        StrokeWidth = style.StrokeWidth,
                        StrokeCap = style.StrokeCap,
                        StrokeJoin = style.StrokeJoin,
                        StrokeMiter = style.StrokeMiter,
                    };
                    canvas.DrawPath(path, stroke);
                }
            }
            finally
            {
                canvas.RestoreToCount(saveCount);
            }
        }

        private static byte Alpha(SKColor color, float opacity) => (byte)Math.Round(color.Alpha * Clamp01(opacity));

        private static SKPath CreatePath(XElement element, string name)
        {
            var path = new SKPath();
            switch (name)
            {
                case "path":
                    SKPath parsed = SKPath.ParseSvgPathData((string)element.Attribute("d") ?? string.Empty);
                    if (parsed == null)
                        break;
                    path.Dispose();
                    return parsed;
                case "rect":
                {
                    float x = Number(element, "x"), y = Number(element, "y");
                    float w = Number(element, "width"), h = Number(element, "height");
                    if (w <= 0 || h <= 0)
                        break;
                    float rx = Number(element, "rx", -1), ry = Number(element, "ry", -1);
                    if (rx < 0) rx = Math.Max(ry, 0);
                    if (ry < 0) ry = rx;
                    var rect = SKRect.Create(x, y, w, h);
                    if (rx > 0 || ry > 0)
                        path.AddRoundRect(rect, Math.Min(rx, w / 2), Math.Min(ry, h / 2));
                    else
                        path.AddRect(rect);
                    return path;
                }
                case "circle":
                {
                    float r = Number(element, "r");
                    if (r <= 0)
                        break;
                    path.AddCircle(Number(element, "cx"), Number(element, "cy"), r);
                    return path;
                }
                case "ellipse":
                {
                    float cx = Number(element, "cx"), cy = Number(element, "cy");
                    float rx = Number(element, "rx"), ry = Number(element, "ry");
                    if (rx <= 0 || ry <= 0)
                        break;
                    path.AddOval(new SKRect(cx - rx, cy - ry, cx + rx, cy + ry));
                    return path;
                }
                case "line":
                    path.MoveTo(Number(element, "x1"), Number(element, "y1"));
                    path.LineTo(Number(element, "x2"), Number(element, "y2"));
                    return path;
                case "polyline":
                case "polygon":
                {
                    float[] values = ParseNumbers((string)element.Attribute("points"));
                    if (values.Length < 4)
                        break;
                    SKPoint[] points = Enumerable.Range(0, values.Length / 2).Select(i => new SKPoint(values[2 * i], values[2 * i + 1])).ToArray();
                    path.AddPoly(points, name == "polygon");
                    return path;
                }
            }

            path.Dispose();
            return null;
        }

        private static float Number(XElement element, string attribute, float fallback = 0)
        {
            return ParseLength((string)element.Attribute(attribute), fallback);
        }

        private static float ParseLength(string text, float fallback)
        {
            if (string.IsNullOrWhiteSpace(text))
                return fallback;

            Match match = NumberPattern.Match(text);
            if (!match.Success)
                return fallback;

            float value = float.Parse(match.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            switch (text.Substring(match.Index + match.Length).Trim())
            {
                case "pt": return value * 96f / 72f;
                case "pc": return value * 16f;
                case "in": return value * 96f;
                case "cm": return value * 96f / 2.54f;
                case "mm": return value * 96f / 25.4f;
                case "%": return fallback;
                default: return value;
            }
        }

        private static float[] ParseNumbers(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new float[0];

            return NumberPattern.Matches(text).Cast<Match>()
                .Select(m => float.Parse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture))
                .ToArray();
        }

        private static SKMatrix ParseTransform(string text)
        {
            SKMatrix result = SKMatrix.Identity;
            foreach (Match match in TransformPattern.Matches(text))
            {
                float[] a = ParseNumbers(match.Groups[2].Value);
                SKMatrix next;
                switch (match.Groups[1].Value)
                {
                    case "matrix" when a.Length == 6:
                        next = new SKMatrix(a[0], a[2], a[4], a[1], a[3], a[5], 0, 0, 1);
                        break;
                    case "translate" when a.Length >= 1:
                        next = SKMatrix.CreateTranslation(a[0], a.Length > 1 ? a[1] : 0);
                        break;
                    case "scale" when a.Length >= 1:
                        next = SKMatrix.CreateScale(a[0], a.Length > 1 ? a[1] : a[0]);
                        break;
                    case "rotate" when a.Length >= 1:
                        next = a.Length >= 3
                            ? SKMatrix.CreateRotationDegrees(a[0], a[1], a[2])
                            : SKMatrix.CreateRotationDegrees(a[0]);
                        break;
                    case "skewX" when a.Length == 1:
                        next = SKMatrix.CreateSkew((float)Math.Tan(a[0] * Math.PI / 180), 0);
                        break;
                    case "skewY" when a.Length == 1:
                        next = SKMatrix.CreateSkew(0, (float)Math.Tan(a[0] * Math.PI / 180));
                        break;
                    default:
                        continue;
                }

                // The list applies right to left to a point, so each later entry is concatenated on the right.
                result = result.PreConcat(next);
            }

            return result;
        }

        private static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;

        /// <summary>
        /// The painting properties in force for an element: inherited from its parent, then set by its presentation
        /// attributes, then by its style attribute. Opacity is not inherited; it applies once, to the element's layer.
        /// </summary>
        private sealed class Style
        {
            public static readonly Style Initial = new Style
            {
                Fill = SKColors.Black,
                Color = SKColors.Black,
            };

            public SKColor? Fill { get; private set; }
            public float FillOpacity { get; private set; } = 1;
            public SKPathFillType FillRule { get; private set; } = SKPathFillType.Winding;
            public SKColor? Stroke { get; private set; }
            public float StrokeOpacity { get; private set; } = 1;
            public float StrokeWidth { get; private set; } = 1;
            public SKStrokeCap StrokeCap { get; private set; } = SKStrokeCap.Butt;
            public SKStrokeJoin StrokeJoin { get; private set; } = SKStrokeJoin.Miter;
            public float StrokeMiter { get; private set; } = 4;
            public SKColor Color { get; private set; }
            public float Opacity { get; private set; } = 1;
            public bool Hidden { get; private set; }

            public Style WithoutOpacity()
            {
                Style copy = (Style)MemberwiseClone();
                copy.Opacity = 1;
                return copy;
            }

            public Style With(XElement element)
            {
                var properties = new Dictionary<string, string>();
                foreach (XAttribute attribute in element.Attributes())
                    if (attribute.Name.Namespace == XNamespace.None)
                        properties[attribute.Name.LocalName] = attribute.Value.Trim();

                string style = (string)element.Attribute("style");
                if (!string.IsNullOrEmpty(style))
                {
                    foreach (string declaration in style.Split(';'))
                    {
                        int colon = declaration.IndexOf(':');
                        if (colon > 0)
                            properties[declaration.Substring(0, colon).Trim()] = declaration.Substring(colon + 1).Trim();
                    }
                }

                Style result = WithoutOpacity();
                if (properties.TryGetValue("color", out string color) && TryParseColor(color, result.Color, out SKColor? currentColor) && currentColor.HasValue)
                    result.Color = currentColor.Value;
                if (properties.TryGetValue("fill", out string fill) && TryParseColor(fill, result.Color, out SKColor? fillColor))
                    result.Fill = fillColor;
                if (properties.TryGetValue("stroke", out string stroke) && TryParseColor(stroke, result.Color, out SKColor? strokeColor))
                    result.Stroke = strokeColor;
                if (properties.TryGetValue("fill-opacity", out string fillOpacity))
                    result.FillOpacity = Clamp01(ParseLength(fillOpacity, 1));
                if (properties.TryGetValue("stroke-opacity", out string strokeOpacity))
                    result.StrokeOpacity = Clamp01(ParseLength(strokeOpacity, 1));
                if (properties.TryGetValue("opacity", out string opacity))
                    result.Opacity = Clamp01(ParseLength(opacity, 1));
                if (properties.TryGetValue("stroke-width", out string strokeWidth))
                    result.StrokeWidth = ParseLength(strokeWidth, result.StrokeWidth);
                if (properties.TryGetValue("stroke-miterlimit", out string miter))
                    result.StrokeMiter = ParseLength(miter, result.StrokeMiter);
                if (properties.TryGetValue("fill-rule", out string fillRule))
                    result.FillRule = fillRule == "evenodd" ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
                if (properties.TryGetValue("stroke-linecap", out string cap))
                    result.StrokeCap = cap == "round" ? SKStrokeCap.Round : cap == "square" ? SKStrokeCap.Square : SKStrokeCap.Butt;
                if (properties.TryGetValue("stroke-linejoin", out string join))
                    result.StrokeJoin = join == "round" ? SKStrokeJoin.Round : join == "bevel" ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter;
                if ((properties.TryGetValue("display", out string display) && display == "none") ||
                    (properties.TryGetValue("visibility", out string visibility) && visibility is "hidden" or "collapse"))
                    result.Hidden = true;
                return result;
            }

            /// <summary>
            /// "none" gives null; hex (#rgb, #rrggbb, #aarrggbb), rgb(r, g, b), named colours and currentColor give
            /// their colour. Anything else (e.g. url(#gradient)) is not understood and leaves the property as it was.
            /// </summary>
            private static bool TryParseColor(string text, SKColor currentColor, out SKColor? color)
            {
                color = null;
                text = text.Trim();
                if (text == "none")
                    return true;
                if (text == "currentColor")
                {
                    color = currentColor;
                    return true;
                }

                if (text.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
                {
                    float[] values = ParseNumbers(text);
                    if (values.Length < 3)
                        return false;
                    bool percent = text.Contains("%");
                    byte Channel(float v) => (byte)Math.Round(Math.Max(0, Math.Min(255, percent ? v * 2.55f : v)));
                    byte alpha = values.Length > 3 ? (byte)Math.Round(Clamp01(values[3]) * 255) : (byte)255;
                    color = new SKColor(Channel(values[0]), Channel(values[1]), Channel(values[2]), alpha);
                    return true;
                }

                if (SKColor.TryParse(text, out SKColor hex))
                {
                    color = hex;
                    return true;
                }

                System.Drawing.Color named = System.Drawing.Color.FromName(text);
                if (!named.IsKnownColor)
                    return false;
                color = new SKColor(named.R, named.G, named.B, named.A);
                return true;
            }
        }
    }
}
