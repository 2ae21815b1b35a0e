/*
 * Turns one Construction into a single "Elevation" XElement. The element holds header attributes,
 * the absolute size, heat transfer and area figures from HeatTransferValueCalculator, suite and
 * parameter data from the database, color defaults, wall, sill and glazing data, and the grid as
 * nodes, edges, insertions and the sections used by those edges. Export first gives each distinct
 * node, edge and surface of the root grid a new Guid. Grid entries refer to each other only
 * through these Guids, written in "B" format, so the three dictionaries must exist before any grid
 * output. Each call makes new Guids, so two exports of the same construction share no grid or
 * UniqueID values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.TypeGuessing;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml
{
    public sealed class ConstructionExporter
    {
        private readonly Construction _construction;
        /// <summary>
        /// This flag is only written out as the HeatTransferCalculationEnabled attribute; Export
        /// calls HeatTransferValueCalculator.Calculate whether it is set or not.
        /// </summary>
        private readonly bool _heatTransferCalculation;

        public ConstructionExporter(Construction data, bool heatTransferCalculation)
        {
            // A null construction is rejected here, so Export and the color helpers can use
            // _construction without null checks.
            _construction = data ?? throw new ArgumentNullException(nameof(data));
            _heatTransferCalculation = heatTransferCalculation;
        }

        public XElement Export()
        {
            var constructionPayload = _construction.ElevationGridPayload;
            var suite = constructionPayload.SystemContainer.Suite;
            var group = constructionPayload.SystemContainer.Group;

            // Distinct removes repeated entries before ToDictionary, which would otherwise throw
            // on a duplicate key. Nodes are later looked up by Point(column, row), so node keys
            // are grid coordinates. Edge and surface keys use whatever equality those types
            // define.
            var nodes = _construction.RootGrid.GetNodes().Distinct().ToDictionary(node => node, _ => Guid.NewGuid());
            var edges = _construction.RootGrid.Elements.OfType<Edge>().Distinct().ToDictionary(element => element, _ => Guid.NewGuid());
            var insertions = _construction.RootGrid.Elements.OfType<Surface>().Distinct().ToDictionary(element => element, _ => Guid.NewGuid());

            // Category is the int value of the ExportElevationType that GetElevationType picks; it
            // reads only the surface keys of the insertions dictionary.
            var elevation = new XElement("Elevation");

            // Neue Attributbehandlung anhand der Elevation-Daten
            elevation.Add(new XAttribute("Category", (int)GetElevationType(suite, insertions)));

            // NEU: UValue
            var heatTransferValue = HeatTransferValueCalculator.Calculate(_construction);
            // Invariant culture keeps the decimal separator a dot on every machine, so 1.3 is
            // written as "1.3" and not "1,3". The same total appears again as
            // HeatTransferValues/UValue.
            elevation.Add(new XAttribute("UValue", heatTransferValue.UValueTotal.ToString(CultureInfo.InvariantCulture)));

            elevation.Add(new XAttribute("Name", constructionPayload.ElevationInformation.Name));
            // BIM_UID is always the text "-1". UniqueID uses the "D" format, which has hyphens and
            // no braces, unlike the braced "B" Guids of the grid entries.
            elevation.Add(new XAttribute("BIM_UID", "-1"));
            elevation.Add(new XAttribute("UniqueID", Guid.NewGuid().ToString("D")));

            // Elevation hat eine Size-Eigenschaft, das ist ein Absolutwert für die Öffnung in Länge x Breite.
            // Es gibt eine Hilfsroutine, die die Absolutwerte ermittelt:
            var gridAbsolutes = _construction.Size.CalculateAbsolutes();
            // X of the size is the width and Y the height; they are written in the order Height,
            // then Width.
            var bounds = gridAbsolutes.GetSize();
            var elevationSize = new XElement("ElevationSize");
            elevationSize.Add(new XElement("Height", bounds.Y.ToString(CultureInfo.InvariantCulture)));
            elevationSize.Add(new XElement("Width", bounds.X.ToString(CultureInfo.InvariantCulture)));
            elevation.Add(elevationSize);

            // Heat Transfer Values
            var heatTransferValues = new XElement("HeatTransferValues");
            // A bool attribute is written as the lower-case text "true" or "false".
            heatTransferValues.Add(new XAttribute("HeatTransferCalculationEnabled", _heatTransferCalculation));
            heatTransferValues.Add(new XElement("UValue", heatTransferValue.UValueTotal.ToString(CultureInfo.InvariantCulture)));
            heatTransferValues.Add(new XElement("ValueProfile", heatTransferValue.UValueProfile.ToString(CultureInfo.InvariantCulture)));
            // FillingTotal, FillingGlass and FillingPanel each supply a U value and a Psi value
            // here, and an Area and a SpacerLength in the Surfaces block below.
            heatTransferValues.Add(new XElement("ValueFilling", heatTransferValue.FillingTotal.UValue.ToString(CultureInfo.InvariantCulture)));
            heatTransferValues.Add(new XElement("PsiFilling", heatTransferValue.FillingTotal.PsiValue.ToString(CultureInfo.InvariantCulture)));
            heatTransferValues.Add(new XElement("ValueGlass", heatTransferValue.FillingGlass.UValue.ToString(CultureInfo.InvariantCulture)));
            heatTransferValues.Add(new XElement("PsiGlass", heatTransferValue.FillingGlass.PsiValue.ToString(CultureInfo.InvariantCulture)));
            heatTransferValues.Add(new XElement("ValuePanel", heatTransferValue.FillingPanel.UValue.ToString(CultureInfo.InvariantCulture)));
            heatTransferValues.Add(new XElement("PsiPanel", heatTransferValue.FillingPanel.PsiValue.ToString(CultureInfo.InvariantCulture)));
            elevation.Add(heatTransferValues);

            var surfaces = new XElement("Surfaces");
            surfaces.Add(new XElement("SurfaceTotal", heatTransferValue.AreaTotal.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SurfaceProfile", heatTransferValue.AreaProfile.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SurfaceFilling", heatTransferValue.FillingTotal.Area.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SpacerLengthFilling", heatTransferValue.FillingTotal.SpacerLength.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SurfaceGlass", heatTransferValue.FillingGlass.Area.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SpacerLengthGlass", heatTransferValue.FillingGlass.SpacerLength.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SurfacePanel", heatTransferValue.FillingPanel.Area.ToString(CultureInfo.InvariantCulture)));
            surfaces.Add(new XElement("SpacerLengthPanel", heatTransferValue.FillingPanel.SpacerLength.ToString(CultureInfo.InvariantCulture)));
            elevation.Add(surfaces);

            // einzelne Parameter für Modell Datenbank Daten
            var supplier = suite.Item.SuiteParameters[DatabaseParameterType.Hersteller];
            // Supplier and Series use the Original form of their values. The System element
            // further down also writes the Mime form of the series.
            var supplierElement = new XElement("Supplier", supplier.ParameterValue.Original);
            elevation.Add(supplierElement);
            var seriesElement = new XElement("Series", suite.Item.SuiteDefinition.Series.Original);
            elevation.Add(seriesElement);
            var seriesAliasElement = new XElement("SeriesAlias", suite.Item.SuiteDefinition.SeriesAlias);
            elevation.Add(seriesAliasElement);
            // The suite's Material value is written as its integer.
            var systemType = new XElement("SystemType", (int)suite.Item.SuiteDefinition.Material);
            elevation.Add(systemType);

            var suiteElement = new XElement("Suite");
            suiteElement.Add(new XElement("Name", suite.Item.SuiteDefinition.Name));
            suiteElement.Add(new XElement("PermanentGuid", suite.Item.SuiteDefinition.PermanentGuid));
            suiteElement.Add(new XElement("RandomGuid", suite.Item.SuiteDefinition.RandomGuid));

            var groupElement = new XElement("ParameterGroup");
            groupElement.Add(new XElement("Id", group.Item.Id));
            groupElement.Add(new XElement("Name", group.Item.Name));
            suiteElement.Add(groupElement);

            var parameterDefinitions = new XElement("ParameterDefinitions");
            // Filter parameter values are grouped by their definition.
            // DatabaseItemEqualityComparer is used both for the keys and for each set, so matching
            // definitions are merged and a repeated value is written once. For example, values A1,
            // A2 and A1 under definition A give one ParameterDefinition with two ParameterValue
            // children.
            var parameterValuesByDefinition = new Dictionary<ParameterDefinition, HashSet<ParameterValue>>(new DatabaseItemEqualityComparer());
            foreach (var parameterValue in suite.Item.SuiteDefinition.FilterParameters)
            {
                // A definition gets its set the first time one of its values is met; later values
                // are added to that same set.
                if (!parameterValuesByDefinition.ContainsKey(parameterValue.ParameterDefinition))
                {
                    parameterValuesByDefinition[parameterValue.ParameterDefinition] = new HashSet<ParameterValue>(new DatabaseItemEqualityComparer());
                }
                parameterValuesByDefinition[parameterValue.ParameterDefinition].Add(parameterValue);
            }

            foreach (var parameterDefinition in parameterValuesByDefinition.Keys)
            {
                var parameterDefinitionElement = new XElement("ParameterDefinition");
                parameterDefinitionElement.Add(new XAttribute("Id", parameterDefinition.Id));
                parameterDefinitionElement.Add(new XElement("Name", parameterDefinition.Name));

                var parameterValues = new XElement("ParameterValues");
                foreach (var parameterValue in parameterValuesByDefinition[parameterDefinition])
                {
                    var parameterValueElement = new XElement("ParameterValue");
                    parameterValueElement.Add(new XAttribute("Id", parameterValue.Id));
                    parameterValueElement.Add(new XElement("Name", parameterValue.Name));
                    parameterValues.Add(parameterValueElement);
                }

                parameterDefinitionElement.Add(parameterValues);
                parameterDefinitions.Add(parameterDefinitionElement);
            }

            suiteElement.Add(parameterDefinitions);
            elevation.Add(suiteElement);

            // fixe Farbvorbelegung für nicht gemappte Farben
            var colorDefaults = ExportColorDefaults();
            // Color defaults come from the construction's ColorSelection, not from the suite.
            elevation.Add(colorDefaults);

            // UI Anteile vom VBK
            elevation.Add(new XElement("Comment", constructionPayload.ElevationInformation.Comment));
            elevation.Add(new XElement("Description", constructionPayload.ElevationInformation.Description));

            elevation.Add(WallInformationXmlHandler.Export(constructionPayload.WallInformation));

            elevation.Add(SillInformationXmlHandler.Export(constructionPayload.SillInformation));

            var glazingRoot = new XElement("Glazing");
            // The bool result of TryGetFilling is ignored. CreateFillingXmlElement decides
            // availability only from whether the out value is null.
            constructionPayload.FillingAssignment.TryGetFilling(FillingType.Glas, out var glass);
            glazingRoot.Add(CreateFillingXmlElement("Glass", glass));
            constructionPayload.FillingAssignment.TryGetFilling(FillingType.Paneel, out var panel);
            glazingRoot.Add(CreateFillingXmlElement("Panel", panel));
            elevation.Add(glazingRoot);

            // die Basisdaten für das System
            var systemElement = new XElement("System");
            // The System element is added to the elevation before its Parameter children.
            // XElement.Add keeps a reference to an element that has no parent yet, so the children
            // appended in the loop below still appear in the output.
            systemElement.Add(new XAttribute("Id", suite.Item.Id));
            systemElement.Add(new XAttribute("Name", suite.Item.SuiteDefinition.Name));
            systemElement.Add(new XAttribute("Series", suite.Item.SuiteDefinition.Series.Original));
            systemElement.Add(new XAttribute("SeriesMime", suite.Item.SuiteDefinition.Series.Mime));
            elevation.Add(systemElement);

            foreach (var systemParameter in suite.Item.SuiteParameters.Values)
            {
                systemElement.Add(DatabaseParameterToXElement(systemParameter));
            }

            // Informationen für Grid
            var gridSection = new XElement("Grid");
            elevation.Add(gridSection);

            var axisSection = new XElement("Axis");
            gridSection.Add(axisSection);
            // The node count along each axis is CurrentLength + 1. For example, a CurrentLength of
            // 2 gives node rows 0, 1 and 2.
            var rows = _construction.Size[FieldDirection.Vertical].CurrentLength+1;
            axisSection.Add(new XAttribute("Rows", rows));
            var columns = _construction.Size[FieldDirection.Horizontal].CurrentLength+1;
            axisSection.Add(new XAttribute("Columns", columns));

            var nodesSection = new XElement("Nodes");
            gridSection.Add(nodesSection);
            // Every coordinate is visited in row-major order, so nodes are written sorted by row
            // and then by column, whatever order GetNodes returned. Coordinates with no node in
            // the dictionary are skipped. The Point is built as (column, row), so X is the column.
            for (var row = 0; row < rows; row++)
            {
                for (var column = 0; column < columns; column++)
                {
                    var node = new Point(column, row);
                    if (nodes.TryGetValue(node, out var nodeInstance))
                    {
                        // gridAbsolutes is indexed by the same grid Point and gives the absolute
                        // position. Z is always written as 0.
                        var position = gridAbsolutes[node];
                        var nodeSection = new XElement("Node");
                        nodesSection.Add(nodeSection);

                        nodeSection.Add(new XAttribute("Id", nodeInstance.ToString("B")));
                        nodeSection.Add(new XAttribute("Row", row));
                        nodeSection.Add(new XAttribute("Column", column));
                        nodeSection.Add(new XAttribute("X", position.X));
                        nodeSection.Add(new XAttribute("Y", position.Y));
                        nodeSection.Add(new XAttribute("Z", 0));
                    }
                }
            }

            // Fenkanten im Grid
            var edgesSection = new XElement("Edges");
            gridSection.Add(edgesSection);
            // This set gathers each section used by an edge once, as judged by
            // SectionIdEqualityComparer. Only these sections are written into the Sections block
            // at the end.
            var sections = new HashSet<Section>(new SectionIdEqualityComparer());
            foreach (var edge in _construction.RootGrid.Elements.OfType<Edge>())
            {
                // The edges dictionary was built from this same Elements sequence, so a failed
                // lookup here means the sequence or the equality of edges no longer matches it.
                if (!edges.TryGetValue(edge, out var edgeInstance))
                {
                    throw new Exception("Unable to locate edge");
                }

                var sectionInstance = edge.GetSection();
                var edgeSection = new XElement("Edge");
                edgesSection.Add(edgeSection);

                edgeSection.Add(new XAttribute("Id", edgeInstance.ToString("B")));
                edgeSection.Add(new XAttribute("Section", sectionInstance.Section.Id));
                edgeSection.Add(new XAttribute("Mirrored", sectionInstance.IsInstanceMirrored));
                edgeSection.Add(new XAttribute("DoubleCasementSide", sectionInstance.InstanceDoubleCasementSide()));
                sections.Add(sectionInstance.Section);

                // Both surface sides are optional. When a side is null its attribute is left out,
                // so a reader must treat a missing Side1 or Side2 as no surface on that side.
                if (edge.SurfaceSide1 != null)
                {
                    if (!insertions.TryGetValue(edge.SurfaceSide1, out var insertionSide1))
                    {
                        throw new Exception("Unable to locate insertion side 1");
                    }

                    edgeSection.Add(new XAttribute("Side1", insertionSide1.ToString("B")));
                }

                if (edge.SurfaceSide2 != null)
                {
                    if (!insertions.TryGetValue(edge.SurfaceSide2, out var insertionSide2))
                    {
                        throw new Exception("Unable to locate insertion side 2");
                    }

                    edgeSection.Add(new XAttribute("Side2", insertionSide2.ToString("B")));
                }

                // Each node of the edge becomes a child Node element that refers to the Guid from
                // the node dictionary. Nodes without an entry stop the export with an exception.
                foreach (var node in edge.GetNodes())
                {
                    if (!nodes.TryGetValue(node, out var nodeInstance))
                    {
                        throw new Exception("Unable to locate edge");
                    }

                    var assignSection = new XElement("Node");
                    edgeSection.Add(assignSection);
                    assignSection.Add(new XAttribute("Id", nodeInstance.ToString("B")));
                }
            }

            // Fensterflächen / Surfaces
            var insertionsSection = new XElement("Insertions");
            gridSection.Add(insertionsSection);

            foreach (var surface in _construction.RootGrid.Elements.OfType<Surface>())
            {
                // The first edge of the surface decides which side of its section faces the
                // surface, and that side supplies the Rail attribute. First() throws
                // InvalidOperationException when a surface has no edges.
                var refEdge = surface.Edges.First();
                var sideNumber = refEdge.GetSurfaceSideNumber(surface);
                var section = refEdge.GetSection();
                var side = section.InstanceSide(sideNumber);

                // This indexer throws KeyNotFoundException when the surface is missing, instead of
                // the custom exceptions used for edges and nodes.
                var insertion = insertions[surface];
                var insertionSection = new XElement("Insertion");
                insertionsSection.Add(insertionSection);

                var filling = surface.GetFilling();

                insertionSection.Add(new XAttribute("Id", insertion.ToString("B")));
                insertionSection.Add(new XAttribute("FillingId", filling.Id));
                insertionSection.Add(new XAttribute("FillingType", (int)filling.FillingType));
                insertionSection.Add(new XAttribute("Sash", (int)surface.GetSashType()));
                insertionSection.Add(new XAttribute("Rail", side.Rail));

                // Both Use flags are always written. A ColorDefinition is added only for an
                // enabled side, and its Orientation attribute tells inside from outside.
                var colorOverrides = surface.GetColorOverrides();
                var colorOverride = new XElement("ColorOverride");
                colorOverride.Add(new XAttribute("UseColorOverrideInside", colorOverrides.Inside.UseOverride));
                colorOverride.Add(new XAttribute("UseColorOverrideOutside", colorOverrides.Outside.UseOverride));
                if (colorOverrides.Inside.UseOverride)
                {
                    colorOverride.Add(ColorToXElement(colorOverrides.Inside.OverrideColor, false));
                }
                if (colorOverrides.Outside.UseOverride)
                {
                    colorOverride.Add(ColorToXElement(colorOverrides.Outside.OverrideColor, true));
                }

                insertionSection.Add(colorOverride);
                
                // Edges are referenced only by Guid here; their full data is in the Edges block
                // above.
                foreach (var edge in surface.Edges)
                {
                    if (!edges.TryGetValue(edge, out var edgeInstance))
                    {
                        throw new Exception("Unable to locate edge");
                    }

                    var assignSection = new XElement("Edge");
                    insertionSection.Add(assignSection);
                    assignSection.Add(new XAttribute("Id", edgeInstance.ToString("B")));
                }
            }

            // Profile typschlüssel
            var sectionsSection = new XElement("Sections");
            gridSection.Add(sectionsSection);
            // Only sections referenced by at least one edge are written, each with all of its
            // SectionParameters.
            foreach (var section in sections)
            {
                var sectionSection = new XElement("Section");
                sectionsSection.Add(sectionSection);

                sectionSection.Add(new XAttribute("Id", section.Id));
                foreach (var sectionParameter in section.SectionParameters.Values)
                {
                    sectionSection.Add(DatabaseParameterToXElement(sectionParameter));
                }
            }

            return elevation;
        }

        /// <summary>
        /// Door wins as soon as any surface has a door, lift-and-slide or slide sash. Otherwise the
        /// suite's IsCurtainWall flag picks CurtainWall or Window, which includes the case of no
        /// surfaces at all. Only the dictionary keys are read; the Guids play no part. Unknown is
        /// never returned.
        /// </summary>
        private static ExportElevationType GetElevationType(
            DataAccessorContainerItem<Suite> suite,
            IReadOnlyDictionary<Surface, Guid> surfaces)
        {
            if (surfaces.Select(insertion => insertion.Key.GetSashType())
                .Any(sashType =>
                    sashType.IsDoor() || sashType.IsLiftAndSlide() || sashType.IsSlide()))
            {
                return ExportElevationType.Door;
            }

            return suite.Item.SuiteDefinition.IsCurtainWall
                ? ExportElevationType.CurtainWall
                : ExportElevationType.Window;
        }

        /// <summary>
        /// ColorSelectionLock is written as an int. BaseColor holds the SystemInside and
        /// SystemOutside colors, and InsertionColor holds the InsertionInside and InsertionOutside
        /// colors.
        /// </summary>
        private XElement ExportColorDefaults()
        {
            var colorDefaultsXml = new XElement("ColorDefaults");
            colorDefaultsXml.Add(new XAttribute("ColorSelectionLock", (int)_construction.ColorSelection.ColorSelectionLock));

            var baseColorXml = new XElement("BaseColor");
            var baseColorXmls = ExportColorTypes(ColorSelectionType.SystemInside, ColorSelectionType.SystemOutside);
            baseColorXml.Add(baseColorXmls);

            var insertionColorXml = new XElement("InsertionColor");
            var insertionColorXmls = ExportColorTypes(ColorSelectionType.InsertionInside, ColorSelectionType.InsertionOutside);
            insertionColorXml.Add(insertionColorXmls);

            colorDefaultsXml.Add(baseColorXml);
            colorDefaultsXml.Add(insertionColorXml);

            return colorDefaultsXml;
        }

        /// <summary>
        /// This is a lazy iterator: the GetColor calls run only when XElement.Add enumerates it,
        /// always inside first and then outside. A null color gives a null item, which Add ignores,
        /// so that ColorDefinition is left out.
        /// </summary>
        private IEnumerable<XElement> ExportColorTypes(ColorSelectionType inside, ColorSelectionType outside)
        {
            var insideColor = _construction.ColorSelection.GetColor(inside, false);
            yield return ColorToXElement(insideColor, false);

            var outsideColor = _construction.ColorSelection.GetColor(outside, false);
            yield return ColorToXElement(outsideColor, true);
        }

        /// <summary>
        /// The name argument becomes the element name. For a null filling, IsAvailable is false, Id
        /// and Type are -1, Value and Name are empty, UValue and PsiValue are "-1", and no Pane or
        /// Space children are added.
        /// </summary>
        private XElement CreateFillingXmlElement(string name, Filling filling)
        {
            var element = new XElement(name);
            var isAvailable = filling != null!;
            element.Add(new XAttribute("IsAvailable", isAvailable));
            element.Add(new XAttribute("Id", isAvailable ? filling.Id : -1));
            element.Add(new XAttribute("Type", isAvailable ? (int) filling.FillingType : -1));
            element.Add(new XAttribute("Value", isAvailable ? filling.ConstructionString : string.Empty));
            element.Add(new XAttribute("Name", isAvailable ? filling.GeneratedName : string.Empty));
            element.Add(new XAttribute("UValue", isAvailable ? filling.UValue.ToString(CultureInfo.InvariantCulture) : (-1).ToString()));
            element.Add(new XAttribute("PsiValue", isAvailable ? filling.Psi.ToString(CultureInfo.InvariantCulture) : (-1).ToString()));

            if (isAvailable)
            {
                // Panes and gaps are interleaved, with each gap written after the pane of the same
                // index. PaneWidths [4, 4, 4] and GapWidths [16, 16] give Pane, Space, Pane,
                // Space, Pane. Gaps beyond the pane count are never written.
                for (var i = 0; i < filling.PaneWidths.Count; i++)
                {
                    element.Add(new XElement("Pane", filling.PaneWidths[i]));
                    if (filling.GapWidths.Count > i)
                    {
                        element.Add(new XElement("Space", filling.GapWidths[i]));
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// The channels appear twice: as decimal attributes and as hex text in R, G, B, A order,
        /// with alpha last. For example, R 255, G 128, B 0, A 255 gives "#FF8000FF".
        /// </summary>
        private XElement ModelColorToColorValueXml(Color color)
        {
            var colorValueXml = new XElement("ColorValue");
            colorValueXml.Add(new XAttribute("R", color.R));
            colorValueXml.Add(new XAttribute("G", color.G));
            colorValueXml.Add(new XAttribute("B", color.B));
            colorValueXml.Add(new XAttribute("A", color.A));

            var hexString = $"#{color.R:X2}{color.G:X2}{color.B:X2}{color.A:X2}";
            colorValueXml.Value = hexString;

            return colorValueXml;
        }

        /// <summary>
        /// A null color returns null, and callers pass that straight to Add, which skips it.
        /// FoilKey is only taken from a FoilColor; other color types get -1.
        /// </summary>
        private XElement ColorToXElement(ModelColor modelColor, bool outside)
        {
            if(modelColor == null)
            {
                return null;
            }

            var colorDefinitionXml = new XElement("ColorDefinition");

            colorDefinitionXml.Add(new XAttribute("Id", modelColor.Id));
            colorDefinitionXml.Add(new XAttribute("ColorId", modelColor.DatabaseColor.Id));

            var foilKey = modelColor is FoilColor foilColor ? foilColor.FoilKey : -1;
            var colorType = modelColor.ModelColorType;
            colorDefinitionXml.Add(new XAttribute("ColorType", (int)colorType));
            colorDefinitionXml.Add(new XAttribute("FoilKey", foilKey));
            colorDefinitionXml.Add(new XAttribute("Orientation", outside ? "Outside" : "Inside"));
            // The R, G, B, A values come from the database color, not from the model color.
            var color = modelColor.DatabaseColor.Color;
            colorDefinitionXml.Add(ModelColorToColorValueXml(color));

            var displayTextXml = new XElement("ColorDescription") { Value = modelColor.DisplayableName };
            colorDefinitionXml.Add(displayTextXml);

            return colorDefinitionXml;
        }

        /// <summary>
        /// Key is the integer of the parameter type and Name is the same enum value written as
        /// text, so both attributes name one parameter type. Value and ValueMime give the two forms
        /// of the parameter value.
        /// </summary>
        private static XElement DatabaseParameterToXElement(DatabaseParameter databaseParameter)
        {
            var element = new XElement("Parameter");
            element.Add(new XAttribute("Key", (int)databaseParameter.ParameterType));
            element.Add(new XAttribute("Value", databaseParameter.ParameterValue.Original));
            element.Add(new XAttribute("ValueMime", databaseParameter.ParameterValue.Mime));
            element.Add(new XAttribute("Name", databaseParameter.ParameterType));
            return element;
        }

        /// <summary>
        /// These integers are what the Category attribute holds.
        /// </summary>
        private enum ExportElevationType
        {
            Unknown = 0,
            Door = 1,
            Window = 2,
            CurtainWall = 3
        }
    }
}
