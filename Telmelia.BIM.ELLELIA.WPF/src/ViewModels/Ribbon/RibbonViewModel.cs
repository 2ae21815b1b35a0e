/*
 * Builds the whole ribbon from four page view models that share one perspective view model; only
 * the Start page also receives the version stack. SetRibbonMode forwards the current suite content
 * to each page in a fixed order. The constructor calls it once, so every page starts in the state
 * for SuiteContent.Empty.
 */
using System;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;

public sealed class RibbonViewModel : NotifyingObject
{
    public TranslatedText ApplicationButtonText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Datei", 900, 146));

    public RibbonViewModel(VersionStack<string> versionStack, PerspectiveViewModel perspectiveViewData)
    {
        if (versionStack == null)
        {
            throw new ArgumentNullException(nameof(versionStack));
        }
        // Checked here as well as in each page's base constructor, so a null fails before any page
        // is created.
        if (perspectiveViewData == null)
        {
            throw new ArgumentNullException(nameof(perspectiveViewData));
        }
        StartData = new RibbonPageStartViewModel(versionStack, perspectiveViewData);
        DisplayData = new RibbonPageDisplayViewModel(perspectiveViewData);
        DebugData = new RibbonPageDebugViewModel(perspectiveViewData);
        InsertionData = new RibbonPageInsertionViewModel(perspectiveViewData);
        // Must come after all four assignments, because SetRibbonMode calls into every page.
        SetRibbonMode(SuiteContent.Empty);
    }

    public RibbonPageStartViewModel StartData { get; }

    public RibbonPageDisplayViewModel DisplayData { get; }

    public RibbonPageDebugViewModel DebugData { get; }

    public RibbonPageInsertionViewModel InsertionData { get; }

    public void SetRibbonMode(SuiteContent suiteContent)
    {
        StartData.SetRibbonMode(suiteContent);
        DisplayData.SetRibbonMode(suiteContent);
        DebugData.SetRibbonMode(suiteContent);
        InsertionData.SetRibbonMode(suiteContent);
    }
}
