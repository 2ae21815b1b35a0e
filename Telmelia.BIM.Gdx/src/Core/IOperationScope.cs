/*
 * A disposable scope whose Set call marks it as having made a change.
 */
using System;

using Telmelia.BIM.Gdx.Core.Op;

namespace Telmelia.BIM.Gdx.Core
{
    public interface IOperationScope : IDisposable
    {
        void Set();

        bool IsSet { get; }

        OperationBehavior Behavior { get; }
    }
}
