/*
 * Projects a point onto an axis and returns its position along that axis as a texture U
 * coordinate, with V set to 0.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Provider.Tesselation;
public sealed class AxisParametrization
{
    private readonly Point3D  _origin;
    private readonly Vector3D _direction;

    public AxisParametrization(Point3D origin, Vector3D direction)
    {
        _origin    = origin;
        // Dividing by the squared length makes the origin give 0 and origin plus direction give 1.
        // For direction (2,0,0), the stored vector is (0.5,0,0), and a point 4 units along the
        // axis gives 2.
        _direction = direction / direction.GetScalarProduct(direction);
    }

    public double GetParameter(Point3D position) => _direction.GetScalarProduct(position - _origin);

    public Uv GetValue(Point3D position) => new((float) GetParameter(position), 0);
}
