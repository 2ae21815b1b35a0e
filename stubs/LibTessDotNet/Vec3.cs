// Replacement for LibTessDotNet's Vec3 (not the real library): written for Telmelia.BIM.Gdx from its
// callers, compiled into that assembly beside its own copy of the library's small types
// (ContourVertex, WindingRule, ElementType, ContourOrientation, CombineCallback).
namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    /// <summary>
    /// A position handed to the tessellator. Fields, so callers can set single components of a
    /// vertex's position in place.
    /// </summary>
    internal struct Vec3
    {
        public float X;
        public float Y;
        public float Z;
    }
}
