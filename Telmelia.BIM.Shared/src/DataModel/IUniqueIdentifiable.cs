/*
 * Exposes a Guid by which an object can be told apart.
 */
using System;

namespace Telmelia.BIM.Shared.DataModel
{
    public interface IUniqueIdentifiable
    {
        Guid UniqueIdentifier { get; }
    }
}
