using Telmelia.BIM.Gdx.Spatial;
using System;
using System.Runtime.CompilerServices;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// 2D rotation around the given axis.
    /// </summary>
    public readonly struct Rotation2D
    {
        /// <summary>
        /// Sine of the rotation angle.
        /// </summary>
        public double Sin { get; }
        /// <summary>
        /// Cosine of the rotation angle.
        /// </summary>
        public double Cos { get; }

        /// <summary>
        /// Constructor from given angle.
        /// </summary>
        /// <param name="angle">Angle from the origin of rotation axis [Rad].</param>
        public Rotation2D(double angle)
        {
            // Sine and cosine are computed once here so that many vectors can be rotated without
            // repeating the trigonometry.
            Sin = Math.Sin(angle);
            Cos = Math.Cos(angle);
        }

        /// <summary>
        /// Rotates vector around XY axis (in the same way as with Sin/Cos).
        /// </summary>
        /// <param name="u">Vector to rotate.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ApplyXy(ref Vector3D u)
        {
            // X is cached because u.X is overwritten before Y is computed. This is a
            // counter-clockwise rotation about Z, and Z is left unchanged. Example: pi/2 turns
            // (1,0) into (0,1).
            double x = u.X;
            u.X = Cos * x - Sin * u.Y;
            u.Y = Sin * x + Cos * u.Y;
        }

        /// <summary>
        /// Rotates vector around XY axis (convenient for 2D).
        /// </summary>
        /// <param name="angle">Angle from the origin of rotation axis [Rad].</param>
        /// <param name="u">Vector to rotate.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void RotateXy(double angle, ref Vector3D u)
        {
            new Rotation2D(angle).ApplyXy(ref u);
        }

        /// <summary>
        /// Rotates vector around XY axis (convenient for 2D).
        /// </summary>
        /// <param name="angle">Angle from the origin of rotation axis [Rad].</param>
        /// <param name="u">Vector to rotate.</param>
        /// <returns>Rotated vector.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector3D RotateXy(double angle, Vector3D u)
        {
            // The rotated value is written into the parameter u and returned.
            RotateXy(angle, ref u);
            return u;
        }
    }
}
