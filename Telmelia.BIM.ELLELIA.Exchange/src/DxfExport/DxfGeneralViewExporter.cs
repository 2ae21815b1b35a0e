/*
 * Builds one DXF document that holds the elevation together with horizontal and vertical section
 * drawings. Export creates a watermarked document, configures the shared elevation exporter with
 * all five content flags on, and adds its entities. It then uses the returned origin and bounds to
 * stack each horizontal section drawing below the elevation and to line up each vertical one to
 * its right, 75 units apart. DxfSectionExporter converts the translated blocks into entities. The
 * elevation exporter is kept between calls, so the settings made in Export carry over.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using netDxf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Vector2 = System.Numerics.Vector2;

namespace Telmelia.BIM.ELLELIA.Exchange.DxfExport
{
    public sealed class DxfGeneralViewExporter
    {
        private readonly DxfElevationExporter _dxfElevationExporter;
        private readonly DxfSectionExporter _dxfSectionExporter = new DxfSectionExporter();

        public DxfGeneralViewExporter(Construction construction, CrossSectionLineContainer crossSectionLineContainer)
        {
            if(construction == null)
                throw new ArgumentNullException(nameof(construction));
            if (crossSectionLineContainer == null)
                throw new ArgumentNullException(nameof(crossSectionLineContainer));
            _dxfElevationExporter = new DxfElevationExporter(construction, crossSectionLineContainer);
        }

        /// <summary>
        /// Null arguments throw before the document is created, and empty drawing lists simply add
        /// no sections.
        /// </summary>
        public DxfDocument Export(
            string watermark,
            SectionPerspective sectionPerspective,
            SymbolView symbolView,
            IReadOnlyList<IReadOnlyList<Block>> horizontalBlockDrawings,
            IReadOnlyList<IReadOnlyList<Block>> verticalBlockDrawings)
        {
            if (watermark == null)
                throw new ArgumentNullException(nameof(watermark));
            if (horizontalBlockDrawings == null)
                throw new ArgumentNullException(nameof(horizontalBlockDrawings));
            if (verticalBlockDrawings == null)
                throw new ArgumentNullException(nameof(verticalBlockDrawings));

            var document = new DxfDocumentFactory().CreateDocument(watermark);
            _dxfElevationExporter.SectionPerspective = sectionPerspective;
            _dxfElevationExporter.SymbolView = symbolView;
            // SubtractLayers and RemoveDuplicates are not set here, so they keep the elevation
            // exporter's values.
            _dxfElevationExporter.ExportElevation = true;
            _dxfElevationExporter.ExportInsertionSymbols = true;
            _dxfElevationExporter.ExportMeasurements = true;
            _dxfElevationExporter.ExportInformations = true;
            _dxfElevationExporter.ExportCrossSectionLines = true;
            var entityObjects = _dxfElevationExporter.ExportEntities(out var origin, out var evaluationBoundingBox, out var completeBoundingBox);
            foreach (var entityObject in entityObjects)
            {
                document.Entities.Add(entityObject);
            }
            // The negated origin Y is the lower edge of the complete elevation bounds, so stacking
            // starts there.
            var currentYride = -origin.Y;
            foreach (var drawingBlocks in horizontalBlockDrawings)
            {
                var boundings = drawingBlocks.CalculateBoundings();
                // In an internal view, horizontal sections move right by the width of the
                // elevation-only box. In an external view they stay at X 0.
                var offset = sectionPerspective == SectionPerspective.Internal ? evaluationBoundingBox.Width : 0;
                // Each drawing moves down by 75 plus its own height, and the translation is
                // applied to the blocks as they are. Starting at 0 with a height of 400 gives Y
                // -475, so a drawing whose bounds begin at y 0 spans -475 to -75.
                currentYride += -75 - boundings.Height;
                var offsetVectorHorizontal = new Vector2(offset, currentYride);
                var offsetBlocks = drawingBlocks.Select(block => block.CloneTransformed(Matrix3x2.CreateTranslation(offsetVectorHorizontal))).ToList();
                foreach (var entity in _dxfSectionExporter.ExportEntities(offsetBlocks))
                {
                    document.Entities.Add(entity);
                }
            }
            // Vertical sections start at the right edge of the complete bounds. Each one advances
            // by 75 plus its own width and is placed at the left end of that advance, so the first
            // is placed 75 beyond that edge.
            var currentXride = -origin.X + completeBoundingBox.Width;
            foreach (var drawingBlocks in verticalBlockDrawings)
            {
                var boundings = drawingBlocks.CalculateBoundings();
                currentXride += 75 + boundings.Width;
                // Subtracting the drawing's own right X puts its right edge at currentXride. For
                // example, with a right edge at 2000 and a width of 300, currentXride becomes
                // 2375, and a drawing with P1.X 300 moves 2075. Y is not shifted.
                var offsetVectorVertical = new Vector2(currentXride - boundings.P1.X, 0);
                var offsetBlocks = drawingBlocks.Select(block => block.CloneTransformed(Matrix3x2.CreateTranslation(offsetVectorVertical))).ToList();
                foreach (var entity in _dxfSectionExporter.ExportEntities(offsetBlocks))
                {
                    document.Entities.Add(entity);
                }
            }
            return document;
        }
    }
}
