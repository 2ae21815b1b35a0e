using System;

namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    /// <summary>
    /// Represents a vertex
    /// </summary>
    internal struct ContourVertex
    {
        /// <summary>
        /// The vertex position
        /// </summary>        
        public Vec3 Position;

        /// <summary>
        /// User data
        /// </summary>        
        public Object Data;
    }
}
