/*
 * Holds the state of one progress bar: description text, a step range, the current step and a
 * derived PercentageText. Setting MinimumStep, MaximumStep or CurrentStep raises that property's
 * own notification, then recomputes the percentage, which raises a second notification for
 * PercentageText. The constructor writes the backing fields directly, so it raises nothing for the
 * step values, and then computes the initial text.
 */
using Telmelia.BIM.Shared.MVVM;
using System;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator.ViewModels;

public sealed class ProgressViewModel : NotifyingObject
{
    // Notifying Properties
    #region DescriptorText

    private string _descriptionText;

    public string DescriptionText
    {
        get
        {
            return _descriptionText;
        }
        set
        {
            _descriptionText = value;
            OnPropertyChanged(nameof(DescriptionText));
        }
    }

    #endregion
    #region MinimumStep

    private int _minimumStep;

    public int MinimumStep
    {
        get
        {
            return _minimumStep;
        }
        set
        {
            _minimumStep = value;
            OnPropertyChanged(nameof(MinimumStep));
            // Recalcuate
            UpdateCurrentStepPercentage();
        }
    }

    #endregion
    #region MaximumStep

    private int _maximumStep;

    public int MaximumStep
    {
        get
        {
            return _maximumStep;
        }
        set
        {
            _maximumStep = value;
            OnPropertyChanged(nameof(MaximumStep));
            // Recalcuate
            UpdateCurrentStepPercentage();
        }
    }

    #endregion
    #region CurrentStep

    private int _currentStep;

    public int CurrentStep
    {
        get
        {
            return _currentStep;
        }
        set
        {
            _currentStep = value;
            OnPropertyChanged(nameof(CurrentStep));
            // Recalcuate
            UpdateCurrentStepPercentage();
        }
    }

    #endregion

    // Further Property
    #region PercentageText

    private string _percentageText;

    public string PercentageText
    {
        get
        {
            return _percentageText;
        }
        // Private, so the text only changes through UpdateCurrentStepPercentage.
        private set
        {
            _percentageText = value;
            OnPropertyChanged(nameof(PercentageText));
        }
    }

    #endregion

    public ProgressViewModel()
    {
        _descriptionText = string.Empty;
        _minimumStep = 0;
        _maximumStep = 1;
        _currentStep = 0;
        // With min 0, max 1 and current 0, the starting text is "0%".
        UpdateCurrentStepPercentage();
    }

    private void UpdateCurrentStepPercentage()
    {
        int Percentage;
        // This check comes first, so reaching the maximum always shows 100%, even when MinimumStep
        // equals MaximumStep and the range is zero.
        if (MaximumStep == CurrentStep)
        {
            Percentage = 100;
        }
        else
        {
            double Step = MaximumStep - MinimumStep;
            // Example: min 0, max 3 and current 1 give 1 / 3 * 100 = 33.33, which rounds to 33. A
            // zero range yields 0 instead of dividing by zero. Values outside the range are not
            // clamped, so current 4 with max 3 gives 133.
            Percentage = Step == 0 ? 0 : (int)Math.Round((CurrentStep - MinimumStep) / Step * 100);
        }
        PercentageText = $"{Percentage}%";
    }
}
