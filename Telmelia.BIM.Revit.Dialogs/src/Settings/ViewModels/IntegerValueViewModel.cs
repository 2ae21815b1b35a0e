/*
 * Holds the text of an integer field and its parsed Value, accepting only whole numbers within the
 * inclusive Min–Max range. Each accepted number is passed to OnInputValueChangedEventHandler,
 * which the settings view models use to copy input into EnvironmentSettings.
 */
using System;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    /// <summary>
    /// Represents a integer input and evaluates the validation.
    /// </summary>
    public sealed class IntegerValueViewModel : NotifyingObject
    {
        /// <summary>
        /// This is a public delegate field rather than an event, and it is raised only from the
        /// InputValue setter.
        /// </summary>
        public EventHandler<int> OnInputValueChangedEventHandler;
        
        private string _inputValue = string.Empty;

        public IntegerValueViewModel(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; }

        public int Max { get; }

        public int Value { get; private set; }

        public string InputValue
        {
            get => _inputValue;
            set
            {
                // Value is cleared first and set again only for an accepted number, so partial or
                // rejected text leaves it at 0.
                Value = 0;
                
                // value must not be null, since Trim is called on it.
                var trimValue = value.Trim();

                // Empty, "-" and "+" are kept as in-progress text, so a sign can be typed; no
                // event is raised for them.
                if (string.IsNullOrEmpty(trimValue)
                   || trimValue == "-"
                   || trimValue == "+")
                {
                    _inputValue = trimValue;
                }
                else if (int.TryParse(trimValue, out var parsedValue) && !trimValue.Contains(".") && !trimValue.Contains(",") && parsedValue >= Min && parsedValue <= Max)
                {
                    _inputValue = trimValue;
                    Value = parsedValue;

                    OnInputValueChangedEventHandler?.Invoke(this, Value);
                }

                // Raised even for rejected text, so bindings re-read InputValue, which still holds
                // the previous text.
                OnPropertyChanged(nameof(InputValue));
            }
        }
    }
}
