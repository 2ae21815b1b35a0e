/*
 * Keeps the suite button's displayed name and image in step with a SuiteDefinition and raises a
 * change notification for each. ApplyFrom reloads only when the definition's RandomGuid differs
 * from the last one applied. The class owns the image stream and disposes the old one before
 * taking a new one.
 */
using System;
using System.IO;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;

public sealed class SystemButtonViewModel : NotifyingObject
{
    private string _name;
    private Stream _image;
    private Guid _changeIdentifier = Guid.Empty;

    public string Name
    {
        get
        {
            return _name;
        }
        private set
        {
            _name = value;
            OnPropertyChanged("Name");
        }
    }

    public Stream Image
    {
        get
        {
            return _image;
        }
        private set
        {
            _image = value;
            OnPropertyChanged("Image");
        }
    }

    public RelayCommand Clicked { get; } = new RelayCommand();

    public TooltipViewModel ToolTip { get; } = new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Suite", 900, 87)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Die verschiedenen Suiten werden Ihnen übersichtlich dargestellt. Sie können diese nach Ihren Anforderungen auswählen.", 900, 89)), null);

    public void ApplyFrom(SuiteDefinition suiteDefinition)
    {
        if (suiteDefinition == null)
        {
            throw new ArgumentNullException(nameof(suiteDefinition));
        }
        // Skips only a non-empty identifier that matches the last one applied. Applying guid G
        // twice reloads once, while Guid.Empty always reloads, so the initial Empty value never
        // causes a skip.
        if (suiteDefinition.RandomGuid.Equals(_changeIdentifier) && !suiteDefinition.RandomGuid.Equals(Guid.Empty))
        {
            return;
        }
        Image?.Dispose();
        Image = suiteDefinition.CreatePictureStream();
        Name = suiteDefinition.Name;
        // Recorded last, so if creating the stream throws, the identifier is not updated.
        _changeIdentifier = suiteDefinition.RandomGuid;
    }
}
