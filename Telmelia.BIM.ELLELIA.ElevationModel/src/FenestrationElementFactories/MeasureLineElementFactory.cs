/*
 * Yields measure-line elements along the construction grid, first for the front perspective and
 * then for the rear. ProfileMeasure gives one line per grid cell along each axis. AxisMeasure
 * gives a single line spanning a whole axis, but only when that axis has more than one cell. Each
 * line runs between two grid points resolved through FieldAbsolutes and is shifted sideways by a
 * signed offset. Horizontal offsets grow by the sill profile height when the sill has a profile.
 * Everything is produced lazily, so nothing is computed until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories
{
    public sealed class MeasureLineElementFactory : FenestrationElementFactory<MeasureLineType>
    {
        public MeasureLineElementFactory(
            Construction construction, 
            FieldAbsolutes fieldAbsolutes, 
            ElevationDepthMap depthMap, 
            StatusRelations statusRelations,
            ISectionGeometryProvider sectionGeometryProvider)
        :base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider) {
        }

        /// <summary>
        /// All front-perspective lines come before any rear-perspective line.
        /// </summary>
        public override IEnumerable<FenestrationElement> CreateElements(MeasureLineType elementData) {
            foreach (var measureLine in CreateElements(elementData, Database.Model.SectionPerspective.Front)) {
                yield return measureLine;
            }
            foreach (var measureLine in CreateElements(elementData, Database.Model.SectionPerspective.Rear)) {
                yield return measureLine;
            }
        }

        private IEnumerable<FenestrationElement> CreateElements(MeasureLineType measureLineType, Database.Model.SectionPerspective perspective) {
            var elevationGridPayload = Construction.ElevationGridPayload;
            // Stays 0 when the sill has no profile, leaving the horizontal offsets at their base
            // values.
            var sillHeight = 0.0f;
            if (elevationGridPayload.SillInformation.HasProfile()) {
                sillHeight = elevationGridPayload.SillInformation.ProfileHeight;
            }
            var sizeX = Construction.Size[FieldDirection.X];
            var sizeY = Construction.Size[FieldDirection.Y];
            switch (measureLineType) {
                case MeasureLineType.ProfileMeasure:
                    if (perspective == Database.Model.SectionPerspective.Front) {
                        // Example: with sizeY.CurrentLength 3, this yields (0,0)-(0,1),
                        // (0,1)-(0,2) and (0,2)-(0,3).
                        for (int positionY = 0; positionY < sizeY.CurrentLength; positionY++) {
                            yield return CreateElement(new Point(0, positionY), new Point(0, positionY + 1), -250.0f, 30.0f, 130.0f);
                        }
                        for (int positionX = 0; positionX < sizeX.CurrentLength; positionX++) {
                            // Horizontal lines swap the top and bottom marker values compared with
                            // vertical lines.
                            yield return CreateElement(new Point(positionX, 0), new Point(positionX + 1, 0), 250.0f + sillHeight, 130.0f, 30.0f);
                        }
                    } else if (perspective == Database.Model.SectionPerspective.Rear) {
                        for (int positionY = 0; positionY < sizeY.CurrentLength; positionY++) {
                            // Rear vertical lines sit on the far X edge with a positive offset, so
                            // they are shifted to the opposite side from the front ones.
                            yield return CreateElement(new Point(sizeX.CurrentLength, positionY), new Point(sizeX.CurrentLength, positionY + 1), 250.0f, 30.0f, 130.0f);
                        }
                        for (int positionX = 0; positionX < sizeX.CurrentLength; positionX++) {
                            // Reversing the direction flips the perpendicular and negating the
                            // offset flips it back, so the shift equals that of the front line for
                            // the same cell; only the direction differs.
                            yield return CreateElement(new Point(positionX + 1, 0), new Point(positionX, 0), -(250.0f + sillHeight), 130.0f, 30.0f);
                        }
                    } else {
                        throw new ArgumentOutOfRangeException(nameof(measureLineType), measureLineType, null);
                    }
                    break;
                case MeasureLineType.AxisMeasure:
                    if (perspective == Database.Model.SectionPerspective.Front) {
                        // An axis with one cell, or none, gets no overall line.
                        if (sizeY.CurrentLength > 1) {
                            yield return CreateElement(new Point(0, 0), new Point(0, sizeY.CurrentLength), -485.0f, 30.0f, 130.0f);
                        }
                        if (sizeX.CurrentLength > 1) {
                            yield return CreateElement(new Point(0, 0), new Point(sizeX.CurrentLength, 0), 485.0f + sillHeight, 130.0f, 30.0f);
                        }
                    } else if (perspective == Database.Model.SectionPerspective.Rear) {
                        if (sizeY.CurrentLength > 1) {
                            yield return CreateElement(new Point(sizeX.CurrentLength, 0), new Point(sizeX.CurrentLength, sizeY.CurrentLength), 485.0f, 30.0f, 130.0f);
                        }
                        if (sizeX.CurrentLength > 1) {
                            // As with the profile lines, the reversed direction and negated offset
                            // cancel, keeping the shift of the front axis line.
                            yield return CreateElement(new Point(sizeX.CurrentLength, 0), new Point(0, 0), -(485.0f + sillHeight), 130.0f, 30.0f);
                        }
                    } else {
                        throw new ArgumentOutOfRangeException(nameof(measureLineType), measureLineType, null);
                    }
                    break;
                default:
                    // Only ProfileMeasure and AxisMeasure are handled; any other value throws once
                    // enumeration reaches this point.
                    throw new ArgumentOutOfRangeException(nameof(measureLineType), measureLineType, null);
            }

            // A local function that captures measureLineType and perspective from the enclosing
            // method, so every line carries both.
            MeasureLineElement CreateElement(Point startOrigin, Point endOrigin, float offsetOrigin, float markerTop, float markerBottom) {
                var startVector = FieldAbsolutes[startOrigin];
                var endVector = FieldAbsolutes[endOrigin];
                // If both grid points resolve to the same position, the difference has zero length
                // and the normalized vector has NaN components.
                var normalized = Vector2.Normalize(endVector - startVector);
                var perpendicularVector = new Vector2(normalized.Y, -normalized.X);
                var startLocationSnapshot = new LocationSnapshot(startOrigin, startVector + (offsetOrigin * perpendicularVector));
                var endLocationSnapshot = new LocationSnapshot(endOrigin, endVector + (offsetOrigin * perpendicularVector));
                // No grid element backs a measure line, and a fresh Guid is made on every call, so
                // ids differ between enumerations.
                var elementOrigin = new FenestrationElementOrigin(Array.Empty<IReadableGridElement>(), Guid.NewGuid());
                // The values 60, 80, 90 and -35 are the same for every measure line; only the
                // marker values vary per call.
                return new MeasureLineElement(elementOrigin, measureLineType, perspective, startLocationSnapshot, endLocationSnapshot, 60, 80, 90.0f, -35.0f, markerTop, markerBottom);
            }
        }
    }
}
