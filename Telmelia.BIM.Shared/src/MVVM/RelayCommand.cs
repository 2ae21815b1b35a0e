using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Telmelia.BIM.Shared.MVVM
{
    public sealed class RelayCommand : ICommand
    {
        public RelayCommand()
        {
        }

        public RelayCommand(EventHandler onExecute)
        {
            // The null check happens before the handler is added, so a null handler fails here and
            // not at Execute.
            OnExecute += onExecute ?? throw new ArgumentNullException(nameof(onExecute));
        }

        /// <summary>
        /// <see cref="EventHandler"/> invoked by <see cref="Execute"/>. See <see cref="ExecuteRelayCommandEventArgs"/>.
        /// </summary>
        public event EventHandler OnExecute;

        /// <summary>
        /// Invokes all assigned methods of <see cref="OnExecute"/>.
        /// </summary>
        [DebuggerStepThrough]
        public void Execute(object parameter)
        {
            var arguments = new ExecuteRelayCommandEventArgs(parameter);
            // When no handler is attached, Execute does nothing.
            OnExecute?.Invoke(this, arguments);
        }

        /// <summary>
        /// Always evaluates true and therefore never disables the bound widget.
        /// Use <see cref="Execute"/> to respond.
        /// </summary>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// CanExecute never changes, so subscriptions are ignored and the event is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }
    }
}
