/*
 * Holds the vertex, texture and normal numbers of one face corner, with -1 where the OBJ token
 * leaves a part out.
 */
namespace Telmelia.BIM.ELLELIA.IFC.ObjLoader
{
    public sealed class Index
    {
        public int Vertex { get; }
        public int Texture { get; }
        public int Normal { get; }

        public Index(int vertex, int texture, int normal)
        {
            Vertex = vertex;
            Texture = texture;
            Normal = normal;
        }
    }
}
