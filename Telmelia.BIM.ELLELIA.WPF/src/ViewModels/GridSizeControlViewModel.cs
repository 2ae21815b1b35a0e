/*
 * View-model for a grid-size popup. The Selected command raises SelectedField with the current
 * Field point and then closes the popup by clearing IsOpen.
 */
using System;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class GridSizeControlViewModel : NotifyingObject
{
    public ObservableObject<bool> IsOpen { get; } = new ObservableObject<bool>(false);

    public TranslatedText GridText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Raster", TranslationKeys.CreateMode.Header.Grid));

    public ObservableObject<System.Drawing.Point> Field { get; } = new ObservableObject<System.Drawing.Point>(System.Drawing.Point.Empty);

    /// <summary>
    /// Creates a new instance of the <see cref="GridSizeControlViewModel"/> class.
    /// </summary>
    public GridSizeControlViewModel()
    {
        Selected = new RelayCommand(ExecuteSelected);
    }

    public RelayCommand Selected { get; }

    public event EventHandler<System.Drawing.Point> SelectedField;

    private void ExecuteSelected(object sender, EventArgs e)
    {
        // Subscribers run before IsOpen is cleared; with no subscribers the command only closes
        // the popup.
        SelectedField?.Invoke(this, Field);
        IsOpen.Value = false;
    }
}
