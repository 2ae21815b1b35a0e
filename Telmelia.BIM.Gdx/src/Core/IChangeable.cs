/*
 * Declares a Changed event that passes along the object which changed.
 */
using System;

namespace Telmelia.BIM.Gdx.Core
{
    public interface IChangeable
    {
        event Action<IChangeable> Changed;
    }
}
