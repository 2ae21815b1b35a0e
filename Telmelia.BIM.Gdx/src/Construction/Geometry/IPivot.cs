/*
 * A transformable, cloneable set of three axis vectors X, Y and Z, comparable exactly or within an
 * epsilon.
 */
using System;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public interface IPivot : ITransformable, ICloneable, IEquatable<IPivot>, IEpsilonEquatable<IPivot>
    {
        Vector3D X { get; }

        Vector3D Y { get; }

        Vector3D Z { get; }
    }
}
