using System;

namespace Telmelia.BIM.Gdx.Core
{
    /// <summary>
    /// Very simple class to notify about a change of the value.
    /// </summary>
    /// <typeparam name="T">Type of the notified data.</typeparam>
    public sealed class Notifier<T>
    {
        private T _data;

        /// <summary>
        /// Notifier constructor.
        /// </summary>
        /// <param name="data">Notified data.</param>
        public Notifier(T data) : this(data, Array.Empty<Action<T>>())
        { }
        /// <summary>
        /// Notifier constructor.
        /// </summary>
        /// <param name="data">Notified data.</param>
        /// <param name="notifications">Notifications to subscribe to. Empty array by default.</param>
        public Notifier(T data, params Action<T>[] notifications)
        {
            // Data is assigned before any handler is subscribed, so the initial value is not
            // reported.
            Data = data;
            foreach (var notification in notifications)
            {
                Notify += notification;
            }
        }

        /// <summary>
        /// Data to be notified about changes.
        /// </summary>
        public T Data
        {
            get => _data;
            set
            {
                _data = value;
                // Handlers run on every assignment, even when the new value equals the old one.
                Notify?.Invoke(_data);
            }
        }
        
        /// <summary>
        /// Event to propagate the change of the data.
        /// </summary>
        public event Action<T> Notify;
    }
}
