/*
 * Maps global drawing coordinates to local render coordinates with a single matrix that scales,
 * then translates, then flips the Y axis. LocalToGlobal applies the inverse of that matrix.
 */
using System;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Renderer.Rendering;

public sealed class RenderCoordinateSystem
{
    public RenderCoordinateSystem(float scale, float offsetX, float offsetY)
    {
        Scale = scale;
        // The Y offset is negated because the final flip negates Y again, so the local point is
        // (scale·x + offsetX, offsetY − scale·y). For example, scale 2, offset (10, 50) and global
        // (3, 4) give (16, 42).
        Translation = new Vector2(offsetX, -offsetY);
        Transformation = CreateTransformation(Scale, Translation);
    }

    public float Scale { get; }
    public Vector2 Translation { get; set; }
    public Matrix3x2 Transformation { get; }

    public Vector2 GlobalToLocal(Vector2 vector2)
    {
        return Vector2.Transform(vector2, Transformation);
    }

    public Vector2 LocalToGlobal(Vector2 vector2)
    {
        // The inverse is computed on every call. A scale of zero makes the matrix singular, so
        // Invert fails and this method throws.
        var success = Matrix3x2.Invert(Transformation, out var inverseMatrix3X2);
        if (!success)
        {
            throw new InvalidOperationException($"Unable to invert matrix {inverseMatrix3X2}.");
        }
        return Vector2.Transform(vector2, inverseMatrix3X2);
    }

    private static Matrix3x2 CreateTransformation(float scale, Vector2 translation)
    {
        return Matrix3x2.CreateScale(scale) * Matrix3x2.CreateTranslation(translation) * Matrix3x2.CreateScale(1, -1);
    }
}
