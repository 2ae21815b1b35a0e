/*
 * Base for ribbon pages: a subclass supplies the caption and its own SetRibbonMode logic. The base
 * holds the required perspective view model and visibility, enabled and selection flags that start
 * visible, enabled and unselected.
 */
using System;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;

public abstract class RibbonPageViewModel : NotifyingObject
{
    public abstract TranslatedText Caption { get; }

    public ObservableObject<bool> IsVisible { get; } = new ObservableObject<bool>(value: true);

    public ObservableObject<bool> IsEnabled { get; } = new ObservableObject<bool>(value: true);

    public ObservableObject<bool> IsSelected { get; } = new ObservableObject<bool>(value: false);

    protected RibbonPageViewModel(PerspectiveViewModel perspectiveViewData)
    {
        PerspectiveViewData = perspectiveViewData ?? throw new ArgumentNullException(nameof(perspectiveViewData));
    }

    public abstract void SetRibbonMode(SuiteContent suiteContent);

    public PerspectiveViewModel PerspectiveViewData { get; }
}
