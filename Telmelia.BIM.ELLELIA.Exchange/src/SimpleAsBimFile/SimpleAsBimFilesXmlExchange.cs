/*
 * Builds the "SimpleAsBimFiles" XML element that indexes exported drawing and model files, each
 * group written as an element carrying perspective flags, an origin point and a "Files" list of
 * ExchangeFileEntry items. Create is the only public entry point and appends its children in a
 * fixed order: ConstructionXml, Construction3DXml with the wall section profiles, PreviewDrawings,
 * DetailViews, SimpleViews, the ModelSection cuts and Wavefront. The private helpers nest down to
 * Point elements with X and Y attributes. The construction size passed to the constructor is the
 * only instance state and is read only when placing a cut's cutting line.
 */
using System;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.Utils;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Constant = Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile.SimpleAsBimFileKeys;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    public sealed class SimpleAsBimFilesXmlExchange
    {
		/// <summary>
		/// Width and height of the construction; CreateCuttingLine passes it to the section line
		/// calculation and uses its X to mirror interior cutting lines.
		/// </summary>
		private readonly Vector2 _constructionSize;

		public SimpleAsBimFilesXmlExchange(Vector2 constructionSize)
		{
			_constructionSize = constructionSize;
		}

		/// <summary>
		/// Only content itself is checked for null here; its paths, origins and collections are
		/// written as given, and a cut with an unknown alignment or an empty opening symbol list
		/// makes the whole call throw.
		/// </summary>
		public XElement Create(SimpleAsBimXmlContent content)
		{
			if (content == null)
			{
				throw new ArgumentNullException(nameof(content));
			}

			var simpleAsBimFilesElement = new XElement("SimpleAsBimFiles");

			simpleAsBimFilesElement.Add(CreateConstructionXElement(content.ConstructionXmlPath));

			XElement construction3DXElement = Create3DXlement(content.Construction3DXmlPath);

			// Only the ProfileElement items among the fenestration elements feed the wall section
			// profiles, which are appended inside Construction3DXml after its Files child.
			var wallSectionProfiles = WallSectionProfileHandler.ExtractWallSectionProfiles(content.FenestrationElements.OfType<ProfileElement>().ToList());

			construction3DXElement.Add(WallSectionProfileHandler.CreateWallSectionProfilesXml(wallSectionProfiles));

			simpleAsBimFilesElement.Add(construction3DXElement);

			var previewDrawings = CreatePreViewDrawingsXElement(content.Colored2DFrontViewPath, content.Plain2DFrontViewPath, content.Colored2DBackViewPath, content.Plain2DBackViewPath);

			simpleAsBimFilesElement.Add(previewDrawings);

			var detailViews = CreateDetailViewsXElement(content.Elevation2DFrontDetailViewPath, content.DetailFrontOrigin, content.Elevation2DBackDetailViewPath, content.DetailBackOrigin);

			simpleAsBimFilesElement.Add(detailViews);

			var simpleViews = CreateSimpleViewsXElement(content.Elevation2DFrontSimpleViewPath, content.SimpleFrontOrigin, content.Elevation2DBackSimpleViewPath, content.SimpleBackOrigin);

			simpleAsBimFilesElement.Add(simpleViews);

			// Named "ModelSection" via nameof; it gets one Cut element per model section in
			// content order and is still written, empty, when there are none.
			var modelSectionsElement = new XElement(nameof(ModelSection));

			foreach (var modelSection in content.ModelSections)
			{
				// The interior flag is derived from Perspective here, so the Cut's
				// InteriorPerspective attribute and the mirroring of its cutting line agree with
				// the perspective used for the file label.
				var modelElementXElement = CreateCutOfModelSectionXElement(modelSection.CrossSectionLine, modelSection.Perspective, modelSection.CompleteGlazing, (modelSection.Perspective == SectionPerspective.Interior), modelSection.Path, modelSection.Origin);

				// The indicator is written only when both its path and its symbols are present;
				// otherwise a placeholder with Available false is added, so each Cut always holds
				// exactly one door and one window indicator element.
				if (modelSection.PathDoorOpening != null && modelSection.DoorOpeningSymbols != null)
				{
					var doorOpeningIndicatorSymbolElement = CreateDoorOpeningSwingXElement(modelSection.PathDoorOpening, modelSection.CrossSectionLine, modelSection.Perspective, modelSection.DoorOpeningSymbols, modelSection.Bounding);

					modelElementXElement.Add(doorOpeningIndicatorSymbolElement);
				}
				else
				{
					modelElementXElement.Add(CreateDoorOpeningSwingEmptyXElement());
				}

				if (modelSection.PathWindowOpening != null && modelSection.WindowOpeningSymbols != null)
				{
					var windowOpeningIndicatorSymbolElement = CreateWindowOpeningSwingXElement(modelSection.PathWindowOpening, modelSection.CrossSectionLine, modelSection.Perspective, modelSection.WindowOpeningSymbols, modelSection.Bounding);

					modelElementXElement.Add(windowOpeningIndicatorSymbolElement);
				}
				else
				{
					modelElementXElement.Add(CreateWindowOpeningSwingEmptyXElement());
				}

				modelSectionsElement.Add(modelElementXElement);
			}

			simpleAsBimFilesElement.Add(modelSectionsElement);

			// The "B" format writes the identifier as 32 hex digits with hyphens, enclosed in
			// braces.
			simpleAsBimFilesElement.Add(CreateObjMtlXElement(content.ObjPath, content.MtlPath, content.FenestrationGdxResult.UniqueIdentifier));
			
			return simpleAsBimFilesElement;
		}

		/// <summary>
		/// Each PreviewDrawing lists its colored SVG before its plain one; the front pair is
		/// flagged InteriorPerspective true and the back pair false.
		/// </summary>
		private XElement CreatePreViewDrawingsXElement(string colored2DFrontViewFilePath, string plain2DFrontViewFilePath, string colored2DBackViewFilePath, string plain2DBackViewFilePath)
		{
			var previewDrawingsElement = new XElement("PreviewDrawings");

			var frontPreviewDrawings = new XElement("PreviewDrawing");

			frontPreviewDrawings.SetAttributeValue("InteriorPerspective", true);

			// The file type is the SVG extension constant with any leading dot removed; the same
			// trimming is applied to every file type in this class.
			var frontExchangeFileEntries = new[] { new ExchangeFileEntry(Constant.SvgFileExtension.TrimStart('.'), "Colored2DFrontView", colored2DFrontViewFilePath), new ExchangeFileEntry(Constant.SvgFileExtension.TrimStart('.'), "Plain2DFrontView", plain2DFrontViewFilePath) , };

			frontPreviewDrawings.Add(CreateFilesXElement(frontExchangeFileEntries));

			previewDrawingsElement.Add(frontPreviewDrawings);

			var backPreviewDrawings = new XElement("PreviewDrawing");

			backPreviewDrawings.SetAttributeValue("InteriorPerspective", false);

			var backExchangeFileEntries = new[] { new ExchangeFileEntry(Constant.SvgFileExtension.TrimStart('.'), "Colored2DBackView", colored2DBackViewFilePath), new ExchangeFileEntry(Constant.SvgFileExtension.TrimStart('.'), "Plain2DBackView", plain2DBackViewFilePath) , };

			backPreviewDrawings.Add(CreateFilesXElement(backExchangeFileEntries));

			previewDrawingsElement.Add(backPreviewDrawings);

			return previewDrawingsElement;
		}

		private XElement CreateConstructionXElement(string filePath)
		{
			var constructionXmlXElement = new XElement("ConstructionXml");

			var exchangeFileEntries = new[] { new ExchangeFileEntry(Constant.XmlFileExtension.TrimStart('.'), "ConstructionXml", filePath) };

			constructionXmlXElement.Add(CreateFilesXElement(exchangeFileEntries));

			return constructionXmlXElement;
		}

		/// <summary>
		/// Both Wavefront files are listed under a single Guid attribute taken from the
		/// fenestration result.
		/// </summary>
		private XElement CreateObjMtlXElement(string objFilePath, string mtlFilePath, Guid identifier)
		{
			var wavefrontXElement = new XElement("Wavefront");

			wavefrontXElement.Add(new XAttribute("Guid", identifier.ToString("B")));

			var exchangeFileEntries = new[] { new ExchangeFileEntry(Constant.ObjFileExtension.TrimStart('.'), "ObjView", objFilePath), new ExchangeFileEntry(Constant.MtlFileExtension.TrimStart('.'), "MtlView", mtlFilePath) , };

			wavefrontXElement.Add(CreateFilesXElement(exchangeFileEntries));
			
			return wavefrontXElement;
		}

		/// <summary>
		/// Detail and simple views use the same file labels, "Elevation2DFrontView" and
		/// "Elevation2DBackView", and differ only in their root and child element names; the front
		/// file goes with the interior origin and the back file with the exterior one.
		/// </summary>
		private XElement CreateDetailViewsXElement(string elevation2DFrontDetailViewFilePath, Vector2 interiorOrigin, string elevation2DBackDetailViewFilePath, Vector2 exteriorOrigin)
		{
			var interiorExchangeFileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), "Elevation2DFrontView", elevation2DFrontDetailViewFilePath);
			var exteriorExchangeFileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), "Elevation2DBackView", elevation2DBackDetailViewFilePath);

			return CreateElevationViewXmlElement("DetailViews", "DetailView", interiorExchangeFileEntry, interiorOrigin, exteriorExchangeFileEntry, exteriorOrigin);
		}

		private XElement CreateSimpleViewsXElement(string elevation2DFrontSimpleViewFilePath, Vector2 interiorOrigin, string elevation2DBackSimpleViewFilePath, Vector2 exteriorOrigin)
		{
			var interiorExchangeFileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), "Elevation2DFrontView", elevation2DFrontSimpleViewFilePath);
			var exteriorExchangeFileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), "Elevation2DBackView", elevation2DBackSimpleViewFilePath);

			return CreateElevationViewXmlElement("SimpleViews", "SimpleView", interiorExchangeFileEntry, interiorOrigin, exteriorExchangeFileEntry, exteriorOrigin);
		}

		private XElement Create3DXlement(string filePath)
		{
			var construction3DXmlXElement = new XElement("Construction3DXml");

			var exchangeFileEntries = new[] { new ExchangeFileEntry(Constant.XmlFileExtension.TrimStart('.'), "Construction3DXml", filePath) };

			construction3DXmlXElement.Add(CreateFilesXElement(exchangeFileEntries));

			return construction3DXmlXElement;
		}

		/// <summary>
		/// Writes the Alignment attribute as the enum's integer value together with CompleteGlazing
		/// and InteriorPerspective, then adds the Origin, Files and CuttingLine children in that
		/// order. The file label depends on alignment and perspective only, so complete and
		/// incomplete cuts share a label such as "VerticalInteriorCut" and differ only in the
		/// CompleteGlazing attribute.
		/// </summary>
		private XElement CreateCutOfModelSectionXElement(CrossSectionLine crossSectionLine, SectionPerspective perspective, bool completeGlazing, bool isInterior, string filePath, Vector2 origin)
		{
			var cutExchangeFileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), CreateFileContentFromCut(crossSectionLine.Alignment, perspective), filePath);

			var cutXElement = new XElement("Cut");

			cutXElement.SetAttributeValue(nameof(CrossSectionLine.Alignment), (int)crossSectionLine.Alignment);
			cutXElement.SetAttributeValue("CompleteGlazing", completeGlazing);
			cutXElement.SetAttributeValue("InteriorPerspective", isInterior);

			cutXElement.Add(CreateOriginElement(origin));

			cutXElement.Add(CreateFilesXElement(new List<ExchangeFileEntry> { cutExchangeFileEntry }));

			cutXElement.Add(CreateCuttingLine(crossSectionLine, isInterior));

			return cutXElement;
		}

		/// <summary>
		/// Placeholder telling a reader that no window indicator drawing exists for this cut; the
		/// door version below has the same shape.
		/// </summary>
		private XElement CreateWindowOpeningSwingEmptyXElement()
		{
			var root = new XElement("WindowOpeningIndicatorSymbolDrawings");
			root.SetAttributeValue("Available", false);
			return root;
		}

		private XElement CreateDoorOpeningSwingEmptyXElement()
		{
			var root = new XElement("DoorOpeningIndicatorSymbolDrawings");
			root.SetAttributeValue("Available", false);
			return root;
		}

		/// <summary>
		/// The indicator file reuses the cut's label from CreateFileContentFromCut, for example
		/// "HorizontalExteriorCut", so it is told apart from the cut file only by its parent
		/// element and its path.
		/// </summary>
		private XElement CreateWindowOpeningSwingXElement(string filePath, CrossSectionLine crossSectionLine, SectionPerspective perspective, IReadOnlyList<OpeningSymbol> openingSymbols, Rectangle2 boundingBox)
		{
			if (filePath == null)
			{
				throw new ArgumentNullException(nameof(filePath));
			}
			if (openingSymbols == null)
			{
				throw new ArgumentNullException(nameof(openingSymbols));
			}

			var fileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), CreateFileContentFromCut(crossSectionLine.Alignment, perspective), filePath);

			return CreateOpeningSwingXElement("WindowOpeningIndicatorSymbolDrawings", openingSymbols, boundingBox, fileEntry);
		}

		private XElement CreateDoorOpeningSwingXElement(string filePath, CrossSectionLine crossSectionLine, SectionPerspective perspective, IReadOnlyList<OpeningSymbol> openingSymbols, Rectangle2 boundingBox)
		{
			if (filePath == null)
			{
				throw new ArgumentNullException(nameof(filePath));
			}

			if (openingSymbols == null)
			{
				throw new ArgumentNullException(nameof(openingSymbols));
			}

			var fileEntry = new ExchangeFileEntry(Constant.DxfFileExtension.TrimStart('.'), CreateFileContentFromCut(crossSectionLine.Alignment, perspective), filePath);
			return CreateOpeningSwingXElement("DoorOpeningIndicatorSymbolDrawings", openingSymbols, boundingBox, fileEntry);
		}

		private XElement CreateOpeningSwingXElement(string elementName, IReadOnlyList<OpeningSymbol> openingSymbols, Rectangle2 boundingBox, ExchangeFileEntry fileEntry)
		{

			var openingIndicatorSymbolElement = new XElement(elementName);

			// Union of all symbol bounds; Aggregate without a seed throws
			// InvalidOperationException on an empty list, so at least one symbol is required, and
			// a single symbol yields its own bounds.
			var totalBoundOfOpeningSymbols = openingSymbols.Select(openingSymbol => openingSymbol.GetBounds()).Aggregate(Rectangle2.Union);

			// X is offset from the bounding box's P1.X and Y is measured from its P0.Y: with
			// bounding box P0 (0, -200), P1 (1000, 1500) and symbol bounds P0 (-300, 50), the
			// origin is (1000 - 300, 50 + 200) = (700, 250).
			var openingOrigin = new Vector2(boundingBox.P1.X + totalBoundOfOpeningSymbols.P0.X, totalBoundOfOpeningSymbols.P0.Y-boundingBox.P0.Y);

			openingIndicatorSymbolElement.Add(CreateOriginElement(openingOrigin));
			openingIndicatorSymbolElement.SetAttributeValue("Available", true);
			openingIndicatorSymbolElement.Add(CreateFilesXElement(new[] { fileEntry }));
			// The CAD array records the same union bounds that set the origin above.
			openingIndicatorSymbolElement.Add(CreateCadArrayContainerElement(openingSymbols, totalBoundOfOpeningSymbols));

			return openingIndicatorSymbolElement;
		}

		private XElement CreateElevationViewXmlElement(string rootName, string childName, ExchangeFileEntry interiorFileEntry, Vector2 interiorOrigin, ExchangeFileEntry exteriorFileEntry, Vector2 exteriorOrigin)
		{
			var rootXElement = new XElement(rootName);

			var interiorXElement = new XElement(childName);

			interiorXElement.SetAttributeValue("InteriorPerspective", true);

			interiorXElement.Add(CreateOriginElement(interiorOrigin));

			interiorXElement.Add(CreateFilesXElement(new List<ExchangeFileEntry> { interiorFileEntry }));

			rootXElement.Add(interiorXElement);

			var exteriorXElement = new XElement(childName);

			exteriorXElement.SetAttributeValue("InteriorPerspective", false);

			exteriorXElement.Add(CreateOriginElement(exteriorOrigin));

			exteriorXElement.Add(CreateFilesXElement(new List<ExchangeFileEntry> { exteriorFileEntry }));

			rootXElement.Add(exteriorXElement);

			return rootXElement;
		}

		private XElement CreateCadArrayContainerElement(IReadOnlyList<OpeningSymbol> openingSymbols, Rectangle2 openingSymbolBounds)
		{
			var root = new XElement("CADArrayContainer");

			root.Add(CreateCadArrayElement(openingSymbols, openingSymbolBounds));

			return root;
		}

		private XElement CreateCadArrayElement(IReadOnlyList<OpeningSymbol> openingSymbols, Rectangle2 openingSymbolBounds)
		{
			var root = new XElement("CADArray");

			var openingSymbolMin = openingSymbolBounds.P0;
			var openingSymbolMax = openingSymbolBounds.P1;

			root.SetAttributeValue("MinX", openingSymbolMin.X);
			root.SetAttributeValue("MinY", openingSymbolMin.Y);
			root.SetAttributeValue("MaxX", openingSymbolMax.X);
			root.SetAttributeValue("MaxY", openingSymbolMax.Y);


			root.Add(CreateCadArrayEntitiesElement(openingSymbols));

			return root;
		}

		/// <summary>
		/// Each symbol contributes its Line followed by its Arc, so two symbols give Line, Arc,
		/// Line, Arc.
		/// </summary>
		private XElement CreateCadArrayEntitiesElement(IReadOnlyList<OpeningSymbol> openingSymbols)
		{
			var root = new XElement("Entities");

			foreach (var openingSymbol in openingSymbols)
			{
				root.Add(CreateLine(openingSymbol.Line));

				root.Add(CreateArc(openingSymbol.Arc));
			}

			return root;
		}

		private XElement CreateLine(OpeningSymbolLine line)
		{
			var root = new XElement("Line");

			root.Add(CreateLinePointElement("P0", line.StartPoint));
			root.Add(CreateLinePointElement("P1", line.EndPoint));

			return root;
		}

		private XElement CreateArc(OpeningSymbolArc arc)
		{
			var root = new XElement("Arc");

			root.Add(CreateLinePointElement("P0", arc.StartPoint));
			root.Add(CreateLinePointElement("P1", arc.EndPoint));

			var angle = new XElement("Angle");
			// The angle goes into the element text rather than into an attribute, unlike the point
			// coordinates.
			angle.SetValue(arc.Angle);

			root.Add(angle);

			return root;
		}

		private XElement CreateCuttingLine(CrossSectionLine crossSectionLine, bool isInterior)
		{
			var root = new XElement("CuttingLine");

			// The origin is always zero, so the start and end points below carry the cutting
			// line's full position.
			root.Add(CreateOriginElement(Vector2.Zero));

			var coordinates = new XElement("Coordinates");

			const float DistanceForHiddenLines = 15; // Distance from border where hidden lines of other element meet.

			crossSectionLine.GetSectionLineValues(_constructionSize, out var startPoint, out var endPoint, DistanceForHiddenLines);

			// Interior cuts are mirrored along X: with a construction width of 1200, a start point
			// X of 300 becomes 900 while Y stays unchanged, and start and end keep their order.
			if (isInterior)
			{
				startPoint = new Vector2(_constructionSize.X-startPoint.X, startPoint.Y);
				endPoint = new Vector2(_constructionSize.X - endPoint.X, endPoint.Y);
			}

			coordinates.Add(CreatePointElement(startPoint));
			coordinates.Add(CreatePointElement(endPoint));

			root.Add(coordinates);

			return root;
		}

		private string CreateFileContentFromCut(Alignment alignment, SectionPerspective perspective)
		{
			// Any perspective other than Interior yields the exterior label; an alignment other
			// than Vertical or Horizontal throws ArgumentOutOfRangeException, which propagates out
			// of Create.
			switch (alignment)
			{
				case Alignment.Vertical:
					return perspective == SectionPerspective.Interior ? "VerticalInteriorCut" : "VerticalExteriorCut";
				case Alignment.Horizontal:
					return perspective == SectionPerspective.Interior ? "HorizontalInteriorCut" : "HorizontalExteriorCut";
				default:
					throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null);
			}
		}

		// Root element for files.
		private XElement CreateFilesXElement(IReadOnlyList<ExchangeFileEntry> fileEntries)
		{
			// Entries are written in the order given; an empty list still produces an empty Files
			// element.
			var filesXElement = new XElement("Files");

			foreach (var fileEntry in fileEntries)
			{
				filesXElement.Add(ExchangeFileEntry.ToXElement(fileEntry));
			}

			return filesXElement;
		}

		private XElement CreateOriginElement(Vector2 point)
		{
			var originElement = new XElement("Origin");

			originElement.Add(CreatePointElement(point));

			return originElement;
		}

		/// <summary>
		/// XElement and XAttribute format float values through XmlConvert, so coordinates are
		/// written the same way whatever the current culture.
		/// </summary>
		private XElement CreatePointElement(Vector2 point)
		{
			var pointElement = new XElement("Point");

			pointElement.SetAttributeValue("X", point.X);
			pointElement.SetAttributeValue("Y", point.Y);

			return pointElement;
		}

		/// <summary>
		/// Wraps a Point in an element named by pointIdentifier, giving the P0 or P1 child of a
		/// Line or Arc, which holds one Point.
		/// </summary>
		private XElement CreateLinePointElement(string pointIdentifier, Vector2 point)
		{
			var pointElement = new XElement(pointIdentifier);

			pointElement.Add(CreatePointElement(point));

			return pointElement;
		}

	}
}
