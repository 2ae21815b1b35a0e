/*
 * Lets a 3D object return a copy moved by a 4x4 matrix.
 */
using System.Numerics;

namespace Telmelia.BIM.Shared.DataModel
{
    public interface ITransformCloneable3<out T>
    {
        T CloneTransformed(Matrix4x4 transformationMatrix);
    }
}
