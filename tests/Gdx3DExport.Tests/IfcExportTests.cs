/*
 * Runs the editor's IFC export on sample-catalogue elevations and reads the written file back with
 * StepFile to check its entities. Export writes the GDX scene as OBJ/MTL, loads it as a Scene,
 * computes the construction's heat transfer values and hands both to the IFC4 exporter, returning
 * the file path. The tests follow entity references through Refs and ReferencingAt: containment,
 * body tessellation, type, material and property sets, and what a missing calculated U-value
 * leaves out. A last test checks that IFC2x3 and an unknown elevation type are refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.IFC;
using Telmelia.BIM.ELLELIA.IFC.ObjLoader;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Gdx3DExport.Tests
{
    public sealed class IfcExportTests : CatalogueElevation
    {
        /// <summary>
        /// The editor's IFC export (023 IfcExportSettingsViewModel): the GDX scene through OBJ/MTL
        /// into the OBJ loader, the heat transfer values of the construction, then the IFC4 exporter.
        /// </summary>
        private string Export(Construction construction, IfcElevationType elevationType, bool hasCalculatedUValue, out Scene scene, out HeatTransferValue heat)
        {
            // Only the GDX result is needed here, so the bridge is discarded.
            var result = CreateGdx(construction, out _);
            using (var obj = new MemoryStream())
            using (var mtl = new MemoryStream())
            {
                // The profile colour is the default for series aluminium, and the glass colour is
                // the default glass material colour.
                result.ExportWaveFrontToStream(obj, mtl, "Pos 1", "Pos 1", LogiKalSimplificationLevel.Original,
                    ColorDefaults.GetColorByMaterialOrDefault(LogiKalMaterialType.SeriesAlu), ColorDefaults.ColorMaterialGlass);
                // Loading happens inside the using block, so both streams are still open when
                // ObjLoader reads them.
                scene = ObjLoader.LoadSceneFromStreams(obj, mtl);
            }
            heat = HeatTransferValueCalculator.Calculate(construction);
            // The glazing fraction is the filling area over the total area: a filling of 1.2 in a
            // total of 2.0 gives 0.6.
            var ifcHeat = new IfcHeatTransferValue(hasCalculatedUValue, heat.UValueTotal, heat.AreaTotal, heat.FillingTotal.Area / heat.AreaTotal);
            var model = new IfcExportModel(new IfcElevation("Pos 1 – EG", "Sample elevation", "Aluminium", elevationType, ifcHeat), scene,
                "Project", "Site", "Building", "Ground floor", "Doe", "Jane", "Sample Profiles", "ELLELIA");
            // The file is named after the elevation type, so each type writes its own file under
            // the temporary directory that Dispose deletes.
            string file = TemporaryFile(elevationType + ".ifc");

            IfcExporterFactory.Create(IfcVersion.Ifc4).Export(file, model);

            return file;
        }

        /// <summary>
        /// Resolves each item of a STEP list attribute to its entity through the file's indexer.
        /// The attribute must be a List&lt;object&gt;.
        /// </summary>
        private static IEnumerable<StepEntity> Refs(StepFile file, object list) => ((List<object>)list).Select(item => file[item]);

        [Theory]
        [InlineData(IfcElevationType.Window, "AL70 Window", SashType.TurnTiltInsideLeft, "IFCWINDOW", "IFCWINDOWTYPE", "Pset_WindowCommon", "Qto_WindowBaseQuantities")]
        [InlineData(IfcElevationType.Door, "AL75 Door", SashType.DoorInsideLeft, "IFCDOOR", "IFCDOORTYPE", "Pset_DoorCommon", "Qto_DoorBaseQuantities")]
        [InlineData(IfcElevationType.CurtainWall, "AL70 Window", SashType.FixedInside, "IFCCURTAINWALL", "IFCCURTAINWALLTYPE", "Pset_CurtainWallCommon", "Qto_CurtainWallQuantities")]
        public void ElevationIsWrittenAsAnIfc4BuildingElementWithItsShapeAndPropertySets(
            IfcElevationType elevationType, string suite, SashType sashType, string elementType, string typeType, string propertySetName, string quantitySetName)
        {
            // Height 2100 and width 900 are expected back as the element's overall height and
            // width.
            var construction = CreateElevation(suite, 2100, 900, sashType);

            var file = StepFile.Read(Export(construction, elevationType, true, out var scene, out var heat));

            Assert.Contains("FILE_SCHEMA(('IFC4'));", file.Header);
            var element = Assert.Single(file.OfType(elementType));
            // Attribute 2 of an IFC product is its Name.
            Assert.Equal("Pos 1 – EG", element[2]);
            // IfcCurtainWall has no OverallHeight or OverallWidth, so attributes 8 and 9 are
            // checked only for windows and doors.
            if (elementType != "IFCCURTAINWALL")
            {
                // Overall height and width from the scene's extents.
                Assert.Equal(new object[] { 2100d, 900d }, new[] { element[8], element[9] });
            }

            // Contained in the storey, which the building, site and project aggregate in turn.
            var storey = file[Assert.Single(file.ReferencingAt("IFCRELCONTAINEDINSPATIALSTRUCTURE", 4, element))[5]];
            // In the containment relation, attribute 4 lists the related elements and attribute 5
            // is the storey that contains them.
            Assert.Equal(("IFCBUILDINGSTOREY", "Ground floor"), (storey.Type, storey[2]));
            // Aggregation is walked upwards. Each child is sought in attribute 5 of
            // IFCRELAGGREGATES, the related objects, and attribute 4, the relating object, gives
            // its parent.
            var building = file[Assert.Single(file.ReferencingAt("IFCRELAGGREGATES", 5, storey))[4]];
            Assert.Equal(("IFCBUILDING", "Building"), (building.Type, building[2]));
            var site = file[Assert.Single(file.ReferencingAt("IFCRELAGGREGATES", 5, building))[4]];
            Assert.Equal(("IFCSITE", "Site"), (site.Type, site[2]));
            Assert.Equal("IFCPROJECT", file[Assert.Single(file.ReferencingAt("IFCRELAGGREGATES", 5, site))[4]].Type);

            // Body: a mapped item of a tessellated representation holding one face set per loaded
            // group with faces, each point list as long as the group's vertices and each triangle
            // indexing into it.
            var body = Assert.Single(Refs(file, file[element[6]][2]));
            // Attribute 6 of the element is its product shape, whose attribute 2 lists
            // representations. In the single representation, attributes 1 and 2 are the identifier
            // and type, and attribute 3 holds the items.
            Assert.Equal(new object[] { "Body", "MappedRepresentation" }, new[] { body[1], body[2] });
            // Attribute 0 of the mapped item is its representation map, whose attribute 1 is the
            // representation that holds the face sets.
            var map = file[Assert.Single(Refs(file, body[3]), item => item.Type == "IFCMAPPEDITEM")[0]];
            var tessellation = file[map[1]];
            Assert.Equal("Tessellation", tessellation[2]);
            var faceSets = Refs(file, tessellation[3]).ToList();
            var groups = scene.Groups.Where(group => group.Faces.Count > 0).ToList();
            // The loop pairs face sets with loaded groups by position, so both must come in the
            // same order.
            Assert.Equal(groups.Count, faceSets.Count);
            for (int i = 0; i < groups.Count; i++)
            {
                Assert.Equal("IFCTRIANGULATEDFACESET", faceSets[i].Type);
                // Attribute 0 of a triangulated face set is its point list, whose attribute 0
                // holds the coordinates.
                Assert.Equal(groups[i].Vertices.Count, ((List<object>)file[faceSets[i][0]][0]).Count);
                // Attribute 3 holds the 1-based triangle indices, read as doubles. A group of 24
                // vertices allows indices 1 to 24.
                Assert.All((List<object>)faceSets[i][3], triangle => Assert.All((List<object>)triangle,
                    index => Assert.InRange((double)index, 1, groups[i].Vertices.Count)));
                // Exactly one IFCSTYLEDITEM must name the face set as its attribute 0.
                Assert.Single(file.ReferencingAt("IFCSTYLEDITEM", 0, faceSets[i]));
            }

            // The type carries the material, the common property set and the quantities.
            var type = file[Assert.Single(file.ReferencingAt("IFCRELDEFINESBYTYPE", 4, element))[5]];
            // Attribute 5 of the type relation is the type object, and attribute 4 lists the
            // elements it defines.
            Assert.Equal(typeType, type.Type);
            // The type's material is found as attribute 5 of the association relation, with its
            // name in attribute 0.
            Assert.Equal("Aluminium", file[Assert.Single(file.ReferencingAt("IFCRELASSOCIATESMATERIAL", 4, type))[5]][0]);
            // Attribute 5 of the type lists its property sets, keyed here by their Name in
            // attribute 2. A repeated name would make ToDictionary throw.
            var sets = Refs(file, type[5]).ToDictionary(set => (string)set[2]);
            Assert.Equal(new[] { propertySetName, quantitySetName }, sets.Keys);
            // Attribute 4 of the property set lists its properties. For a single value, attribute
            // 0 is the name and attribute 2 the typed value.
            var uValue = Assert.IsType<StepFile.Typed>(Refs(file, sets[propertySetName][4]).Single(p => (string)p[0] == "ThermalTransmittance")[2]);
            Assert.Equal("IFCTHERMALTRANSMITTANCEMEASURE", uValue.Type);
            // The U-value is expected rounded up to one decimal: 1.23 gives 1.3.
            Assert.Equal(Math.Ceiling(heat.UValueTotal * 10) / 10, (double)uValue.Value, 6);
            // Attribute 5 of the quantity set lists its quantities, and there must be at least
            // one.
            Assert.NotEmpty(Refs(file, sets[quantitySetName][5]));
        }

        [Fact]
        public void TheElementsMaterialLayerNamesTheMaterial()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1000, SashType.FixedInside);

            var file = StepFile.Read(Export(construction, IfcElevationType.Window, true, out _, out _));

            // The window's material is a layer set usage; its one layer refers to the named material.
            var element = Assert.Single(file.OfType("IFCWINDOW"));
            // The window's material is a layer set usage. Its attribute 0 is the layer set, whose
            // attribute 0 lists the layers.
            var usage = file[Assert.Single(file.ReferencingAt("IFCRELASSOCIATESMATERIAL", 4, element))[5]];
            var layer = Assert.Single(Refs(file, file[usage[0]][0]));
            // The layer's attribute 0 must be a reference to the material.
            var material = file[Assert.IsType<StepFile.Ref>(layer[0])];
            Assert.Equal(("IFCMATERIAL", "Aluminium"), (material.Type, material[0]));
        }

        [Fact]
        public void WithoutACalculatedUValueOnlyTheGlazingFractionAndQuantitiesAreWritten()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1000, SashType.FixedInside);

            // The curtain wall's empty common set is rolled back, so its type holds the quantities
            // alone.
            var curtainWall = StepFile.Read(Export(construction, IfcElevationType.CurtainWall, false, out _, out var heat));
            Assert.Empty(curtainWall.OfType("IFCPROPERTYSET"));
            Assert.Empty(curtainWall.OfType("IFCPROPERTYSINGLEVALUE"));
            var quantities = Assert.Single(curtainWall.OfType("IFCELEMENTQUANTITY"));
            // The curtain wall type's property-set list holds nothing but a reference to the
            // quantity set.
            Assert.Equal(new List<object> { new StepFile.Ref(quantities.Id) }, curtainWall.OfType("IFCCURTAINWALLTYPE").Single()[5]);
            var area = Refs(curtainWall, quantities[5]).Single(quantity => (string)quantity[0] == "GrossSideArea");
            // Attribute 3 of the area quantity is its value, and it must equal the total area
            // rounded to two decimals.
            Assert.Equal(Math.Round(heat.AreaTotal, 2), (double)area[3], 6);

            // The window keeps its common set with the glazing fraction only.
            var window = StepFile.Read(Export(construction, IfcElevationType.Window, false, out _, out _));
            var property = Assert.Single(window.OfType("IFCPROPERTYSINGLEVALUE"));
            Assert.Equal("GlazingAreaFraction", property[0]);
            var fraction = Assert.IsType<StepFile.Typed>(property[2]);
            Assert.Equal("IFCPOSITIVERATIOMEASURE", fraction.Type);
            // The ratio is compared to three decimals: a filling of 0.8 over a total of 1.2 gives
            // 0.667.
            Assert.Equal(Math.Round(heat.FillingTotal.Area / heat.AreaTotal, 3), (double)fraction.Value, 3);
        }

        [Fact]
        public void Ifc2x3AndElevationsOfUnknownTypeAreRefused()
        {
            Assert.Throws<NotImplementedException>(() => IfcExporterFactory.Create(IfcVersion.Ifc2x3));

            var construction = CreateElevation("AL70 Window", 1200, 1000, SashType.FixedInside);
            // Casting -1 gives an elevation type outside the enum's members, which Export must
            // refuse.
            Assert.Throws<ArgumentOutOfRangeException>(() => Export(construction, (IfcElevationType)(-1), true, out _, out _));
            // An undefined enum value prints as its number, so the file checked here is -1.ifc,
            // and it must not have been written.
            Assert.False(File.Exists(TemporaryFile((IfcElevationType)(-1) + ".ifc")));
        }
    }
}
