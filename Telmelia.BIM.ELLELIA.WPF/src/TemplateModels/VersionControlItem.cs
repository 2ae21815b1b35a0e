/*
 * List entry that pairs a translated message with its index, plus a selection flag and commands
 * for mouse down and mouse enter.
 */
using System;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class VersionControlItem
    {
        public ObservableObject<bool> Selected { get; } = new ObservableObject<bool>();

        public VersionControlItem(TranslatedText message, int index)
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
            // The index is stored as given, with no range check, so negative values are accepted.
            Index = index;
        }

        public TranslatedText Message { get; }

        public int Index { get; }

        public RelayCommand MouseDown { get; } = new RelayCommand();
        
        public RelayCommand MouseEnter { get; } = new RelayCommand();
    }
}
