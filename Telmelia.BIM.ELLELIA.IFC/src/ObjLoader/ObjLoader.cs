/*
 * Parses Wavefront OBJ geometry and its MTL material library from two streams into a Scene.
 * LoadSceneFromStreams reads the MTL stream first and then the OBJ stream. Each pass rewinds its
 * stream, reads it line by line and runs every line through TrySeparateLine, which lowercases the
 * line and splits off the leading keyword. The OBJ pass keeps a current Group that vertex, normal,
 * texture, face, line and usemtl records attach to. The MTL pass accumulates one material's colour
 * until the next newmtl or the end of the stream. Both passes dispose their StreamReader, which
 * also closes the stream passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.IFC.ObjLoader
{
    public static class ObjLoader
    {
        /// <summary>
        /// Only plain spaces separate values, so a tab stays inside a token and reaches the float
        /// or int parser.
        /// </summary>
        private static readonly char[] SplitCharacters = { ' ' };

        /// <summary>
        /// Keywords are compared with the lowercased header, so 'Kd', 'KD' and 'kd' all match
        /// MaterialColor.
        /// </summary>
        private const string Group = "g";
        private const string Object = "o";
        private const string TextureCoordinates = "vt";
        private const string Vertex = "v";
        private const string Normal = "vn";
        private const string Face = "f";
        private const string Usemtl = "usemtl";
        private const string Lines = "lines";
        private const string MaterialColor = "kd";
        private const string Alpha = "d";
        private const string Newmtl = "newmtl";

        public static Scene LoadSceneFromStreams(Stream objStream, Stream mtlStream)
        {
            if (objStream == null)
                throw new ArgumentNullException(nameof(objStream));

            if (mtlStream == null)
                throw new ArgumentNullException(nameof(mtlStream));

            // Neither pass uses the other's result. Usemtl only stores an id string on the group,
            // and matching it to a Material happens later in TesselateModel.
            var materials = LoadMaterials(mtlStream);

            return new Scene(LoadGroupsFromObj(objStream), materials);
        }

        private static IReadOnlyList<Group> LoadGroupsFromObj(Stream objStream)
        {
            List<Group> groups = new List<Group>();

            // Rewinding requires a seekable stream; setting Position on a non-seekable stream
            // throws NotSupportedException.
            objStream.Position = 0;
            using (StreamReader reader = new StreamReader(objStream))
            {
                Group currentGroup = null;
                string lineToRead;

                while ((lineToRead = reader.ReadLine()) != null)
                {
                    if (TrySeparateLine(lineToRead, out var header, out var information))
                    {
                        switch (header)
                        {
                            // A 'g' or 'o' line starts a new group named by the rest of the line,
                            // lowercased. A bare 'g' gives an empty name, and the Group
                            // constructor throws ArgumentException.
                            case Group:
                            case Object:
                                currentGroup = new Group(information);
                                groups.Add(currentGroup);
                                break;
                            case TextureCoordinates:
                                {
                                    // Records before the first g or o line are dropped. Here
                                    // continue moves on to the next line of the while loop, not
                                    // just out of the switch.
                                    if (currentGroup == null)
                                        continue;

                                    var textureCoords = ReadTextureCoordinates(information);
                                    currentGroup.Textures.Add(textureCoords);
                                    break;
                                }
                            case Normal:
                                {
                                    if (currentGroup == null)
                                        continue;

                                    var normal = ReadNormals(information);
                                    currentGroup.Normals.Add(normal);
                                    break;
                                }
                            case Vertex:
                                {
                                    if (currentGroup == null)
                                        continue;

                                    var vertex = ReadVertex(information);
                                    currentGroup.Vertices.Add(vertex);
                                    break;
                                }
                            case Face:
                                {
                                    if (currentGroup == null)
                                        continue;

                                    // ComposeFace is lazy, so AddRange drives its loop to the end
                                    // of the line.
                                    var faces = ComposeFace(information);
                                    currentGroup.Faces.AddRange(faces);
                                    break;
                                }
                            case Lines:
                                {
                                    if (currentGroup == null)
                                        continue;

                                    var line = ReadLine(information);
                                    currentGroup.Lines.Add(line);
                                    break;
                                }
                            // A second usemtl in the same group splits it. A new group named '0_'
                            // plus the old name takes the new material and receives the records
                            // that follow, while the earlier faces keep the first material. For
                            // example, in group 'wall', 'usemtl a' then 'usemtl b' leaves 'wall'
                            // with a and opens '0_wall' with b. A usemtl line before any group is
                            // ignored.
                            case Usemtl:
                                {
                                    if (currentGroup != null)
                                    {
                                        if (!string.IsNullOrEmpty(currentGroup.MaterialId))
                                        {
                                            currentGroup = new Group($"0_{currentGroup.Name}");
                                            groups.Add(currentGroup);
                                        }
                                        currentGroup.MaterialId = information;
                                    }
                                    break;
                                }
                        }
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// Parses a space-separated list of integers from a 'lines' record, so '1 2 3' gives [1, 2,
        /// 3]. A token that is not an integer throws FormatException.
        /// </summary>
        private static List<int> ReadLine(string lineInformation)
        {
            return lineInformation.Split(SplitCharacters, StringSplitOptions.RemoveEmptyEntries)
                .Select(coordinateIndex => int.Parse(coordinateIndex, CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// Yields nothing for fewer than three index tokens and exactly one Face otherwise. The
        /// Face is yielded as soon as its third index is added. The loop keeps filling the same
        /// object afterwards, so a quad line '1 2 3 4' ends as one Face holding all four indices.
        /// </summary>
        private static IEnumerable<Face> ComposeFace(string lineInformation)
        {
            Face face = new Face();
            string[] faceLineValues = lineInformation.Split(SplitCharacters, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < faceLineValues.Length; i++)
            {
                var index = ReadIndex(faceLineValues[i]);
                face.Indices.Add(index);

                if (i == 2)
                {
                    yield return face;
                }
            }
        }

        /// <summary>
        /// Splits a 'v/vt/vn' token on slashes and stores -1 for any part that is missing or empty.
        /// For example, '3//5' gives vertex 3, texture -1 and normal 5, and '7' gives 7, -1, -1.
        /// Values are kept as written, negative relative indices included.
        /// </summary>
        private static Index ReadIndex(string lineInformation)
        {
            var splitFaceValues = lineInformation.Split('/');
            int vertexIndex = splitFaceValues.Length > 0 && splitFaceValues[0].Length > 0 ? int.Parse(splitFaceValues[0], CultureInfo.InvariantCulture) : -1;
            int textureIndex = splitFaceValues.Length > 1 && splitFaceValues[1].Length > 0 ? int.Parse(splitFaceValues[1], CultureInfo.InvariantCulture) : -1;
            int normalIndex = splitFaceValues.Length > 2 && splitFaceValues[2].Length > 0 ? int.Parse(splitFaceValues[2], CultureInfo.InvariantCulture) : -1;

            return new Index(vertexIndex, textureIndex, normalIndex);
        }

        /// <summary>
        /// Reads the first three floats with the invariant culture, so '.' is the decimal
        /// separator. Extra values such as a w component are ignored, and fewer than three values
        /// throw IndexOutOfRangeException.
        /// </summary>
        private static Vector3 ReadVertex(string lineInformation)
        {
            string[] splitVertex = lineInformation.Split(SplitCharacters, StringSplitOptions.RemoveEmptyEntries);
            return new Vector3(float.Parse(splitVertex[0], CultureInfo.InvariantCulture),
                float.Parse(splitVertex[1], CultureInfo.InvariantCulture),
                float.Parse(splitVertex[2], CultureInfo.InvariantCulture));
        }

        private static Vector3 ReadNormals(string lineInformation)
        {
            string[] splitNormal = lineInformation.Split(SplitCharacters, StringSplitOptions.RemoveEmptyEntries);
            return new Vector3(float.Parse(splitNormal[0], CultureInfo.InvariantCulture),
                float.Parse(splitNormal[1], CultureInfo.InvariantCulture),
                float.Parse(splitNormal[2], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// V is flipped to 1 minus its value, so 'vt 0.2 0.25' becomes (0.2, 0.75). A third value
        /// is ignored.
        /// </summary>
        private static Vector2 ReadTextureCoordinates(string lineInformation)
        {
            string[] splitTextureCoordinates = lineInformation.Split(SplitCharacters, StringSplitOptions.RemoveEmptyEntries);
            var coordU = float.Parse(splitTextureCoordinates[0], CultureInfo.InvariantCulture);
            var coordV = 1.0f - float.Parse(splitTextureCoordinates[1], CultureInfo.InvariantCulture);
            return new Vector2(coordU, coordV);
        }

        /// <summary>
        /// Returns false only for blank lines. The line is trimmed, lowercased and split at its
        /// first space: 'Kd 1 0 0' gives header 'kd' and information '1 0 0'. A line without a
        /// space gives the whole line as header and empty information. Because information is
        /// lowercased too, group names and material ids come out lowercase. Comment lines come back
        /// with a header starting with '#', which no switch case matches.
        /// </summary>
        private static bool TrySeparateLine(string lineToRead, out string header, out string information)
        {
            header = null;
            information = null;
            var line = lineToRead.ToLowerInvariant().Trim();
            if (line.Length == 0)
                return false;

            int headerEndIndex = line.IndexOf(' ');
            header = line.Substring(0, headerEndIndex > 0 ? headerEndIndex : line.Length);
            information = (headerEndIndex > 0 ? line.Substring(headerEndIndex + 1) : string.Empty);

            return true;
        }

        /// <summary>
        /// Turns three 0..1 floats into a Color and returns DeepPink for any count other than
        /// three. Each channel is scaled by 255, rounded by Convert.ToInt32 to the nearest even
        /// integer on ties, and clamped to 0..255. For example, '0.5 1.2 -0.1' gives (128, 255, 0).
        /// </summary>
        private static Color ReadMaterialColor(string line)
        {
            var values = line.Split(SplitCharacters, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3)
            {
                return Color.DeepPink;
            }

            // The result is always opaque, so a kd line that follows a d line resets the
            // transparency that d set.
            int alpha = 255;
            int red = Convert.ToInt32(255.0f * float.Parse(values[0], CultureInfo.InvariantCulture));
            red = red < 0 ? 0 : red > 255 ? 255 : red;
            int green = Convert.ToInt32(255.0f * float.Parse(values[1], CultureInfo.InvariantCulture));
            green = green < 0 ? 0 : green > 255 ? 255 : green;
            int blue = Convert.ToInt32(255.0f * float.Parse(values[2], CultureInfo.InvariantCulture));
            blue = blue < 0 ? 0 : blue > 255 ? 255 : blue;
            return Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// Replaces only the alpha, which becomes 255 times the MTL d value, rounded; d 0.5 gives
        /// 128. A d outside 0..1 gives an alpha outside 0..255, and Color.FromArgb throws
        /// ArgumentException.
        /// </summary>
        private static System.Drawing.Color SetAlphaForMaterial(System.Drawing.Color color, float alpha)
        {
            return System.Drawing.Color.FromArgb(Convert.ToInt32(255 * alpha), color);
        }

        private static IReadOnlyList<Material> LoadMaterials(Stream mtlStream)
        {
            var materials = new List<Material>();

            mtlStream.Position = 0;
            using (StreamReader reader = new StreamReader(mtlStream))
            {
                // Colour carries over between materials. A newmtl block without kd keeps the
                // previous material's colour and alpha, and the first material starts at DeepPink.
                Color materialColor = Color.DeepPink;
                string materialId = string.Empty;
                string lineToRead;

                while ((lineToRead = reader.ReadLine()) != null)
                {
                    if (TrySeparateLine(lineToRead, out var header, out var information))
                    {
                        switch (header)
                        {
                            case Newmtl:
                                // A material is stored when the next newmtl begins. The empty-id
                                // check keeps the first newmtl from adding an entry with no name.
                                if (!string.IsNullOrEmpty(materialId))
                                {
                                    materials.Add(new Material(materialId, materialColor));
                                }
                                materialId = information;
                                break;
                            case MaterialColor:
                                materialColor = ReadMaterialColor(information);
                                break;
                            case Alpha:
                                // A d value that is not a number throws FormatException and aborts
                                // the whole load.
                                var alphaValue = float.Parse(information, CultureInfo.InvariantCulture);
                                materialColor = SetAlphaForMaterial(materialColor, alphaValue);
                                break;
                        }
                    }
                    // The last material has no newmtl after it, so it is added once the stream's
                    // final line has been processed. An empty stream never enters the loop and
                    // yields no materials.
                    if (reader.EndOfStream && !string.IsNullOrEmpty(materialId))
                    {
                        materials.Add(new Material(materialId, materialColor));
                    }
                }
            }

            return materials;
        }
    }
}
