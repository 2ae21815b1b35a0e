/*
 * Edits one distance and checks it against an integer range chosen by the resize-complete-position
 * flag. DistanceInputText trims and parses typed text, then hands the number to SetDistanceValid.
 * That method looks up the range for the current flag, shows the broken bound in WarningText or
 * clears it, and enables the primary action only when the value is inside the range. Changing the
 * flag rechecks the last accepted distance against the other range. The constructor passes its
 * start value through the text path, so the dialog opens already checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telmelia.Framework.Translation;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.WPF;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class MeasuringEditorViewModel : DialogViewModel
    {
        /// <summary>
        /// Ranges keyed by the flag; the current ResizeCompletePosition must be a key, or the
        /// indexer lookup in SetDistanceValid throws.
        /// </summary>
        private readonly IReadOnlyDictionary<bool, Range<int>> _measuringConstraints;

        /// <summary>
        /// Stays null until the first read or write; the getter then defaults it to whether a range
        /// exists for true.
        /// </summary>
        private bool? _resizeCompletePosition;
        private string _distanceInputText;

        public ObservableObject<string> WarningText { get; } = new ObservableObject<string>(string.Empty);

        public MeasuringEditorViewModel(IReadOnlyDictionary<bool, Range<int>> measuringConstraints, int distanceValue)
            : base (GlobalTranslation.Instance.Tx("Bemaßung bearbeiten"))
        {
            _measuringConstraints = measuringConstraints
                ?? throw new ArgumentNullException(nameof(measuringConstraints));

            DistanceValue = distanceValue;
            DistanceInputText = DistanceValue.ToString(CultureInfo.InvariantCulture);
        }

        #region ComboBox text

        public bool ResizeCompletePosition
        {
            get
            {
                if (!_resizeCompletePosition.HasValue)
                {
                    _resizeCompletePosition = _measuringConstraints.ContainsKey(true);
                }

                return _resizeCompletePosition.Value;
            }
            set
            {
                _resizeCompletePosition = value;
                SetDistanceValid(DistanceValue); // call here, because ResizeCompletePosition is not set yet while inside SetValidator
                OnPropertyChanged(nameof(ResizeCompletePosition));
            }
        }

        /// <summary>
        /// The choice is offered only when ranges exist for both flag values, the only two keys a
        /// bool dictionary can hold.
        /// </summary>
        public bool HasResizeOptions => _measuringConstraints.Count > 1;

        public string ResizeCompletePositionText => GlobalTranslation.Instance.Tx("Gesamtposition vergrößern");

        #endregion

        public string DistanceText => GlobalTranslation.Instance.Tx("Abstand:");

        public int DistanceValue { get; private set; }

        public string DistanceInputText
        {
            get
            {
                return _distanceInputText;
            }
            set
            {
                var inputValue = value.Trim();

                // A parsable number is stored and checked. An empty entry or a lone sign is kept
                // as typed so the user can go on typing, and it counts as distance 0. Any other
                // text is not stored, and PropertyChanged brings the last kept text back.
                if (int.TryParse(inputValue, out var distanceValue))
                {
                    _distanceInputText = inputValue;
                    SetDistanceValid(distanceValue);
                }

                if (string.IsNullOrEmpty(inputValue) || inputValue == "-" || inputValue == "+")
                {
                    _distanceInputText = inputValue;
                    SetDistanceValid(0);
                }
                else
                {
                    OnPropertyChanged(nameof(DistanceInputText));
                }
            }
        }

        private void SetDistanceValid(int distance)
        {
            DistanceValue = distance;

            var constraint = _measuringConstraints[ResizeCompletePosition];
            var isValid = true;

            // For a range of 10 to 500, entering 600 shows the maximum warning with 500 and
            // entering 5 shows the minimum warning with 10. Both disable the primary action.
            if (DistanceValue > constraint.Maximum)
            {
                var maxText = constraint.Maximum.ToString(CultureInfo.InvariantCulture);
                WarningText.Value = GlobalTranslation.Instance.Tx("Maximaler Abstand #1 mm", maxText);
                isValid = false;
            }
            else if (DistanceValue < constraint.Minimum)
            {
                var minText = constraint.Minimum.ToString(CultureInfo.InvariantCulture);
                WarningText.Value = GlobalTranslation.Instance.Tx("Minimaler Abstand #1 mm", minText);
                isValid = false;
            }
            else
            {
                WarningText.Value = string.Empty;
            }

            PrimaryEnabled.Value = isValid;

            OnPropertyChanged(nameof(SetDistanceValid));
        }
    }
}
