using System.Numerics;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

/// <summary>
/// Base block element.
/// </summary>
public abstract class BlockElement : ITransformCloneable2<BlockElement>
{
    /// <summary>
    /// Clones this block element and transforms it content using the given <paramref name="transformationMatrix"/>.
    /// </summary>
    /// <param name="transformationMatrix">The transformation matrix.</param>
    /// <returns>The clone or current instance when this not supports cloning.</returns>
    public abstract BlockElement CloneTransformed(Matrix3x2 transformationMatrix);

    /// <summary>
    /// Tries to get the extreme values.
    /// </summary>
    /// <param name="min">Gets the minimum.</param>
    /// <param name="max">Gets the maximum.</param>
    /// <returns><c>true</c> when this does support extreme values, otherwise <c>false</c>.</returns>
    public abstract bool TryGetExtremeValues(out Vector2 min, out Vector2 max);
}
