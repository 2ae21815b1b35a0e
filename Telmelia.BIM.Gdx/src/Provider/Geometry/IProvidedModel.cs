/*
 * A provided model is a read-only, indexed list of parts, each identified by an opaque tag.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public interface IProvidedModel
    {
        IReadOnlyList<IProvidedModelPart> Parts { get; }
    }

    public interface IProvidedModelPart
    {
        object PartTag { get; }
    }
}
