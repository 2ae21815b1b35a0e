/*
 * Holds one clickable backstage menu entry: a required translated caption and a command the view
 * can bind to. A null caption throws at once.
 */
using System;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class BackstageActionViewModel : NotifyingObject
{
    public TranslatedText Caption { get; }

    public RelayCommand Clicked { get; } = new RelayCommand();

    public BackstageActionViewModel(TranslatedText caption)
    {
        Caption = caption ?? throw new ArgumentNullException(nameof(caption));
    }
}
