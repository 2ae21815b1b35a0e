/*
 * Shows and toggles the section perspective stored in the user's general settings, which it reads
 * and writes directly without keeping a copy. SwapPerspectiveViewCommand runs SwapPerspectiveView,
 * which flips between interior and exterior through the PerspectiveView setter. That setter
 * ignores an unchanged value; otherwise it saves the value, raises PropertyChanged and then
 * OnChangedPerspective with the old and new perspective.
 */
using System;
using Telmelia.Framework.Translation;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class PerspectiveViewModel : NotifyingObject
    {
        private readonly UserSettings _userSettings;

        public PerspectiveViewModel(UserSettings userSettings)
        {
            _userSettings = userSettings
                ?? throw new ArgumentNullException(nameof(userSettings));

            // The lambda ignores the command arguments; each run swaps whatever the current
            // setting is.
            SwapPerspectiveViewCommand.OnExecute += (sender, arguments) => SwapPerspectiveView();
        }

        public RelayCommand SwapPerspectiveViewCommand { get; } = new RelayCommand();

        public TranslatedText ExteriorPerspectiveText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Außenansicht"));

        public TranslatedText InteriorPerspectiveText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Innenansicht"));

        public event ObjectInterchangedDelegate<SectionPerspective> OnChangedPerspective;

        public SectionPerspective PerspectiveView
        {
            get
            {
                return (SectionPerspective)_userSettings.GeneralSettings.PerspectiveView;
            }
            set
            {
                // The old value is read before the write so OnChangedPerspective can report it.
                var replacedPerspective = (SectionPerspective)_userSettings.GeneralSettings.PerspectiveView;
                
                if (value == replacedPerspective)
                {
                    return;
                }
                
                _userSettings.GeneralSettings.PerspectiveView = (int)value;
                OnPropertyChanged(nameof(PerspectiveView));
                
                OnChangedPerspective?.Invoke(this, new ObjectInterchangedArguments<SectionPerspective>(replacedPerspective, value));
            }
        }

        public void SwapPerspectiveView()
        {
            switch (PerspectiveView)
            {
                case SectionPerspective.Interior:
                    PerspectiveView = SectionPerspective.Exterior;
                    break;
                case SectionPerspective.Exterior:
                    PerspectiveView = SectionPerspective.Interior;
                    break;
                // A stored number that is neither interior nor exterior makes the swap throw
                // instead of picking a direction.
                default:
                    throw new ArgumentOutOfRangeException(nameof(PerspectiveView), PerspectiveView, null);
            }
        }
    }
}
