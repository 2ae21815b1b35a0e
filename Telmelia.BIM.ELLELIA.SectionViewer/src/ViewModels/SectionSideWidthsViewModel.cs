/*
 * Turns one SectionSideWidths record into display strings. ApplyValues rejects a null record, then
 * writes each width into its own observable string property. Those properties stay empty until the
 * first call, and each call overwrites all seven of them.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using System;
using System.Globalization;

namespace Telmelia.BIM.ELLELIA.SectionViewer.ViewModels;

public sealed class SectionSideWidthsViewModel : NotifyingObject
{
    public SectionSideWidthsViewModel()
    {
    }

    public ObservableObject<string> ZeroOffset { get; } = new(string.Empty);
    public ObservableObject<string> TotalWidth { get; } = new(string.Empty);
    public ObservableObject<string> BaseWidth { get; } = new(string.Empty);
    public ObservableObject<string> InsertionWidth { get; } = new(string.Empty);
    public ObservableObject<string> DistWidth { get; } = new(string.Empty);
    public ObservableObject<string> SashWidth { get; } = new(string.Empty);
    public ObservableObject<string> GlazingBeadWidth { get; } = new(string.Empty);

    public void ApplyValues(SectionSideWidths sectionSideWidths)
    {
        if (sectionSideWidths is null)
        {
            throw new ArgumentNullException(nameof(sectionSideWidths));
        }

        // Invariant culture keeps a period as the decimal separator whatever the UI locale, so a
        // value of 12.5 shows as "12.5" rather than "12,5".
        ZeroOffset.Value = sectionSideWidths.ZeroOffset.ToString(CultureInfo.InvariantCulture);
        // Total width comes from GetTotalWidth() rather than a stored field, so it is worked out
        // again on every call.
        TotalWidth.Value = sectionSideWidths.GetTotalWidth().ToString(CultureInfo.InvariantCulture);
        BaseWidth.Value = sectionSideWidths.BaseWidth.ToString(CultureInfo.InvariantCulture);
        InsertionWidth.Value = sectionSideWidths.InsertionWidth.ToString(CultureInfo.InvariantCulture);
        DistWidth.Value = sectionSideWidths.DistWidth.ToString(CultureInfo.InvariantCulture);
        SashWidth.Value = sectionSideWidths.SashWidth.ToString(CultureInfo.InvariantCulture);
        GlazingBeadWidth.Value = sectionSideWidths.GlazingBeadWidth.ToString(CultureInfo.InvariantCulture);
    }
}
