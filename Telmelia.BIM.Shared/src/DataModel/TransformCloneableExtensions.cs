/*
 * Clones a transform-cloneable object without changing it by passing the identity matrix to
 * CloneTransformed. Matrix3x2 is used for the two-dimensional interface and Matrix4x4 for the
 * three-dimensional one. A null receiver throws ArgumentNullException before any call is made.
 */
using System;
using System.Numerics;

namespace Telmelia.BIM.Shared.DataModel {
    public static class TransformCloneableExtensions {
        public static T CloneIdentity<T>(this ITransformCloneable2<T> transformCloneable) =>
            transformCloneable is null
                ? throw new ArgumentNullException(nameof(transformCloneable))
                : transformCloneable.CloneTransformed(Matrix3x2.Identity);

        public static T CloneIdentity<T>(this ITransformCloneable3<T> transformCloneable) =>
            transformCloneable is null
                ? throw new ArgumentNullException(nameof(transformCloneable))
                : transformCloneable.CloneTransformed(Matrix4x4.Identity);
    }
}
