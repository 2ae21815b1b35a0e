using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.FamilyGeneration.WorkUnits
{
    /// <summary>
    /// Gives the family its 3D body from the elevation's Wavefront meshes (OBJ in millimetres, Y up), every face with
    /// the material of its MTL colour. As the settings' model type names it: DirectShape puts every mesh into one
    /// direct shape; Tessellated (and Parametric: the meshes are all the elevation gives to build from) makes a
    /// free-form solid of each closed mesh group, and leaves the open ones out with a warning. The body stands on the
    /// family's origin, centred on it across its width and depth.
    /// </summary>
    public sealed class FamilyBodyWorkUnit : WorkUnit<ElevationWorkLoad, ElevationWorkTarget>
    {
        protected override void PrepareWork()
        {
        }

        public override int DetermineWork() => 1;

        public override ResponseResult DoWork(ElevationWorkTarget workTarget, WorkUnitConfiguration workUnitConfiguration)
        {
            var familyDocument = WorkLoad.FamilyDocument ?? throw new InvalidOperationException("The family document was not created.");
            var files = WorkLoad.Elevation.Wavefronts.SelectMany(wavefront => wavefront.Files).Where(file => file.FileExists()).ToList();
            var colors = files.Where(file => file.IsOfType("MTL")).SelectMany(file => Wavefront.ReadMaterials(file.FileName))
                .GroupBy(material => material.Name).ToDictionary(group => group.Key, group => group.First());
            var groups = files.Where(file => file.IsOfType("OBJ")).SelectMany(file => Wavefront.ReadGroups(file.FileName)).ToList();

            var left = 0;
            if (groups.Count > 0)
            {
                using (var transaction = TransactionFactory.CreateOpenTransaction(familyDocument, GenerationTranslation.Tx("Familienkörper erzeugen")))
                {
                    var materials = new Dictionary<string, ElementId>();
                    ElementId MaterialOf(string name) => name.Length == 0 ? ElementId.InvalidElementId
                        : materials.TryGetValue(name, out var id) ? id : materials[name] = CreateMaterial(familyDocument, name, colors);

                    var points = groups.SelectMany(group => group.SelectMany(face => face.Loop)).ToList();
                    var (minX, maxX, minY, minZ, maxZ) = (points.Min(p => p.X), points.Max(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z), points.Max(p => p.Z));
                    XYZ ToFamily(XYZ p) => new XYZ(UnitConverter.MillimeterToFeet(p.X - (minX + maxX) / 2), UnitConverter.MillimeterToFeet((minZ + maxZ) / 2 - p.Z),
                        UnitConverter.MillimeterToFeet(p.Y - minY));

                    TessellatedShapeBuilderResult Build(IEnumerable<List<(List<XYZ> Loop, string Material)>> faceSets, TessellatedShapeBuilderTarget target,
                        TessellatedShapeBuilderFallback fallback)
                    {
                        var builder = new TessellatedShapeBuilder { Target = target, Fallback = fallback };
                        foreach (var faceSet in faceSets)
                        {
                            builder.OpenConnectedFaceSet(target == TessellatedShapeBuilderTarget.Solid);
                            foreach (var face in faceSet)
                                builder.AddFace(new TessellatedFace(face.Loop.Select(ToFamily).ToList(), MaterialOf(face.Material)));
                            builder.CloseConnectedFaceSet();
                        }

                        builder.Build();
                        return builder.GetBuildResult();
                    }

                    if (WorkLoad.Settings.ImportModelType == ImportModelType.DirectShape)
                    {
                        DirectShape.CreateElement(familyDocument, familyDocument.OwnerFamily.FamilyCategory.Id)
                            .SetShape(Build(groups, TessellatedShapeBuilderTarget.Mesh, TessellatedShapeBuilderFallback.Salvage).GetGeometricalObjects());
                    }
                    else
                    {
                        foreach (var group in groups)
                        {
                            var solids = Build(new[] { group }, TessellatedShapeBuilderTarget.Solid, TessellatedShapeBuilderFallback.Abort).GetGeometricalObjects().OfType<Solid>().ToList();
                            left += solids.Count == 0 ? 1 : 0;
                            foreach (var solid in solids)
                                FreeFormElement.Create(familyDocument, solid);
                        }
                    }

                    transaction.Commit();
                }
            }

            if (left > 0)
            {
                workUnitConfiguration.Messenger.AddMessage(new WorkUnitMessage(ResponseSeverity.Warning, GenerationTranslation.Tx(
                    "#1 von #2 Netzen für #3 sind nicht geschlossen und fehlen im Körper.", left.ToString(CultureInfo.CurrentCulture),
                    groups.Count.ToString(CultureInfo.CurrentCulture), FamilyNaming.GetBaseName(WorkLoad.Elevation))));
            }

            workUnitConfiguration.Stepper.NextWorkStep(GenerationTranslation.Tx("Körper für #1 erzeugt.", FamilyNaming.GetBaseName(WorkLoad.Elevation)));
            return ResponseResult.Succeeded;
        }

        /// <summary>The material of an MTL colour, named after it (without the characters Revit refuses in names).</summary>
        private static ElementId CreateMaterial(Document document, string mtlName, IReadOnlyDictionary<string, Wavefront.MaterialColor> colors)
        {
            var name = new string(mtlName.Select(character => "\\:{}[]|;<>?`~".IndexOf(character) >= 0 ? '-' : character).ToArray());
            var existing = new FilteredElementCollector(document).OfClass(typeof(Material)).FirstOrDefault(material => material.Name == name);
            if (existing != null)
                return existing.Id;

            var material = (Material)document.GetElement(Material.Create(document, name));
            if (colors.TryGetValue(mtlName, out var color))
            {
                material.Color = new Color(color.Red, color.Green, color.Blue);
                material.Transparency = color.Transparency;
            }

            return material.Id;
        }

        /// <summary>
        /// Reads Wavefront files: the faces of each group ("g" or "o") of an OBJ with the material each is drawn in, and
        /// the colours of an MTL ("Kd", with "d" or "Tr" for transparency).
        /// </summary>
        internal static class Wavefront
        {
            internal sealed class MaterialColor
            {
                public string Name { get; set; }
                public byte Red { get; set; } = 127;
                public byte Green { get; set; } = 127;
                public byte Blue { get; set; } = 127;
                public int Transparency { get; set; }
            }

            internal static IEnumerable<List<(List<XYZ> Loop, string Material)>> ReadGroups(string objFile)
            {
                var vertices = new List<XYZ>();
                var group = new List<(List<XYZ>, string)>();
                var material = string.Empty;
                foreach (var data in File.ReadLines(objFile).Select(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)).Where(data => data.Length > 0))
                {
                    switch (data[0])
                    {
                        case "v":
                            vertices.Add(new XYZ(Number(data[1]), Number(data[2]), Number(data[3])));
                            break;
                        case "g":
                        case "o":
                            if (group.Count > 0)
                                yield return group;
                            group = new List<(List<XYZ>, string)>();
                            break;
                        case "usemtl":
                            material = data.Length > 1 ? data[1] : string.Empty;
                            break;
                        case "f":
                            var indices = data.Skip(1).Select(corner => int.Parse(corner.Split('/')[0], CultureInfo.InvariantCulture));
                            group.Add((indices.Select(index => vertices[index < 0 ? vertices.Count + index : index - 1]).ToList(), material));
                            break;
                    }
                }

                if (group.Count > 0)
                    yield return group;
            }

            internal static IEnumerable<MaterialColor> ReadMaterials(string mtlFile)
            {
                MaterialColor color = null;
                double Fraction(string value) => Math.Max(0, Math.Min(1, Number(value)));
                byte Channel(string value) => (byte)Math.Round(Fraction(value) * 255);

                foreach (var data in File.ReadLines(mtlFile).Select(line => line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)).Where(data => data.Length > 1))
                {
                    switch (data[0])
                    {
                        case "newmtl":
                            if (color != null)
                                yield return color;
                            color = new MaterialColor { Name = data[1] };
                            break;
                        case "Kd" when color != null && data.Length > 3:
                            (color.Red, color.Green, color.Blue) = (Channel(data[1]), Channel(data[2]), Channel(data[3]));
                            break;
                        case "d" when color != null:
                            color.Transparency = (int)Math.Round((1 - Fraction(data[1])) * 100);
                            break;
                        case "Tr" when color != null:
                            color.Transparency = (int)Math.Round(Fraction(data[1]) * 100);
                            break;
                    }
                }

                if (color != null)
                    yield return color;
            }

            private static double Number(string text) => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
