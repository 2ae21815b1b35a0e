/*
 * Lets a 2D object return a copy moved by a 3x2 matrix.
 */
using System.Numerics;

namespace Telmelia.BIM.Shared.DataModel
{
    public interface ITransformCloneable2<out T>
    {
        T CloneTransformed(Matrix3x2 transformationMatrix);
    }
}
