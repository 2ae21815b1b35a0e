/*
 * Exports a node tree as Wavefront OBJ geometry and an MTL material file, each written only when
 * the configuration asks for it. Surfaces for every payload are resolved once up front and shared
 * by both outputs. The OBJ pass walks the tree depth-first, writing each node's tessellated parts
 * as groups that name their surfaces by identifier, and the MTL pass writes each distinct surface
 * as one material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Provider.Materials;
using Telmelia.BIM.Gdx.Provider.Strategies.Surface;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Writer
{
    public sealed class WavefrontWriter
    {
        private readonly WavefrontConfiguration _wavefrontConfiguration;

        public WavefrontWriter(WavefrontConfiguration wavefrontConfiguration)
        {
            _wavefrontConfiguration = wavefrontConfiguration ?? throw new ArgumentNullException(nameof(wavefrontConfiguration));
        }

        /// <summary>
        /// Each payload is written at the first level of detail that the tesselation strategy
        /// names for it and supports.
        /// </summary>
        public void Write(Node root)
        {
            if (root is null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            // Resolved before either writer opens, so the usemtl names in the OBJ file and the MTL
            // entries come from the same surfaces.
            var surfacesResolved = ResolveTree(root);
            
            if (_wavefrontConfiguration.NeedToWriteObjectData)
            {
                using (var objectWriter = new WavefrontObjWriter(_wavefrontConfiguration.ObjectFormatTarget.Target))
                {
                    if (_wavefrontConfiguration.NeedToWriteMaterialData)
                    {
                        // The mtllib line names the material target by its Id and precedes all
                        // geometry; it is written only when the MTL file is produced too.
                        objectWriter.WriteMatLibDeclaration(_wavefrontConfiguration.MaterialFormatTarget.Id);
                    }

                    WriteNode(objectWriter, root, surfacesResolved);
                }
            }

            if (_wavefrontConfiguration.NeedToWriteMaterialData)
            {
                using (var materialWriter =
                    new WavefrontMtlWriter(_wavefrontConfiguration.MaterialFormatTarget.Target))
                {
                    WriteMaterial(materialWriter, surfacesResolved);
                }
            }
        }

        private void WriteNode(
            WavefrontObjWriter objectWriter,
            Node current,
            SurfacesResolved surfacesResolved)
        {
            if (_wavefrontConfiguration.NeedToWriteObjectData)
            {
                WriteGeometry(objectWriter, current, surfacesResolved);
            }

            // Parents are written before their children, in child order.
            foreach (var child in current.Controller.Children)
            {
                WriteNode(objectWriter, child, surfacesResolved);
            }
        }

        /// <summary>
        /// Black surface whose identifier every line group uses in its usemtl line, whether or not
        /// material data is written.
        /// </summary>
        private readonly SurfaceColor _lineColor = new SurfaceColor(System.Drawing.Color.FromArgb(0, 0, 0), "LineColor");

        private void WriteGeometry(
            WavefrontObjWriter objectWriter,
            Node node,
            SurfacesResolved surfacesResolved)
        {
            var tesselator = _wavefrontConfiguration.ObjectFormatTarget.Tesselator;
            var levelsOfDetail = tesselator.GetLods(node.Payload).Where(lod => tesselator.Supports(node.Payload, lod)).ToList();
            // A payload with no supported level writes nothing, not even a group.
            if (!levelsOfDetail.Any())
            {
                return;
            }

            var levelOfDetail = levelsOfDetail[0];
            var tessellation = tesselator.Get(node.Payload, levelOfDetail).Tesselate(node.Payload, levelOfDetail);
            if (tessellation is null || tessellation.IsEmpty)
            {
                return;
            }

            var matrix = node.Payload.WorldMatrix;
            var groupIndex = 0;
            foreach (var part in tessellation.Parts)
            {
                // Combines the count of parts written so far with the node's identifier, so equal
                // part indices on different nodes still give distinct group names.
                var groupName = $"{groupIndex}_{node.UniqueIdentifier:N}";
                objectWriter.WriteGroup(groupName);

                // The lookup needs an entry for this payload from ResolveTree, which covers the
                // nodes of root.Controller.Tree.
                var surface = surfacesResolved[node.Payload].GetPartSurface(part.Tag);

                // Without a surface, or with material data off, the group carries no usemtl line.
                if (_wavefrontConfiguration.NeedToWriteMaterialData && !(surface is null))
                {
                    objectWriter.WriteMatLibUsage(surface.CreateIdentifier());
                }

                var geometry = part.Geometry;
                if (geometry.IsEmpty)
                {
                    continue;
                }

                // Applies the payload's WorldMatrix, so the coordinates written are in world
                // space.
                geometry.Transform(matrix);
                objectWriter.WriteGeometry(geometry);
                groupIndex++;

                if (geometry.Lines != null && geometry.Lines.Length > 0)
                {
                    // Lines go to a second group, "Line_" plus the part's group name, so they
                    // carry the line material instead of the part's surface.
                    var lineGroupName = "Line_" + groupName;
                    objectWriter.WriteGroup(lineGroupName);
                    objectWriter.WriteMatLibUsage(_lineColor.CreateIdentifier());
                    objectWriter.WriteLines(geometry);
                }

            }
        }

        /// <summary>
        /// Resolves the part surfaces of every payload in the tree with the configured resolver.
        /// </summary>
        private SurfacesResolved ResolveTree(Node root)
        {
            var items = new Dictionary<NodePayload, IReadOnlyList<PayloadPartSurface>>();
            // Each payload gets a fresh collector; if several nodes share one payload, the last
            // resolution stored wins.
            foreach (var node in root.Controller.Tree)
            {
                var collector = new PayloadSurfaceCollector();
                _wavefrontConfiguration.MaterialFormatTarget.SurfaceResolver.ResolveSurfaces(node.Payload, collector);
                items[node.Payload] = collector.GetPartSurfaces();
            }

            return new SurfacesResolved(items);
        }

        /// <summary>
        /// The part surfaces per payload; a part's surface is found by its tessellation tag, an
        /// untagged surface standing for every other part of the payload.
        /// </summary>
        private sealed class SurfacesResolved
        {
            public SurfacesResolved(IReadOnlyDictionary<NodePayload, IReadOnlyList<PayloadPartSurface>> items) => Items = items;

            public IReadOnlyDictionary<NodePayload, IReadOnlyList<PayloadPartSurface>> Items { get; }

            /// <summary>
            /// Builds a new lookup over the stored list on every access.
            /// </summary>
            public IProvidedSurface this[NodePayload payload] => new DictionaryProvidedMaterial(Items[payload]);
        }

        private static void WriteMaterial(WavefrontMtlWriter materialWriter, SurfacesResolved surfaceResolved)
        {
            // Gathers all surfaces of all payloads, removes nulls and merges duplicates by the
            // surface type's own equality, so a surface used by many parts is written once.
            var materials = surfaceResolved.Items
                                                .SelectMany(kvp => kvp.Value)
                                                .Select(partSurface => partSurface.Surface)
                                                .Where(color => color != null)
                                                .Distinct()
                                                .ToList();

            foreach (var color in materials)
            {
                materialWriter.WriteNewMaterial(color.CreateIdentifier());
                // Channels are scaled from 0–255 to 0–1, so red 255 becomes 1.0 and 128 becomes
                // about 0.502; alpha is scaled the same way into the dissolve value.
                materialWriter.WriteColorDiffuse(color.Color.R / 255f, color.Color.G / 255f, color.Color.B / 255f);
                materialWriter.WriteDissolve((color.Color.A / 255f));
            }
        }
    }
}
