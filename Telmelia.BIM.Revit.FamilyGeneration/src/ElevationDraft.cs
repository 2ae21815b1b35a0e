using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Utilities;
using SignSetting = Telmelia.BIM.Revit.Core.Environment.Settings.EmergencySymbol;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Draws an elevation into its drafting view as detail lines and arcs, as the settings ask: the position drawing
    /// seen from outside or inside, then, from left to right beside what is drawn, each cut of that side with its
    /// glazing complete or split, with its window and door opening symbols (the leaf opened at the set angle) and its
    /// emergency signs of the chosen kind. A drawing stands at its own coordinates (millimetres) moved by its origin; a
    /// cut's symbols and signs move with their cut, a sign fitted into its width and height and turned by its rotation.
    /// The drawings are DXF files, of which lines, arcs and circles are drawn (texts, dimensions and fills are not);
    /// with draft colours a curve takes the DXF colour of its entity or its layer.
    /// </summary>
    internal sealed class ElevationDraft
    {
        /// <summary>The space between the drawings laid side by side, in millimetres.</summary>
        private const double Gap = 500;

        private readonly Document _document;
        private readonly View _view;
        private readonly EnvironmentSettings _settings;
        private double _right = double.NegativeInfinity;

        public ElevationDraft(Document document, View view, EnvironmentSettings settings)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _view = view ?? throw new ArgumentNullException(nameof(view));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>Draws <paramref name="elevation"/>; needs an open transaction.</summary>
        public void Draw(ElevationModel elevation)
        {
            var outside = _settings.ShowDraftExteriorPerspective;
            var drawing = (outside ? elevation.ElevationOutsideDrawings : elevation.ElevationInsideDrawings).PositionDrawings;
            foreach (var curve in drawing.Drawings.SelectMany(ReadDxf))
                Draw(curve.Moved(drawing.Origin.X, drawing.Origin.Y));

            var side = outside ? ViewPerspective.Outside : ViewPerspective.Inside;
            foreach (var cut in elevation.Cuts.Where(cut => cut.ViewPerspective == side && (cut.CompleteGlazing ?? true) != _settings.ShowDraftSplitGlazing))
            {
                var shift = double.IsNegativeInfinity(_right) ? 0 : _right + Gap;
                foreach (var curve in cut.Drawings.SelectMany(ReadDxf).ToList())
                    Draw(curve.Moved(cut.Origin.X + shift, cut.Origin.Y));
                if (_settings.UseWindowOpeningSymbols)
                    DrawOpeningSymbol(cut.WindowOpeningIndicatorSymbol, _settings.WindowOpeningAngleInDegree, shift);
                if (_settings.UseDoorOpeningSymbols)
                    DrawOpeningSymbol(cut.DoorOpeningIndicatorSymbol, _settings.DoorOpeningAngleInDegree, shift);
                foreach (var reference in cut.SymbolReferences.Where(reference => IsAskedFor(reference.EmergencySymbol.EmergencySymbolType)))
                    DrawSign(reference, shift);
            }
        }

        private bool IsAskedFor(EmergencySymbolType type)
        {
            switch (_settings.EmergencySymbol)
            {
                case SignSetting.ArrowSymbols:
                    return type == EmergencySymbolType.EmergencyExitArrowUp || type == EmergencySymbolType.EmergencyExitArrowDown;
                case SignSetting.EmergencySymbols:
                    return type == EmergencySymbolType.EmergencyExitSymbolE001 || type == EmergencySymbolType.EmergencyExitSymbolE002;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A leaf line followed by the arc from its free end is a swing about the line's start (the hinge): the leaf is
        /// drawn opened by <paramref name="angle"/> degrees from the arc's end (the closed position) to the side it
        /// opens to, with the arc between. Other lines are drawn as they are; an arc without its leaf has no hinge.
        /// </summary>
        private void DrawOpeningSymbol(OpeningIndicatorSymbol symbol, int angle, double shift)
        {
            var entities = symbol.DrawingEntities;
            for (var index = 0; index < entities.Count; index++)
            {
                var (dx, dy) = (symbol.Origin.X + shift, symbol.Origin.Y);
                if (entities[index] is LineEntity leaf && index + 1 < entities.Count && entities[index + 1] is ArcEntity swing &&
                    Math.Abs(leaf.EndPoint.X - swing.StartPoint.X) < 1e-6 && Math.Abs(leaf.EndPoint.Y - swing.StartPoint.Y) < 1e-6)
                {
                    var (hinge, closed) = (leaf.StartPoint, swing.EndPoint);
                    var radius = Math.Sqrt(Math.Pow(closed.X - hinge.X, 2) + Math.Pow(closed.Y - hinge.Y, 2));
                    var closedAngle = Math.Atan2(closed.Y - hinge.Y, closed.X - hinge.X) * 180 / Math.PI;
                    var turn = (closed.X - hinge.X) * (leaf.EndPoint.Y - hinge.Y) - (closed.Y - hinge.Y) * (leaf.EndPoint.X - hinge.X) < 0 ? -1 : 1;
                    var openAngle = closedAngle + turn * angle;
                    Draw(DraftCurve.Line(hinge.X, hinge.Y, hinge.X + radius * Math.Cos(openAngle * Math.PI / 180), hinge.Y + radius * Math.Sin(openAngle * Math.PI / 180), 0)
                        .Moved(dx, dy));
                    if (angle > 0)
                        Draw(DraftCurve.Arc(hinge.X, hinge.Y, radius, Math.Min(closedAngle, openAngle), Math.Max(closedAngle, openAngle), 0).Moved(dx, dy));
                    index++;
                }
                else if (entities[index] is LineEntity line)
                {
                    Draw(DraftCurve.Line(line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y, 0).Moved(dx, dy));
                }
            }
        }

        private void DrawSign(EmergencySymbolReference reference, double shift)
        {
            var curves = reference.EmergencySymbol.Drawings.SelectMany(ReadDxf).ToList();
            if (curves.Count == 0)
                return;

            var (minX, minY) = (curves.Min(curve => curve.MinX), curves.Min(curve => curve.MinY));
            var (width, height) = (curves.Max(curve => curve.MaxX) - minX, curves.Max(curve => curve.MaxY) - minY);
            var scale = Math.Min(width > 0 ? reference.Width / width : double.MaxValue, height > 0 ? reference.Height / height : double.MaxValue);
            foreach (var curve in curves)
                Draw(curve.Moved(-minX, -minY).Placed(scale, reference.Rotation).Moved(reference.Origin.X + shift, reference.Origin.Y));
        }

        private void Draw(DraftCurve curve)
        {
            Curve geometry;
            if (curve.IsArc)
            {
                if (curve.End - curve.Start >= 360)
                {
                    // A circle is drawn as two half arcs.
                    Draw(DraftCurve.Arc(curve.X1, curve.Y1, curve.Radius, curve.Start, curve.Start + 180, curve.Color));
                    Draw(DraftCurve.Arc(curve.X1, curve.Y1, curve.Radius, curve.Start + 180, curve.Start + 360, curve.Color));
                    return;
                }

                if (curve.Radius < 1 || curve.End <= curve.Start)
                    return;

                geometry = Arc.Create(Point(curve.X1, curve.Y1), UnitConverter.MillimeterToFeet(curve.Radius), curve.Start * Math.PI / 180, curve.End * Math.PI / 180,
                    XYZ.BasisX, XYZ.BasisY);
            }
            else
            {
                if (Math.Sqrt(Math.Pow(curve.X2 - curve.X1, 2) + Math.Pow(curve.Y2 - curve.Y1, 2)) < 1)
                    return;

                geometry = Line.CreateBound(Point(curve.X1, curve.Y1), Point(curve.X2, curve.Y2));
            }

            var detailCurve = _document.Create.NewDetailCurve(_view, geometry);
            _right = Math.Max(_right, curve.MaxX);
            var color = ToColor(curve.Color);
            if (_settings.ShowDraftColors && color != null)
                _view.SetElementOverrides(detailCurve.Id, new OverrideGraphicSettings().SetProjectionLineColor(color));
        }

        private static XYZ Point(double x, double y) => new XYZ(UnitConverter.MillimeterToFeet(x), UnitConverter.MillimeterToFeet(y), 0);

        /// <summary>The colour of an AutoCAD colour index; null for 7 (the pen's own colour, black on paper) and none.</summary>
        private static Color ToColor(int index)
        {
            switch (index)
            {
                case 1: return new Color(255, 0, 0);
                case 2: return new Color(255, 255, 0);
                case 3: return new Color(0, 255, 0);
                case 4: return new Color(0, 255, 255);
                case 5: return new Color(0, 0, 255);
                case 6: return new Color(255, 0, 255);
                case 8: return new Color(128, 128, 128);
                case 9: return new Color(192, 192, 192);
            }

            if (index >= 250 && index <= 255)
            {
                var grey = (byte)(51 + (index - 250) * 204 / 5);
                return new Color(grey, grey, grey);
            }

            if (index < 10 || index > 249)
                return null;

            // 10 to 249: the hue in steps of 15 degrees; the last digit darkens in pairs, an odd one half saturated.
            var hue = (index / 10 - 1) * 15.0;
            var shade = new[] { 1, 0.65, 0.5, 0.3, 0.15 }[index % 10 / 2];
            byte Channel(double n)
            {
                var k = (n + hue / 60) % 6;
                var value = 1 - Math.Max(0, Math.Min(Math.Min(k, 4 - k), 1));
                return (byte)Math.Round((index % 2 == 1 ? (1 + value) / 2 : value) * 255 * shade);
            }

            return new Color(Channel(5), Channel(3), Channel(1));
        }

        /// <summary>The lines, arcs and circles of a DXF file's entities, with their colour index (entity, else layer).</summary>
        private static IEnumerable<DraftCurve> ReadDxf(FileEntry file)
        {
            if (!file.IsOfType("DXF") || !file.FileExists())
                yield break;

            var layers = new Dictionary<string, int>();
            var entities = new List<(string Type, Dictionary<int, string> Codes)>();
            var (section, type, codes) = (string.Empty, string.Empty, new Dictionary<int, string>());
            var lines = File.ReadAllLines(file.FileName);
            for (var index = 0; index + 1 < lines.Length; index += 2)
            {
                var (code, value) = (int.Parse(lines[index].Trim(), CultureInfo.InvariantCulture), lines[index + 1].Trim());
                if (code == 0)
                {
                    if (section == "TABLES" && type == "LAYER" && codes.ContainsKey(2))
                        layers[codes[2]] = codes.TryGetValue(62, out var layerColor) ? Math.Abs(int.Parse(layerColor, CultureInfo.InvariantCulture)) : 7;
                    else if (section == "ENTITIES")
                        entities.Add((type, codes));

                    (type, codes) = (value, new Dictionary<int, string>());
                    if (value == "ENDSEC")
                        section = string.Empty;
                }
                else if (code == 2 && type == "SECTION")
                {
                    section = value;
                }
                else if (!codes.ContainsKey(code))
                {
                    codes[code] = value;
                }
            }

            foreach (var (entityType, entity) in entities)
            {
                double Number(int code) => entity.TryGetValue(code, out var text) ? double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) : 0;
                var color = (int)Number(62);
                if (!entity.ContainsKey(62) || color == 256)
                    color = entity.TryGetValue(8, out var layer) && layers.TryGetValue(layer, out var layerColor) ? layerColor : 7;

                switch (entityType)
                {
                    case "LINE":
                        yield return DraftCurve.Line(Number(10), Number(20), Number(11), Number(21), color);
                        break;
                    case "ARC":
                        var end = Number(51);
                        while (end <= Number(50))
                            end += 360;
                        yield return DraftCurve.Arc(Number(10), Number(20), Number(40), Number(50), end, color);
                        break;
                    case "CIRCLE":
                        yield return DraftCurve.Arc(Number(10), Number(20), Number(40), 0, 360, color);
                        break;
                }
            }
        }

        /// <summary>A line (X1, Y1 to X2, Y2) or an arc (centre X1, Y1; counter-clockwise from Start to End degrees) in millimetres.</summary>
        private sealed class DraftCurve
        {
            public bool IsArc { get; private set; }
            public double X1 { get; private set; }
            public double Y1 { get; private set; }
            public double X2 { get; private set; }
            public double Y2 { get; private set; }
            public double Radius { get; private set; }
            public double Start { get; private set; }
            public double End { get; private set; }
            public int Color { get; private set; }

            public double MinX => IsArc ? X1 - Radius : Math.Min(X1, X2);
            public double MaxX => IsArc ? X1 + Radius : Math.Max(X1, X2);
            public double MinY => IsArc ? Y1 - Radius : Math.Min(Y1, Y2);
            public double MaxY => IsArc ? Y1 + Radius : Math.Max(Y1, Y2);

            public static DraftCurve Line(double x1, double y1, double x2, double y2, int color) =>
                new DraftCurve { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Color = color };

            public static DraftCurve Arc(double centerX, double centerY, double radius, double start, double end, int color) =>
                new DraftCurve { IsArc = true, X1 = centerX, Y1 = centerY, Radius = radius, Start = start, End = end, Color = color };

            public DraftCurve Moved(double dx, double dy) =>
                new DraftCurve { IsArc = IsArc, X1 = X1 + dx, Y1 = Y1 + dy, X2 = X2 + dx, Y2 = Y2 + dy, Radius = Radius, Start = Start, End = End, Color = Color };

            /// <summary>Scaled by <paramref name="scale"/> and turned by <paramref name="rotation"/> degrees about the origin.</summary>
            public DraftCurve Placed(double scale, double rotation)
            {
                var (cos, sin) = (Math.Cos(rotation * Math.PI / 180), Math.Sin(rotation * Math.PI / 180));
                return new DraftCurve
                {
                    IsArc = IsArc, Radius = Radius * scale, Start = Start + rotation, End = End + rotation, Color = Color,
                    X1 = scale * (X1 * cos - Y1 * sin), Y1 = scale * (X1 * sin + Y1 * cos),
                    X2 = scale * (X2 * cos - Y2 * sin), Y2 = scale * (X2 * sin + Y2 * cos),
                };
            }
        }
    }
}
