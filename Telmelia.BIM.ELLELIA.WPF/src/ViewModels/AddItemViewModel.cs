/*
 * Holds the state of a dialog that asks for one line of text. The text may have at most
 * InputLengthMax characters and must contain none of ForbiddenChars. The Input setter rejects
 * invalid edits and enables the base dialog's primary action only for non-blank valid text. The
 * constructor assigns an empty Input so that this state is computed at start.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class AddItemViewModel : DialogViewModel
    {
        private string _input;

        public string Input
        {
            get => _input;
            set
            {
                // A failing value leaves the previous text in place, but PropertyChanged is still
                // raised so a binding can reread the kept text.
                if (IsTextValid(value))
                {
                    _input = value;
                }

                PrimaryEnabled.Value = !string.IsNullOrEmpty(_input.Trim()) && IsTextValid(_input);

                OnPropertyChanged(nameof(Input));
            }
        }

        public string Description { get; }

        public IReadOnlyList<char> ForbiddenChars { get; }

        public int InputLengthMax { get; }

        public AddItemViewModel(
            string windowTitle,
            string description,
            IReadOnlyList<char> forbiddenChars,
            int inputLengthMax) : base(windowTitle)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            ForbiddenChars = forbiddenChars ?? throw new ArgumentNullException(nameof(forbiddenChars));
            InputLengthMax = inputLengthMax;
            Input = string.Empty;
        }

        private bool IsTextValid(string text) => text.Length <= InputLengthMax && ForbiddenChars.All(forbiddenChar => text.IndexOf(forbiddenChar) == -1);
    }
}
