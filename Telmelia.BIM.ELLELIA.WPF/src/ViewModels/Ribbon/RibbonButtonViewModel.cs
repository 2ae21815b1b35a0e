/*
 * Holds the state a ribbon button binds to: a required caption and tooltip, a click command, and
 * three observable flags for visibility, enabled and checked state, each seeded from the
 * constructor arguments.
 */
using System;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    public sealed class RibbonButtonViewModel : NotifyingObject
    {
        public RelayCommand Clicked { get; } = new RelayCommand();

        /// <summary>
        /// Throws ArgumentNullException for a null caption or tooltip; by default the button is
        /// visible, enabled and unchecked.
        /// </summary>
        public RibbonButtonViewModel(TranslatedText caption, TooltipViewModel toolTip, bool isVisible = true, bool isEnabled = true, bool isChecked = false)
        {
            Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            ToolTip = toolTip ?? throw new ArgumentNullException(nameof(toolTip));

            IsVisible = new ObservableObject<bool>(isVisible);
            IsEnabled = new ObservableObject<bool>(isEnabled);
            IsChecked = new ObservableObject<bool>(isChecked);
        }

        public TranslatedText Caption { get; }

        public TooltipViewModel ToolTip { get; }

        public ObservableObject<bool> IsVisible { get; }

        public ObservableObject<bool> IsEnabled { get; }

        public ObservableObject<bool> IsChecked { get; }
    }
}
