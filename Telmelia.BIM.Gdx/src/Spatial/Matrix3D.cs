using System;
using System.Runtime.Serialization;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Spatial
{
    /// <summary>
    /// Standard 3D Matrix that can be used for transformations
    /// </summary>
    [DataContract]
    public struct Matrix3D
    {
        public const double Matrix3DEpsilon = 0.00001;
        public const byte Matrix3DComponentsLow = 0;
        public const byte Matrix3DComponentsHigh = 3;

        /// <summary>
        /// Always 4x4 and stored by reference; copying the struct shares the array, so the setters
        /// and the in-place inverts change every copy. Use Clone for an independent matrix.
        /// </summary>
        [DataMember] private readonly double[,] _values;

        public Matrix3D(Double m11, Double m12, Double m13,
            Double m21, Double m22, Double m23,
            Double m31, Double m32, Double m33)
        {
            _values = new[,]
            {
                {m11, m12, m13, 0},
                {m21, m22, m23, 0},
                {m31, m32, m33, 0},
                {0, 0, 0, 1},
            };
        }

        /// <summary>
        /// Sets the diagonal to 1 in the given array, so passing a fresh zero array gives the
        /// identity.
        /// </summary>
        private Matrix3D(double[,] values)
        {
            _values = values;
            for (int i = Matrix3DComponentsLow; i <= Matrix3DComponentsHigh; i++)
                values[i, i] = 1;
        }

        /// <exception cref="System.IndexOutOfRangeException">Parameter does not meet the requirements.</exception>
        public double this[byte row, byte column]
        {
            get { return _values[row, column]; }
            set { _values[row, column] = value; }
        }

        #region static properties

        /// <summary>
        /// A fresh identity with its diagonal zeroed, giving all zeros; used as the starting point
        /// of sums.
        /// </summary>
        public static Matrix3D ZeroMatrix
        {
            get
            {
                var zero = IdentityMatrix;
                for (var i = Matrix3DComponentsLow; i <= Matrix3DComponentsHigh; i++)
                    zero._values[i, i] = 0;
                return zero;
            }
        }

        /// <summary>
        /// Every call allocates a new array, so callers can change the result freely.
        /// </summary>
        public static Matrix3D IdentityMatrix => new Matrix3D(new double[Matrix3DComponentsHigh + 1, Matrix3DComponentsHigh + 1]);

        public double Trace => _values[0, 0] + _values[1, 1] + _values[2, 2] + _values[3, 3];

        public Matrix3D Transposed
        {
            get
            {
                var transposed = ZeroMatrix;
                for (byte i = Matrix3DComponentsLow; i <= Matrix3DComponentsHigh; i++)
                    for (byte j = Matrix3DComponentsLow; j <= Matrix3DComponentsHigh; j++)
                        transposed.Set(i, j, _values[j, i]);
                return transposed;
            }
        }

        /// <summary>
        /// Builds the cofactors of the upper 3x3, transposes them and copies the current
        /// translation unchanged; row and column 3 are otherwise those of the identity.
        /// </summary>
        public Matrix3D Adjuncted
        {
            get
            {
                var adjuncted = ZeroMatrix;
                adjuncted[0, 0] = _values[2, 2] * _values[1, 1] - _values[1, 2] * _values[2, 1];
                adjuncted[0, 1] = _values[1, 2] * _values[2, 0] - _values[1, 0] * _values[2, 2];
                adjuncted[0, 2] = _values[1, 0] * _values[2, 1] - _values[1, 1] * _values[2, 0];
                adjuncted[1, 0] = _values[0, 2] * _values[2, 1] - _values[0, 1] * _values[2, 2];
                adjuncted[1, 1] = _values[0, 0] * _values[2, 2] - _values[0, 2] * _values[2, 0];
                adjuncted[1, 2] = _values[0, 1] * _values[2, 0] - _values[0, 0] * _values[2, 1];
                adjuncted[2, 0] = _values[0, 1] * _values[1, 2] - _values[0, 2] * _values[1, 1];
                adjuncted[2, 1] = _values[0, 2] * _values[1, 0] - _values[0, 0] * _values[1, 2];
                adjuncted[2, 2] = _values[0, 0] * _values[1, 1] - _values[0, 1] * _values[1, 0];
                adjuncted[3, 3] = 1;
                adjuncted = adjuncted.Transposed;
                // Set after the transpose, which would otherwise move the translation into the
                // bottom row.
                adjuncted.Translation = Translation;
                return adjuncted;
            }
        }

        /// <summary>
        /// Inverts a matrix using its affine properties (top left orthogonal 3*3 matrix, translation vector)
        /// </summary>
        public Matrix3D InvertedAffine()
        {
            // CloneAffine copies only rows 0 to 2, so the bottom row of the result is always 0 0 0
            // 1.
            var inverted = CloneAffine();
            inverted.InvertAffine();
            return inverted;
        }

        public Vector3D Translation
        {
            get { return new Vector3D(_values[0, 3], _values[1, 3], _values[2, 3]); }
            set
            {
                _values[0, 3] = value.X;
                _values[1, 3] = value.Y;
                _values[2, 3] = value.Z;
            }
        }

        public Matrix3D WithoutTranslation
        {
            get
            {
                var matrix = Clone();
                matrix.Translation = Vector3D.ZeroVector;
                return matrix;
            }
        }

        #endregion //static properties

        /// <summary>
        /// Equality uses the tolerance of the == operator, not exact values.
        /// </summary>
        public bool Equals(Matrix3D other)
        {
            return this == other;
        }

        public bool AlmostEqual(Matrix3D other, double epsilon = Matrix3DEpsilon)
        {
            for (byte row = Matrix3DComponentsLow; row <= Matrix3DComponentsHigh; row++)
                for (byte column = Matrix3DComponentsLow; column <= Matrix3DComponentsHigh; column++)
                    if (!NumberExtensions.AlmostEqual(_values[row, column], other[row, column], epsilon))
                        return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is Matrix3D)
            {
                var matrix = (Matrix3D)obj;
                return Equals(matrix);
            }
            return false;
        }

        /// <summary>
        /// Hashes the array reference, so two matrices that compare equal usually have different
        /// hashes; do not use Matrix3D as a dictionary key expecting value equality.
        /// </summary>
        public override int GetHashCode()
        {
            return _values.GetHashCode();
        }

        #region determinants & inverting

        /// <summary>
        /// Determinant of the upper 3x3 only; translation and bottom row play no part.
        /// </summary>
        public double GetLinearDeterminant()
        {
            return _values[0, 0] * _values[1, 1] * _values[2, 2] + _values[0, 1] * _values[1, 2] * _values[2, 0] +
                   _values[0, 2] * _values[1, 0] * _values[2, 1]
                   - _values[2, 0] * _values[1, 1] * _values[0, 2] - _values[2, 1] * _values[1, 2] * _values[0, 0] -
                   _values[2, 2] * _values[1, 0] * _values[0, 1];
        }

        /// <summary>
        /// Inverts a linear transformation matrix
        /// </summary>
        public void InvertLinear()
        {
            // A determinant of zero gives infinity here and fills the block with infinities or
            // NaN; no exception is thrown.
            var inverseDet = 1 / GetLinearDeterminant();

            // All cofactors are read before any element is written, because the writes below
            // overwrite the inputs in place.
            var m00 = _values[1, 1] * _values[2, 2] - _values[1, 2] * _values[2, 1];
            var m01 = _values[0, 2] * _values[2, 1] - _values[0, 1] * _values[2, 2];
            var m02 = _values[0, 1] * _values[1, 2] - _values[0, 2] * _values[1, 1];
            var m10 = _values[1, 2] * _values[2, 0] - _values[1, 0] * _values[2, 2];
            var m11 = _values[0, 0] * _values[2, 2] - _values[0, 2] * _values[2, 0];
            var m12 = _values[0, 2] * _values[1, 0] - _values[0, 0] * _values[1, 2];
            var m20 = _values[1, 0] * _values[2, 1] - _values[1, 1] * _values[2, 0];
            var m21 = _values[0, 1] * _values[2, 0] - _values[0, 0] * _values[2, 1];
            var m22 = _values[0, 0] * _values[1, 1] - _values[0, 1] * _values[1, 0];

            _values[0, 0] = inverseDet * m00;
            _values[0, 1] = inverseDet * m01;
            _values[0, 2] = inverseDet * m02;
            _values[1, 0] = inverseDet * m10;
            _values[1, 1] = inverseDet * m11;
            _values[1, 2] = inverseDet * m12;
            _values[2, 0] = inverseDet * m20;
            _values[2, 1] = inverseDet * m21;
            _values[2, 2] = inverseDet * m22;
        }

        /// <summary>
        /// Inverts a affine transformation matrix
        /// </summary>
        public void InvertAffine()
        {
            // The linear block must be inverted first: the new translation is the inverse linear
            // part applied to the negated old translation, -A^-1*t.
            InvertLinear();
            // This uses the Matrix3D by Vector3D product, which is not part of this file.
            Translation = this * Translation.Negated;
        }

        #endregion //determinants & inverting

        #region static methods

        /// <summary>
        /// Returns a dyadic product matrix created out of two vectors
        /// </summary>
        /// <param name="vecA"></param>
        /// <param name="vecB"></param>
        public static Matrix3D FromDyadicProduct(Vector3D vecA, Vector3D vecB)
        {
            // The 4x4 identity is the base, so only the 3x3 block holds the outer product a*b^T
            // and [3,3] stays 1.
            var dyadicProduct = IdentityMatrix;
            for (byte row = Matrix3DComponentsLow; row < 3; row++)
                for (byte column = Matrix3DComponentsLow; column < 3; column++)
                    dyadicProduct[row, column] = vecA[row]*vecB[column];

            return dyadicProduct;
        }

        /// <summary>
        /// Returns a 3*3 matrix that transforms a local coordinate system's vectors into a the global one.
        /// The given values are the coordinates in the system using the respective coordinates in the global system.
        /// </summary>
        /// <param name="x">The x-axis of the local system in global coordinates.</param>
        /// <param name="y">The y-axis of the local system in global coordinates.</param>
        /// <param name="z">The z-axis of the local system in global coordinates.</param>
        public static Matrix3D MappingFrom(Vector3D x, Vector3D y, Vector3D z)
        {
            // The axes go in as columns, so multiplying the local unit X (1,0,0) gives x.
            Matrix3D mat = IdentityMatrix;

            mat[0, 0] = x.X;
            mat[0, 1] = y.X;
            mat[0, 2] = z.X;

            mat[1, 0] = x.Y;
            mat[1, 1] = y.Y;
            mat[1, 2] = z.Y;

            mat[2, 0] = x.Z;
            mat[2, 1] = y.Z;
            mat[2, 2] = z.Z;

            return mat;
        }

        /// <summary>
        /// Returns a 4*4 matrix that transforms a local coordinate system's vectors into a the global one.
        /// The given values are the coordinates in the system using the respective coordinates in the global system.
        /// </summary>
        /// <param name="x">The x-axis of the local system in global coordinates.</param>
        /// <param name="y">The y-axis of the local system in global coordinates.</param>
        /// <param name="z">The z-axis of the local system in global coordinates.</param>
        /// <param name="o">The position of the origin of the local system in global coordinates.</param>
        public static Matrix3D MappingFrom(Vector3D x, Vector3D y, Vector3D z, Point3D o)
        {
            var mapping = MappingFrom(x, y, z);
            mapping.Translation = o.AsPositionVector();
            return mapping;
        }

        /// <summary>
        /// Returns a 3*3 matrix that transforms a global coordinate system's vectors into a the local one.
        /// The given values are the coordinates in the system using the respective coordinates in the global system.
        /// </summary>
        /// <param name="x">The x-axis of the local system in global coordinates.</param>
        /// <param name="y">The y-axis of the local system in global coordinates.</param>
        /// <param name="z">The z-axis of the local system in global coordinates.</param>
        public static Matrix3D MappingTo(Vector3D x, Vector3D y, Vector3D z)
        {
            var mapping = MappingFrom(x, y, z);
            // Only the 3x3 block is inverted; with orthonormal axes this equals the transpose.
            // Axes in one plane give a zero determinant.
            mapping.InvertLinear();
            return mapping;
        }

        /// <summary>
        /// Returns a 4*4 matrix that transforms a global coordinate system's vectors into a the local one.
        /// The given values are the coordinates in the system using the respective coordinates in the global system.
        /// </summary>
        /// <param name="x">The x-axis of the local system in global coordinates.</param>
        /// <param name="y">The y-axis of the local system in global coordinates.</param>
        /// <param name="z">The z-axis of the local system in global coordinates.</param>
        /// <param name="o">The position of the origin of the local system in global coordinates.</param>
        public static Matrix3D MappingTo(Vector3D x, Vector3D y, Vector3D z, Point3D o)
        {
            var mapping = MappingFrom(x, y, z, o);
            // Inverting the affine form maps global points to local ones, o landing on the origin.
            mapping.InvertAffine();
            return mapping;
        }

        /// <summary>
        /// Returns a Rotation Matrix (3*3)
        /// </summary>
        /// <param name="angle">Angle in radians</param>
        /// <param name="axis">The axis to rotate around, does not need to be a unit vector</param>
        public static Matrix3D RotationMatrix(double angle, Vector3D axis)
        {
            // Rodrigues rotation by angle around the normalized axis, counter-clockwise seen from
            // the axis tip; with axis Z and PI/2, X goes to Y.
            Vector3D normalAxis = axis.Normalized;
            var rot = IdentityMatrix;

            rot[0, 0] = Math.Pow(normalAxis.X, 2)*(1 - Math.Cos(angle)) + Math.Cos(angle);
            rot[0, 1] = normalAxis.X*normalAxis.Y*(1 - Math.Cos(angle)) - normalAxis.Z*Math.Sin(angle);
            rot[0, 2] = normalAxis.X*normalAxis.Z*(1 - Math.Cos(angle)) + normalAxis.Y*Math.Sin(angle);

            rot[1, 0] = normalAxis.Y*normalAxis.X*(1 - Math.Cos(angle)) + normalAxis.Z*Math.Sin(angle);
            rot[1, 1] = Math.Pow(normalAxis.Y, 2)*(1 - Math.Cos(angle)) + Math.Cos(angle);
            rot[1, 2] = normalAxis.Y*normalAxis.Z*(1 - Math.Cos(angle)) - normalAxis.X*Math.Sin(angle);

            rot[2, 0] = normalAxis.Z*normalAxis.X*(1 - Math.Cos(angle)) - normalAxis.Y*Math.Sin(angle);
            rot[2, 1] = normalAxis.Z*normalAxis.Y*(1 - Math.Cos(angle)) + normalAxis.X*Math.Sin(angle);
            rot[2, 2] = Math.Pow(normalAxis.Z, 2)*(1 - Math.Cos(angle)) + Math.Cos(angle);

            return rot;
        }

        public static Matrix3D RotationMatrixAtPoint(double angle, Vector3D axis, Point3D origin)
        {
            // Moves the origin to zero, rotates, then moves back; the inverse of the translation
            // gives the move back.
            Matrix3D toOrigin = TranslationMatrix(origin.AsPositionVector().Negated);
            Matrix3D rot = RotationMatrix(angle, axis);
            return toOrigin.InvertedAffine().Multiply(rot.Multiply(toOrigin));
        }

        public static Matrix3D TranslationMatrix(Vector3D translation)
        {
            var result = IdentityMatrix;
            result.Translation = translation;
            return result;
        }

        #endregion //static methods

        #region instance methods

        public Matrix3D Clone()
        {
            var result = IdentityMatrix;
            for (byte row = Matrix3DComponentsLow; row <= Matrix3DComponentsHigh; row++)
                for (byte column = Matrix3DComponentsLow; column <= Matrix3DComponentsHigh; column++)
                    result.Set(row, column, Get(row, column));
            return result;
        }

        public Matrix3D CloneAffine()
        {
            var result = IdentityMatrix;
            // Rows 0 to 2 are copied and the bottom row stays from the identity, so any projective
            // values there are dropped.
            for (byte row = Matrix3DComponentsLow; row < Matrix3DComponentsHigh; row++)
                for (byte column = Matrix3DComponentsLow; column <= Matrix3DComponentsHigh; column++)
                    result.Set(row, column, Get(row, column));
            return result;
        }

        #endregion //instance methods

        #region operators and operating methods

        public static bool operator ==(Matrix3D matA, Matrix3D matB)
        {
            {
                // Elements are compared within Matrix3DEpsilon, so equality is not transitive.
                for (byte row = Matrix3DComponentsLow; row <= Matrix3DComponentsHigh; row++)
                    for (byte column = Matrix3DComponentsLow; column <= Matrix3DComponentsHigh; column++)
                        if (matA[row, column].CompareWith(matB[row, column], Matrix3DEpsilon) != 0)
                            return false;
                return true;
            }
        }

        public static bool operator !=(Matrix3D matA, Matrix3D matB)
        {
            return !(matA == matB);
        }

        public static Matrix3D operator +(Matrix3D matA, Matrix3D matB)
        {
            var addedMatrix = IdentityMatrix;
            for (byte row = Matrix3DComponentsLow; row <= Matrix3DComponentsHigh; row++)
                for (byte column = Matrix3DComponentsLow; column <= Matrix3DComponentsHigh; column++)
                    addedMatrix[row, column] = matA[row, column] + matB[row, column];

            return addedMatrix;
        }

        public static Matrix3D operator -(Matrix3D matA, Matrix3D matB)
        {
            // Subtraction is addition of the right matrix scaled by -1.
            return matA + matB*-1;
        }

        public static Matrix3D operator *(Matrix3D matA, Matrix3D matB)
        {
            // Starts from zeros since the product is accumulated with +=.
            var multiplied = ZeroMatrix;
            for (byte i = Matrix3DComponentsLow; i <= Matrix3DComponentsHigh; i++)
                for (byte j = Matrix3DComponentsLow; j <= Matrix3DComponentsHigh; j++)
                    for (byte k = Matrix3DComponentsLow; k <= Matrix3DComponentsHigh; k++)
                        multiplied[i, j] += matA[i, k]*matB[k, j];

            return multiplied;
        }

        public static Matrix3D operator *(Matrix3D matA, double value)
        {
            var multiplied = IdentityMatrix;
            for (byte row = Matrix3DComponentsLow; row <= Matrix3DComponentsHigh; row++)
                for (byte column = Matrix3DComponentsLow; column <= Matrix3DComponentsHigh; column++)
                    multiplied[row, column] = matA[row, column]*value;

            return multiplied;
        }

        public static Matrix3D operator *(double value, Matrix3D mat)
        {
            return mat*value;
        }

        public Matrix3D Multiply(Matrix3D right)
        {
            return this*right;
        }

        public void Set(byte row, byte column, double value)
        {
            _values[row, column] = value;
        }

        public double Get(byte row, byte column)
        {
            return _values[row, column];
        }

        #endregion //operators and operating methods

        #region string methods

        public override string ToString()
        {
            return String.Format("({0:0.00}; {1:0.00}; {2:0.00}; {3:0.00};" + Environment.NewLine, this[0, 0], this[0, 1],
                                 this[0, 2], this[0, 3]) +
                   String.Format(" {0:0.00}; {1:0.00}; {2:0.00}; {3:0.00};" + Environment.NewLine, this[1, 0], this[1, 1],
                                 this[1, 2], this[1, 3]) +
                   String.Format(" {0:0.00}; {1:0.00}; {2:0.00}; {3:0.00};" + Environment.NewLine, this[2, 0], this[2, 1],
                                 this[2, 2], this[2, 3]) +
                   String.Format(" {0:0.00}; {1:0.00}; {2:0.00}; {3:0.00})", this[3, 0], this[3, 1], this[3, 2],
                                 this[3, 3]);
        }

        #endregion //string methods
    }
}
