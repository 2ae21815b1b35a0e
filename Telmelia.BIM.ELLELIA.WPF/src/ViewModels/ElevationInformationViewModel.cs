/*
 * Dialog for editing an elevation's name, short description and comment. It reuses
 * DialogViewModel, with Cancel and Primary shown and Cancel enabled. Every change of NameText sets
 * PrimaryEnabled from ElevationInformation.IsTextValid. DialogViewModel's own guard then makes the
 * Primary command a no-op while the name is rejected. The name label carries an asterisk to mark
 * it as required.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class ElevationInformationViewModel : DialogViewModel
{
    public TranslatedText NameTranslation { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Name", TranslationKeys.CreateMode.AttributeDescription.DescriptionName) + '*');
    public ObservableObject<string> NameText { get; } = new ObservableObject<string>();

    public TranslatedText DescriptionTranslation { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Kurzbeschreibung", TranslationKeys.CreateMode.AttributeDescription.DescriptionDescription));
    public ObservableObject<string> DescriptionText { get; } = new ObservableObject<string>();

    public TranslatedText CommentTranslation { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Kommentar", TranslationKeys.CreateMode.AttributeDescription.DescriptionRemarks));
    public ObservableObject<string> CommentText { get; } = new ObservableObject<string>();

    private bool _isReadOnly;

    public ElevationInformationViewModel()
        : base(GlobalTranslation.Instance.Tx("Positionsinformationen", TranslationKeys.CreateMode.AttributeDescription.ElevationInformation))
    {
        NameText.OnValueChanged += (_, arguments) =>
        {
            // The check uses the replacing value from the change arguments, so it always judges
            // the newly entered name.
            PrimaryEnabled.Value = ElevationInformation.IsTextValid(arguments.ReplacingObject);
        };

        // These assignments explicitly restate the button setup this dialog relies on, independent
        // of the base defaults.
        CancelVisibility.Value = true;
        CancelEnabled.Value    = true;
        PrimaryVisibility.Value = true;
    }

    public bool IsReadOnly
    {
        get => _isReadOnly;

        set
        {
            // IsReadOnly has a backing field, so it raises the change notification itself on every
            // set, even when the value is unchanged.
            _isReadOnly = value;
            OnPropertyChanged(nameof(IsReadOnly));
        }
    }
}
