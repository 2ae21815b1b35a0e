using System;

namespace Telmelia.BIM.Gdx.Core
{
    /// <summary>
    /// Simple dirty class that is used for caching values
    /// </summary>
    /// <typeparam name="T">Type of the data class.</typeparam>
    public sealed class Dirty<T>
    {
        /// <summary>
        /// This is called only when Checked is read while dirty. The result is cached until Set is
        /// called again.
        /// </summary>
        private readonly Func<T> _update;

        /// <summary>
        /// Constructor for the dirty class.
        /// </summary>
        /// <param name="payload">Value to set to.</param>
        /// <param name="update">Updating function.</param>
        /// <param name="isDirty">Notation whether this value is dirty.</param>
        /// <exception cref="ArgumentNullException">Thrown when update is null.</exception>
        public Dirty(T payload, Func<T> update, bool isDirty)
        {
            // With isDirty true, the first read of Checked calls update and ignores payload.
            Unchecked = payload;
            _update = update ?? throw new ArgumentNullException(nameof(update));
            IsDirty = isDirty;
        }

        /// <summary>
        /// Gets dirty flag.
        /// </summary>
        public bool IsDirty { get; private set; }
        /// <summary>
        /// Property containing the unchecked (possibly dirty) value.
        /// </summary>
        public T Unchecked { get; private set; }

        /// <summary>
        /// Property providing the checked value. If value is dirty then updates it.
        /// </summary>
        public T Checked
        {
            get
            {
                if (!IsDirty)
                {
                    return Unchecked;
                }

                Unchecked = _update();
                IsDirty = false;

                return Unchecked;
            }
        }

        /// <summary>
        /// Marks instance as dirty.
        /// </summary>
        public void Set()
        {
            // This only marks the value dirty. Recomputation waits for the next read of Checked.
            IsDirty = true;
        }
    }
}
