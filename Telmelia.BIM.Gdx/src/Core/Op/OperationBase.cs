using System;
using System.Threading;

using Telmelia.BIM.Gdx.Core.Op;

// ReSharper disable once CheckNamespace
namespace Telmelia.BIM.Gdx.Core.Op
{
    /// <summary>
    /// An operation is a number of <see cref="OperationScope"/>s which may act as one unit depending on their <see cref="OperationBehavior"/>
    /// </summary>
    public sealed class OperationBase
    {
        /// <summary>
        /// Raised when the outermost scope closes after at least one counted change.
        /// ManualRegisterChange also raises it directly when no scope is open.
        /// </summary>
        public event Action Done;

        /// <summary>
        /// Amount of pending changes.
        /// </summary>
        private int _changes;

        /// <summary>
        /// The current operation depth, 0 means we are done.
        /// </summary>
        private int _level;

        /// <summary>
        /// Each given action is subscribed to Done, in the order passed.
        /// </summary>
        public OperationBase(params Action[] events)
        {
            foreach (Action @event in events)
            {
                Done += @event;
            }
        }


        /// <summary>
        /// Each acquired scope raises the nesting level until it is disposed, so callers must
        /// dispose it, usually with a using block.
        /// </summary>
        public IOperationScope Acquire(OperationBehavior behavior)
        {
            return new OperationScope(this, behavior);
        }

        /// <summary>
        /// Manually registers a change.
        /// </summary>
        public void ManualRegisterChange()
        {
            // With no scope open the change is reported at once instead of being counted.
            if (_level == 0)
            {
                Done?.Invoke();
                return;
            }
            Interlocked.Increment(ref _changes);
        }

         /// <summary>
        /// Explicit sequence for a single operation.
        /// </summary>
        private sealed class OperationScope : IOperationScope
        {
            /// <summary>
            /// Whether this instance has already been disposed.
            /// </summary>
            private bool _isDisposed;

            readonly OperationBase _base;

            public OperationScope(OperationBase @base, OperationBehavior behavior)
            {
                _base = @base ?? throw new ArgumentNullException(nameof(@base));

                Behavior = behavior;

                // The increment is atomic so nested scopes opened from several threads keep an
                // accurate depth.
                Interlocked.Increment(ref _base._level);
            }

            ~OperationScope()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            private void Dispose(bool disposing)
            {
                // Only an explicit Dispose counts, and only once. The finalizer path passes false
                // and returns here.
                if (!disposing || _isDisposed)
                {
                    return;
                }

                _isDisposed = true;

                // An Automatic scope always counts as a change. A Manual one counts only after Set
                // was called.
                switch (Behavior)
                {
                    case OperationBehavior.Automatic:
                        Interlocked.Increment(ref _base._changes);
                        break;
                    case OperationBehavior.Manual when IsSet:
                        Interlocked.Increment(ref _base._changes);
                        break;
                }

                Interlocked.Decrement(ref _base._level);

                // Emit done event if this is the last open scope and we did something.
                if (_base._level == 0 && Interlocked.Exchange(ref _base._changes, 0) > 0)
                {
                    _base.Done?.Invoke();
                }

                GC.SuppressFinalize(this);
            }

            public void Set()
            {
                IsSet = true;
            }

            public bool IsSet { get; private set; }
            public OperationBehavior Behavior { get; }
        }
    }
}
