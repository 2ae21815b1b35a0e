/*
 * Holds a 2D transform made of a translation followed by a scale. Factories create an identity
 * system and a horizontally mirrored one.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using System.Drawing;
using System.Numerics;

public sealed class ElevationCoordinateSystem
{
    public ElevationCoordinateSystem(Vector2 translation, Vector2 scale)
    {
        this.Translation = translation;
        this.Scale = scale;

        var translationMatrix = Matrix3x2.CreateTranslation(translation);
        var scaleMatrix = Matrix3x2.CreateScale(scale);
        // System.Numerics uses row vectors, so translation * scale translates first and scales
        // second.
        this.Transformation = translationMatrix * scaleMatrix;
    }

    public Vector2 Translation { get; }

    public Vector2 Scale { get; }

    public Matrix3x2 Transformation { get; }

    public static ElevationCoordinateSystem CreateLogiKalCoordinateSystem(Construction construction)
    {
        if (construction == null)
        {
            throw new ArgumentNullException(nameof(construction));
        }

        float constructionWidth = construction.Size.CalculateAbsolutes().GetSize().X;

        // Shifting by minus the width and then scaling X by -1 maps x to width - x. With a width
        // of 1000, x 200 becomes 800, which mirrors the construction across its own width while Y
        // stays unchanged.
        var translation = new Vector2(-constructionWidth, 0);
        var scale = new Vector2(-1, 1);

        return new(translation, scale);
    }

    public static ElevationCoordinateSystem CreateDefaultCoordinateSystem()
    {
        var translation = new Vector2(0, 0);
        var scale = new Vector2(1, 1);

        return new(translation, scale);
    }
}
