/*
 * Builds each piece of a SimpleAsBim exchange from one construction. It produces XML documents for
 * the meta information, the construction, the 3D model and the overall file index, and DXF
 * documents for the elevation, a model section and opening swing symbols. It also produces an SVG
 * elevation and OBJ/MTL streams. Every method reads the objects captured by the constructor and
 * shares one DXF document factory, and each call builds a new document or stream. The elevation
 * and model section methods also hand back an origin, and the section a bounding box, through out
 * parameters. All XML results pass through RootToXDocument, so they carry the same declaration.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.Exchange.DxfExport;
using Telmelia.BIM.ELLELIA.Exchange.SvgExport;
using Telmelia.BIM.ELLELIA.GDX;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using netDxf;
using Svg;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange.Utils;
using SymbolView = Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols.SymbolView;
using Vector2 = System.Numerics.Vector2;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    /// <summary>
    /// Creates the content of the different exchange files.
    /// </summary>
    public sealed class SimpleAsBimFileDocumentCreator
    {
        private readonly Construction _construction;
        private readonly FenestrationGdxResult _fenestrationGdxResult;
        private readonly CustomizationModel _customizationModel;
        private readonly UserSettings _userSettings;
        private readonly CrossSectionLineContainer _crossSectionLineContainer;

        /// <summary>
        /// One factory instance creates every DXF document this class returns, each with the
        /// branding's program name.
        /// </summary>
        private readonly DxfDocumentFactory _dxfDocumentFactory = new DxfDocumentFactory();

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleAsBimFileDocumentCreator"/> class.
        /// </summary>
        /// <param name="construction"></param>
        /// <param name="fenestrationGdxResult"></param>
        /// <param name="customizationModel"></param>
        /// <param name="userSettings"></param>
        /// <param name="crossSectionLineContainer"></param>
        public SimpleAsBimFileDocumentCreator(
            Construction construction,
            FenestrationGdxResult fenestrationGdxResult,
            CustomizationModel customizationModel,
            UserSettings userSettings,
            CrossSectionLineContainer crossSectionLineContainer)
        {
            // All five collaborators are required up front, and the public methods use them
            // without further null checks.
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _fenestrationGdxResult = fenestrationGdxResult ?? throw new ArgumentNullException(nameof(fenestrationGdxResult));
            _customizationModel = customizationModel ?? throw new ArgumentNullException(nameof(customizationModel));
            _userSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));
            _crossSectionLineContainer = crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer));
        }

        /// <summary>
        /// Create the meta information xml document.
        /// </summary>
        /// <returns></returns>
        public XDocument CreateMetaInformationXDocument()
        {
            // The meta information is built only from the customization branding and does not read
            // the construction.
            XElement rootElement = SimpleAsBimMetaInformation.ToXElement(
                SimpleAsBimMetaInformation.CreateFrom(_customizationModel.Branding));

            return RootToXDocument(rootElement);
        }

        /// <summary>
        /// Create the construction xml document.
        /// </summary>
        /// <returns></returns>
        public XDocument CreateConstructionXDocument()
        {
            ConstructionExporter constructionExporter = new ConstructionExporter(
                _construction, _userSettings.GeneralSettings.HeatTransferCalculation);

            XElement constructionElement = constructionExporter.Export();

            // Both attributes use the current culture's short date pattern "d", so the same day
            // can be written differently under other culture settings, and neither value includes
            // a time of day.
            XElement elleliaExport = new XElement("ELLELIAExport");
            elleliaExport.Add(new XAttribute("Name", $"SimpleAsBim {DateTime.Now:d}"));
            elleliaExport.Add(new XAttribute("TimeStamp", DateTime.Now.ToString("d")));
            elleliaExport.Add(constructionElement);

            return RootToXDocument(elleliaExport);
        }

        /// <summary>
        /// Creates the building element swing symbol DXF document.
        /// </summary>
        /// <param name="openingSymbols"></param>
        /// <param name="perspective"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public DxfDocument CreateOpeningSwingSymbolDxfDocument(
            IReadOnlyList<OpeningSymbol> openingSymbols,
            SectionPerspective perspective)
        {
            if (openingSymbols == null)
            {
                throw new ArgumentNullException(nameof(openingSymbols));
            }

            // Entities are appended in the order the exporter yields them, and the perspective is
            // handed to the exporter unchecked.
            var dxfDocument = _dxfDocumentFactory.CreateDocument(_customizationModel.Branding.ProgramName);

            var buildingElementExporter = new DxfOpeningSwingSymbolExporter();
            foreach (var entity in buildingElementExporter.Export(openingSymbols, perspective))
            {
                dxfDocument.Entities.Add(entity);
            }

            return dxfDocument;
        }

        /// <summary>
        /// Creates a svg document, of the given elevation.
        /// </summary>
        /// <param name="perspective"></param>
        /// <param name="colored"></param>
        /// <returns></returns>
        public SvgDocument CreateSvgDocument(SectionPerspective perspective, bool colored)
        {
            // OpeningSymbolView from the user settings is converted to SymbolView by a plain cast,
            // so their numeric values must line up; the DXF elevation export uses the same cast.
            SvgElevationExporter svgExporter = new SvgElevationExporter(
                _construction, _crossSectionLineContainer)
            {
                SectionPerspective = perspective,
                SymbolView = (SymbolView) _userSettings.GeneralSettings.OpeningSymbolView,
                Colored = colored
            };

            // The drawing elements become top-level children of a new SvgDocument; no size or view
            // box is set here.
            var svgDoc = new SvgDocument();
            foreach (var svgElement in svgExporter.CreateDrawing())
            {
                svgDoc.Children.Add(svgElement);
            }

            return svgDoc;
        }

        /// <summary>
        /// Create the elevation dxf document.
        /// </summary>
        /// <param name="sectionPerspective"></param>
        /// <param name="exportPlainElevation"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public DxfDocument CreateElevationViewDxfDocument(
            SectionPerspective sectionPerspective, bool exportPlainElevation, out Vector2 origin)
        {
            var dxfDocument= _dxfDocumentFactory.CreateDocument(_customizationModel.Branding.ProgramName);

            // With exportPlainElevation true, measurements and informations are dropped and only
            // the elevation and insertion symbols remain. Cross section lines are left out either
            // way.
            DxfElevationExporter elevationExporter = new DxfElevationExporter(
                _construction, _crossSectionLineContainer)
            {
                SectionPerspective = sectionPerspective,
                SymbolView = (SymbolView) _userSettings.GeneralSettings.OpeningSymbolView,
                ExportElevation = true,
                ExportInsertionSymbols = true,
                ExportMeasurements = !exportPlainElevation,
                ExportInformations = !exportPlainElevation,
                ExportCrossSectionLines = false
            };

            // The exporter sets origin, and its two other out values are discarded.
            foreach (var entity in
                     elevationExporter.ExportEntities(out origin, out _, out _))
            {
                dxfDocument.Entities.Add(entity);
            }

            return dxfDocument;
        }

        /// <summary>
        /// Create the 3D construction XML-Content based on the gdx data.
        /// </summary>
        /// <returns></returns>
        public XDocument Create3DConstructionXDocument()
        {
            // The return value of the export call is ignored. XElement.Parse throws if the string
            // is null or is not well-formed XML.
            _fenestrationGdxResult.Export3DXmlToString(out var xml);

            return RootToXDocument(XElement.Parse(xml));
        }

        /// <summary>
        /// Create a model section's dxf document.
        /// </summary>
        /// <param name="crossSectionLine"></param>
        /// <param name="completeGlazing"></param>
        /// <param name="perspective"></param>
        /// <param name="boundingBox"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public DxfDocument CreateModelSectionDxfDocument(
            CrossSectionLine crossSectionLine, bool completeGlazing, SectionPerspective perspective, out Rectangle2 boundingBox, out Vector2 origin)
        {
            if (crossSectionLine == null)
            {
                throw new ArgumentNullException(nameof(crossSectionLine));
            }

            // The construction's absolute outer size gives the section line its start and end
            // points, and is reused below as absoluteExtents.
            var size = _construction.Size.CalculateAbsolutes().GetSize();
            crossSectionLine.GetSectionLineValues(
                size, out var start, out var end);

            // horizontal axis is length, vertical axis is height
            var crossSection = new CrossSectionBuilder(_construction)
            {
                CompleteGlazing = completeGlazing
            };
            var blocks = crossSection.BuildByCut(start, end);

            var absoluteExtents = size;

            var blockExtend = blocks.CalculateBoundings();

            // The placement offset takes X from the absolute size and Y from the sum of the
            // blocks' bounding P1.Y and P0.Y. For example, for a size with X 1500 and blocks
            // spanning Y 0 to 2400, position is (1500, 2400).
            var leftPos = absoluteExtents.X;
            var topPos = blockExtend.P1.Y + blockExtend.P0.Y;

            var position = new Vector2(leftPos, topPos);

            // The matrix depends on the line's alignment, the viewing perspective and that
            // position. The list that is exported holds a transformed clone of each block.
            var crossSectionMatrix = CrossSectionBuilder.CreateTransformation(
                crossSectionLine.Alignment, perspective, position);

            List<Block> transformedBlocks = blocks
                .Select(block => block.CloneTransformed(crossSectionMatrix))
                .ToList();

            // origin is the negation of the transformed bounds' P0, so adding it moves P0 onto
            // zero; for example, P0 (1500, -300) gives origin (-1500, 300). If no bounds can be
            // calculated, origin stays zero and boundingBox keeps whatever TryCalculateBoundings
            // wrote.
            origin = Vector2.Zero;
            if (transformedBlocks.TryCalculateBoundings(out boundingBox))
            {
                origin = -boundingBox.P0;
            }

            var dxfDocument = _dxfDocumentFactory.CreateDocument(_customizationModel.Branding.ProgramName);
            // The exported entities use the transformed coordinates as they are and are not
            // shifted by origin.
            var dxfSectionBoxExporter = new DxfSectionExporter();
            foreach (var entity in dxfSectionBoxExporter.ExportEntities(transformedBlocks))
            {
                dxfDocument.Entities.Add(entity);
            }

            return dxfDocument;
        }

        /// <summary>
        /// Create a complete ellelia xml document.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public XDocument CreateElleliaFileXDocument(SimpleAsBimXmlContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // The index is given the construction's absolute size, taken the same way as for the
            // model section cut.
            var modelExchange = new SimpleAsBimFilesXmlExchange(_construction.Size.CalculateAbsolutes().GetSize());
            var rootElement = modelExchange.Create(content);

            return RootToXDocument(rootElement);
        }

        /// <summary>
        /// Creates obj and mtl entry streams.
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="streamObj"></param>
        /// <param name="streamMtl"></param>
        /// <exception cref="ArgumentException"></exception>
        public void CreateObjMtl(
            string identifier,
            out MemoryStream streamObj,
            out MemoryStream streamMtl)
        {
            // A null or empty identifier is rejected before any stream is created.
            if (string.IsNullOrEmpty(identifier))
            {
                throw new ArgumentException($"{nameof(identifier)} cannot be null or empty.");
            }

            // Both new streams are handed to the caller, who owns and disposes them.
            streamObj = new MemoryStream();
            streamMtl = new MemoryStream();

            // The frame color is looked up from the material of the construction's suite
            // definition, and glass uses its own fixed color.
            var color = ColorDefaults.GetColorByMaterialOrDefault(
                _construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Material);

            // identifier is passed as the name for both outputs, and the geometry is exported at
            // the Original simplification level.
            _fenestrationGdxResult.ExportWaveFrontToStream(streamObj, streamMtl, identifier, identifier, Shared.LogiKal.LogiKalSimplificationLevel.Original, color, ColorDefaults.ColorMaterialGlass);

            // Rewinding both streams lets the caller read them from the start; without it a reader
            // would begin at the end and get no data.
            streamObj.Position = 0;
            streamMtl.Position = 0;
        }

        /// <summary>
        /// Gives every XML document an XML 1.0, UTF-8 declaration without a standalone attribute,
        /// and rejects a null root.
        /// </summary>
        private static XDocument RootToXDocument(XElement rootElement) =>
            new XDocument(new XDeclaration("1.0", "utf-8", null), rootElement ?? throw new ArgumentNullException(nameof(rootElement)));
    }
}
