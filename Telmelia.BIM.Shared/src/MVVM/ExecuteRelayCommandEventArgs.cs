using System;

namespace Telmelia.BIM.Shared.MVVM
{
    /// <summary>
    /// Provides <see cref="RelayCommand.OnExecute"/> with a dedicated <c>object</c> parameter.
    /// </summary>
    public sealed class ExecuteRelayCommandEventArgs : EventArgs
    {
        /// <summary>
        /// The parameter is passed through unchanged and may be null.
        /// </summary>
        public ExecuteRelayCommandEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }
}
