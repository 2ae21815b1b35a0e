/*
 * Turns a construction's render elements into netDxf entities for one elevation drawing.
 * ExportEntities gets fresh render elements for the current SectionPerspective and SymbolView. For
 * each enabled flag it adds entities of one kind: profile contours become lines through
 * PolygonLineFactory, symbol paths and cross-section lines become patterned line segments,
 * measurements become linear dimensions, and drawing information becomes stacked text. Every
 * coordinate is shifted by the same minPoint through ConvertToDrawingCoordinate. Set the
 * perspective, symbol view and flags before calling ExportEntities, because the returned origin
 * and bounding boxes depend on them and callers use them to place further drawings.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange.PolygonTools;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.Framework.Translation;
using netDxf;
using netDxf.Entities;
using netDxf.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Vector2 = System.Numerics.Vector2;

namespace Telmelia.BIM.ELLELIA.Exchange.DxfExport
{
    public sealed class DxfElevationExporter
    {
        private readonly Construction _construction;
        private readonly CrossSectionLineContainer _crossSectionLineContainer;
        /// <summary>
        /// One factory is kept for the exporter's lifetime, so symbols and cross-section lines that
        /// share a pattern also share one cached Linetype object across all calls.
        /// </summary>
        private readonly DxfLinePatternFactory _linePatternFactory = new DxfLinePatternFactory();
        public bool ExportElevation { get; set; } = true;
        public bool ExportInsertionSymbols { get; set; } = true;
        public bool ExportMeasurements { get; set; } = true;
        public bool ExportInformations { get; set; } = true;
        public bool ExportCrossSectionLines { get; set; } = true;
        /// <summary>
        /// Passed on to PolygonLineFactory when contour lines are built, so it only affects
        /// elevation contours.
        /// </summary>
        public bool SubtractLayers { get; set; } = true;
        public bool RemoveDuplicates { get; set; } = true;

        public DxfElevationExporter(Construction construction, CrossSectionLineContainer crossSectionLineContainer)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _crossSectionLineContainer = crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer));
        }

        /// <summary>
        /// Also picks the minPoint shift in ExportEntities and the view label text written by
        /// CreateDrawingInformationsEntities.
        /// </summary>
        public SectionPerspective SectionPerspective { get; set; }

        public SymbolView SymbolView { get; set; }

        /// <summary>
        /// The origin is the vector that moves the lower-left corner of the complete bounds to
        /// (0,0). The elevation bounds cover contours and symbols only, and the complete bounds
        /// cover everything returned.
        /// </summary>
        public IReadOnlyList<EntityObject> ExportEntities(
            out Vector2 origin,
            out Rectangle2 elevationEntityBounding,
            out Rectangle2 completeEntityBounding)
        {
            // A new exporter is made on each call, so changes to the construction or the section
            // lines between calls are picked up.
            var renderElementExporter = new RenderElementExporter(_construction, _crossSectionLineContainer);
            var renderElements = renderElementExporter.GetRenderElements(SectionPerspective, SymbolView).RenderElements;
            // With no render elements, nothing is produced, not even the information texts, and
            // both boxes come back empty with a zero origin.
            if (renderElements.Count == 0)
            {
                origin = default(Vector2);
                elevationEntityBounding = Rectangle2.Empty;
                completeEntityBounding = Rectangle2.Empty;
                return new List<EntityObject>();
            }
            var entityObjectList = new List<EntityObject>();
            var evaluationBoundingBox = RenderElementBoundingBoxCalculator.WindowElements(renderElements);
            // An internal view is shifted left by the window bounds' left X, and Y is left as is.
            // For example, with P0.X = 1200 the point (1500, 300) becomes (300, 300). The external
            // view is not shifted.
            var minPoint = SectionPerspective == SectionPerspective.Internal ? new Vector2(evaluationBoundingBox.P0.X, 0) : Vector2.Zero;

            if (ExportElevation)
            {
                // Each profile keeps its depth span so the line factory can work with overlapping
                // layers according to the perspective.
                var profileContours = renderElements
                    .OfType<ProfileRenderElement>()
                    .Select(renderElement => new PolygonContour(renderElement.DepthSpan, renderElement.Contour))
                    .ToList();
                var contourEntities = CreatePolygonContourEntities(profileContours, minPoint).ToList();
                entityObjectList.AddRange(contourEntities);
            }
            if (ExportInsertionSymbols)
            {
                var symbolEntities = renderElements
                    .OfType<SymbolRenderElement>()
                    .ToList()
                    .SelectMany(renderElement => CreateLinesEntities(renderElement.Path, renderElement.LinePattern, minPoint))
                    .ToList();
                entityObjectList.AddRange(symbolEntities);
            }

            // Measured before dimensions, texts and section lines are added, so this box covers
            // only contours and symbols. If both elevation flags are off while render elements
            // exist, the box is empty.
            elevationEntityBounding = entityObjectList.Count == 0
                ? Rectangle2.Empty
                : entityObjectList.Select(DxfEntityBoundingBoxCalculater.CreateEntityBoundingBox).Aggregate(Rectangle2.Union);

            // The measure list is materialized before the lazy generator runs, so each dimension
            // is built only when AddRange enumerates it.
            if (ExportMeasurements)
            {
                entityObjectList.AddRange(CreateMeasureElementEntities(renderElements.OfType<MeasureRenderElement>().ToList(), minPoint));
            }
            if (ExportInformations)
            {
                // The texts are anchored to the elevation-only box, so they sit above the contours
                // and not above dimensions or section lines.
                entityObjectList.AddRange(CreateDrawingInformationsEntities(elevationEntityBounding));
            }
            if (ExportCrossSectionLines)
            {
                entityObjectList.AddRange(CreateCrossSectionLineEntities(renderElements.OfType<CrossSectionLineRenderElement>().ToList(), minPoint));
            }

            // Aggregate has no seed, so at least one entity is needed here. ExportInformations
            // alone always provides two texts, the series line and the view label.
            completeEntityBounding = entityObjectList.Select(DxfEntityBoundingBoxCalculater.CreateEntityBoundingBox).Aggregate(Rectangle2.Union);
            // For example, a complete box starting at (-200, -50) gives an origin of (200, 50).
            origin = -completeEntityBounding.P0;
            return entityObjectList;
        }

        /// <summary>
        /// The texts start 100 units above the top of the elevation box at its left edge, and each
        /// following text is placed 100 higher with height 50. The order is comment and description
        /// when they are not empty, then the series line, then the view label.
        /// </summary>
        private IEnumerable<EntityObject> CreateDrawingInformationsEntities(Rectangle2 elevationEntityBounding)
        {
            var textStyle = new TextStyle("Arial", FontStyle.Regular);
            var currentTextPosition = new netDxf.Vector2(elevationEntityBounding.P0.X, elevationEntityBounding.P1.Y + 100);
            var payload = _construction.ElevationGridPayload;
            var comment = payload.ElevationInformation.Comment;
            if(!string.IsNullOrEmpty(comment))
            {
                // Text longer than 151 characters is cut to 151 and "..." is appended, giving 154
                // characters.
                if (comment.Length > 151)
                    comment = comment.Remove(151) + "...";
                // Newlines are replaced after truncation, so a newline within the first 151
                // characters counts toward that limit.
                comment = comment.Replace(System.Environment.NewLine, " ");
                yield return new Text(comment, currentTextPosition, 50, textStyle);
                currentTextPosition = new netDxf.Vector2(currentTextPosition.X, currentTextPosition.Y + 100);
            }
            var description = payload.ElevationInformation.Description;
            if(!string.IsNullOrEmpty(description))
            {
                if (description.Length > 151)
                    description = description.Remove(151) + "...";
                description = description.Replace(System.Environment.NewLine, " ");
                yield return new Text(description, currentTextPosition, 50, textStyle);
                currentTextPosition = new netDxf.Vector2(currentTextPosition.X, currentTextPosition.Y + 100);
            }

            var suite = _construction.ElevationGridPayload.SystemContainer.Suite;
            // The translated template's #1 placeholder is filled with the suite's series alias.
            yield return new Text(GlobalTranslation.Instance.Tx("Serie: #1", suite.Item.SuiteDefinition.SeriesAlias), currentTextPosition, 50, textStyle);
            currentTextPosition = new netDxf.Vector2(currentTextPosition.X, currentTextPosition.Y + 100);

            yield return new Text(
                SectionPerspective == SectionPerspective.Internal ? GlobalTranslation.Instance.Tx("Innenansicht") : GlobalTranslation.Instance.Tx("Außenansicht"),
                currentTextPosition, 50, textStyle);
        }

        /// <summary>
        /// For each section line, the line path is drawn with its own pattern, then the start and
        /// end markers are drawn with the marker pattern.
        /// </summary>
        private IEnumerable<EntityObject> CreateCrossSectionLineEntities(IReadOnlyList<CrossSectionLineRenderElement> renderElements, Vector2 minPoint)
        {
            foreach (var renderElement in renderElements)
            {
                foreach (var entity in CreateLinesEntities(renderElement.Line, renderElement.LinePattern, minPoint))
                {
                    yield return entity;
                }
                foreach (var entity in CreateLinesEntities(renderElement.StartMarker, renderElement.MarkerPattern, minPoint))
                {
                    yield return entity;
                }
                foreach (var entity in CreateLinesEntities(renderElement.EndMarker, renderElement.MarkerPattern, minPoint))
                {
                    yield return entity;
                }
            }
        }

        private IEnumerable<EntityObject> CreateMeasureElementEntities(IReadOnlyList<MeasureRenderElement> renderElements, Vector2 minPoint)
        {
            foreach (var renderElement in renderElements)
            {
                var referencePoint1 = ConvertToDrawingCoordinate(minPoint, renderElement.StartPosition);
                var referencePoint2 = ConvertToDrawingCoordinate(minPoint, renderElement.EndPosition);
                // All dimensions use text and arrow size 80 and a text gap of 20.
                // DxfEntityBoundingBoxCalculater reads these same style values back to size each
                // dimension's box.
                var dimensionstyle = DimensionStyle.Iso25;
                dimensionstyle.TextOffset = 20;
                dimensionstyle.TextHeight = 80;
                dimensionstyle.ArrowSize = 80;
                dimensionstyle.TextStyle = new TextStyle("Arial", FontStyle.Regular);
                dimensionstyle.TextHorizontalPlacement = DimensionStyleTextHorizontalPlacement.Centered;
                dimensionstyle.TextVerticalPlacement = DimensionStyleTextVerticalPlacement.Centered;
                // The radian result of Vector2.Angle is converted to degrees. For example, π/2
                // gives 90, so the dimension is rotated 180 - 90 = 90 and the text is rotated 90.
                // The dimension line is offset by the arrow size, 80.
                var angle = 180 / System.Math.PI * netDxf.Vector2.Angle(referencePoint1, referencePoint2);
                yield return new LinearDimension(referencePoint1, referencePoint2, dimensionstyle.ArrowSize, 180 - angle, dimensionstyle)
                {
                    TextRotation = angle,
                };
            }
        }

        private IEnumerable<EntityObject> CreatePolygonContourEntities(IReadOnlyList<PolygonContour> polygonContours, Vector2 minPoint)
        {
            var polygonLineFactory = new PolygonLineFactory
            {
                SubtractLayers = SubtractLayers,
                RemoveDuplicates = RemoveDuplicates,
            };
            var contourLines = polygonLineFactory.CreatePolygonLines(polygonContours, SectionPerspective);
            foreach (var contourLine in contourLines)
            {
                var start = ConvertToDrawingCoordinate(minPoint, contourLine.Start);
                var end = ConvertToDrawingCoordinate(minPoint, contourLine.End);
                // The DXF line runs from the contour line's end to its start, which reverses the
                // direction given by the factory.
                yield return new Line(end, start);

            }
        }

        /// <summary>
        /// Every pair of consecutive points becomes its own Line, so n points give n - 1 lines and
        /// the path is not closed. A path with fewer than two points gives no lines.
        /// </summary>
        private IEnumerable<EntityObject> CreateLinesEntities(IReadOnlyList<Vector2> polyPoints, LogiKalLinePattern linePattern, Vector2 minPoint)
        {
            // polyline connection is not implemented => for cross section line and symbols
            for(int i = 0; i < polyPoints.Count - 1; i++)
            {
                var start = ConvertToDrawingCoordinate(minPoint, polyPoints[i]);
                var end = ConvertToDrawingCoordinate(minPoint, polyPoints[(i + 1) % polyPoints.Count]);
                yield return new Line(end, start)
                {
                    Linetype = _linePatternFactory.CreateDxfLineType(linePattern),
                };
            }
        }

        private static netDxf.Vector2 ConvertToDrawingCoordinate(Vector2 minPoint, Vector2 vector)
        {
            // Subtracts the shared shift and widens the float components to netDxf's double
            // vector.
            return new netDxf.Vector2(vector.X - minPoint.X, vector.Y - minPoint.Y);
        }
    }
}
