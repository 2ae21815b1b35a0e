/*
 * Collects one OBJ group's vertices, normals, texture coordinates, faces, line records and
 * material id. Face indices refer to these lists by the numbers written in the file. The name must
 * not be null or empty, or the constructor throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.IFC.ObjLoader
{
    public sealed class Group
    {
        public string Name { get; }

        public string MaterialId { get; set; }

        public List<Vector3> Vertices { get; } = new List<Vector3>();

        public List<Vector3> Normals { get; } = new List<Vector3>();

        public List<Face> Faces { get; } = new List<Face>();

        public List<Vector2> Textures { get; } = new List<Vector2>();

        public List<List<int>> Lines { get; } = new List<List<int>>();

        public Group(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Value cannot be null or empty.", nameof(name));

            Name = name;
        }
    }
}
