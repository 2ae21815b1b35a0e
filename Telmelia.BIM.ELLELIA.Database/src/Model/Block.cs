using System.Numerics;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// A named drawing block made of elements; cloning yields transformed copies and never changes this
/// instance.
/// </summary>
public sealed class Block : IDatabaseItem, ITransformCloneable2<Block>
{
    public Block(
        int id,
        string name,
        string description,
        IReadOnlyList<BlockElements.BlockElement> elements)
    {
        Id = id;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Description = description ?? throw new ArgumentNullException(nameof(description));
        Elements = elements ?? throw new ArgumentNullException(nameof(elements));
    }

    /// <summary>
    /// The id of a block which is the smallest id used in a database.
    /// SQLite wil start by default with id 1 for the first row.
    /// SQL Server wil start by default with id 0 for the first row.
    /// So -1 should be there between.
    /// </summary>
    public static int UnknownId => -1;

    /// <inheritdoc />
    public int Id { get; }

    public string Name { get; }
    public string Description { get; }

    public IReadOnlyList<BlockElements.BlockElement> Elements { get; }

    /// <summary>
    /// Applies the matrix to every element and keeps the id, name and description.
    /// </summary>
    public Block CloneTransformed(Matrix3x2 transformationMatrix)
    {
        var clonedElements = Elements
            .Select(polygonElement => polygonElement.CloneTransformed(transformationMatrix)).ToList();

        return new Block(Id, Name, Description, clonedElements);
    }
    
    /// <summary>
    /// Places the block as a block reference describes: scale first, then rotate, then translate,
    /// so the offset is not itself scaled or rotated.
    /// </summary>
    public Block CloneTransformed(BlockRef blockRef)
    {
        float tx = blockRef.X0;
        float ty = blockRef.Y0;
        float sx = blockRef.ScaleX;
        float sy = blockRef.ScaleY;
        // The angle is negated, which flips the rotation direction stored in the reference before
        // the matrix is built.
        float angle = -blockRef.Angle;
        
        // Build the transformation matrix
        Matrix3x2 scaleMatrix = Matrix3x2.CreateScale(sx, sy);
        Matrix3x2 rotationMatrix = Matrix3x2.CreateRotation(angle);
        Matrix3x2 translationMatrix = Matrix3x2.CreateTranslation(tx, ty);

        // Combine the matrices in the correct order: Scale -> Rotate -> Translate
        Matrix3x2 transformMatrix = scaleMatrix * rotationMatrix * translationMatrix;

        var clonedElements = Elements
            .Select(polygonElement => polygonElement.CloneTransformed(transformMatrix)).ToList();

        return new Block(Id, Name, Description, clonedElements);
    }

    /// <summary>
    /// <inheritdoc />
    /// </summary>
    /// <returns>Name + " " + Description</returns>
    public override string ToString()
    {
        return Name + " " + Description;
    }
}
