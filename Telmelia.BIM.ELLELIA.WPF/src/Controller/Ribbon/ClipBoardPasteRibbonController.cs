using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.Framework.Translation;
using StatusType = Telmelia.BIM.ELLELIA.ElevationModel.Status.StatusType;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon
{
    /// <summary>
    /// Controller for a ribbon that is responsible for pasting from the clip board
    /// </summary>
    public sealed class ClipBoardPasteRibbonController : RibbonController<RibbonButtonViewModel>, IObserver<ClipBoardArgument>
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
        /// Initializes a new instance of the <see cref="ClipBoardPasteRibbonController"/> class
        /// </summary>
        /// <param name="content">The ribbon controller content</param>
        /// <param name="control">The control view model</param>
        /// <param name="clipBoardHandler">The clip board handler instance</param>
        public ClipBoardPasteRibbonController(RibbonControllerContent content, RibbonButtonViewModel control, ClipBoardHandler clipBoardHandler)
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
            // Paste is enabled only while the handler accepts the current selection as a target,
            // so the state changes with both the selection and the clip board contents.
            var elements = Content.StatusHandler.Get(StatusType.Selected).GetAffectedData();
            Control.IsEnabled.Value = _clipBoardHandler.CanPaste(elements);
        }

        /// <inheritdoc />
        protected override void OnRegisterControlEvents()
        {
            // Each register pushes one unsubscriber and each unregister pops and disposes it, so
            // calls must stay paired; an unmatched unregister makes Pop throw.
            _clipBoardHandlerUnsubscriber.Push(_clipBoardHandler.Subscribe(this));
            Control.Clicked.OnExecute += OnExecuteClicked;
        }

        /// <inheritdoc />
        protected override void OnUnregisterControlEvents()
        {
            Control.Clicked.OnExecute -= OnExecuteClicked;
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
            // The command is only used when Paste reports success; on false nothing is evaluated
            // and no undo step is recorded.
            if (_clipBoardHandler.Paste(elements, out IConstructionCommand command))
            {
                // Running the command through the base controller with a translated caption is
                // what turns the paste into one undoable change named in the history.
                CallOnEvaluateConstruction(command, new TranslatedText(() => GlobalTranslation.Instance.Tx("Eigenschaften übertragen", 900, 570)));
            }
        }

        /// <inheritdoc />
        public void OnNext(ClipBoardArgument value)
        {
            // Arguments are gathered here and handled together in OnCompleted so the button is
            // refreshed once per batch.
            _clipBoardArguments.Add(value);
        }

        /// <inheritdoc />
        public void OnError(Exception error)
        {
            // Errors reported by the handler are rethrown to the notifying caller.
            throw error;
        }

        /// <inheritdoc />
        public void OnCompleted()
        {
            // A batch without arguments leaves the enabled state as it is.
            if (_clipBoardArguments.Count == 0)
            {
                return;
            }

            OnUpdateControlContent();
            // Clearing after the refresh starts the next batch empty.
            _clipBoardArguments.Clear();
        }
    }
}
