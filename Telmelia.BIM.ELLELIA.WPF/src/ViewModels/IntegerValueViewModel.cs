/*
 * Turns text typed into a box into an integer within the given range. Text that is rejected leaves
 * both the stored text and Value unchanged but still raises PropertyChanged, so the bound view
 * falls back to the last accepted text. The in-between inputs "", "-" and "+" are accepted as 0 so
 * that the user can keep typing.
 */
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.MVVM;
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class IntegerValueViewModel(Range<int> range) : NotifyingObject
{
    private string _inputValue = string.Empty;

    /// <summary>
    /// The handler receives the new Value only when the input is accepted, including the 0 stored
    /// for in-between input.
    /// </summary>
    public EventHandler<int>? InputValueChangedEventHandler;

    public Range<int> Range { get; } = range;

    public int Value { get; private set; }

    public string InputValue
    {
        get => _inputValue;
        set
        {
            string inputValue = value.Trim();
            // When the range has no negative numbers, a lone "-" is refused rather than treated as
            // 0.
            if (Range.Minimum >= 0 && inputValue == "-")
            {
                OnPropertyChanged(nameof(InputValue));
                return;
            }

            if (string.IsNullOrEmpty(inputValue) || inputValue == "-" || inputValue == "+")
            {
                _inputValue = inputValue;
                Value = 0;
                InputValueChangedEventHandler?.Invoke(this, Value);
            }
            else if (int.TryParse(inputValue, out int result))
            {
                if (inputValue.Contains(".") || inputValue.Contains(","))
                {
                    OnPropertyChanged(nameof(InputValue));
                    return;
                }

                // With a range of 1 to 10, "12" is refused and the box shows the previous text
                // again.
                if (result < Range.Minimum || result > Range.Maximum)
                {
                    OnPropertyChanged(nameof(InputValue));
                    return;
                }

                _inputValue = inputValue;
                Value = result;
                InputValueChangedEventHandler?.Invoke(this, Value);
            }

            // This is also reached when parsing fails, for example for "abc", so that the view
            // reverts.
            OnPropertyChanged(nameof(InputValue));
        }
    }
}
