/*
 * Base for backstage tabs: it stores a required translated caption and makes each subclass supply
 * OnOpenTab and OnCloseTab hooks for the host to call.
 */
using System;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public abstract class BackstageTabViewModel : NotifyingObject
{
    public TranslatedText Caption { get; }

    protected BackstageTabViewModel(TranslatedText caption)
    {
        Caption = caption ?? throw new ArgumentNullException(nameof(caption));
    }

    public abstract void OnOpenTab();

    public abstract void OnCloseTab();
}
