/*
 * Backs a surface-color dialog for a construction. It keeps a local ColorSelectionContainer copied
 * from the construction, offers three grouping modes, and drives four color combos (base and
 * insertion, outside and inside) that are filled from the construction's suite. Changing the mode
 * relabels the combos. Picking a color writes it into the local container and then re-selects all
 * four combos from that container, so the container, not the combos, decides what is shown.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class ColorSelectionControlViewModel : DialogViewModel
{
    /// <summary>
    /// Local working copy of the construction's colors; picks made in the dialog are stored here,
    /// and nothing in this class writes them back to the construction.
    /// </summary>
    public ColorSelectionContainer ColorSelection { get; } = new ColorSelectionContainer();
    /// <summary>
    /// Holds the three mode entries built in the constructor; its selected item is set once there,
    /// from the construction's mode.
    /// </summary>
    public ComboItemSource<ColorSectionLockItem> ColorSectionLockItems { get; } =
        new ComboItemSource<ColorSectionLockItem>();

    public ColorSelectionViewModel BaseColorInsideSource { get; } = new ColorSelectionViewModel();
    public ColorSelectionViewModel BaseColorOutsideSource { get; } = new ColorSelectionViewModel();
    public ColorSelectionViewModel InsertionColorInsideSource { get; } = new ColorSelectionViewModel();
    public ColorSelectionViewModel InsertionColorOutsideSource { get; } = new ColorSelectionViewModel();
    /// <summary>
    /// Translated labels exposed for the view to bind to.
    /// </summary>
    public string ColorModeText { get; } = GlobalTranslation.Instance.Tx("Oberflächengruppierung");
    public string PlainColorText { get; } = GlobalTranslation.Instance.Tx("Einheitlich");
    public string TwoToneText { get; } = GlobalTranslation.Instance.Tx("Außen/Innen");
    public string DifferentColorText { get; } = GlobalTranslation.Instance.Tx("Rahmen/Flügel und Außen/Innen");

    public ColorSelectionControlViewModel(Construction construction, SectionPerspective perspectiveView) : base(
        GlobalTranslation.Instance.Tx("Oberfläche"))
    {
        if (construction == null)
        {
            throw new ArgumentNullException(nameof(construction));
        }

        var lockedTxt = GlobalTranslation.Instance.Tx("Unterschiedlich");
        var plainTxt = GlobalTranslation.Instance.Tx("Einfarbig");
        var twoToneTxt = GlobalTranslation.Instance.Tx("Zweifarbig");

        // Assigning through the property runs its setter, so the mode is written to the local
        // container and SelectionChanged sets the combo labels; the combos have no items yet, so
        // the UpdateColorSource inside it finds nothing to select.
        ColorSelectionLockSource = construction.ColorSelection.ColorSelectionLock;
        PerspectiveView = perspectiveView;
        ColorSectionLockItems.Items.Add(new ColorSectionLockItem(plainTxt, ColorSelectionLock.OneColor));
        ColorSectionLockItems.Items.Add(new ColorSectionLockItem(twoToneTxt, ColorSelectionLock.TwoTone));
        ColorSectionLockItems.Items.Add(new ColorSectionLockItem(lockedTxt, ColorSelectionLock.AllDifferent));
        // If no entry matches the construction's mode, FirstOrDefault yields null and no mode is
        // shown as selected.
        ColorSectionLockItems.SelectedItem =
            ColorSectionLockItems.Items.FirstOrDefault(item =>
                item.ColorSelectionLock == construction.ColorSelection.ColorSelectionLock);

        // The combos are filled before the colors are copied, so the UpdateColorSource that
        // follows has items to match the copied colors against.
        ReapplyColorSource(construction);
        //Kopiert aus ConstructionColorSlection zu diesem Control
        ColorSelection.ApplyFrom(construction.ColorSelection);
        UpdateColorSource();

        // Handlers are attached only after the starting selections are made, so setting up the
        // dialog does not feed its own initial values back through OnSelectedColor.
        BaseColorOutsideSource.ItemSource.OnSelectedItemChanged += (_, e)
            => OnSelectedColor(ColorSelectionType.BaseWindowOutside, e.ReplacingObject);
        BaseColorInsideSource.ItemSource.OnSelectedItemChanged += (_, e)
            => OnSelectedColor(ColorSelectionType.BaseWindowInside, e.ReplacingObject);
        InsertionColorOutsideSource.ItemSource.OnSelectedItemChanged += (_, e)
            => OnSelectedColor(ColorSelectionType.InsertionOutside, e.ReplacingObject);
        InsertionColorInsideSource.ItemSource.OnSelectedItemChanged += (_, e)
            => OnSelectedColor(ColorSelectionType.InsertionInside, e.ReplacingObject);
    }

    public SectionPerspective PerspectiveView { get; }

    public ColorSelectionLock ColorSelectionLockSource
    {
        get => ColorSelection.ColorSelectionLock;
        set
        {
            ColorSelection.ColorSelectionLock = value;
            OnPropertyChanged(nameof(ColorSelectionLockSource));
            SelectionChanged();
        }
    }

    /// <summary>
    /// A null item, as when a combo's selection is cleared, is ignored. Otherwise the color is
    /// offered to the container, and all four combos are then re-read from it, so each shows what
    /// the container holds after the attempt, even if TrySetColor did not take the pick.
    /// </summary>
    private void OnSelectedColor(ColorSelectionType colorSelectionType, ColorItem? colorItem)
    {
        if (colorItem == null)
        {
            return;
        }

        ColorSelection.TrySetColor(colorSelectionType, colorItem.Entry);
        UpdateColorSource();
    }

    private void ReapplyColorSource(Construction construction)
    {
        Suite suite = construction.ElevationGridPayload.SystemContainer.Suite.Item;
        BaseColorOutsideSource.RecreateColorsFrom(suite);
        BaseColorInsideSource.RecreateColorsFrom(suite);
        InsertionColorOutsideSource.RecreateColorsFrom(suite);
        InsertionColorInsideSource.RecreateColorsFrom(suite);
    }

    /// <summary>
    /// Relabels the combos for the current mode. OneColor sets only the outside base label, TwoTone
    /// sets the two base labels, and AllDifferent sets all four; any label a mode does not set
    /// keeps its earlier text. Any other enum value throws ArgumentOutOfRangeException.
    /// </summary>
    private void SelectionChanged()
    {
        switch (ColorSelection.ColorSelectionLock)
        {
            case ColorSelectionLock.OneColor:
                BaseColorOutsideSource.Description.Value = GlobalTranslation.Instance.Tx("Oberfläche");
                break;
            case ColorSelectionLock.TwoTone:
                BaseColorOutsideSource.Description.Value = GlobalTranslation.Instance.Tx("Außen");
                BaseColorInsideSource.Description.Value = GlobalTranslation.Instance.Tx("Innen");
                break;
            case ColorSelectionLock.AllDifferent:
                BaseColorOutsideSource.Description.Value = GlobalTranslation.Instance.Tx("Rahmen Außen");
                BaseColorInsideSource.Description.Value = GlobalTranslation.Instance.Tx("Rahmen Innen");
                InsertionColorOutsideSource.Description.Value = GlobalTranslation.Instance.Tx("Flügel Außen");
                InsertionColorInsideSource.Description.Value = GlobalTranslation.Instance.Tx("Flügel Innen");
                break;
            default: throw new ArgumentOutOfRangeException(nameof(ColorSelection.ColorSelectionLock),
                ColorSelection.ColorSelectionLock, null);
        }

        UpdateColorSource();
    }

    /// <summary>
    /// Selects in each combo the item whose Entry matches the container's color for that slot; a
    /// slot with no matching item leaves its combo with no selection.
    /// </summary>
    private void UpdateColorSource()
    {
        BaseColorOutsideSource.SetSelectedItemFrom(ColorSelection[ColorSelectionType.BaseWindowOutside]);
        BaseColorInsideSource.SetSelectedItemFrom(ColorSelection[ColorSelectionType.BaseWindowInside]);
        InsertionColorOutsideSource.SetSelectedItemFrom(ColorSelection[ColorSelectionType.InsertionOutside]);
        InsertionColorInsideSource.SetSelectedItemFrom(ColorSelection[ColorSelectionType.InsertionInside]);
    }
}
