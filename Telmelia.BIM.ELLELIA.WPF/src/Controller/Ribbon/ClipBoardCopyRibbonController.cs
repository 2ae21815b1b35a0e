using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using StatusType = Telmelia.BIM.ELLELIA.ElevationModel.Status.StatusType;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon
{
    /// <summary>
    /// Controller for a ribbon that is responsible for copying to the clip board
    /// </summary>
    public sealed class ClipBoardCopyRibbonController : RibbonController<RibbonButtonViewModel>, IObserver<ClipBoardArgument>
    {
        /// <summary>
        /// The clip board handler instance reference
        /// </summary>
        private readonly ClipBoardHandler _clipBoardHandler;
        /// <summary>
        /// The collected clip board arguments
        /// </summary>
        private readonly List<ClipBoardArgument> _clipBoardArguments = new List<ClipBoardArgument>();
        /// <summary>
        /// Stack of all unsubscribers for handler notifications
        /// </summary>
        private readonly Stack<IDisposable> _clipBoardHandlerUnsubscriber = new Stack<IDisposable>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipBoardCopyRibbonController"/> class
        /// </summary>
        /// <param name="content">The ribbon controller content</param>
        /// <param name="control">The control view model</param>
        /// <param name="clipBoardHandler">The clip board handler instance</param>
        public ClipBoardCopyRibbonController(RibbonControllerContent content, RibbonButtonViewModel control, ClipBoardHandler clipBoardHandler)
            : base(content, control)
        {
            _clipBoardHandler = clipBoardHandler ?? throw new ArgumentNullException(nameof(clipBoardHandler));
        }

        /// <inheritdoc />
        protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
        {
            // Nothing to do
        }

        /// <inheritdoc />
        protected override void OnUpdateControlContent()
        {
            // The enabled state follows the current selection, so it is recomputed whenever the
            // base controller asks for an update and after each batch of clip board notifications.
            var elements = Content.StatusHandler.Get(StatusType.Selected).GetAffectedData();
            Control.IsEnabled.Value = _clipBoardHandler.CanCopy(elements);
        }

        /// <inheritdoc />
        protected override void OnRegisterControlEvents()
        {
            // Register and unregister are expected to come in pairs; each register pushes one
            // unsubscriber and each unregister pops and disposes the latest one.
            _clipBoardHandlerUnsubscriber.Push(_clipBoardHandler.Subscribe(this));
            Control.Clicked.OnExecute += OnExecuteClicked;
        }

        /// <inheritdoc />
        protected override void OnUnregisterControlEvents()
        {
            Control.Clicked.OnExecute -= OnExecuteClicked;
            // Pop throws if unregister runs without a matching register, so the two must stay
            // balanced.
            _clipBoardHandlerUnsubscriber.Pop().Dispose();
        }

        /// <summary>
        /// Called when the "Clicked" event was handled
        /// and  the "Execute" method was called
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event handler arguments</param>
        private void OnExecuteClicked(object? sender, EventArgs e)
        {
            var elements = Content.StatusHandler.Get(StatusType.Selected).GetAffectedData();
            _clipBoardHandler.Copy(elements);
        }

        /// <inheritdoc />
        public void OnNext(ClipBoardArgument value)
        {
            // Notifications are only collected here; the button state is refreshed once per batch
            // in OnCompleted instead of once per argument.
            _clipBoardArguments.Add(value);
        }

        /// <inheritdoc />
        public void OnError(Exception error)
        {
            // Errors from the handler are rethrown on the notifying caller rather than swallowed.
            throw error;
        }

        /// <inheritdoc />
        public void OnCompleted()
        {
            // An empty batch leaves the button state untouched.
            if (_clipBoardArguments.Count == 0)
            {
                return;
            }

            OnUpdateControlContent();
            // Clearing after the update keeps arguments from one batch out of the next.
            _clipBoardArguments.Clear();
        }
    }
}
