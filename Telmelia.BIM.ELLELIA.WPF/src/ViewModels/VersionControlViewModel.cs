/*
 * Shows the undo or redo history of a string version stack as a list of items and applies the
 * number of steps the user picks. Setting IsOpen to true rebuilds the list from the stack in the
 * fixed direction. Hovering an item selects it and every earlier item and updates the step-count
 * label. Clicking an item moves the stack that many steps and closes the list. The direction is
 * fixed at construction by the two factory methods.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using Telmelia.BIM.ELLELIA.Core.VersionControl;

using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;

using Telmelia.BIM.Shared.Collections;

using Telmelia.BIM.Shared.MVVM;

using Telmelia.Framework.Translation;



namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels

{

    public sealed class VersionControlViewModel : NotifyingObject

    {

        /// <summary>
        /// Holds the stack passed in by the caller; this class reads its steps and moves it when an
        /// item is clicked.
        /// </summary>
        private readonly VersionStack<string> _versionStack;

        private readonly VersionDirection _direction;



        public ObservableCollectionRange<VersionControlItem> Items { get; } = new();



        public ObservableObject<string> VersionLabel { get; } = new(string.Empty);



        private VersionControlViewModel(VersionStack<string> versionStack, VersionDirection direction)

        {

            _versionStack = versionStack ?? throw new ArgumentNullException(nameof(versionStack));

            _direction = direction;

            // IsOpen is created here rather than with an initializer because its callback is an
            // instance method, which a property initializer cannot refer to.
            IsOpen = new ObservableObject<bool>(false, IsOpenChanged);

        }



        private void IsOpenChanged(object sender, ObjectInterchangedArguments<bool> arguments)

        {

            // Only a change to true rebuilds the list. Closing, including the close in
            // MouseDownEvent, does nothing here, and neither does setting the same value again.
            if (!arguments.ReplacingObject || arguments.PreviousObject == arguments.ReplacingObject)

            {

                return;

            }



            ShowStack();

        }



        public ObservableObject<bool> IsOpen { get; }



        private void ShowStack()

        {

            int index = 0;

            List<VersionControlItem> items = new List<VersionControlItem>();

            foreach (var item in GetVersionSteps())

            {

                // The index is the item's zero-based position in iteration order; the mouse
                // handlers treat their int command parameter as this position.
                VersionControlItem viewModel = new VersionControlItem(item.Message, index++);

                viewModel.MouseDown.OnExecute += MouseDownEvent;

                viewModel.MouseEnter.OnExecute += MouseEnterEvent;

                items.Add(viewModel);

            }



            Items.AddRange(items, true);

            // With no steps the label reads 0 with the plural text, and nothing is selected.
            if (Items.Count == 0)

            {

                SetSelectionLabel(0);

                return;

            }



            // Preselects the nearest step so that the label starts at 1.
            ItemSelection(0);

        }



        private IEnumerable<VersionStep<string>> GetVersionSteps() => _direction switch

        {

            VersionDirection.Forward => _versionStack.IterateStepsForward(),

            VersionDirection.Backward => _versionStack.IterateStepsBackward(),

            _ => throw new ArgumentOutOfRangeException(nameof(_direction), _direction, null),

        };



        private void MouseEnterEvent(object sender, EventArgs e)

        {

            // For example, hovering item 2 selects items 0 to 2 and sets the label to 3.
            int parameter = (int)((ExecuteRelayCommandEventArgs)e).Parameter;

            ItemSelection(parameter);

        }



        private void MouseDownEvent(object sender, EventArgs e)

        {

            int parameter = (int)((ExecuteRelayCommandEventArgs)e).Parameter;

            switch (_direction)

            {

                default:

                    throw new ArgumentOutOfRangeException(nameof(_direction), _direction, null);



                case VersionDirection.Forward:

                    // Positions are zero-based, so clicking item 0 moves one step and clicking
                    // item 2 moves three.
                    _versionStack.StepForward(parameter + 1);

                    break;



                case VersionDirection.Backward:

                    _versionStack.StepBackward(parameter + 1);

                    break;

            }



            // Closes the list; IsOpenChanged ignores the change to false.
            IsOpen.Value = false;

        }



        private void ItemSelection(int index)

        {

            SetSelectionLabel(index + 1);

            foreach (VersionControlItem item in Items)

            {

                // Selection is cumulative: every item up to and including the given one, which
                // matches the number of steps a click would apply.
                item.Selected.Value = item.Index <= index;

            }

        }



        private void SetSelectionLabel(int steps)

        {

            // The singular text is used only when steps is 1, and 0 or 2 upward take the plural.
            // For example, 3 steps backward gives "3 " followed by the plural undo text.
            string text = steps + " " + ((steps == 1)

                ? _direction == VersionDirection.Backward ? GlobalTranslation.Instance.Tx("Aktion rückgängig machen", 900, 195) : GlobalTranslation.Instance.Tx("Aktion wiederherstellen", 900, 196)

                : _direction == VersionDirection.Backward ? GlobalTranslation.Instance.Tx("Aktionen rückgängig machen", 900, 197) : GlobalTranslation.Instance.Tx("Aktionen wiederherstellen", 900, 198));

            VersionLabel.Value = text;

        }



        /// <summary>
        /// A null stack is rejected here as well as in the constructor.
        /// </summary>
        public static VersionControlViewModel CreateForward(VersionStack<string> versionStack)

        {

            if (versionStack == null)

            {

                throw new ArgumentNullException(nameof(versionStack));

            }



            return new VersionControlViewModel(versionStack, VersionDirection.Forward);

        }



        public static VersionControlViewModel CreateBackward(VersionStack<string> versionStack)

        {

            if (versionStack == null)

            {

                throw new ArgumentNullException(nameof(versionStack));

            }



            return new VersionControlViewModel(versionStack, VersionDirection.Backward);

        }



        private enum VersionDirection

        {

            Forward,



            Backward,

        }

    }

}
